/*
 * Rebuilds a gallery grid from Param. It clears the old entries, sets the collection name and
 * count, and creates one image per GalleryParam. Locked entries get a plain or gold lock, unlocked
 * ones get a thumbnail and a click callback, and locked ones also get an unlock action when
 * Unlockable is set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGallery2 : MonoBehaviour
{
    public struct GalleryParam
    {
        public bool Unlock;
        public bool Premium;
        public Action<Action<Sprite>> LoadThumbnail;
        public Action Callback;
        public Action UnlockCallback;
    }

    public struct Param
    {
        public GalleryParam[] GalleryParams;
        public string CollectionName;
        public string CollectionCount;
        public bool Unlockable;
    }

    [SerializeField]
    private Transform galleryParent;

    [SerializeField]
    private GameObject galleryTemplate;

    [SerializeField]
    private UIText collectionNameText;

    [SerializeField]
    private UIText collectionCountText;

    [SerializeField]
    private ScrollRect scroll;

    public void Setup(Param param)
	{
        if (galleryParent.childCount > 0)
		{
			for (int i = galleryParent.childCount - 1; i >= 0; i--)
			{
                // Destroy is deferred to the end of the frame, so the old children still exist
                // while the new ones are created.
                Destroy(galleryParent.GetChild(i).gameObject);
            }
		}

        if (collectionNameText != null)
		{
            collectionNameText.text = param.CollectionName;
		}

        if (collectionCountText != null)
		{
            collectionCountText.text = param.CollectionCount;
		}

        for (int i = 0; i < param.GalleryParams.Length; i++)
		{
            var gallery = Instantiate(galleryTemplate, galleryParent).GetComponent<UIGalleryImage>();
            int thisIndex = i;

            if (gallery != null)
			{
                // A Premium flag picks the gold lock for a locked entry and the premium look for
                // an unlocked one.
                if (param.GalleryParams[i].Unlock == false)
				{
                    if (param.GalleryParams[i].Premium)
					{
                        gallery.LockGold();
					}
                    else
					{
                        gallery.Lock();
					}
				}

                if (param.GalleryParams[i].Unlock)
                {
                    bool isPremium = param.GalleryParams[i].Premium;
                    gallery.Setup(param.GalleryParams[i].LoadThumbnail, isPremium, delegate
                    {
                        // The closure reads the params array at click time, through the captured
                        // index.
                        param.GalleryParams[thisIndex].Callback?.Invoke();
                    });
                }
                else if (param.Unlockable)
				{
                    gallery.SetupUnlockable(delegate
                    {
                        param.GalleryParams[thisIndex].UnlockCallback?.Invoke();
                    });
                }
            }
		}
	}

    /// <summary>
    /// Resetting to 1 returns the scroll view to the top the next time it is shown.
    /// </summary>
    protected void OnDisable()
    {
        if (scroll != null)
        {
            scroll.verticalNormalizedPosition = 1.0f;
        }
    }
}
