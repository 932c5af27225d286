/*
 * Sets up one mission row: the description, progress shown as a count or a countdown, reward
 * amounts, and an action button. The button's label, listener and visual page depend on whether
 * the mission is claimed, done, or still waiting on a story, shop or ad action. Time-based
 * missions switch to a claim button when their countdown fires. Each frame, Update scrolls a
 * description that is wider than its viewport in a loop: wait, scroll to the end, pause, then jump
 * back.
 */
using System;
using UnityEngine;
using Pritaza.UIKit;
using UnityEngine.UI;

public class UIRewardPageMissionDetail : MonoBehaviour
{
    [SerializeField] UITextTMP descText;
    [SerializeField] UIText progressText;
    [SerializeField] PageSelecter reward;
    [SerializeField] UITextTMP[] rewardAmountTexts;
    [SerializeField] GameObject[] rewardAmountObjs;
    [SerializeField] Color[] rewardAmountTextColors;
    [SerializeField] ButtonManager button;
    [SerializeField] UITextTMP buttonText;
    [SerializeField] PageSelecter buttonPageSelecter;
    [SerializeField] GameObject blocker;
    [SerializeField] GameObject notice;
    
    [Header("Desc scroll field")]
    [SerializeField] ScrollRect descScrollRect;
    /// <summary>
    /// In normalized units per second: 0.2 crosses the full width in about 5 seconds.
    /// </summary>
    [SerializeField] float scrollSpeed = 0.2f;
    [SerializeField] float delayResetPosition = 2f;
    [SerializeField] float cooldownAfterReset = 1f;

    private float resetTimer;
    private float cooldownTimer;
    /// <summary>
    /// Starts true, so the first scroll waits out cooldownAfterReset.
    /// </summary>
    private bool isCooldown = true;
    private bool isAtEnd;
    
    public void Setup(SetupParam param)
    {
        // A time mission is done when no time remains (currentProgress <= 0); a count mission is
        // done at its maximum, so 5/5 is done and 3/5 is not.
        bool progressDone = param.isTimeProgress ? param.currentProgress <= 0 : param.currentProgress >= param.maxProgress;
        
        if (descText)
        {
            descText.SetMessage(param.desc);
        }

        if (progressText)
        {
            if (param.isTimeProgress)
            {
                // Reuses the row's timer component, so calling Setup again replaces the earlier
                // countdown and its listeners.
                var timer = progressText.gameObject.GetComponent<CountdownTimerUI>();
                if (timer == null)
                    timer = progressText.gameObject.AddComponent<CountdownTimerUI>();
                timer.OnTimeout.RemoveAllListeners();
                timer.OnTimeEmpty.RemoveAllListeners();
                var targetDate = param.estimateCompleteTime;
                timer.SetupTimer(CountdownTimerUI.TimerType.Short, targetDate, progressText, "", "เหลือเวลาอีก");
                // The claim button stays hidden until the countdown ends.
                SetActiveClaimRewardButton(false);
                
                // Timeout and empty both lead to the same completion handling.
                timer.OnTimeout.AddListener(() => DoAfterTimeout(param));
                timer.OnTimeEmpty.AddListener(() => DoAfterTimeout(param));
            }
            else
            {
                // Shown as a fraction, for example "3/5".
                progressText.text = string.Format("{0}/{1}", param.currentProgress, param.maxProgress);
            }
        }

        if (reward)
        {
            reward.SetSelectPage(param.rewardPage);
        }
        
        if (rewardAmountTexts != null)
        {
            for (int i = 0; i < rewardAmountTexts.Length; i++)
            {
                var text = rewardAmountTexts[i];
                var signObj = i < rewardAmountObjs.Length ? rewardAmountObjs[i] : null;
                // group is 1 with several rewards and 0 with one. It picks the colour (index 0 for
                // several, 1 for one) and is also the alpha of the parent image, so a single
                // reward shows right-aligned text over an invisible background.
                var group = param.reward.Length > 1 ? 1 : 0;
                var textColor = group > 0 ? rewardAmountTextColors[0] : rewardAmountTextColors[1];
                var textSizeDelta = param.reward.Length > 1 ? TMPro.TextAlignmentOptions.Center : TMPro.TextAlignmentOptions.MidlineRight;
                // Slots beyond the reward count hide only their sign object; the text object is
                // left as it was.
                if (i >= param.reward.Length)
                {
                    if (signObj)
                        signObj.gameObject.SetActive(false);
                    continue;
                }

                if (text)
                {
                    text.SetMessage("x " + param.reward[i].Quantity);
                    text.tmpText.color = textColor;
                    text.tmpText.alignment = textSizeDelta;
                }
                
                if (text.transform.parent.TryGetComponent(out Image img))
                {
                    img.color = new Color(img.color.r,  img.color.g,  img.color.b,  group);
                }

                if (signObj)
                {
                    signObj.gameObject.SetActive(true);
                }
            }
        }

        if (param.isClaimed)
        {
            // A claimed row shows the blocker and a disabled button on visual page 1.
            SetActiveBlocker(true);
            SetupButton(false, text: "รับแล้ว", claimed: true);
        }
        else
        {
            Action action = null;
            string btnText = "";
            bool interactable = true;
            // Shown by default; a not-done mission with an unhandled action hides it again in the
            // default case.
            SetActiveClaimRewardButton(true);
            if (progressDone == false)
            {
                switch (param.action)
                {
                    case Mission.MissionAction.Story:
                        action = param.toStoryAction;
                        btnText = "ไป";
                        break;
                    case Mission.MissionAction.Shop:
                        action = param.toShopAction;
                        btnText = "ไป";
                        break;
                    case Mission.MissionAction.Ads:
                        action = param.toAdsAction;
                        btnText = "ไป";
                        break;
                    case Mission.MissionAction.Ads_Here:
                        action = param.watchAdsHereAction;
                        btnText = "ดูเลย";
                        break;
                    default:
                        SetActiveClaimRewardButton(false);
                        break;
                }
            }
            else
            {
                // Marks the row claimed locally right after calling claimAction, without waiting
                // for any result.
                action = (() => {
                    param.claimAction?.Invoke(param.id);
                    SetupButton(false, text: "รับแล้ว", claimed: true);
                    SetActiveNotice(false);
                });
                btnText = "รับรางวัล";
                SetActiveNotice(true);
            }
            
            // When action is null the button keeps whatever listener it already had.
            SetupButton(interactable, action, btnText);
        }
        
        // Restarts the cooldown countdown and returns the description to its start for the new
        // content.
        cooldownTimer = cooldownAfterReset;
        descScrollRect.horizontalNormalizedPosition = 0f;
    }

    private void Update()
    {
        // The ScrollRect component is kept disabled so the user cannot drag it while code drives
        // its position. CanScroll reports false whenever it is enabled, so that frame only
        // disables it.
        if (CanScroll())
        {
            ValleLixescription(); 
        }
        else if(descScrollRect.enabled)
        {
            descScrollRect.enabled = false;
        }
    }

    /// <summary>
    /// param was captured when Setup ran, so isClaimed reflects that moment. The server is notified
    /// and the row is switched to its claimable state.
    /// </summary>
    private void DoAfterTimeout(SetupParam param)
    {
        NetworkHelper.SendUpdateMissionTimeProgress();
        bool interactable = !param.isClaimed;
        SetupButton(interactable, () => ClaimReward(param), "รับรางวัล");
        SetActiveNotice(interactable);
        progressText.text = "สำเร็จแล้ว";
        SetActiveClaimRewardButton(true);
    }
    
    private void SetActiveClaimRewardButton(bool active)
    {
        if (button)
        {
            button.gameObject.SetActive(active);
        }
    }
    
    private void ClaimReward(SetupParam param)
    {
        param.claimAction?.Invoke(param.id);
        SetupButton(false, text: "รับแล้ว", claimed: true);
        SetActiveNotice(false);
    }

    /// <summary>
    /// An empty text keeps the current label, a null action keeps the current listener, and claimed
    /// selects page 1 instead of page 0.
    /// </summary>
    private void SetupButton(bool interactable, Action action = null, string text = "", bool claimed = false)
    {
        if (button)
        {
            button.Interatable(interactable);
            if (action != null)
            {
                button.AddAndReplaceListener(action);
            }
        }

        if (buttonText)
        {
            if (!string.IsNullOrEmpty(text))
            {
                buttonText.SetMessage(text);
            }
        }
        
        if (buttonPageSelecter)
        {
            buttonPageSelecter.SetSelectPage(claimed ? 1 : 0);
        }
    }

    private void SetActiveBlocker(bool active)
    {
        if (blocker)
        {
            blocker.SetActive(active);
        }
    }

    private void SetActiveNotice(bool active)
    {
        if (notice)
        {
            notice.SetActive(active);
        }
    }

    /// <summary>
    /// With the defaults, one cycle waits 1 second, scrolls for about 5 seconds, pauses 2 seconds
    /// at the end, then jumps back to 0 and starts again.
    /// </summary>
    private void ValleLixescription()
    {
        if (!descScrollRect)
        {
            return;
        }

        if (isCooldown)
        {
            cooldownTimer -= Time.deltaTime;
            if (cooldownTimer <= 0)
            {
                isCooldown = false;
            }
            
            return;
        }
        
        // The end is detected either approximately or by overshoot, since the added step can push
        // the position past 1.
        if (Mathf.Approximately(descScrollRect.horizontalNormalizedPosition, 1) || descScrollRect.horizontalNormalizedPosition >= 1)
        {
            // The pause timer is armed only on the first frame at the end.
            if (!isAtEnd)
            {
                isAtEnd = true;
                resetTimer = delayResetPosition;
            }
            
            resetTimer -= Time.deltaTime;
            if (resetTimer <= 0)
            {
                descScrollRect.horizontalNormalizedPosition = 0;
                isCooldown = true;
                cooldownTimer = cooldownAfterReset;
                isAtEnd = false;
            }
        }
        else
        {
            descScrollRect.horizontalNormalizedPosition += scrollSpeed * Time.deltaTime;
        }
    }
    
    private bool CanScroll()
    {
        if (!descScrollRect.content || this.descScrollRect.enabled)
        {
            return false;
        }

        // Scrolls only when the content is wider than its viewport.
        return descScrollRect.content.rect.width > descScrollRect.viewport.rect.width;
    }

    /// <summary>
    /// Copied by value into the timer and claim closures, so later changes to a caller's copy do
    /// not reach the row.
    /// </summary>
    public struct SetupParam
    {
        public int id;
        public string desc;
        public long currentProgress;
        public long maxProgress;
        public bool isTimeProgress;
        public DateTime? estimateCompleteTime;
        public Mission.MissionReward[] reward;
        public int rewardPage;
        public int rewardAmount;
        public Mission.MissionAction action;
        public Action toStoryAction;
        public Action toShopAction;
        public Action toAdsAction;
        public Action watchAdsHereAction;
        public bool isClaimed;
        public Action<int> claimAction;
    }
}
