/*
 * When it starts, fades the attached Image from transparent up to its configured alpha over half a
 * second. If `_FreezeBlank` is set, it instead makes the image fully transparent at once. Without
 * an Image it does nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 調整遊戲介面 封鎖背景
/// </summary>
public class FreezeGround : MonoBehaviour
{
    [SerializeField] private bool _FreezeBlank;

    protected IEnumerator Start()
    {
        Image image = GetComponent<Image>();

        if (image == null)
        {
            yield break;
        }

        Color color = image.color;

        Color dest = new Color(color.r, color.g, color.b, color.a);
        Color src = new Color(color.r, color.g, color.b, 0);

        if (_FreezeBlank)
        {
            image.color = src;
            yield break;
        }

        float d = 0.5f;
        float cur = 0f;
        while (true)
        {
            cur += Time.deltaTime;
            float r = cur / d;
            // The ratio is clamped so the last frame lands exactly on the configured alpha; for
            // example, at cur = 0.25, r = 0.5 gives half the alpha.
            if (r > 1f)
            {
                r = 1f;
            }

            image.color = Color.Lerp(src, dest, r);
            if (cur > d)
            {
                break;
            }

            yield return new WaitForEndOfFrame();

        }
    }
}
