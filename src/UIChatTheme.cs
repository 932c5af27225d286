/*
 * Applies a color and sprite theme to the chat screen: the header, header text, five control
 * buttons and the background. Button sprites and the background image come through loader
 * delegates that receive an assignment callback, so sprites may arrive after Setup returns. SetBG
 * clones the current background, loads a new sprite into the clone by name, then cross-fades and
 * makes the clone the current background.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIChatTheme : MonoBehaviour
{
    /// <summary>
    /// loadImage is called with a callback that assigns the delivered sprite. A null loader leaves
    /// the button's sprite as it is.
    /// </summary>
    [Serializable]
    public struct ButtonImageParam
    {
        public Color color;
        public Action<Action<Sprite>> loadImage;
    }

    public struct Param
    {
        public Color                            HeaderColor;
        public int                              HeaderAlpha;
        public Sprite                           HeaderSprite;
        public Color                            HeaderTextColor;
        public ButtonImageParam                 playButtonImage;
        public ButtonImageParam                 pauseButtonImage;
        public ButtonImageParam                 skipButtonImage;
        public ButtonImageParam                 backButtonImage;
        public ButtonImageParam                 exitButtonImage;
        public Action<Action<Sprite>>           LoadBackground;
    }

    [SerializeField] private Image              header;
    [SerializeField] private UIAssetLoading    background;
    [SerializeField] private Text               headerText;
    
    [SerializeField]
    private Image backBtn;
    [SerializeField]
    private Image exitBtn;
    [SerializeField]
    private Image playBtn;
    [SerializeField]
    private Image pauseBtn;
    [SerializeField]
    private Image skipBtn;

    [SerializeField] private Shader shader;

    /// <summary>
    /// Each target is skipped when unassigned. Button colors are applied right away, before any
    /// sprite arrives.
    /// </summary>
    public void Setup(Param param)
    {
        if (header != null)
        {
            // Without a sprite, the color is applied only when it is not the all-zero default.
            if (!param.HeaderSprite)
            {
                // A default (all-zero) color counts as unset here.
                if (!param.HeaderColor.Equals(new Color()))
                    header.color = param.HeaderColor;
            }
            else
            { 
                // A sprite named "default" keeps the header's current sprite. The color is still
                // applied, even when it is all-zero.
                if (!param.HeaderSprite.name.Equals("default"))
                    header.sprite = param.HeaderSprite;
                header.color = param.HeaderColor;
            }
        }

        if (headerText)
        {
            headerText.color = param.HeaderTextColor;
        }
        if (playBtn)
        {
            playBtn.color = param.playButtonImage.color;
            param.playButtonImage.loadImage?.Invoke(
                sprite =>
                {
                    playBtn.sprite = sprite;
                });
        }
        if (pauseBtn)
        {
            pauseBtn.color = param.pauseButtonImage.color;
            param.pauseButtonImage.loadImage?.Invoke(
                sprite =>
                {
                    pauseBtn.sprite = sprite;
                });
        }
        if (skipBtn)
        {
            skipBtn.color = param.skipButtonImage.color;
            param.skipButtonImage.loadImage?.Invoke(
                sprite =>
                {
                    skipBtn.sprite = sprite;
                });
        }
        if (backBtn)
        {
            backBtn.color = param.backButtonImage.color;
            param.backButtonImage.loadImage?.Invoke(
                sprite =>
                {
                    backBtn.sprite = sprite;
                });
        }
        if (exitBtn)
        {
            exitBtn.color = param.exitButtonImage.color;
            param.exitButtonImage.loadImage?.Invoke(
                sprite =>
                {
                    exitBtn.sprite = sprite;
                });
        }
        if (background != null)
        {
            // The background loader is passed as is; UIAssetLoading decides how it is called.
            background.LoadImage(param.LoadBackground);
        }
    }

    /// <summary>
    /// The clone is placed as the next sibling, so it draws above the old background. The swap
    /// happens only after the named sprite has loaded through state.AssetsLoader.
    /// </summary>
    public void SetBG(Sprite sprite, SceneChatState state)
    {
        if (!background) return;

        var siblingIndex = background.transform.GetSiblingIndex();
        var bgInstance = Instantiate(background.gameObject, background.transform.parent);
        bgInstance.transform.SetSiblingIndex(siblingIndex + 1);
        var bg = bgInstance.GetComponent<UIAssetLoading>();
        if (background.TryGetComponent(out Image image))
        {
            if (!shader) return;
            image.material = new Material(shader);
        }

        bg.LoadImage(
            callback =>
            {
                state.AssetsLoader.LoadBG(sprite.name
                    , loadedSprite =>
                    {
                        callback?.Invoke(loadedSprite);
                        // The arguments are evaluated before the reassignment below, so the fade
                        // gets the old background. The next SetBG then clones the new one.
                        StartCoroutine(FadeBackground(background, bg));
                        background = bg;
                    });
            });
    }

    /// <summary>
    /// Alpha ramps linearly: the old image goes to 1-p and the new one to p, with p being elapsed
    /// time over maxFadeTime, capped at 1. For example, with 0.5 s and 0.1 s frames, p runs 0.2,
    /// 0.4 and so on. The old object is destroyed on the first frame past maxFadeTime.
    /// </summary>
    IEnumerator FadeBackground(UIAssetLoading oldObj, UIAssetLoading newObj, float maxFadeTime = .5f)
    {
        var oldImg = oldObj.GetImage();
        var newImg = newObj.GetImage();
        if (!oldImg || !newImg)
            yield return null;

        var currentTime = 0f;
        var loopCount = 0;

        do
        {
            currentTime += Time.deltaTime;
            var percentComplete = currentTime / maxFadeTime;
            if (percentComplete > 1)
                percentComplete = 1;
            oldImg.color = new Color(oldImg.color.r, oldImg.color.g, oldImg.color.b, 1f - percentComplete);
            newImg.color = new Color(newImg.color.r, newImg.color.g, newImg.color.b, percentComplete);

            if (currentTime > maxFadeTime)
            {
                Destroy(oldObj.gameObject);
                break;
            }
            loopCount++;
            // One WaitForUpdate is yielded between fade steps.
            yield return new WaitForUpdate();
        }
        while (currentTime - Time.deltaTime < maxFadeTime);

        yield return null;
    }
}
