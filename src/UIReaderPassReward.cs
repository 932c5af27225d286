/*
 * Shows one reading-pass reward marker: it selects the reward picture by index, labels the
 * required progress and the amount, and toggles its reached state.
 */
using UnityEngine;
using Pritaza.UIKit;

public class UIReaderPassReward : MonoBehaviour
{
    [SerializeField] GameObject activedRewardObj;
    [SerializeField] PageSelecter rewardSelecter;
    [SerializeField] UIText progressValueText;
    [SerializeField] UITextTMP rewardAmountText;

    public void Setup(bool actived, int progress, int rewardIndex, int rewardAmount)
    {
        if (rewardSelecter)
        {
            rewardSelecter.SetSelectPage(rewardIndex);
        }

        if (progressValueText)
        {
            progressValueText.text = progress.ToString() + " ตอน";
        }

        if (rewardAmountText)
        {
            // An amount of 3 is shown as "x3".
            rewardAmountText.SetMessage("x" + rewardAmount.ToString());
        }

        UpdateActived(actived);
    }

    /// <summary>
    /// Also called by UIReaderPassProgress whenever the bar value changes.
    /// </summary>
    public void UpdateActived(bool actived)
    {
        if (activedRewardObj)
        {
            activedRewardObj.SetActive(actived);
        }
    }
}
