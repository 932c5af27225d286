/*
 * Controls one gallery tile. Setup gives it the unlocked look with a thumbnail and a click
 * callback, and premium tiles also hide the gold lock and turn on the wink effects.
 * SetupUnlockable adds an unlock button, and Lock and LockGold choose the lock page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGalleryImage : MonoBehaviour
{
    [SerializeField]
    private UIAssetLoading thumbnail;

    [SerializeField]
    private GameObject lockImage;

    [SerializeField]
    private Button button;

    [SerializeField]
    private GameObject unlockableLabel;

    [SerializeField]
    private ButtonManager unlockButton;

    private bool premium;

    [Header("Premium")]
    [SerializeField]
    private GameObject lockGoldImg;

    [SerializeField]
    private GameObject[] winkEffect;

    [SerializeField]
    private Pritaza.UIKit.PageSelecter pageSelecter;

    private void ActiveEffect()
	{
        if (winkEffect == null)
        {
            return;
        }

        for (int i = 0; i < winkEffect.Length; i++)
        {
            // Every array entry must be assigned, because null elements are not skipped.
            winkEffect[i].SetActive(true);
        }
    }

    public void Setup(Action<Action<Sprite>> loadThumbnail, bool premium, Action callback)
    {
        this.premium = premium;
        if (premium)
        {
            if (lockGoldImg != null)
            {
                lockGoldImg.SetActive(false);
            }

            ActiveEffect();
        }
        if (lockImage != null)
        {
            lockImage.SetActive(false);
        }

        if (button != null)
        {
            button.gameObject.SetActive(true);

            if (thumbnail != null)
            {
                // The thumbnail loads only when the button exists, so a tile without a button
                // shows no image.
                thumbnail.LoadImage(loadThumbnail, false);
            }

            var cbInvoker = button.GetComponent<ButtonManager>();
            if (cbInvoker)
            {
                // AddListener stacks a handler on each Setup, unlike the replacing call used for
                // the unlock button.
                cbInvoker.AddListener(delegate { callback?.Invoke(); });
            }
        }
    }

    public void SetupUnlockable(Action callback)
    {
        if (unlockableLabel != null)
        {
            unlockableLabel.SetActive(true);
        }
        if (unlockButton != null)
        {
            unlockButton.Interatable(true);
            unlockButton.AddAndReplaceListener(callback);
        }
    }

    public void LockGold()
	{
        // Page 1 is the gold (premium) lock and page 0 the plain lock.
        pageSelecter.SetSelectPage(1);
    }

    public void Lock()
	{
        pageSelecter.SetSelectPage(0);
    }
}
