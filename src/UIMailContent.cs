/*
 * Renders one mail row and reports user actions through the callbacks passed in Param. Setup
 * copies the id and flags, then fills the header, favorite toggle, content, countdown, sender,
 * rewards and expand button; SetupContent must run before SetupExpand because it computes
 * canExpand. A mail is marked read once: by expanding it, or, for mail too short to expand, on the
 * first frame its transform is on screen. UpdateState refreshes the notice, favorite and claim
 * visuals from new state without rebuilding the row.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class UIMailContent : MonoBehaviour
{
    public struct Param
    {
        public MailData.MailType type;
        public bool isClaim;
        public bool isFavorite;
        public bool isRead;
        public uint id;
        public string title;
        public string content;
        public string createdTime;
        public string sender;
        public DateTime? expireTime;
        public CurrencyRewardData[] rewards;
        public Action<uint> claimReward;
        public Action<uint, bool> onFavorite;
        public Action<uint> onRead;
        public ResourceLoader resourceLoader;
    }

    [Header("Header")]
    [SerializeField] private UITextTMP headerText;
    [SerializeField] private PageSelecter iconSelecter;
    [SerializeField] private UITextTMP createdTimeText;
    [SerializeField] private GameObject notice;

    [Header("Favorite")]
    [SerializeField] private ButtonManager favoriteButton;
    [SerializeField] private PageSelecter favoriteIconSelecter;

    [Header("Content")]
    [SerializeField] private UITextTMP contentText;

    [SerializeField] private LayoutElement contentLayoutElement;

    [Space(5)]
    [SerializeField] private UITextTMP senderText;

    [Header("Countdown Timer")]
    [SerializeField] private CountdownTimerUI timer;
    [SerializeField] private Text countdownTimeText;
    [SerializeField] private GameObject countdownField;
    
    [Header("Reward")]
    [SerializeField] private UICurrencyWithAmount rewardTemplate;
    [SerializeField] private Transform rewardParent;
    [SerializeField] private ButtonManager claimRewardBtn;
    [SerializeField] private PageSelecter claimRewardPageSelecter;

    [Space(5)]
    [SerializeField] private ButtonManager expandButton;
    [SerializeField] private PageSelecter expandTextSelecter;

    private uint mailId;
    private MailData.MailType mailType;
    private bool isExpanding;
    private bool isRead;
    private bool isFavorite;
    private bool canExpand;
    /// <summary>
    /// Starts true so Update tests visibility until the row first appears, then stops checking.
    /// </summary>
    private bool checkVisible = true;

    private Action<uint> onRead;
    private Action<uint, bool> onFavorite;

    public void Setup(Param param)
    {        
        mailId = param.id;
        onRead = param.onRead;
        isRead = param.isRead;
        isFavorite = param.isFavorite;
        onFavorite = param.onFavorite;
        mailType = param.type;

        SetActiveNotice(!isRead);
        SetupHeader(param.type, param.title, param.createdTime);
        SetupFavorite(isFavorite);
        SetupContent(param.content);
        SetupCountdownTimer(param.expireTime);
        SetupFooter(param.sender);
        SetupReward(param.type, param.rewards, param.isClaim, param.claimReward, param.resourceLoader);
        SetupExpand();

    }

    public void UpdateState(bool isRead, bool isFavorite, bool isClaim) 
    {
        // No click handler is passed, so the claim listener wired in Setup stays in place; the
        // button is shown only for reward mail.
        SetupClaimRewardButton(mailType == MailData.MailType.Reward, isClaim);
        SetActiveNotice(!isRead);
        this.isFavorite = isFavorite;
        SetupFavorite(isFavorite);
    }

    private void SetupHeader(MailData.MailType type, string header, string createdTime)
    {
        if(headerText)
        {
            headerText.SetMessage(header);
        }

        if(iconSelecter)
        {
            // The page index is the enum value, so Notice shows page 0 and Reward page 1.
            iconSelecter.SetSelectPage((int)type);
        }

        if(createdTimeText)
        {
            createdTimeText.SetMessage(createdTime);
        }
    }

    private void SetupFavorite(bool isFavorite)
    {
        SetFavoriteIconPage(isFavorite);

        if (favoriteButton)
        {
            // Replacing rather than adding the listener keeps repeated UpdateState calls from
            // stacking toggle handlers.
            favoriteButton.AddAndReplaceListener(ToggleFavorite);
        }
    }

    private void ToggleFavorite()
    {
        isFavorite = !isFavorite;
        // The flag flips before the callback, so the caller gets the new value; a click on a
        // non-favorite sends (mailId, true).
        onFavorite?.Invoke(mailId, isFavorite);
        SetFavoriteIconPage(isFavorite);
    }

    private void SetFavoriteIconPage(bool isFavorite)
    {
        if (favoriteIconSelecter)
        {
            favoriteIconSelecter.SetSelectPage(isFavorite ? 1 : 0);
        }
    }

    private void SetupContent(string content)
    {
        if(contentText)
        {
            contentText.SetMessage(content);
           // Splitting on newlines counts lines: "a\nb\nc" gives three parts and cannot expand,
           // while a fourth line enables the expand button.
           canExpand = contentText.text.Split("\n").Length > 3;
        }
    }

    private void SetupCountdownTimer(DateTime? expireTime)
    {
        if (!timer)
        {
            return;
        }

        countdownField.SetActive(true);
        timer.SetupTimer(CountdownTimerUI.TimerType.Full, expireTime, countdownTimeText);
        // The field is shown first and hidden again through OnTimeEmpty once the timer runs out.
        timer.OnTimeEmpty.AddListener(() => countdownField.SetActive(false));
    }

    private void SetupFooter(string sender)
    {
        if(senderText)
        {
            senderText.SetMessage(sender);
        }
    }

    private void SetupReward(MailData.MailType type, CurrencyRewardData[] rewards, bool isClaimed, Action<uint> onClaim, ResourceLoader resourceLoader)
    {
        if(type == MailData.MailType.Notice)
        {
            SetActiveRewardParent(false);
            SetupClaimRewardButton(false);
            return;
        }

        SetActiveRewardParent(true);
        foreach(var reward in rewards) 
        {
            string currencyType;
            // Currency names map loosely to three icon keys: any name containing "diamond" or
            // "ticket" maps to that word, only the exact "ads_token" maps to "token", and anything
            // else asks the loader for an empty key.
            if(reward.currency.Contains("diamond"))
            {
                currencyType = "diamond";
            }else if(reward.currency.Contains("ticket"))
            {
                currencyType = "ticket";
            }else if(reward.currency.Equals("ads_token"))
            {
                currencyType = "token";
            }else 
            {
                currencyType = "";
            }
            // Each row is built in the loader's callback once its sprite is known; the foreach
            // variable is fresh per iteration, so each callback reads its own reward's quantity.
            resourceLoader.LoadCurrency(currencyType, (spr) => CreateReward(spr, reward.quantity));
        }
        SetupClaimRewardButton(true, isClaimed, onClaim);
    }

    private void CreateReward(Sprite image, ulong amount)
    {
        Instantiate(rewardTemplate, rewardParent).Setup(image, amount);
    }

    private void SetActiveRewardParent(bool active)
    {
        if(rewardParent)
        {
            rewardParent.gameObject.SetActive(active);
        }
    }

    private void SetupClaimRewardButton(bool active, bool isClaimed = false, Action<uint> onClick = null)
    {
        if(claimRewardBtn)
        {
            claimRewardBtn.gameObject.SetActive(active);

            if (onClick != null)
            {
                // The lambda reads mailId when clicked, passing this row's id to the claim
                // handler.
                claimRewardBtn.AddAndReplaceListener(() => onClick?.Invoke(mailId));
            }
        }

        if(claimRewardPageSelecter)
        {
            claimRewardPageSelecter.SetSelectPage(isClaimed ? 1 : 0);
        }
    }

    private void SetupExpand()
    {
        if(expandButton)
        {
            expandButton.AddAndReplaceListener(ToggleExpand);
            expandButton.Interatable(canExpand);
        }
    }

    private void ToggleExpand()
    {
        isExpanding = !isExpanding;

        if(contentLayoutElement)
        {
            // A disabled LayoutElement stops applying its size limits, so the text takes its full
            // height while expanded and the limits return when collapsed.
            contentLayoutElement.enabled = !isExpanding;
        }

        if(expandTextSelecter)
        {
            expandTextSelecter.SetSelectPage(isExpanding ? 1 : 0);
        }

        // Expanding an unread mail counts as reading it; later toggles skip Read because isRead is
        // already true.
        if(!isRead) {
            Read();
        }
    }

    private void Read()
    {
        SetActiveNotice(false);
        isRead = true;
        // isRead is set before the callback, and both callers check it first, so onRead fires at
        // most once per row.
        onRead?.Invoke(mailId);
    }

    private void SetActiveNotice(bool active)
    {
        if(notice) 
        {
            notice.SetActive(active);
        }
    }

    private void OnVisible()
    {
        // Expandable mail is left unread here, because only expanding it marks it read.
        if(!canExpand && !isRead)
        {
            Read();
        }
    }

    private void Update()
    {
        if (!checkVisible) return;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
        // z > 0 rejects points behind the camera; the x and y bounds need the row's pivot strictly
        // inside the screen, not just part of the row.
        bool visible = screenPos.z > 0 && screenPos.x > 0 && screenPos.x < Screen.width && screenPos.y > 0 && screenPos.y < Screen.height;

        if (visible)
        {
            OnVisible();
            // Clearing the flag after the first visible frame stops the per-frame
            // WorldToScreenPoint work for this row.
            checkVisible = false;
        }
    }
}
