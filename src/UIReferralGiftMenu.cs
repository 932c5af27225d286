/*
 * A referral gift menu entry that shows a countdown and stays visible only while a gift timer is
 * set. Setup finds or adds a CountdownTimerUI and subscribes two handlers to the timer feed:
 * visibility and countdown display. OnDestroy unsubscribes the same handlers.
 */
using System;
using UnityEngine;

public class UIReferralGiftMenu : MonoBehaviour
{
    public struct Param
    {
        public DateTime? ReferralGiftTimer;
        public Action<Action<DateTime?>> SubscribeOnReferralGiftTimer;
        public Action<Action<DateTime?>> UnsubscribeOnReferralGiftTimer;
    }

    [SerializeField]
    private UnityEngine.UI.Text timerText;

    private Param param;

    private CountdownTimerUI cooldownTimer;

    public void Setup(Param param)
    {
        this.param = param;

        cooldownTimer = GetComponent<CountdownTimerUI>();
        if (cooldownTimer == null)
        {
            cooldownTimer = gameObject.AddComponent<CountdownTimerUI>();
        }

        // OnActiveMenu shows the menu only while a time value is set.
        param.SubscribeOnReferralGiftTimer?.Invoke(OnActiveMenu);
        param.SubscribeOnReferralGiftTimer?.Invoke(OnUpdateTimerUI);

        // The countdown starts from the initial timer value, with no prefix label.
        cooldownTimer.SetupTimer(CountdownTimerUI.TimerType.Short, param.ReferralGiftTimer, timerText, null, null);
    }

    private void OnUpdateTimerUI(DateTime? time)
    {
        if (cooldownTimer != null)
        {
            cooldownTimer.UpdateTimerUI(time);
        }
    }

    private void OnActiveMenu(DateTime? time)
    {
        if (gameObject != null)
        {
            // A null time hides the whole object, and any value shows it.
            gameObject.SetActive(time.HasValue);
        }
    }

    protected void OnDestroy()
    {
        if (!param.Equals(default(Param)))
        {
            // The same method groups are passed as at subscription, and C# delegates built from
            // the same method and target compare equal, so they match the earlier subscriptions.
            param.UnsubscribeOnReferralGiftTimer?.Invoke(OnActiveMenu);
            param.UnsubscribeOnReferralGiftTimer?.Invoke(OnUpdateTimerUI);
        }
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
