/*
 * Swaps a background image with a cross-fade. SetBG clones the current _BG object as a child of
 * itself, then gives _BG the new sprite, size and a fresh shader material. The Fade coroutine then
 * fades the clone out and _BG in over half a second and destroys the clone. In CG mode the size is
 * computed from the main camera so the image fills the view at the sprite's aspect. After a fade
 * finishes, _backgroundImage holds the shown image, which RemoveBlurBackground passes to
 * StoryUtility.BlurObject with 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour {

    public enum Mode
    {
        NONE,
        CG
    }

    GameObject _OldObj = null;
    [SerializeField]
    Transform _BG;
    Image _backgroundImage;
    const float _MaxTime = 0.5f;
    [SerializeField]
    private Shader shader;
    public void SetBG(Sprite sprite, Vector2 size_delta, Mode mode)
    {
        // Removing the previous clone before cloning keeps it from being copied into the new
        // clone; a Fade still running on it then sees it as null and stops without recording
        // _backgroundImage.
        if (_OldObj != null)
        {
            DestroyImmediate(_OldObj);
        }
        var img = _BG.GetComponent<Image>();
        // The clone copies _BG with its current sprite and colour, so it keeps showing the old
        // background while _BG changes underneath.
        _OldObj = Instantiate(_BG.gameObject) as GameObject;
        var old_img = _OldObj.GetComponent<Image>();
        _OldObj.transform.SetParent(_BG.transform, false);

        var rt = img.GetComponent<RectTransform>();
        if (mode == Mode.CG)
        {
            // CG 들은 beta 기본으로 제일 큰 (조각상들 그림 사이즈.) 에 맞게 나오므로 해상도에 맞게 늘려 준다.
            var parent_canvas = transform.parent.GetComponent<RectTransform>();
            var x = parent_canvas.localScale.x;

            var aspect_width = Camera.main.aspect;
            var aspect_height = size_delta.x / size_delta.y;

            float width;
            float height;

            // Example: camera aspect 1.78, orthographicSize 5, parent scale 0.01 and a 1000x1000
            // sprite give aspect 1, so width = 1.78*10*100/1 = 1778 and height = 1778, overflowing
            // vertically.
            if (aspect_width > aspect_height)
            {
                width = Camera.main.aspect * 2 * Camera.main.orthographicSize * 100.0f;
                width /= (x * 100.0f);
                height = width / aspect_height;
            }
            else
            {
                height = 2 * Camera.main.orthographicSize * 100.0f;
                height /= (x * 100.0f);
                width = height * aspect_height;
            }

            rt.sizeDelta = new Vector2(width, height);
        }
        else
        {
            rt.sizeDelta = size_delta;
        }

        img.sprite = sprite;
        img.material = new Material(shader);
        img.material.SetFloat("_Distance", 0f);
        StartCoroutine(Fade(old_img, img));
    }

    /// <summary>
    /// Alpha is elapsed time over 0.5 s, clamped to 1; after 0.25 s both images sit at 0.5. Once
    /// time passes 0.5 s the clone is destroyed and new_img is recorded.
    /// </summary>
    IEnumerator Fade(Image old_img, Image new_img)
    {
        var cur_time = 0f;
        while (true)
        {
            if (old_img == null)
            {
                yield break;
            }
            cur_time += Time.deltaTime;
            var x = cur_time / _MaxTime;

            if (x > 1f)
                x = 1f;

            old_img.color = new Color(old_img.color.r,old_img.color.g,old_img.color.b, 1f - x);
            new_img.color = new Color(new_img.color.r, new_img.color.g, new_img.color.b, x);

            if (cur_time > _MaxTime)
            {
                Destroy(old_img.gameObject);
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        _backgroundImage = new_img;
    }

    /// <summary>
    /// Does nothing until at least one fade has completed.
    /// </summary>
    public void RemoveBlurBackground()
    {
        if (_backgroundImage)
        {
            var list = new List<GameObject>();
            list.Add(_backgroundImage.gameObject);
            StoryUtility.BlurObject(list, 0f, this);
        }
    }
}
