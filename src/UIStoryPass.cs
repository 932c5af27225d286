/*
 * Shows a story-pass banner with buy buttons and a free-reading countdown for one story. Setup
 * stores the Param, wires the buttons and attaches or reuses a CountdownTimerUI. It then
 * subscribes to pass-status and cooldown updates through the delegates it receives, and the
 * handlers filter those updates by the stored StoryId. OnDestroy uses the stored Param's clear
 * delegates to drop the subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryPass : MonoBehaviour
{
    public struct Param
    {
        public int StoryId;
        public bool IsActive;
        public DateTime? StoryPassTimer;
        public System.Action OnBuyOneDay;
        public System.Action OnBuyWeek;
        public System.Action<System.Action<Dictionary<int, StoryContent.StoryPassData>>> SubscribeOnStoryPassUpdate;
        public System.Action ClearOnStoryPassUpdate;
        public System.Action<System.Action<StoryContent.StoryPassCooldownTimerData>> SubscribeOnStoryPassCooldownTimer;
        public System.Action<System.Action<StoryContent.StoryPassCooldownTimerData>> UnsubscribeOnStoryPassCooldownTimer;
        public System.Action ClearOnStoryPassCooldownTimer;
    }

    [SerializeField]
    private ButtonManager oneDay;
    [SerializeField]
    private ButtonManager week;

    [SerializeField]
    private Text timer;

    [SerializeField]
    private GameObject storyPassObj;
    [SerializeField]
    private GameObject storyPasstimerObj;

    private Param param;
    private CountdownTimerUI cooldownTimer;

    public void Setup(Param param)
    {
        this.param = param;

        ActiveStoryPass(param.IsActive);

        if (this.oneDay != null)
        {
            this.oneDay.AddAndReplaceListener(param.OnBuyOneDay, false);
        }
        if (this.week != null)
        {
            this.week.AddAndReplaceListener(param.OnBuyWeek, false);
        }

        cooldownTimer = GetComponent<CountdownTimerUI>();
        if (cooldownTimer == null)
        {
            cooldownTimer = gameObject.AddComponent<CountdownTimerUI>();
        }

        // Unsubscribing first stops repeated Setup calls from registering this handler twice,
        // since delegates made from the same method on the same instance compare equal.
        param.UnsubscribeOnStoryPassCooldownTimer?.Invoke(OnStoryPassCooldownTimer);
        param.SubscribeOnStoryPassCooldownTimer?.Invoke(OnStoryPassCooldownTimer);

        // Listeners are cleared before new ones are added so that repeated Setup calls do not
        // stack them.
        cooldownTimer.OnUpdateTime.RemoveAllListeners();
        cooldownTimer.OnUpdateTime.AddListener((remainingTime) =>
        {
            if (remainingTime > 0)
            {
                if (storyPasstimerObj != null)
                {
                    storyPasstimerObj.SetActive(true);
                }
            }
        });
        cooldownTimer.OnTimeEmpty.RemoveAllListeners();
        cooldownTimer.OnTimeEmpty.AddListener(() =>
        {
            timer.text = "";
            if (storyPasstimerObj != null)
            {
                storyPasstimerObj.SetActive(false);
            }
        });
        // The nullable StoryPassTimer is handed straight to the timer, together with a fixed
        // prefix label.
        cooldownTimer.SetupTimer(CountdownTimerUI.TimerType.Short, param.StoryPassTimer, timer , null, "เหลือเวลาอ่านฟรีในอีก");

        param.ClearOnStoryPassUpdate?.Invoke();
        param.SubscribeOnStoryPassUpdate?.Invoke(OnStoryPassUpdate);
    }

    private void OnStoryPassCooldownTimer(StoryContent.StoryPassCooldownTimerData data)
    {
        // Cooldown events for other stories are ignored.
        if (param.StoryId != data.StoryId)
        {
            return;
        }

        cooldownTimer.UpdateTimerUI(data.Timer);
    }

    private void OnStoryPassUpdate(Dictionary<int, StoryContent.StoryPassData> data)
    {
        // A story missing from the update dictionary hides the pass, just as a false status does.
        if (data.ContainsKey(param.StoryId))
        {
            ActiveStoryPass(data[param.StoryId].Status);
        }
        else
        {
            ActiveStoryPass(false);
        }
    }

    private void ActiveStoryPass(bool active)
    {
        if (storyPassObj != null)
        {
            storyPassObj.SetActive(active);
        }
    }

    protected void OnDestroy()
    {
        // A default Param means Setup never ran, so there are no subscriptions to clear.
        if (!param.Equals(default(Param)))
        {
            param.ClearOnStoryPassUpdate?.Invoke();
            param.ClearOnStoryPassCooldownTimer?.Invoke();
        }
    }
}
