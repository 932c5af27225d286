/*
 * Displays one sprite as an image viewer that closes itself. Setup stores fadeTime, which Close
 * reuses: a nonzero value fades the image in on setup and out on close, and zero makes both
 * instant. Every close path runs the caller's callback and then destroys this object, and the back
 * action registered in Setup closes it the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatImage : MonoBehaviour
{
    [SerializeField]
    private Button[] buttonClose;

    [SerializeField]
    private Image image;

    [SerializeField]
    private AspectRatioFitter aspectRatioFitter;

    /// <summary>
    /// A value of zero, or one approximately equal to it by Mathf.Approximately, means no fade.
    /// </summary>
    private float fadeTime;

    private int backQueueIndex = -1;

    public void Setup(Sprite sprite, System.Action onCloseCallback = null, System.Action onFadeComplete = null)
    {
        Setup(sprite, 0.0f, onCloseCallback, onFadeComplete);
    }

    public void Setup(Sprite sprite, float fadeTime, System.Action onCloseCallback, System.Action onFadeComplete = null)
    {
        this.fadeTime = fadeTime;

        if (buttonClose != null)
        {
            foreach (var item in buttonClose)
            {
                if (item)
                {
                    item.onClick.AddListener(() =>
                    {
                        Close(onCloseCallback);
                        AndroidBackButton.RemoveAction(backQueueIndex);
                    });
                }
            }
        }

        // The close buttons are wired before this check, so with a null sprite they still close
        // the viewer, but the image, fade, aspect ratio and back action are all skipped.
        if (!sprite) return;

        if (image)
        {
            image.sprite = sprite;    
        }
        
        //Fade
        if(!Mathf.Approximately(fadeTime, 0f))
        {
            StartCoroutine(Utility.FadeUpImage(image, fadeTime, () =>
            {
                onFadeComplete?.Invoke();
            }));
        }

        if (aspectRatioFitter)
        {
            // The aspect ratio is width over height; for example, a 1920x1080 sprite gives about
            // 1.78.
            aspectRatioFitter.aspectRatio = sprite.rect.width / sprite.rect.height;
        }
        
        backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction()
        {
            Action = new System.Action(() =>
            {
                Close(onCloseCallback);
            }), 
            
            RemoveFromQueue = true
        });
    }

    public void Close(System.Action onCloseCallback = null)
    {
        // With a fade, the callback and the destroy wait until the fade-out finishes.
        if(!Mathf.Approximately(fadeTime, 0f))
        {
            StartCoroutine(Utility.FadeDownImage(image, fadeTime, () =>
            {
                onCloseCallback?.Invoke();
                Destroy(this.gameObject);
            }));
        }
        else
        {
            onCloseCallback?.Invoke();
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        AndroidBackButton.RemoveAction(backQueueIndex);
    }
}
