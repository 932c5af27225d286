/*
 * Referral code entry with a gift button gated by a countdown. Setup fills the code field, wires
 * the edit and get-gift buttons, and finds or adds a CountdownTimerUI. It subscribes two handlers
 * to the external timer feed: one enables the gift button and shows the blocking overlay, and the
 * other pushes new times into the countdown display. OnDestroy asks the owner to clear that
 * subscription.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIReferralGift : MonoBehaviour
{
    public struct Param
    {
        public string InviteReferralCode;
        public DateTime? ReferralGiftTimer;
        public Action<string> OnGetGift;
        public Action<Action<DateTime?>> SubscribeOnReferralGiftTimer;
        public Action ClearOnReferralGiftTimer;
    }

    [SerializeField]
    private InputField inputField;

    [SerializeField]
    private ButtonManager edit;

    [SerializeField]
    private ButtonManager getGift;

    [SerializeField]
    private Text timerText;

    [SerializeField]
    private GameObject getGiftBlocking;

    /// <summary>
    /// Kept for OnDestroy, so the clear callback can be reached after Setup.
    /// </summary>
    private Param param;

    private CountdownTimerUI cooldownTimer;

    public void Setup(Param param)
    {
        this.param = param;

        if (inputField != null)
        {
            inputField.text = !string.IsNullOrEmpty(param.InviteReferralCode) ? param.InviteReferralCode : "";

            if (edit != null)
            {
                edit.AddAndReplaceListener(() =>
                {
                    // Each press flips whether the code field can be edited.
                    inputField.interactable = !inputField.interactable;
                });
            }

            if (getGift != null)
            {
                getGift.AddAndReplaceListener(() =>
                {
                    // Leading and trailing whitespace is trimmed from the code before it is passed
                    // on.
                    param.OnGetGift?.Invoke(inputField.text.Trim());
                });
            }
        }

        // Reuses an existing CountdownTimerUI on this object, so repeated Setup calls do not stack
        // components.
        cooldownTimer = GetComponent<CountdownTimerUI>();
        if (cooldownTimer == null)
        {
            cooldownTimer = gameObject.AddComponent<CountdownTimerUI>();
        }

        param.SubscribeOnReferralGiftTimer?.Invoke(OnActiveGetGift);
        param.SubscribeOnReferralGiftTimer?.Invoke(OnUpdateTimerUI);

        cooldownTimer.OnTimeEmpty.RemoveAllListeners();
        cooldownTimer.OnTimeEmpty.AddListener(() =>
        {
            timerText.text = "";
        });

        // The countdown starts from the initial timer value, with a prefix label in front of the
        // time.
        cooldownTimer.SetupTimer(CountdownTimerUI.TimerType.Short, param.ReferralGiftTimer, timerText, null, "เหลือเวลาอีก");
    }

    private void OnActiveGetGift(DateTime? time)
    {
        if (getGift != null && getGiftBlocking != null)
        {
            // The button is interactable only while the converted timer is above zero seconds, and
            // the overlay is shown otherwise.
            var isInteractable = Utility.ConvertTimerToSecond(time) > 0;

            getGift.Interatable(isInteractable);
            getGiftBlocking.SetActive(!isInteractable);
        }
    }

    private void OnUpdateTimerUI(DateTime? time)
    {
        if (cooldownTimer != null)
        {
            cooldownTimer.UpdateTimerUI(time);
        }
    }

    protected void OnDestroy()
    {
        // If Setup never ran, param still equals its default, so nothing is cleared.
        if (!param.Equals(default(Param)))
        {
            param.ClearOnReferralGiftTimer?.Invoke();
        }
    }
}
