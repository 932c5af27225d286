/*
 * Lists collection entries in two steps. PreSetup rebuilds the given number of template instances
 * under the parent. AssignData then fills instance i from param[i] and galleryUnlockDatas[i].
 * PreSetup must run first with a count of at least param.Length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class UICollection : MonoBehaviour
{
    public struct Param
    {
        public string                           Name;
        public string                           Count;
        public string                           MaxCount;
        public Action<Action<Sprite>>           LoadImage;
        public Action                           Callback;
        public bool                             Unlockable;
        public float                            UnlockRemainTime;
    }

    [SerializeField] private Transform          collectionParent;
    [SerializeField] private GameObject         collectionTemplate;
    [SerializeField] private GameObject         collectionGroup;

    private readonly List<GameObject>           collectionObjs = new List<GameObject>();

    public void PreSetup(int count)
    {
        if (collectionParent.childCount > 0)
        {
            // Children are destroyed from last to first, and the list is cleared so it holds only
            // the new instances.
            for (int i = collectionParent.childCount - 1; i >= 0; i--)
            {
                Destroy(collectionParent.GetChild(i).gameObject);
            }
        }
        collectionObjs.Clear();

        for (int i = 0; i < count; i++)
        {
            collectionObjs.Add(Instantiate(collectionTemplate, collectionParent));
        }

        if (collectionGroup != null)
        {
            // The whole group is hidden when there are no entries.
            collectionGroup.SetActive((count > 0));
        }
    }

    public void AssignData(Param[] param, GalleryUnlockData[] galleryUnlockDatas)
    {
        for (int i = 0; i < param.Length; i++)
        {
            var data = param[i];
            // Stops at the first empty list or destroyed entry, leaving later entries unfilled.
            if (collectionObjs.Count <= 0)
                return;
            if (collectionObjs[i] == null)
                return;

            var collectionButton = collectionObjs[i].GetComponent<UICollectionButton>();
            if (collectionButton != null)
            {
                var name = data.Name;
                var count = $"{data.Count}/{data.MaxCount}";

                var unlock = false;
                ulong remainTime = 0;
                // Entries without matching unlock data stay locked with 0 remaining time.
                if (i < galleryUnlockDatas.Length)
                {
                    var galleryUnlockData = galleryUnlockDatas[i];
                    // The unlockable flag is converted with Convert.ToBoolean.
                    unlock = Convert.ToBoolean(galleryUnlockData.unlockable);
                    remainTime = galleryUnlockData.time_remain;
                }
                // The callback is wrapped, so a null Callback makes the click do nothing.
                collectionButton.Setup(name, count, data.LoadImage, () =>
                {
                    data.Callback?.Invoke();
                },
                    new UICollectionButton.UnlockParam(unlock, remainTime));
            }
        }
    }
}
