/*
 * Shows story CG images by rotating through a pool of Image slots. SetCG hides the current slot,
 * faded or at once, then advances round-robin to the next slot and, when a sprite is given, shows
 * it there, sized through an optional AspectRatioFitter. The blocker object is hidden when the old
 * image is cleared and again when a new one is shown. RemoveCG is SetCG with no sprite, which only
 * clears.
 */
using UnityEngine;
using UnityEngine.UI;


public class UINovelCG : MonoBehaviour {
    [SerializeField]
    private Image[] buffer;

    [SerializeField]
    private GameObject blocker;

    private int currentBuffer;

    public void SetCG(Sprite sprite, bool fade, bool blockRaycast = true) {
        if (buffer.Length == 0) { return; }

        var current = buffer[currentBuffer];

        if (current.sprite != null) {
            if (fade) {
                // The old image stops catching clicks only when its fade-out has finished.
                StartCoroutine(Utility.FadeDownImage(current, 0.5f, () => current.raycastTarget = false));
                if (blocker != null) {
                    StartCoroutine(Utility.FadeDownImage(blocker.GetComponent<Image>(), 0.5f, () => SetActiveBlocker(false)));
                }
            } else {
                current.color = new Color(current.color.r, current.color.g, current.color.b, 0);
                current.raycastTarget = false;
                if (blocker != null) {
                    var blockerImage = blocker.GetComponent<Image>();
                    if (blockerImage != null) {
                        blockerImage.color = new Color(blockerImage.color.r, blockerImage.color.g, blockerImage.color.b, 0);
                    }
                    SetActiveBlocker(false);
                }
            }
        }

        // The slot index wraps round: with two buffers, index 1 becomes 2 and then 0.
        currentBuffer++;
        if (currentBuffer >= buffer.Length) {
            currentBuffer = 0;
        }

        var nextImage = buffer[currentBuffer];

        // With a null sprite the next slot is selected but left as it is, so the following call
        // clears that slot's old sprite.
        if (sprite != null) {
            SetActiveBlocker(false);
            nextImage.sprite = sprite;
            nextImage.SetNativeSize();

            var fitter = nextImage.GetComponent<AspectRatioFitter>();
            if (fitter != null) {
                fitter.aspectRatio = sprite.rect.width / sprite.rect.height;
                // Only a 3840×3840 sprite fills and crops the parent; every other size is fitted
                // inside it.
                if (sprite.rect.width == 3840 && sprite.rect.height == 3840) {
                    fitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
                } else {
                    fitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
                }
            }
            if (fade) {
                // Whether the new image blocks clicks is applied only after the fade-in ends.
                StartCoroutine(Utility.FadeUpImage(nextImage, 0.5f, () => SetRaycastTarget(nextImage, blockRaycast)));
            } else {
                nextImage.color = new Color(nextImage.color.r, nextImage.color.g, nextImage.color.b, 1);
                SetRaycastTarget(nextImage, blockRaycast);
            }
        }
    }

    public void RemoveCG(bool fade) {
        SetCG(null, fade);
    }

    private void SetRaycastTarget(Image image, bool blockRaycast) {
        if (image) {
            image.raycastTarget = blockRaycast;
        }
    }

    private void SetActiveBlocker(bool active) {
        if (blocker != null) {
            blocker.SetActive(active);
        }
    }
}
