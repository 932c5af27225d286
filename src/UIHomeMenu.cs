/*
 * Drives the home screen's tab bar, story play panel and small side menus from parameter structs
 * that the caller supplies. SetupHomeMenu wires the tab selector so that each tab change records
 * the previous tab and runs the matching callback, unless the ignoreAction flag suppresses it
 * once. SetupStoryMenu keeps a copy of the story parameters, and later favorite changes, pass
 * cooldown timer updates and play presses read from that copy, so it must run before them. The
 * play panel's page index shows how the story is unlocked: 0 when it is free or under a live pass,
 * 3 when ads remain, 1 for tickets and 2 for any other currency. OnDestroy clears the cooldown
 * timer subscriptions once a story has been set.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;

public class UIHomeMenu : MonoBehaviour {
    /// <summary>
    /// SetPage passes Home and Story straight to pageSelecter as page indices, while Hide selects
    /// no page and instead deactivates the hideObj objects.
    /// </summary>
    public enum Pages {
        Home = 0,
        Story = 1,
        Hide = 2
    }

    /// <summary>
    /// The values match the tab indices of singleSelectHomeMenu, because the tab listener casts the
    /// selected index back to this enum.
    /// </summary>
    public enum HomeMenuType {
        Novel = 0,
        Reward = 1,
        Notice = 2,
        Shop = 3,
        Profile = 4
    }

    public enum StoryCost {
        /// <summary>
        /// ฟรี
        /// </summary>
        Free,

        /// <summary>
        /// ไม่ฟรี ใช้เหรียญ
        /// </summary>
        NoFree,

        /// <summary>
        /// ไม่ฟรี ใช้เพชร
        /// </summary>
        NoFreeDiamond,

        /// <summary>
        /// ครบโควตา ใช้แอด
        /// </summary>
        Ads
    }

    /// <summary>
    /// SetupHomeMenu's tab listener captures this struct, so its callbacks stay in effect until
    /// SetupHomeMenu is called again.
    /// </summary>
    public struct HomeMenuParam {
        public Action OnNovel;
        public Action OnProfile;
        public Action OnShop;
        public Action OnReward;
        public Action OnMail;
        public Action OnCreateStory;
        public DialogBuilder DialogBuilder;
        public ResourceLoader ResourceLoader;
        public ShopNotification ShopNotification;
        public int UserId;
        public bool isCompleteStoryOnce;
        /// <summary>
        /// This is the page index forwarded to profileNoticeSelecter.
        /// </summary>
        public int profileNoticePage;
        /// <summary>
        /// Sets whether rewardButton is active.
        /// </summary>
        public bool showRewardMenu;
    }

    /// <summary>
    /// Only currency is read here, by PaidPage, to choose between the ticket page and the
    /// other-currency page.
    /// </summary>
    public struct CostData {
        public CurrencyType currency;
        public int amount;
    }

    /// <summary>
    /// The whole struct is copied into storyMenuParam, and a struct still at its default value is
    /// treated as meaning that no story has been set.
    /// </summary>
    public struct StoryMenuParam {
        public int StoryId;
        public CostData Cost;
        public string PlayBtnText;
        public bool IsFree;
        public bool Favorite;
        /// <summary>
        /// This is an expiry moment compared with DateTime.Now, and the pass counts as live while
        /// it is still in the future.
        /// </summary>
        public DateTime? StoryPassTimer;
        /// <summary>
        /// The play button passes true when playerStorySelector shows page 0, the free or pass
        /// page.
        /// </summary>
        public Action<bool> OnPlayStory;
        public Action OnRequireStory;
        public Action OnRecommendedStory;
        public Action OnFavorite;
        /// <summary>
        /// The subscribe and unsubscribe delegates are called with the same handler,
        /// OnUpdatePlayStorySelector.
        /// </summary>
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> SubscribeOnStoryPassCooldownTimer;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> UnsubscribeOnStoryPassCooldownTimer;
        public Action ClearOnStoryPassCooldownTimer;
        public Action OpenDonateDialog;
        public int AdsRemain;
        public int AdsMax;
        public long AdsRegenTime;
        public Database.Language Language;
        public GameState GameState;
        public DialogBuilder DialogBuilder;
    }

    public struct MiniMenuParam {
        public UIReferralGiftMenu.Param ReferralGiftMenuParam;
        public bool ActiveBindAccount;
        public bool ActiveInbox;
        public MissionContainer MissionContainer;
        public Action OnNoAdsPress;
        public bool ShowNoAds;
        public bool ShowNoAdsNotice;
    }

    /// <summary>
    /// Page 0 is the home page, and SetPage, SetSelectHomeMenu and GetCurrentHomeMenu act on the
    /// tab bar only while it is selected.
    /// </summary>
    [SerializeField] private PageSelecter pageSelecter;

    [SerializeField] private Pritaza.UIKit.SingleSelect singleSelectHomeMenu;
    [SerializeField] private ButtonManager createStoryBtn;
    [SerializeField] private LocalizeText playBtnText;
    [SerializeField] private ButtonManager playStory;
    [SerializeField] private ButtonManager requireStory;
    [SerializeField] private ButtonManager recommendedStory;
    [SerializeField] private UIHomeMiniMenu newbieMissionMenu;
    [SerializeField] private UIHomeMiniMenu noAdsMenu;

    /// <summary>
    /// Pages 0 to 3 hold the play button variants, chosen in the order free or pass, then ticket,
    /// other currency and ads.
    /// </summary>
    [SerializeField] private PageSelecter playerStorySelector;
    /// <summary>
    /// Page 1 shows a favorite and page 0 shows a non-favorite.
    /// </summary>
    [SerializeField] private PageSelecter favoriteSelector;
    [SerializeField] private GameObject[] hideObj;

    [SerializeField] private UIReferralGiftMenu referralGiftMenu;

    [Header("Notices")]
    [SerializeField] private PageSelecter rewardNoticeSelecter;
    [SerializeField] private PageSelecter mailNoticeSelecter;

    [Space(15)]
    [SerializeField]    
    private UIWithNotice shopButton;
    [SerializeField]
    private GameObject rewardButton;
    [SerializeField] private PageSelecter profileNoticeSelecter;

    [Space(5)]
    [Header("Vote Story")]
    [SerializeField]
    private ButtonManager _voteStoryButton;

    [Header("Donate")]
    [SerializeField]
    private ButtonManager _donateButton;

    /// <summary>
    /// Holds the last story parameters; favorite updates modify only this copy.
    /// </summary>
    private StoryMenuParam storyMenuParam;
    /// <summary>
    /// A one-shot flag: the next tab change with index 0 to 4 skips its callback and then resets
    /// the flag to false.
    /// </summary>
    private bool ignoreAction = false;
    private DialogBuilder dialogBuilder;
    private ResourceLoader resourceLoader;
    /// <summary>
    /// This tab index is restored by SelectPreviousPage.
    /// </summary>
    private int previousPage;
    private int currentSelect;

    /// <summary>
    /// When singleSelectHomeMenu is unassigned, the method returns before storing dialogBuilder and
    /// resourceLoader, so the vote button and the newbie popup have no builder to use.
    /// </summary>
    public void SetupHomeMenu(HomeMenuParam param) {
        if (singleSelectHomeMenu == null) {
            return;
        }

        // Clearing the listeners first keeps repeated setups from stacking listeners that would
        // each run a callback.
        singleSelectHomeMenu.onSelectChange.RemoveAllListeners();
        singleSelectHomeMenu.onSelectChange.AddListener(v => {
            // For example, moving from tab 1 to tab 3 leaves previousPage at 1 and currentSelect
            // at 3.
            previousPage = currentSelect;
            currentSelect = v;
            // An index outside 0 to 4, such as the -1 from SetPage, matches no case, so no
            // callback runs and ignoreAction keeps its value.
            switch ((HomeMenuType)v) {
                case HomeMenuType.Novel:
                    if (!ignoreAction) {
                        param.OnNovel?.Invoke();
                    }

                    ignoreAction = false;
                    break;
                case HomeMenuType.Reward:
                    if (!ignoreAction) {
                        param.OnReward?.Invoke();
                    }

                    ignoreAction = false;
                    break;
                case HomeMenuType.Notice:
                    if (!ignoreAction) {
                        param.OnMail?.Invoke();
                    }

                    ignoreAction = false;
                    break;
                case HomeMenuType.Shop:
                    if (!ignoreAction) {
                        param.OnShop?.Invoke();
                    }

                    ignoreAction = false;
                    break;
                case HomeMenuType.Profile:
                    if (!ignoreAction) {
                        param.OnProfile?.Invoke();
                    }

                    ignoreAction = false;
                    break;
            }
        });

        dialogBuilder = param.DialogBuilder;
        resourceLoader = param.ResourceLoader;

        var shopNotification = param.ShopNotification;

        if (shopNotification != null) {
            if (shopNotification.GetAll().Length > 0) {
                // The notice shows as soon as one entry has an empty Param or a non-default value
                // with remain above 0; for entries with remain 0 and 2, the second one shows it.
                var isWithoutParams = false;
                
                foreach (var data in shopNotification.GetAll()) {
                    if (string.IsNullOrEmpty(data.Param)) {
                        isWithoutParams = true;
                        break;
                    }

                    var value = data.GetParam<ShopNoticeValueLeftData>();
                    if (!value.Equals(default) && value.remain > 0) {
                        isWithoutParams = true;
                        break;
                    }
                }
                
                if (isWithoutParams) {
                    shopButton.ShowNotice();
                } else {
                    shopButton.HideNotice();
                }
                
            } else {
                // An empty notification list hides the badge, and a null ShopNotification leaves
                // the badge unchanged.
                shopButton.HideNotice();
            }
        }
        
        if (createStoryBtn != null) {
            createStoryBtn.AddAndReplaceListener(() => {
                // The closure reads param.OnCreateStory from the struct captured at setup time.
                param.OnCreateStory?.Invoke();
            });
        }

        if (profileNoticeSelecter != null) {
            profileNoticeSelecter.SetSelectPage(param.profileNoticePage);
        }
		
        if (rewardButton) {
            rewardButton.SetActive(param.showRewardMenu);
        }
    }

    /// <summary>
    /// The flag is set before SetSelect so that, if the change raises onSelectChange, the previous
    /// tab comes back without its callback running again.
    /// </summary>
    public void SelectPreviousPage() {
        ignoreAction = true;
        singleSelectHomeMenu.SetSelect(previousPage);
    }

    public void SetupStoryMenu(StoryMenuParam param) {
        // The parameters are stored first because UpdatePlayStorySelecter,
        // UpdatePlayStoryButtonAction and UpdateFavoriteSelector read this field rather than the
        // argument.
        storyMenuParam = param;

        var isUnlock = storyMenuParam.IsFree ||
                       storyMenuParam.StoryPassTimer.HasValue &&
                       (storyMenuParam.StoryPassTimer.Value - DateTime.Now).TotalSeconds > 0 ||
                       storyMenuParam.AdsRemain > 0;
        
        if (playBtnText != null) {
            playBtnText.SetLocalizeKey(storyMenuParam.PlayBtnText);
        }

        if (requireStory != null) {
            requireStory.AddAndReplaceListener(
                storyMenuParam.OnRequireStory);
        }

        if (recommendedStory != null) {
            recommendedStory.AddAndReplaceListener(storyMenuParam.OnRecommendedStory);
        }

        UpdatePlayStorySelecter(param.AdsRemain);
        UpdatePlayStoryButtonAction();
        UpdateFavoriteSelector();

        // The vote button is shown only while the static story view state is Contest, and it is
        // hidden otherwise.
        if (GameState.storyViewState == GameState.StoryViewState.Contest) {
            SetActiveVoteButton(true);
            // The dialog data is captured now, so a press shows the story name, id and image as
            // they were at setup.
            var data = GameState.voteStoryDialogData;
            if (_voteStoryButton) {
                _voteStoryButton.AddAndReplaceListener(() => {
                    if (dialogBuilder == null || resourceLoader == null) {
                        return;
                    }
                    
                    dialogBuilder.NewVoteStoryDialog(data.StoryName, data.StoryId, callback => {
                        // A null image name is passed as an empty string.
                        resourceLoader.LoadStoryThumbnail(data.Image ?? "", sprite => {
                            callback?.Invoke(sprite);
                        });
                    }, param.GameState, param.DialogBuilder);
                });
            }
        }
        else {
            SetActiveVoteButton(false);
        }

        if (_donateButton) {
            _donateButton.AddAndReplaceListener(param.OpenDonateDialog);
        }

        // Unsubscribing before subscribing means that repeated setups leave the handler registered
        // once, provided these delegates remove and add it.
        param.UnsubscribeOnStoryPassCooldownTimer?.Invoke(OnUpdatePlayStorySelector);
        param.SubscribeOnStoryPassCooldownTimer?.Invoke(OnUpdatePlayStorySelector);

        Utility.UpdateLocalizeText(param.Language);
    }

    /// <summary>
    /// Only updates belonging to the story on show are applied. An expired or cleared pass falls
    /// back to the free flag, then remaining ads, then currency.
    /// </summary>
    private void OnUpdatePlayStorySelector(StoryContent.StoryPassCooldownTimerData obj) {
        // Ignores updates from the cooldown timer for any other story.
        if (storyMenuParam.StoryId != obj.StoryId) {
            return;
        }

        if (playerStorySelector != null) {
            // The timer from the update is used here, and storyMenuParam.StoryPassTimer stays
            // unchanged. For example, a timer ten minutes ahead selects 0, while an expired timer
            // on a paid story with no ads and Ticket cost selects 1.
            playerStorySelector.SetSelectPage(obj.Timer.HasValue
                ? storyMenuParam.IsFree || (obj.Timer.Value - DateTime.Now).TotalSeconds > 0
                    ? 0
                    : PaidPage(storyMenuParam.AdsRemain)
                : storyMenuParam.IsFree
                    ? 0
                    : PaidPage(storyMenuParam.AdsRemain));
        }

        // Binds the play button again so that its handler reads the page that was just selected.
        UpdatePlayStoryButtonAction();
    }

    /// <summary>
    /// A pass timer still in the future selects page 0. Otherwise the priority is free, then ads,
    /// then currency. Any currency other than Ticket selects page 2.
    /// </summary>
    private void UpdatePlayStorySelecter(int ads) {
        var param = storyMenuParam;

        if (playerStorySelector != null) {
            if (param.StoryPassTimer.HasValue) {
                playerStorySelector.SetSelectPage(storyMenuParam.IsFree ||
                                                  (param.StoryPassTimer.Value - DateTime.Now).TotalSeconds > 0
                    ? 0
                    : PaidPage(ads));
            }
            else {
                // Without a pass timer, only the free flag can select page 0.
                playerStorySelector.SetSelectPage(
                    storyMenuParam.IsFree ? 0 :
                    PaidPage(ads));
            }
        }
    }

    /// <summary>
    /// The page for a story that must be paid for: ads while any remain, else the ticket page, else
    /// the page for any other currency.
    /// </summary>
    private int PaidPage(int ads) {
        // With 2 ads left the result is 3. With 0 ads left it is 1 for Ticket cost and 2 for any
        // other currency.
        return ads > 0 ? 3 : storyMenuParam.Cost.currency == CurrencyType.Ticket ? 1 : 2;
    }

    private void UpdatePlayStoryButtonAction() {
        if (playStory == null) {
            return;
        }
        
        playStory.AddAndReplaceListener(() => {
            // The page is read when the button is pressed, not when the listener is bound, so
            // timer updates that happen later still count.
            storyMenuParam.OnPlayStory(playerStorySelector.GetSelectPage() == 0);
        });
    }

    public void SetupMiniMenu(MiniMenuParam param) {
        // The newbie category is looked up by key, and a missing container or category makes both
        // flags false.
        var category = param.MissionContainer?.GetMissionCategory("newbie");
        var isAvailable = category is { IsExpired: false };
        var isNoticeShow = category is { } && category.HaveNotReceiveCompletedMission();
        
        SetupNewbieMiniMenu(isAvailable, isNoticeShow, () => {
            // The category is looked up again on click, so the popup uses the container's current
            // category.
            var missionCate = param.MissionContainer?.GetMissionCategory("newbie");
            if (missionCate == null) {
                return;
            }
            
            dialogBuilder.NewNewbieMissionPopup(missionCate);
        });

        if (referralGiftMenu != null) {
            referralGiftMenu.Setup(param.ReferralGiftMenuParam);
        }
        
        // The notice and click handler are set before the menu is shown or hidden.
        SetupNoAdsMiniMenu(param.ShowNoAdsNotice, param.OnNoAdsPress);
        SetActiveNoAdsMiniMenu(param.ShowNoAds);
    }

    public void ActiveBindAccountMenu(bool active, bool updateDefault = false) { }

    public void ActiveInboxMenu(bool active, bool updateDefault = false) { }

    public void SetupNewbieMiniMenu(bool active, bool showNotice, Action onClick) {
        if (newbieMissionMenu) {
            newbieMissionMenu.gameObject.SetActive(false);
        }
    }

    public void SetActiveNewbieMissionMenu(bool active, bool showNotice, bool updateDefault = false) {
        if (!newbieMissionMenu) {
            return;
        }

        newbieMissionMenu.SetActiveNotice(showNotice);
        newbieMissionMenu.gameObject.SetActive(active);
        
    }

    public void SetupNoAdsMiniMenu(bool showNotice, Action onClick) {
        if (noAdsMenu) {
            noAdsMenu.Setup(showNotice, onClick);
        }
    }

    public void SetActiveNoAdsMiniMenu(bool active) {
        if (noAdsMenu) {
            noAdsMenu.gameObject.SetActive(active);
        }
    }

    public void SetActiveNoAdsNotice(bool active) {
        if (noAdsMenu) {
            noAdsMenu.SetActiveNotice(active);
        }
    }

    public void SetActiveVoteButton(bool active) {
        if (_voteStoryButton) {
            _voteStoryButton.gameObject.SetActive(active);
        }
    }

    public bool GetBindAccountActive() {
        return false;
    }

    public bool GetInBoxActive() {
        return false;
    }
    
    public bool GetReferralActive() {
        return false;
    }

    /// <summary>
    /// While the home page is shown, the tab selection is cleared with -1 before switching pages.
    /// </summary>
    public void SetPage(Pages page) {
        if (pageSelecter.GetSelectPage() == 0 && singleSelectHomeMenu != null)
        {
            singleSelectHomeMenu.SetSelect(-1);
        }

        switch (page) {
            case Pages.Home:
            case Pages.Story:
                HideObj(true);
                if(pageSelecter != null) pageSelecter.SetSelectPage((int)page);
                return;
            case Pages.Hide:
                HideObj(false);
                return;
        }
    }

    public void SetSelectHomeMenu(HomeMenuType type, bool ignoreAction = false) {
        // When the home page is not shown, the call is ignored and ignoreAction is left unchanged.
        if (pageSelecter.GetSelectPage() != 0) {
            return;
        }

        if (singleSelectHomeMenu != null) {
            // The parameter shadows the field, so the field is set here and read by the tab
            // listener.
            this.ignoreAction = ignoreAction;
            singleSelectHomeMenu.SetSelect((int)type);
        }
    }

    public int GetCurrentHomeMenu() {
        if (pageSelecter.GetSelectPage() != 0) {
            // Returns -1 when the home page is not shown or there is no tab selector.
            return -1;
        }

        if (singleSelectHomeMenu != null) {
            return singleSelectHomeMenu.GetSelectTab();
        }

        return -1;
    }

    public void ActivePlayButton(bool value) {
        if (playStory != null) {
            playStory.gameObject.SetActive(value);
        }
    }

    public void ActiveRequireStoryButton(bool value) {
        if (requireStory != null) {
            requireStory.gameObject.SetActive(value);
        }
    }

    public void ActiveRecommendedStoryButton(bool value) {
        if (recommendedStory != null) {
            recommendedStory.gameObject.SetActive(value);
        }
    }

    public void ActiveReferralGift(bool value) {
        if (referralGiftMenu) {
            referralGiftMenu.SetActive(value);
        }
    }

    /// <summary>
    /// Covers the play and require buttons only, and the recommended button is toggled by
    /// ActiveRecommendedStoryButton.
    /// </summary>
    public void ActiveAllStoryButton(bool value) {
        ActivePlayButton(value);
        ActiveRequireStoryButton(value);
    }

    public void UpdateFavoriteStatus(bool status) {
        // Before SetupStoryMenu runs, the struct is at its default value, so the favorite status
        // is dropped.
        if (storyMenuParam.Equals(default(StoryMenuParam))) {
            return;
        }

        storyMenuParam.Favorite = status;

        UpdateFavoriteSelector();
    }

    private void UpdateFavoriteSelector() {
        if (storyMenuParam.Equals(default(StoryMenuParam))) {
            return;
        }

        if (favoriteSelector != null) {
            favoriteSelector.SetSelectPage(storyMenuParam.Favorite ? 1 : 0);
        }
    }

    private void HideObj(bool value) {
        // True activates every object, which is used for Home and Story, and false deactivates
        // them all, which is used for Hide.
        foreach (var obj in hideObj) {
            obj.SetActive(value);
        }
    }

    public void SetOnPlayAction(Action onPlay) {
        if (playStory) {
            // A later SetupStoryMenu or timer update binds the play button again through
            // UpdatePlayStoryButtonAction.
            playStory.AddAndReplaceListener(onPlay);
        }
    }

    public void SetShopNotice(bool showNotice) {

        if (shopButton == null)
        {
            return;
        }
        
        if (showNotice) {
            shopButton.ShowNotice();
            return;
        }
        
        shopButton.HideNotice();
    }

    public void SetShowRewardNotice(bool show) {
        if (!rewardNoticeSelecter) {
            return;
        }

        // Page 1 shows the badge and page 0 hides it.
        var index = show ? 1 : 0;
        rewardNoticeSelecter.SetSelectPage(index);
    }

    public void SetShowMailNotice(bool show) {
        if (!mailNoticeSelecter) {
            return;
        }

        var index = show ? 1 : 0;
        mailNoticeSelecter.SetSelectPage(index);
    }

    protected void OnDestroy() {
        // Timer subscriptions are cleared only if a story was set up, since a default struct holds
        // no clear delegate.
        if (!storyMenuParam.Equals(default(StoryMenuParam))) {
            storyMenuParam.ClearOnStoryPassCooldownTimer?.Invoke();
        }
    }
}
