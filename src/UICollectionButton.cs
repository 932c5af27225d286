/*
 * Fills one collection entry with name and count texts, an image fetched through the caller's
 * loader, a click callback, and a lock label with a countdown. Setup skips any field that is not
 * assigned. The entry counts as locked only when UnlockParam says it is unlockable and time
 * remains. In that case the label is shown and CountdownTimerUI gets the remaining seconds,
 * converted by Utility, together with a fixed message string.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICollectionButton : MonoBehaviour
{
    /// <summary>
    /// Pairs the unlockable flag with the remaining time in seconds, which Setup hands to the
    /// countdown conversion.
    /// </summary>
    public record UnlockParam
    {
        public bool unlockable;
        public ulong remainTime;

        public UnlockParam(bool unlockable, ulong remainTime)
        {
            this.unlockable = unlockable;
            this.remainTime = remainTime;
        }
    }
    
    [SerializeField] private Text collectionName = null;
    [SerializeField] private Text collectionCount = null;
    [SerializeField] private Button button = null;

    [SerializeField] private UIAssetLoading collectionImage = null;

    [SerializeField] private GameObject unlockLabel = null;
    [SerializeField] private UIText remainTimeText = null;
    [SerializeField] private CountdownTimerUI countTimeUI = null;

    public void Setup(string name, string count, Action<Action<Sprite>> loadImage, Action callback, UnlockParam unlockParam)
    {
        if (collectionName != null)
        {
            collectionName.text = name;
        }
        if (collectionCount != null)
        {
            collectionCount.text = count;
        }
        if(collectionImage != null)
        {
            collectionImage.LoadImage(loadImage);
        }
        if (button != null)
        {
            // The click is registered on the ButtonManager found on the button's GameObject; if
            // there is none, clicks do nothing here.
            var btn = button.GetComponent<ButtonManager>();
            if (btn != null)
            {
                btn.AddListener(() =>
                {
                    callback?.Invoke();
                }, true);
            }
        }

        // Example: unlockable true with remainTime 0 gives false, so the label is hidden and no
        // timer starts.
        var isLock = unlockParam.unlockable && unlockParam.remainTime > 0;
        if (unlockLabel != null)
        {
            unlockLabel.SetActive(isLock);
        }

        if (isLock && countTimeUI != null)
        {
            countTimeUI.SetupTimer(CountdownTimerUI.TimerType.Short, Utility.ConvertSecondToDateTime((int)unlockParam.remainTime), remainTimeText, "หมดเวลาสำหรับการปลดล็อก", "");
        }
    }
    
    public struct Param
    {
        public string Name;
        public int CollectCount;
        public int CollectMax;
        public Action<Action<Sprite>> LoadImage;
        public Action Callback;
    }
}
