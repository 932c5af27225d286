/*
 * Button with a countdown timer and a bonus count. Each setter skips its work when the referenced
 * object is unassigned, and GetTimerText hands out the Text itself for callers that write to it
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVideoAdsButton : UIWithNotice
{
    [SerializeField] Text timer;
    [SerializeField] GameObject timerParent;
    [SerializeField] UIText bonusRemainText;

    public void SetTimerText(string timer)
    {
        if (this.timer != null)
        {
            this.timer.text = timer;
        }
    }

    public void SetBonusRemainText(string bonusRemain)
    {
        if (bonusRemainText != null)
        {
            bonusRemainText.text = bonusRemain;
        }
    }

    public void SetActiveTimerParent(bool active)
    {
        if (timerParent != null)
        {
            timerParent.SetActive(active);
        }
    }

    public Text GetTimerText()
    {
        return timer;
    }
}
