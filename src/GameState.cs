/*
 * Holds the client's per-session player state in one object: currencies and their limits, regen
 * and cooldown timers, profile counters, settings, promotions, mail, story pass data and assorted
 * UI flags. Observable values live in PubSubValue wrappers or C# events so views can subscribe,
 * while each server-driven timer also drives a CountdownTimer2 whose expiry sends a NetworkHelper
 * request to refresh that timer. Sound settings are written to PlayerPrefs and pushed to
 * SoundController on every change. Calls must come in order: the constructor builds the
 * collections, Initialize creates the fixed countdown timers and loads local sound, Setup applies
 * the logged-in user, wallet and currencies, and SetupSetting applies server settings.
 */
using static Database;
using Pritaza;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GameState
{
    #region Variables
    /// <summary>
    /// Two-row grid of observable currency amounts: row CurrencyStore.Value holds the current
    /// amount and row CurrencyStore.Limit holds the cap, with the column chosen by casting a
    /// CurrencyType to int. This only works when the enum values run from 0 to the enum count minus
    /// one.
    /// </summary>
    private readonly PubSubValue<uint>[,] currency;
    private readonly PubSubValue<int> userId;
    /// <summary>
    /// Holds the converted regen time, or null until SetTicketRegenTimer is first called; it is
    /// published to Subscriber&lt;DateTime?&gt; listeners.
    /// </summary>
    private readonly PubSubValue<DateTime?> ticketRegenTimer;
    private readonly PubSubValue<DateTime?> adsReadTokenRegenTimer;
    /// <summary>
    /// Plain int rather than a PubSubValue, so setting it notifies nobody; it is only stored and
    /// read back through SetAdsRegenTimeMaxSec and GetAdsRegenTimeMaxSec.
    /// </summary>
    private int adsReadTokenRegenMaxSec;
    private readonly PubSubValue<int> ticketRegenTimerMax;
    private readonly PubSubValue<ProfileData> profileData;
    private readonly PubSubValue<int> completedStoryCount;
    private readonly PubSubValue<int> favoriteStoryCount;
    private readonly PubSubValue<int> inboxUnreadCount;
    private readonly PubSubValue<DateTime?> videoAdsCooldownTimer;
    private readonly PubSubValue<DateTime?> videoAdsShopTimer;
    private readonly PubSubValue<DateTime?> referralGiftTimer;
    private readonly PubSubValue<DateTime?> noAdsTimer;
    private readonly PubSubValue<uint> invitedPerson;
    /// <summary>
    /// Set by SetWatchAdsFinish, cleared by WatchAdsReset and read through IsWaitingAdsReward.
    /// </summary>
    bool isWatchAdsFinishOnReadStory;

    /// <summary>
    /// Per-story observable cooldowns keyed by story id. Entries are created on demand by
    /// subscribing or setting, and are removed again when a timer of zero arrives, which also drops
    /// their subscribers.
    /// </summary>
    private readonly Dictionary<int, PubSubValue<StoryContent.StoryPassCooldownTimerData>> storyPassCooldownTimer;

    private readonly PubSubValue<uint> cspMsgCount;
    #endregion

    #region CountdownTimer
    /// <summary>
    /// Each key constant is used twice: to create its CountdownTimer2 in Initialize and as the
    /// countdown id passed to StartCountdown and CancelCountdown, so both uses must stay in step.
    /// </summary>
    private const string TicketCountdownTimerKey = "TicketCountdownTimer";
    private CountdownTimer2<string> ticketCountdownTimer;

    private const string AdsReadTokenCountdownTimerKey ="AdsReadCountdownTimer";
    private CountdownTimer2<string> adsReadTokenCountdownTimer;


    private const string VideoAdsCountdownTimerKey = "VideoAdsCountdownTimer";
    private CountdownTimer2<string> videoAdsCountdownTimer;

    private const string VideoAdsShopCountdownTimerKey = "VideoAdsShopCountdownTimer";
    private CountdownTimer2<string> videoAdsShopCountdownTimer;

    private const string ReferralGiftCoundownTimerKey = "ReferralGiftTimer";
    private CountdownTimer2<string> referralGiftCountdownTimer;

    private const string noAdsCountdownTimerKey = "NoAdsTimer";
    private CountdownTimer2<string> noAdsCountdownTimer;
    //Complete Promotion

    bool isCompleteAtLeast1Chapter;

    /// <summary>
    /// Prefix for per-story countdown keys; the story id is appended, so story 42 gets the key
    /// "StoryPassCountdownTimer_42".
    /// </summary>
    private const string StoryPassCountdownTimerKey = "StoryPassCountdownTimer_";
    /// <summary>
    /// String-keyed companion to storyPassCooldownTimer: one countdown timer per story, created in
    /// SetStoryPassCooldownTimer and cancelled and cleaned up before removal.
    /// </summary>
    Dictionary<string, CountdownTimer2<string>> storyPassCountdownTimer;
    #endregion

    #region Subscribe / Invoke Methods
    /// <summary>
    /// Both dictionaries get an entry for every CurrencyType value in the constructor, so the
    /// indexers in the subscribe and invoke methods below only miss for values outside the enum.
    /// </summary>
    private readonly Dictionary<GameType.CurrencyType, CurrencyEvent> onCurrencyUpdate;
    private readonly Dictionary<GameType.CurrencyType, CurrencyEvent> onMaxCurrencyUpdate;
    private event Action<DateTime?> onTicketRegenTimer;
    public void SubscribeOnTicketRegenTimer(Action<DateTime?> callback) { onTicketRegenTimer += callback; }
    public void UnsubscribeOnTicketRegenTimer(Action<DateTime?> callback) { onTicketRegenTimer -= callback; }
    public void InvokeOnTicketRegenTimer(DateTime? timer) { onTicketRegenTimer?.Invoke(timer); }

    private event Action<DateTime?> onVideoAdsCooldownTimer;
    public void SubscribeOnVideoAdsCooldownTimer(Action<DateTime?> callback) { onVideoAdsCooldownTimer += callback; }
    public void UnsubscribeOnVideoAdsCooldownTimer(Action<DateTime?> callback) { onVideoAdsCooldownTimer -= callback; }
    public void InvokeOnVideoAdsCooldownTimer(DateTime? timer) { onVideoAdsCooldownTimer?.Invoke(timer); }
    /// <summary>
    /// Clear methods set the event to null and drop every handler at once, unlike Unsubscribe,
    /// which removes one.
    /// </summary>
    public void ClearOnVideoAdsCooldownTimer() { onVideoAdsCooldownTimer = null; }

    private event Action<DateTime?> onVideoAdsShopTimer;
    public void SubscribeOnVideoAdsShopTimer(Action<DateTime?> callback) { onVideoAdsShopTimer += callback; }
    public void UnsubscribeOnVideoAdsShopTimer(Action<DateTime?> callback) { onVideoAdsShopTimer -= callback; }
    public void InvokeOnVideoAdsShopTimer(DateTime? timer) { onVideoAdsShopTimer?.Invoke(timer); }
    public void ClearOnVideoAdsShopTimer() { onVideoAdsShopTimer = null; }

    private event Action<DateTime?> onReferralGiftTimer;
    public void SubscribeOnReferralGiftTimer(Action<DateTime?> callback){ onReferralGiftTimer += callback;}
    public void UnsubscribeOnReferralGiftTimer(Action<DateTime?> callback){ onReferralGiftTimer -= callback;}
    public void InvokeOnReferralGiftTimer(DateTime? timer) { onReferralGiftTimer?.Invoke(timer);}
    public void ClearOnReferralGiftTimer(){ onReferralGiftTimer = null;}

    public void SubscribeOnCurrencyUpdate(GameType.CurrencyType currencyType, UnityAction<int> callback) { onCurrencyUpdate[currencyType].AddListener(callback); }
    public void UnsubscribeOnCurrencyUpdate(GameType.CurrencyType currencyType, UnityAction<int> callback) { onCurrencyUpdate[currencyType].RemoveListener(callback); }
    /// <summary>
    /// The null-conditional only guards against a null dictionary value; a missing key still throws
    /// before it is reached.
    /// </summary>
    public void InvokeOnCurrencyUpdate(GameType.CurrencyType currencyType, int value) { onCurrencyUpdate[currencyType]?.Invoke(value); }
    public void SubscribeOnMaxCurrencyUpdate(GameType.CurrencyType currencyType, UnityAction<int> callback) { onMaxCurrencyUpdate[currencyType].AddListener(callback); }
    public void UnsubscribeOnMaxCurrencyUpdate(GameType.CurrencyType currencyType, UnityAction<int> callback) { onMaxCurrencyUpdate[currencyType].RemoveListener(callback); }
    public void InvokeOnMaxCurrencyUpdate(GameType.CurrencyType currencyType, int value) { onMaxCurrencyUpdate[currencyType]?.Invoke(value); }

    private event Action<string, string> onCreateNewuser;
    public void SubscribeOnCreateNewUser(Action<string, string> callback) { onCreateNewuser += callback; }
    public void UnsubscribeOnCreateNewUser(Action<string, string> callback) { onCreateNewuser -= callback; }
    public void InvokeOnCreateNewUser(string username, string password) { onCreateNewuser?.Invoke(username, password); }

    //Video Ads Shop Data
    private List<VideoAdsShopDataView.VideoAdsShopData> videoAdsShopDataList;
    /// <summary>
    /// Returns the same list instance that is stored, so changes a caller makes to it are visible
    /// to every other holder.
    /// </summary>
    public List<VideoAdsShopDataView.VideoAdsShopData> GetVideoAdsShopDataList() { return videoAdsShopDataList; }
    private event Action<List<VideoAdsShopDataView.VideoAdsShopData>> onVideoAdsShopUpdate;
    public void SubscribeOnVideoAdsShopUpdate(Action<List<VideoAdsShopDataView.VideoAdsShopData>> callback) { onVideoAdsShopUpdate += callback; }
    public void UnsubscribeOnVideoAdsShopUpdate(Action<List<VideoAdsShopDataView.VideoAdsShopData>> callback) { onVideoAdsShopUpdate -= callback; }
    public void InvokeOnVideoAdsShopUpdate(List<VideoAdsShopDataView.VideoAdsShopData> data) { onVideoAdsShopUpdate?.Invoke(data); }
    public void ClearOnVideoAdsShopUpdate() { onVideoAdsShopUpdate = null; }

    private Dictionary<int, StoryContent.StoryPassData> storyPassDict;
    public Dictionary<int, StoryContent.StoryPassData> GetStoryPassDict() { return storyPassDict; }
    /// <summary>
    /// Uses Dictionary.Add, so a second call with a story id already present throws
    /// ArgumentException; ClearStoryPassDict empties the dictionary so ids can be added again.
    /// </summary>
    public void SetStoryPassData(int storyId, bool status) { storyPassDict.Add(storyId, new StoryContent.StoryPassData(storyId, status)); }
    /// <summary>
    /// Returns null, not a default object, when the story has no pass entry.
    /// </summary>
    public StoryContent.StoryPassData GetStoryPassData(int storyId) { return storyPassDict.ContainsKey(storyId) ? storyPassDict[storyId] : null; }
    public void ClearStoryPassDict(){ storyPassDict.Clear(); }
    private event Action<Dictionary<int, StoryContent.StoryPassData>> onStoryPassUpdate;
    public void SubscribeOnStoryPassUpdate(Action<Dictionary<int, StoryContent.StoryPassData>> callback) { onStoryPassUpdate += callback; }
    public void UnsubscribeOnStoryPassUpdate(Action<Dictionary<int, StoryContent.StoryPassData>> callback) { onStoryPassUpdate -= callback; }
    public void InvokeOnStoryPassUpdate(Dictionary<int, StoryContent.StoryPassData> data) { onStoryPassUpdate?.Invoke(data); }
    public void ClearOnStoryPassUpdate() { onStoryPassUpdate = null; }

    private event Action<StoryContent.StoryPassCooldownTimerData> onStoryPassCooldownTimer;
    public void SubscribeOnStoryPassCooldownTimer(Action<StoryContent.StoryPassCooldownTimerData> callback) { onStoryPassCooldownTimer += callback; }
    public void UnsubscribeOnStoryPassCooldownTimer(Action<StoryContent.StoryPassCooldownTimerData> callback) { onStoryPassCooldownTimer -= callback; }
    public void InvokeOnStoryPassCooldownTimer(StoryContent.StoryPassCooldownTimerData data) { onStoryPassCooldownTimer?.Invoke(data); }
    public void ClearOnStoryPassCooldownTimer() { onStoryPassCooldownTimer = null; }


    News news;
    /// <summary>
    /// The News instance is created on first request with fixed web view padding and button layout,
    /// then cached and reused on every later call.
    /// </summary>
    public News GetNews() { return news ?? (news = News.Create(PluginInfo.GameCodeName, new Pritaza.WebView.Option() { VerticalPadding = 10, HorizontalPadding = 4, ButtonPosition = Pritaza.WebView.ButtonPosition.RIGHT_TOP, ButtonSize = 120, ButtonPadding = 110, })); }


    /// <summary>
    /// A pair of reading-speed values. Only textSpeed is compared when finding the speed's index,
    /// so two presets with equal textSpeed but different delayDivider would map to the same index.
    /// </summary>
    public struct NovelSpeed
    {
        public float textSpeed;
        public float delayDivider;
    }

    /// <summary>
    /// Mute flags are ints where any nonzero value means muted. Volumes are on a 0–100 scale,
    /// because the volume update methods divide them by 100 before turning them into a mixer level.
    /// </summary>
    private int musicMute;
    private int soundMute;
    private float musicVolume;
    private float soundVolume;
    private int vibrate;
    private NovelSpeed novelSpeed;
    private float chatBalloonSpeed;

    /// <summary>
    /// These PlayerPrefs keys act as flags: only whether they exist is checked, not their stored
    /// value.
    /// </summary>
    private const string NonFirstOpen = "NON_FIRST_OPEN";
    private const string NonFirstLogin = "NON_FIRST_LOGIN";
    private const string SoundEnable = "SOUND_ENABLE";

    private int serverChanel;
    private int continueReadCount;
    private MissionContainer missionContainer;
    private Wallet wallet;
    private Checkpoint checkpoint;
    private ShopNotification shopNotification;
    private StorySearchCache storySearchCache;
    private UISearchResult.Data[] recommendSearchDatas;

    //Auth
    private event Action onIAPReady;

    //Login
    private event Action onLogout;

    private string inviteReferralCode;
    private bool sendActiveReferralGift;
    private RecommendStory[] recommendStories;

    /// <summary>
    /// One flag per GameType.BindAccounts value. The array is sized once in the constructor and
    /// never resized, and GetAllBindAccount hands out this same array.
    /// </summary>
    private readonly bool[] bindAccount;
    private event Action<bool[]> onBindAccount;
    /// <summary>
    /// A plain delegate field: SubscribeOnMissionContainerReady adds handlers, but nothing here
    /// removes them.
    /// </summary>
    private Action onMissionContainerReady;

    /// <summary>
    /// Reset to false by Setup on every login.
    /// </summary>
    public bool isClosedNewbiePromoPopup;
    public int GetServerChanel() { return serverChanel; }
    public void SetServerChanel(int chanel) { serverChanel = chanel; }

    public int GetContinueReadCount() { return continueReadCount; }
    public void SetContinueReadCount(int count) { continueReadCount = count; }

    /// <summary>
    /// Created lazily so callers always get a non-null object. Setup replaces it with a fresh
    /// instance, which drops the old notification state.
    /// </summary>
    public ShopNotification GetShopNotification()
    {
        if (shopNotification == null)
        {
            shopNotification = new ShopNotification();
        }

        return shopNotification;
    }
    //Story Search
    public StorySearchCache GetStorySearchCache() { return storySearchCache; }

    public void SetRecommendSearch(UISearchResult.Data[] datas) { recommendSearchDatas = datas; }
    public UISearchResult.Data[] GetRecommendSearchData() { return recommendSearchDatas; }
    public bool isOpenNews { get; private set; }
    public void SetIsOpenNews(bool value) { isOpenNews = value; }
    /// <summary>
    /// True after SetRecommendStories and false again after ClearRecommendStory.
    /// </summary>
    public bool isRecvSceneSuggestStoryNew { get; private set; }
    public StoryCategory[] suggestStoryCategories { get; private set; }
    
    /// <summary>
    /// Unity's JsonUtility cannot serialize a bare array at the top level, so the accepted story
    /// ids are wrapped in this struct before they are stored in PlayerPrefs.
    /// </summary>
    struct AcceptedPrecariousData
    {
        public int[] stories;
    }
    /// <summary>
    /// Static, so the setter on any GameState instance changes the value seen by all of them.
    /// </summary>
    public static StoryViewState storyViewState { get; private set; }
    public bool isRequestStory { get; private set; }
    public void SetIsRequestStory(bool value) { isRequestStory = value; }
    public bool isPurchaseIAPWhilePlay { get; private set; }
    public void SetPurchaseIAPWhilePlay(bool isPurchased) { isPurchaseIAPWhilePlay = isPurchased; }
    /// <summary>
    /// True until ClearFirstLogin writes the NON_FIRST_LOGIN key; deleting PlayerPrefs makes it
    /// true again.
    /// </summary>
    public bool IsFirstLogin { get { return !PlayerPrefs.HasKey(NonFirstLogin); } }

    #endregion

    #region Public Methods
    public DateTime? ShopDiamondExchangeDeactiveDate { get; private set; }
    public DateTime? ShopTicketExchangeDeactiveDate { get; private set; }
    public DateTime? ShopWatchAdsDeactiveDate { get; private set; }
    /// <summary>
    /// Turns three server countdowns into absolute deadlines on the local clock. For example, a
    /// remaining time of 1 day, 2 hours, 0 minutes and 30 seconds gives now plus 26 hours and 30
    /// seconds.
    /// </summary>
    public void SetShopDeactiveContentDate(TimeData watchAdsRemain, TimeData diamondExchangeRemain, TimeData ticketExchangeRemain)
    {
        // Now is read once and reused for all three deadlines, so they share the same base instant
        // even if the calls take time.
        var currentTime = DateTime.Now;
        DateTime time;

        time = new DateTime(currentTime.Ticks);
        time = time.AddDays(diamondExchangeRemain.day);
        time = time.AddHours(diamondExchangeRemain.hour);
        time = time.AddMinutes(diamondExchangeRemain.minute);
        ShopDiamondExchangeDeactiveDate = time.AddSeconds(diamondExchangeRemain.second);

        time = new DateTime(currentTime.Ticks);
        time = time.AddDays(ticketExchangeRemain.day);
        time = time.AddHours(ticketExchangeRemain.hour);
        time = time.AddMinutes(ticketExchangeRemain.minute);
        ShopTicketExchangeDeactiveDate = time.AddSeconds(ticketExchangeRemain.second);

        time = new DateTime(currentTime.Ticks);
        time = time.AddDays(watchAdsRemain.day);
        time = time.AddHours(watchAdsRemain.hour);
        time = time.AddMinutes(watchAdsRemain.minute);
        ShopWatchAdsDeactiveDate = time.AddSeconds(watchAdsRemain.second);

    }

    /// <summary>
    /// Sets sound and music mute together from one switch (enable gives 0, meaning unmuted) and
    /// saves them locally straight away.
    /// </summary>
    public void SetFirstLoginSoundEnable(bool enable)
    {
        SetSoundMute(enable ? 0 : 1);
        SetMusicMute(enable ? 0 : 1);

        SaveSoundLocal();
    }

    /// <summary>
    /// Gives 0 when this is not the first login. On a first login it gives 2 if either sound or
    /// music is unmuted and 1 only when both are muted.
    /// </summary>
    public int FirstLoginSoundEnable
    {
        get
        {
            if (IsFirstLogin)
            {
                if (GetSoundMute() == 0 || GetMusicMute() == 0) return 2;
                return 1;
            }

            return 0;
        }
    }

    public void ClearFirstOpen()
    {
        PlayerPrefs.SetInt(NonFirstOpen, 1);
    }

    /// <summary>
    /// Marks both first open and first login as done; after this IsFirstLogin and
    /// FirstLoginSoundEnable report a returning user.
    /// </summary>
    public void ClearFirstLogin()
    {
        ClearFirstOpen();

        PlayerPrefs.SetInt(NonFirstLogin, 1);
        PlayerPrefs.DeleteKey(SoundEnable);
    }

    public void SetUserId(int value)
    {
        userId.SetValue(value);
    }

    public int GetUserId()
    {
        return userId.GetValue();
    }

    /// <summary>
    /// There is no matching unsubscribe, and Initialize adds its callback through here, so calling
    /// Initialize twice registers the callback twice.
    /// </summary>
    public void SubscribeOnLogout(Action callback) { onLogout += callback; }
    public void InvokeOnLogout() { onLogout?.Invoke(); }

    public int GetMusicMute()
    {
        return this.musicMute;
    }

    public int GetSoundMute()
    {
        return this.soundMute;
    }

    public float GetMusicVolume()
    {
        return this.musicVolume;
    }

    public float GetSoundVolume()
    {
        return this.soundVolume;
    }
    public int GetVibrate()
    {
        return this.vibrate;
    }

    public float GetNovelDelayDevider()
    {
        return novelSpeed.delayDivider;
    }

    public float GetNovelTextSpeed()
    {
        return novelSpeed.textSpeed;
    }

    /// <summary>
    /// Matches the current textSpeed against GameType.NOVEL_SPEEDS with Mathf.Approximately,
    /// because float presets may not compare exactly. No match gives index 1, the same fallback
    /// SetupSetting uses for an out-of-range index, so the saved index and the restored speed
    /// agree.
    /// </summary>
    public int GetNovelTextSpeedIndex()
    {
        var index = GameType.NOVEL_SPEEDS.ToList().FindIndex(x => Mathf.Approximately(x.textSpeed, novelSpeed.textSpeed));
        return index != -1 ? index : 1; // index 1 is default speed
    }

    public float GetChatBalloonSpeed()
    {
        return chatBalloonSpeed;
    }

    /// <summary>
    /// Same matching as the novel speed, but against CHAT_BALLOON_SPEEDS and with fallback index 0,
    /// again matching SetupSetting's default.
    /// </summary>
    public int GetChatBalloonSpeedIndex()
    {
        var index = GameType.CHAT_BALLOON_SPEEDS.ToList().FindIndex(x => Mathf.Approximately(x, chatBalloonSpeed));
        return index != -1 ? index : 0; // index 0 is default speed
    }

    /// <summary>
    /// Builds the container from datas only when none exists yet. Once one exists, datas is
    /// ignored; with no container and no datas it returns null.
    /// </summary>
    public MissionContainer GetMissionContainer(ClientMissionCategoryV3[] datas = null)
    {
        if (missionContainer == null && datas != null)
        {
            return SetupMissionContainer(datas);
        }

        return missionContainer;
    }

    /// <summary>
    /// Creates an unlocked wallet on first use; an existing wallet is returned unchanged, keeping
    /// its lock state.
    /// </summary>
    public Wallet GetWallet()
    {
        if (wallet == null)
        {
            wallet = InitialWallet();
        }

        return wallet;
    }

    /// <summary>
    /// The first call constructs the Checkpoint and returns at once. Later calls update the same
    /// object in place, so references already handed out by GetCheckpoint stay current.
    /// </summary>
    public void UpdateCheckpointData(Checkpoint.CheckpointData[] datas, int slotCount, int unlockCost)
    {
        if (checkpoint == null)
        {
            checkpoint = new Checkpoint(datas, slotCount, unlockCost);
            return;
        }

        checkpoint.UpdateData(datas, slotCount, unlockCost);
    }

    public Checkpoint GetCheckpoint()
    {
        return checkpoint;
    }

    /// <summary>
    /// Every mute and volume setter applies the mixer level immediately; saving to PlayerPrefs is
    /// left to SaveSoundLocal.
    /// </summary>
    public void SetMusicMute(int value)
    {
        this.musicMute = value;
        UpdateMusicVolume();
    }

    public void SetSoundMute(int value)
    {
        this.soundMute = value;
        UpdateSoundVolume();
    }

    public void SetMusicVolume(float value)
    {
        this.musicVolume = value;
        UpdateMusicVolume();
    }

    public void SetSoundVolume(float value)
    {
        this.soundVolume = value;
        UpdateSoundVolume();
    }

    public void SetVibrate(int value)
    {
        this.vibrate = value;
    }

    public void SetNovelSpeed(NovelSpeed value)
    {
        this.novelSpeed = value;
    }

    public void SetChatBalloonSpeed(float value)
    {
        this.chatBalloonSpeed = value;
    }

    /// <summary>
    /// Converts server mission categories into a MissionContainer, with each category's missions
    /// added in the order received, and then installs it through SetMissionContainer so ready
    /// listeners fire.
    /// </summary>
    public MissionContainer SetupMissionContainer(ClientMissionCategoryV3[] missions)
    {
        var container = new MissionContainer();
        foreach (var missionData in missions)
        {
            var missionCategory = new MissionCategory(missionData.name, (int)missionData.remain_time);
            foreach (var data in missionData.mission_datas)
            {
                // Server numeric fields are narrowed to int, and the flag fields go through
                // Convert.ToBoolean, so any nonzero value counts as true.
                var mission = new Mission((int)data.id,
                    (int)data.current_progress,
                    (int)data.max_progress,
                    Convert.ToBoolean(data.is_time),
                    data.description,
                    data.reward,
                    Convert.ToBoolean(data.is_received),
                    data.action
                    );
                missionCategory.AddMission(mission);
            }

            container.AddMissionCategory(missionCategory);
        }

        SetMissionContainer(container);
        return container;
    }

    public void SetMissionContainer(MissionContainer missionContainer)
    {
        // Replaces any existing container and then raises onMissionContainerReady, so handlers run
        // on every replacement, not just the first.
        this.missionContainer = missionContainer;

        InvokeOnMissionContainerReady();
    }

    /// <summary>
    /// Keeps a single Wallet for the whole session: it is created only when missing, and the lock
    /// flag is applied on every call, so a later call can lock or unlock the existing wallet.
    /// </summary>
    public Wallet InitialWallet(bool isLock = false)
    {
        if (wallet == null)
        {
            wallet = new Wallet();
        }
        wallet.SetLockWallet(isLock);
        return wallet;
    }

    /// <summary>
    /// Builds the server settings payload and also writes sound to PlayerPrefs. Float volumes are
    /// cast to ulong, which drops the fraction (75.6 becomes 75). Speeds are sent as preset
    /// indices, not raw values.
    /// </summary>
    public UserSettingNew SaveSetting()
    {
        var userSettingNew = new UserSettingNew()
        {
            music_mute = (ulong)GetMusicMute(),
            sound_mute = (ulong)GetSoundMute(),
            music_volume = (ulong)GetMusicVolume(),
            sound_volume = (ulong)GetSoundVolume(),
            vibrate = (ulong)GetVibrate(),
            novel_text_speed = (ulong)GetNovelTextSpeedIndex(),
            chat_balloon_speed = (ulong)GetChatBalloonSpeedIndex()
        };

        SaveSoundLocal();

        return userSettingNew;
    }

    /// <summary>
    /// These four methods share the currency grid: the CurrencyStore row picks value or limit and
    /// the enum value picks the column.
    /// </summary>
    public void SubscribeCurrency(GameType.CurrencyType type, Subscriber<uint> s) { this.currency[(int)CurrencyStore.Value, (int)type].Subscribe(s); }
    public void SubscribeCurrencyLimit(GameType.CurrencyType type, Subscriber<uint> s) { this.currency[(int)CurrencyStore.Limit, (int)type].Subscribe(s); }
    public void UnsubscribeCurrency(GameType.CurrencyType type, Subscriber<uint> s) { this.currency[(int)CurrencyStore.Value, (int)type].Unsubscribe(s); }
    public void UnsubscribeCurrencyLimit(GameType.CurrencyType type, Subscriber<uint> s) { this.currency[(int)CurrencyStore.Limit, (int)type].Unsubscribe(s); }

    public uint GetCurrency(GameType.CurrencyType type) { return this.currency[(int)CurrencyStore.Value, (int)type].GetValue(); }
    public uint GetCurrencyLimit(GameType.CurrencyType type) { return this.currency[(int)CurrencyStore.Limit, (int)type].GetValue(); }
    public void SetCurrency(GameType.CurrencyType type, uint value) { this.currency[(int)CurrencyStore.Value, (int)type].SetValue(value); }
    public void SetCurrencyLimit(GameType.CurrencyType type, uint value) { this.currency[(int)CurrencyStore.Limit, (int)type].SetValue(value); }

    public void SubscribeTicketRegenTimer(Subscriber<DateTime?> timer) { ticketRegenTimer.Subscribe(timer); }
    public void UnsubscribeTicketRegenTimer(Subscriber<DateTime?> timer) { ticketRegenTimer.Unsubscribe(timer); }
    /// <summary>
    /// Publishes the regen time, then keeps a local countdown in step with it: zero cancels the
    /// countdown, and any other value starts one for that many seconds that asks the server for
    /// fresh regen data when it ends. The countdown fields exist only after Initialize, so this
    /// must not be called earlier.
    /// </summary>
    public void SetTicketRegenTimer(ulong timer)
    {
        ticketRegenTimer.SetValue(Utility.ConvertSecondToDateTime((int)timer));

        if (timer == 0)
        {
            ticketCountdownTimer.CancelCountdown(TicketCountdownTimerKey);
        }
        else
        {
            // The ulong is narrowed to int for the countdown length, the same as for the published
            // value above.
            ticketCountdownTimer.StartCountdown(TicketCountdownTimerKey, (int)timer, () =>
            {
                NetworkHelper.SendUpdateRegenTicket();
            });
        }
    }

    public DateTime? GetTicketRegenTimer()
    {
        return this.ticketRegenTimer.GetValue();
    }

    public void SubscribeTicketRegenTimeMax(Subscriber<int> value) { ticketRegenTimerMax.Subscribe(value); }
    public void UnsubscribeTicketRegenTimeMax(Subscriber<int> value) { ticketRegenTimerMax.Unsubscribe(value); }
    public void SetTicketRegenTimeMax(int value) { ticketRegenTimerMax.SetValue(value); }

    public int GetTicketRegenTimeMax() { return ticketRegenTimerMax.GetValue(); }

    /// <summary>
    /// Same cancel-or-start pattern as the ticket timer, but on expiry it requests a refresh of the
    /// ads read token regen.
    /// </summary>
    public void SetAdsReadTokenRegenTimer(ulong timer)
    {
        adsReadTokenRegenTimer.SetValue(Utility.ConvertSecondToDateTime((int)timer));

        if (timer == 0)
        {
            adsReadTokenCountdownTimer.CancelCountdown(AdsReadTokenCountdownTimerKey);
        }
        else
        {
            adsReadTokenCountdownTimer.StartCountdown(AdsReadTokenCountdownTimerKey, (int)timer, () =>
            {
                NetworkHelper.SendUpdateRegenAdsReadToken();
            });
        }
    }

    public DateTime? GetAdsReadTokenRegenTimer()
    {
        return this.adsReadTokenRegenTimer.GetValue();
    }
    public void SetAdsRegenTimeMaxSec(int time) {adsReadTokenRegenMaxSec = time;}

    public int GetAdsRegenTimeMaxSec() {return adsReadTokenRegenMaxSec;}

    public void SetWatchAdsFinish()
    {
        isWatchAdsFinishOnReadStory = true;
    }

    /// <summary>
    /// Clears the waiting-for-ad flag and also closes the loading overlay, so it doubles as the end
    /// of the loading state shown while waiting.
    /// </summary>
    public void WatchAdsReset()
    {
        isWatchAdsFinishOnReadStory = false;
        UILoading.Close();
    }

    public bool IsWaitingAdsReward => isWatchAdsFinishOnReadStory;

    public void SubscribeVideoAdsCooldownTimer(Subscriber<DateTime?> timer) { videoAdsCooldownTimer.Subscribe(timer); }
    public void UnsubscribeVideoAdsCooldownTimer(Subscriber<DateTime?> timer) { videoAdsCooldownTimer.Unsubscribe(timer); }
    /// <summary>
    /// Same cancel-or-start pattern; on expiry it requests the current video ads cooldown from the
    /// server.
    /// </summary>
    public void SetVideoAdsCooldownTimer(ulong timer)
    {
        videoAdsCooldownTimer.SetValue(Utility.ConvertSecondToDateTime((int)timer));

        if (timer == 0)
        {
            videoAdsCountdownTimer.CancelCountdown(VideoAdsCountdownTimerKey);
        }
        else
        {
            videoAdsCountdownTimer.StartCountdown(VideoAdsCountdownTimerKey, (int)timer, () =>
            {
                NetworkHelper.SendUpdateVideoAdsCooldown();
            });
        }
    }

    public DateTime? GetVideoAdsCooldownTimer()
    {
        return this.videoAdsCooldownTimer.GetValue();
    }

    public void SubscribeVideoAdsShopTimer(Subscriber<DateTime?> timer) {videoAdsShopTimer.Subscribe(timer);}
    public void UnsubscribeVideoAdsShopTimer(Subscriber<DateTime?> timer) {videoAdsShopTimer.Unsubscribe(timer);}
    /// <summary>
    /// Uses the same cancel-or-start pattern with its own countdown key.
    /// </summary>
    public void SetVideoAdsShopTimer(ulong timer)
    {
        videoAdsShopTimer.SetValue(Utility.ConvertSecondToDateTime((int)timer));

        if (timer == 0)
        {
            videoAdsShopCountdownTimer.CancelCountdown(VideoAdsShopCountdownTimerKey);
        }
        else
        {
            videoAdsShopCountdownTimer.StartCountdown(VideoAdsShopCountdownTimerKey, (int)timer, () =>
            {
            });
        }
    }

    public DateTime? GetVideoAdsShopTimer()
    {
        return this.videoAdsShopTimer.GetValue();
    }

    public void SubscribeReferralGiftTimer(Subscriber<DateTime?> timer) { referralGiftTimer.Subscribe(timer); }
    public void UnsubscribeReferralGiftTimer(Subscriber<DateTime?> timer) { referralGiftTimer.Unsubscribe(timer); }
    /// <summary>
    /// Same cancel-or-start pattern; on expiry it requests the referral gift timer.
    /// </summary>
    public void SetReferralGiftTimer(ulong timer)
    {
        referralGiftTimer.SetValue(Utility.ConvertSecondToDateTime((int)timer));

        if (timer == 0)
        {
            referralGiftCountdownTimer.CancelCountdown(ReferralGiftCoundownTimerKey);
        }
        else
        {
            referralGiftCountdownTimer.StartCountdown(ReferralGiftCoundownTimerKey, (int)timer, () =>
            {
                NetworkHelper.SendUpdateReferralGiftTimer();
            });
        }
    }

    public DateTime? GetReferralGiftTimer()
    {
        return referralGiftTimer.GetValue();
    }

    /// <summary>
    /// Same cancel-or-start pattern; on expiry it requests the no-ads timer.
    /// </summary>
    public void SetNoAdsTimer(ulong timer)
    {
        noAdsTimer.SetValue(Utility.ConvertSecondToDateTime((int)timer));

        if (timer == 0)
        {
            noAdsCountdownTimer.CancelCountdown(noAdsCountdownTimerKey);
        }
        else
        {
            noAdsCountdownTimer.StartCountdown(noAdsCountdownTimerKey, (int)timer, () =>
            {
                NetworkHelper.SendUpdateNoAdsTimer();
            });
        }

    }

    public DateTime? GetNoAdsTimer()
    {
        return noAdsTimer.GetValue();
    }

    /// <summary>
    /// Subscribing to a story that has no entry yet creates one holding an empty
    /// StoryPassCooldownTimerData, so listeners can attach before the server sends a time.
    /// </summary>
    public void SubscribeStoryPassCooldownTimer(int StoryId, Subscriber<StoryContent.StoryPassCooldownTimerData> v)
    {
        if (!storyPassCooldownTimer.ContainsKey(StoryId))
        {
            storyPassCooldownTimer.Add(StoryId, new PubSubValue<StoryContent.StoryPassCooldownTimerData>(new StoryContent.StoryPassCooldownTimerData()));
        }

        storyPassCooldownTimer[StoryId].Subscribe(v);
    }

    /// <summary>
    /// A no-op for unknown story ids, including ones already removed by a zero timer.
    /// </summary>
    public void UnsubscribeStoryPassCooldownTimer(int StoryId, Subscriber<StoryContent.StoryPassCooldownTimerData> v)
    {
        if(storyPassCooldownTimer.ContainsKey(StoryId))
        {
            storyPassCooldownTimer[StoryId].Unsubscribe(v);
        }
    } 
    
    /// <summary>
    /// Publishes the story's cooldown time and then starts or removes its countdown. A zero timer
    /// first publishes the value and then removes both the observable entry and the countdown, so
    /// subscribers attached before that stop receiving later updates until they subscribe again.
    /// </summary>
    public void SetStoryPassCooldownTimer(int storyId, int timer)
    {

        if (!storyPassCooldownTimer.ContainsKey(storyId))
        {
            storyPassCooldownTimer.Add(storyId, new PubSubValue<StoryContent.StoryPassCooldownTimerData>(new StoryContent.StoryPassCooldownTimerData()));
        }

        storyPassCooldownTimer[storyId].SetValue(
            new StoryContent.StoryPassCooldownTimerData()
            {
                StoryId = storyId,
                Timer = Utility.ConvertSecondToDateTime(timer)
            }
        );

        var key = StoryPassCountdownTimerKey + storyId.ToString();

        if (!storyPassCountdownTimer.ContainsKey(key))
        {
            // The countdown timer is created even when timer is zero; the removal step just below
            // then discards it again.
            storyPassCountdownTimer.Add(key, CountdownTimerString.New(StoryPassCountdownTimerKey + storyId.ToString()));
        }

        if (timer == 0)
        {
            RemoveUnusedStoryPassTime(storyId, key);
        }

        else
        {
            // Starting with the same key restarts this story's countdown. On expiry the server is
            // asked for this story's cooldown, with the id converted to uint.
            storyPassCountdownTimer[key].StartCountdown(key, timer, () =>
            {
                NetworkHelper.SendUpdateStoryPassCooldown((uint)storyId);
            });
        }
    }
    /// <summary>
    /// Null covers both a story that was never set and one whose entry was removed by a zero timer.
    /// </summary>
    public DateTime? GetStoryPassCooldownTimer(int StoryId)
    {
        if(!storyPassCooldownTimer.ContainsKey(StoryId))
        {
            return null;
        }
        return storyPassCooldownTimer[StoryId].GetValue().Timer;
    }

    /// <summary>
    /// Removes both halves of a story's timer state. The countdown is cancelled and cleaned up
    /// before it leaves the dictionary, so no expiry callback runs after removal.
    /// </summary>
    public void RemoveUnusedStoryPassTime(int storyId, string key)
    {
        if (storyPassCooldownTimer.ContainsKey(storyId))
        {
            storyPassCooldownTimer.Remove(storyId);
        }

        if (storyPassCountdownTimer.ContainsKey(key))
        {
            storyPassCountdownTimer[key].CancelCountdown(key);
            storyPassCountdownTimer[key].Cleanup();
            storyPassCountdownTimer.Remove(key);
        }
    }

    /// <summary>
    /// Cancels and cleans up every per-story countdown before clearing, and drops all per-story
    /// observables with their subscribers.
    /// </summary>
    public void ClearStoryPassTime()
    {
        storyPassCooldownTimer.Clear();

        foreach (var timer in storyPassCountdownTimer)
        {
            timer.Value.CancelCountdown(timer.Key);
            timer.Value.Cleanup();
        }

        storyPassCountdownTimer.Clear();
    }

    public void SetProfileData(ProfileData value)
    {
        profileData.SetValue(value);
    }

    public ProfileData GetProfileData()
    {
        return profileData.GetValue();
    }

    public void SetCompletedStoryCount(int value)
    {
        completedStoryCount.SetValue(value);
    }

    public int GetCompletedStoryCount()
    {
        return completedStoryCount.GetValue();
    }

    public void SetFavoriteStoryCount(int value)
    {
        favoriteStoryCount.SetValue(value);
    }

    public int GetFavoriteStoryCount()
    {
        return favoriteStoryCount.GetValue();
    }

    //Auth 
    public void SubscribeOnIAPReady(Action callback) { onIAPReady += callback; }
    public void UnsubscribeOnIAPReady(Action callback) { onIAPReady -= callback; }
    public void InvokeOnIAPReady() { onIAPReady?.Invoke(); }

    /// <summary>
    /// The index must be within the BindAccounts enum count; the array is not resized. Changes are
    /// not announced; InvokeOnBindAccount has to be called separately.
    /// </summary>
    public void SetBindAccount(int index, bool value) { this.bindAccount[index] = value; }
    public bool[] GetAllBindAccount() { return bindAccount; }

    /// <summary>
    /// True when at least one binding flag is set.
    /// </summary>
    public bool BoundAccount() { return bindAccount.ToList().FindIndex(x => x == true) != -1; }
    public void SubscribeOnBindAccount(Action<bool[]> callback) { onBindAccount += callback; }
    public void UnsubscribeOnBindAccount(Action<bool[]> callback) { onBindAccount -= callback; }
    public void InvokeOnBindAccount(bool[] data) { onBindAccount?.Invoke(data); }

    public void SubscribeInboxUnread(Subscriber<int> value) { inboxUnreadCount.Subscribe(value); }
    public void UnsubscribeInboxUnread(Subscriber<int> value) { inboxUnreadCount.Unsubscribe(value); }
    public void SetInboxUnread(int value) { inboxUnreadCount.SetValue(value); }
    public int GetInboxUnread() { return inboxUnreadCount.GetValue(); }

    public string GetInviteReferralCode() { return inviteReferralCode; }
    public bool GetSendActiveReferralGift() { return sendActiveReferralGift; }
    public void SetSendActiveReferralGift(bool value) { sendActiveReferralGift = value; }

    public void SubscribeInvitedPerson(Subscriber<uint> s) { this.invitedPerson.Subscribe(s); }
    public void UnsubscribeInvitedPerson(Subscriber<uint> s) { this.invitedPerson.Unsubscribe(s); }
    public uint GetInvitedPerson() { return this.invitedPerson.GetValue(); }
    public void SetInvitedPerson(uint value) { this.invitedPerson.SetValue(value); }

    public void SubscribeOnMissionContainerReady(Action action) { onMissionContainerReady += action; }
    public void InvokeOnMissionContainerReady() { onMissionContainerReady?.Invoke(); }

    public void ClearRecommendStory()
    {
        isRecvSceneSuggestStoryNew = false;
        recommendStories = null;
    }

    public RecommendStory[] GetRecommendStories() { return recommendStories; }
    /// <summary>
    /// Storing stories also raises the new-suggestion flag; ClearRecommendStory lowers it and drops
    /// the stories.
    /// </summary>
    public void SetRecommendStories(RecommendStory[] recommendStories)
    {
        isRecvSceneSuggestStoryNew = true;
        this.recommendStories = recommendStories;
    }

    Dictionary<string, PromotionPurchaseData> promotionPurchaseData;

    /// <summary>
    /// Returns null for unknown promotions rather than throwing.
    /// </summary>
    public PromotionPurchaseData GetPromotionPurchaseData(string promotionName)
    {
        if (!promotionPurchaseData.ContainsKey(promotionName))
        {
            return null;
        }

        return promotionPurchaseData[promotionName];
    }

    /// <summary>
    /// The first call for a name creates the entry with timeTilReset. Later calls only update the
    /// purchase flags, so any new timeTilReset passed then is ignored.
    /// </summary>
    public void UpdatePromotionPurchaseData(string promotionName, bool[] newData, TimeData timeTilReset)
    {
        if (!promotionPurchaseData.ContainsKey(promotionName))
        {
            promotionPurchaseData.Add(promotionName, new PromotionPurchaseData(promotionName, newData, timeTilReset));
            return;
        }

        promotionPurchaseData[promotionName].UpdatePurchaseStatus(newData);
    }

    Dictionary<string, DateTime> promotionEndTimes;

    /// <summary>
    /// Merges server end times into the dictionary: existing names are overwritten, new names are
    /// added, and names not in the array are kept.
    /// </summary>
    public void SetupPromotionEndTimeDict(PromotionEndTime[] endTimes)
    {
        foreach (var time in endTimes)
        {
            var name = time.promotion_name;
            // DateTime.Parse throws FormatException on text it cannot read, which stops the rest
            // of the loop.
            var endTime = DateTime.Parse(time.end_time);

            // A parsed value equal to default(DateTime), that is DateTime.MinValue, is treated as
            // having no end time and is skipped, so any earlier end time for that name stays.
            if (endTime == default(DateTime)) continue;

            if (promotionEndTimes.ContainsKey(name))
            {
                promotionEndTimes[name] = endTime;
            }
            else
            {
                promotionEndTimes.Add(name, endTime);
            }
        }
    }

    public void SetPromotionEndTime(string promotionName, DateTime endTime)
    {
        if (promotionEndTimes.ContainsKey(promotionName))
        {
            promotionEndTimes[promotionName] = endTime;
            return;
        }

        promotionEndTimes.Add(promotionName, endTime);
    }

    /// <summary>
    /// Unlike the other promotion getters, a missing name throws here instead of returning a
    /// default.
    /// </summary>
    public DateTime GetPromotionEndTime(string promotionName)
    {
        if (!promotionEndTimes.ContainsKey(promotionName))
        {
            throw new Exception($"Promotion name {promotionName} not found.");
        }

        return promotionEndTimes[promotionName];
    }    
    public void SetComplete1ChapterStatus(bool isComplete)
    {
        isCompleteAtLeast1Chapter = isComplete;
    }
    public bool IsComplete1Chapter() { return isCompleteAtLeast1Chapter; }

    Dictionary<string, string> promotionNoticeMessage;

    /// <summary>
    /// Gives an empty string for promotions without a stored message.
    /// </summary>
    public string GetPromotionNoticeMessage(string promotionName)
    {
        if (!promotionNoticeMessage.ContainsKey(promotionName))
        {
            return "";
        }

        return promotionNoticeMessage[promotionName];
    }

    public void SetPromotionNoticeMessage(string promotionName, string msg)
    {
        if (promotionNoticeMessage.ContainsKey(promotionName))
        {
            promotionNoticeMessage[promotionName] = msg;
            return;
        }

        promotionNoticeMessage.Add(promotionName, msg);
    }

    /// <summary>
    /// Static like storyViewState, so all instances share the dialog data.
    /// </summary>
    public static VoteStoryDialogData voteStoryDialogData { get; private set; }
    public void SetVoteStoryDialogData(VoteStoryDialogData dialogData)
    {
        voteStoryDialogData = dialogData;
    }

    public static bool isVoteStoryContestOnce { get; private set; }
    public void SetIsVoteStoryContestOnce(bool value)
    {
        isVoteStoryContestOnce = value;
    }

    public struct VoteStoryDialogData
    {
        public string StoryName;
        public int StoryId;
        public string Image;
    }

    //Contest story
    public bool IsHaveContestStory { get; private set; }
    public void SetIsHaveContestStory(bool value)
    {
        IsHaveContestStory = value;
    }

    //Contest LN story
    public bool IsHaveContestLightNovelStory { get; private set; }

    public void SetIsHaveContestLNStory(bool value)
    {
        IsHaveContestLightNovelStory = value;
    }

    //Pre carious

    public int[] GetAcceptedPrecariousStories
    {
        // Reads the ids accepted by the current user. The key contains the user id, so each
        // account on the device keeps its own list, and before Setup the id is 0.
        get
        {
            var json = PlayerPrefs.GetString($"accepted_precarious@{GetUserId()}", "[]");
            // A missing key gives the "[]" default. That value and an empty object both count as
            // an empty list, so JsonUtility is never asked to parse them.
            if (json.Equals("[]") || json.Equals("{}")) return new int[0];
            return JsonUtility.FromJson<AcceptedPrecariousData>(json).stories;
        }
    }

    /// <summary>
    /// Read, add and write back: an id already present returns early without writing, and the list
    /// is saved wrapped in AcceptedPrecariousData.
    /// </summary>
    public void RecordAcceptedPrecariousStories(int story_id)
    {
        var userId = GetUserId();
        var key = $"accepted_precarious@{userId}";
        var list = GetAcceptedPrecariousStories.ToList();
        if (list.Contains(story_id)) return;
        list.Add(story_id);
        var json = JsonUtility.ToJson(new AcceptedPrecariousData { stories = list.ToArray() });
        PlayerPrefs.SetString(key, json);
    }

    //Daily login
    DailyLogin dailyLogin;

    public DailyLogin GetDailyLogin()
    {
        return dailyLogin;
    }

    /// <summary>
    /// Each call replaces the previous DailyLogin; ClearDailyLogin sets it to null, so
    /// GetDailyLogin may return null.
    /// </summary>
    public void SetupDailyLogin(DailyLogin.SetupParam setupParam)
    {
        dailyLogin = new DailyLogin(setupParam);
    }

    public void ClearDailyLogin()
    {
        dailyLogin = null;
    }

    MailBox mailbox;
 
    /// <summary>
    /// The mailbox is created on first data; later calls pass the new data to the existing mailbox.
    /// </summary>
    public void SetMailData(MailData[] datas)
    {
        if (mailbox == null)
        {
            mailbox = new MailBox();
        }

        this.mailbox.SetData(datas);
    }

    /// <summary>
    /// Does nothing before any mail data has been set.
    /// </summary>
    public void RemoveMailDatas(uint[] ids)
    {
        if (this.mailbox == null) return;

        this.mailbox.RemoveDatas(ids);
    }

    /// <summary>
    /// Builds one UI parameter set per mail entry. The claim, favorite and read callbacks change
    /// the mail object and then push it through the passed gameState's UpdateMailData. SetMailData
    /// must have been called first, because the mailbox is read here.
    /// </summary>
    public UIMailContent.Param[] GetMailContentParam(GameState gameState, ResourceLoader resourceLoader)
    {
        var mailDatas = this.mailbox.GetMailData();
        var params_ = new UIMailContent.Param[mailDatas.Length];

        for (int i = 0; i < mailDatas.Length; i++)
        {
            // Declared inside the loop, so each callback captures its own mail entry, not the last
            // one in the array.
            var data = mailDatas[i];

            params_[i] = new UIMailContent.Param() {
                resourceLoader = resourceLoader,
                id = data.Id,
                title = data.Title,
                sender = data.Sender,
                content = data.Content,
                createdTime = data.CreatedTime,
                type = data.Type,
                expireTime = data.ExpireTime,
                rewards = data.Rewards,
                isClaim = data.IsClaim,
                isRead = data.IsRead,
                isFavorite = data.IsFavorite,
                claimReward = (uint id) => {
                    // Marks the entry claimed locally before storing it; the id argument is not
                    // used, because the captured entry is already known.
                    data.SetIsClaim(true);
                    gameState.UpdateMailData(data);
                },
                onFavorite = (uint id, bool fav) => {
                    data.SetIsFavorite(fav);
                    gameState.UpdateMailData(data);
                },
                onRead = (uint id) => {
                    data.SetRead(true);
                    gameState.UpdateMailData(data);
                }
            };
        }

        return params_;
    }

    public void UpdateMailData(MailData data)
    {
        this.mailbox.UpdateData(data);
    }

    string waitRequestStoryMore;

    /// <summary>
    /// Read-and-reset: the stored id is returned once and replaced with an empty string, so a
    /// second call returns "" until SetWaitRequestStoryMore is called again.
    /// </summary>
    public string GetWaitRequestStoryMoreId()
    {
        var result = waitRequestStoryMore;
        waitRequestStoryMore = "";
        return result;
    }

    public void SetWaitRequestStoryMore(string category_id)
    {
        waitRequestStoryMore = category_id;
    }

    Action<CategoryContent.FavoriteCategoryData, CategoryContent.FavoriteCategoryData> OnRecvStoryFavoriteCallback;

    /// <summary>
    /// Holds a single callback; setting a new one replaces the old one instead of adding to it.
    /// </summary>
    public void SetOnRecvStoryFavoriteCallback(Action<CategoryContent.FavoriteCategoryData, CategoryContent.FavoriteCategoryData> callback)
    {
        this.OnRecvStoryFavoriteCallback = callback;
    }

    public void InvokeOnRecvStoryFavorite(CategoryContent.FavoriteCategoryData novelFavorite, CategoryContent.FavoriteCategoryData lightNovelFavorite)
    {
        this.OnRecvStoryFavoriteCallback?.Invoke(novelFavorite, lightNovelFavorite);
    }

    StoryRecommendation _storyRecommendation;

    /// <summary>
    /// Created lazily and cached. The user id, server channel and thumbnail lookup in effect on the
    /// first call are what it keeps, so later changes do not reach it; Setup must run before the
    /// first call so the thumbnail lookup is set.
    /// </summary>
    public StoryRecommendation GetStoryRecommendation()
    {
        if (_storyRecommendation == null)
        {
            _storyRecommendation = new StoryRecommendation(
                (int)userId, 9, serverChanel, getStoryThumbnailData
                );
        }

        return _storyRecommendation;
    }

    /// <summary>
    /// Assigned by Setup.
    /// </summary>
    Func<int, Database.StoryThumbnailData> getStoryThumbnailData;

    #endregion

    #region Initialize
    /// <summary>
    /// Creates every collection and observable with empty or zero values. Timers, sound and user
    /// data are set up later by Initialize, Setup and SetupSetting.
    /// </summary>
    public GameState()
    {
        var types = Enum.GetValues(typeof(GameType.CurrencyType)).Cast<GameType.CurrencyType>().ToArray();
        currency = new PubSubValue<uint>[2, types.Length];
        // Fills the two-row grid through one flat index: row is i divided by the type count and
        // column is the remainder. With 3 currency types, i = 4 goes to row 1 (limits), column 1.
        for (int i = 0; i < currency.Length; i++) currency[i / types.Length, i % types.Length] = new PubSubValue<uint>(0);
        onCurrencyUpdate = types.ToDictionary(t => t, t => new CurrencyEvent());
        onMaxCurrencyUpdate = types.ToDictionary(t => t, t => new CurrencyEvent());
        userId = new PubSubValue<int>(0);
        ticketRegenTimer = new PubSubValue<DateTime?>(null);
        adsReadTokenRegenTimer = new PubSubValue<DateTime?>(null);
        ticketRegenTimerMax = new PubSubValue<int>(0);
        profileData = new PubSubValue<ProfileData>(null);
        completedStoryCount = new PubSubValue<int>(0);
        favoriteStoryCount = new PubSubValue<int>(0);
        inboxUnreadCount = new PubSubValue<int>(0);
        videoAdsCooldownTimer = new PubSubValue<DateTime?>(null);
        videoAdsShopTimer = new PubSubValue<DateTime?>(null);
        referralGiftTimer = new PubSubValue<DateTime?>(null);
        noAdsTimer = new PubSubValue<DateTime?>(null);
        invitedPerson = new PubSubValue<uint>(0);
        cspMsgCount = new PubSubValue<uint>(0);
        storyPassCooldownTimer = new Dictionary<int, PubSubValue<StoryContent.StoryPassCooldownTimerData>>();
        storyPassCountdownTimer = new Dictionary<string, CountdownTimer2<string>>();
        storyPassDict = new Dictionary<int, StoryContent.StoryPassData>();
        videoAdsShopDataList = new List<VideoAdsShopDataView.VideoAdsShopData>();
        // One binding flag per BindAccounts value, all false at first.
        bindAccount = new bool[Enum.GetValues(typeof(GameType.BindAccounts)).Length];
        promotionPurchaseData = new Dictionary<string, PromotionPurchaseData>();
        promotionEndTimes = new Dictionary<string, DateTime>();
        promotionNoticeMessage = new Dictionary<string, string>();
        storySearchCache = new StorySearchCache();
    }

    /// <summary>
    /// Must run before any timer setter. It creates the six fixed countdown timers, restores sound
    /// settings from PlayerPrefs and registers the logout callback.
    /// </summary>
    public void Initialize(string inviteReferralCode, Action onLogout)
    {
        this.inviteReferralCode = inviteReferralCode;

        this.ticketCountdownTimer = CountdownTimerString.New(TicketCountdownTimerKey);
        this.videoAdsCountdownTimer = CountdownTimerString.New(VideoAdsCountdownTimerKey);
        this.videoAdsShopCountdownTimer = CountdownTimerString.New(VideoAdsShopCountdownTimerKey);
        this.referralGiftCountdownTimer = CountdownTimerString.New(ReferralGiftCoundownTimerKey);
        this.adsReadTokenCountdownTimer = CountdownTimerString.New(AdsReadTokenCountdownTimerKey);
        this.noAdsCountdownTimer = CountdownTimerString.New(noAdsCountdownTimerKey);

        // Runs after the countdown timers are created and pushes the loaded levels to
        // SoundController right away.
        this.LoadSoundLocal();

        SubscribeOnLogout(onLogout);
    }

    /// <summary>
    /// Applies login data. The user id is set first because the referral code is built from
    /// GetUserId. Each currency is then written to both the wallet and the observable grid so both
    /// views agree, and per-session flags and the shop notification are reset.
    /// </summary>
    public void Setup(int userId, GameCurrency currency, bool lockWallet, Func<int, Database.StoryThumbnailData> getThumbnail)
    {
        this.SetUserId(userId);

        getStoryThumbnailData = getThumbnail;

        var wallet = this.InitialWallet(lockWallet);
        ReferralCodeHelper.SetReferralCode(this.GetUserId());
        NetworkHelper.SendCreateReferralCode(ReferralCodeHelper.GetReferralCode());
        // Server currency values are narrowed to int for the wallet, while the grid keeps the uint
        // values.
        wallet.SetTicket((int)currency.ticket);
        wallet.SetDiamond((int)currency.diamond);
        wallet.SetAdsToken((int)currency.ads_token);
        this.SetCurrency(GameType.CurrencyType.Ticket, currency.ticket);
        this.SetCurrency(GameType.CurrencyType.Diamond, currency.diamond);
        this.SetCurrency(GameType.CurrencyType.AdsToken, currency.ads_token);

        isClosedNewbiePromoPopup = false;
        isPurchaseIAPWhilePlay = false;

        shopNotification = new ShopNotification();
    }

    /// <summary>
    /// Applies server settings through the normal setters, so mixer levels update, and then saves
    /// sound locally. Speed indices at or past the end of their preset arrays fall back to index 1
    /// for novel speed and 0 for chat balloon speed.
    /// </summary>
    public void SetupSetting(UserSettingNew setting)
    {
        SetMusicMute((int)setting.music_mute);
        SetSoundMute((int)setting.sound_mute);
        SetMusicVolume((float)setting.music_volume);
        SetSoundVolume((float)setting.sound_volume);
        SetVibrate((int)setting.vibrate);
        // The ulong index is cast to int only for the bounds check; the array is indexed with the
        // original value.
        SetNovelSpeed((int)setting.novel_text_speed < GameType.NOVEL_SPEEDS.Length ?
            GameType.NOVEL_SPEEDS[setting.novel_text_speed] :
            GameType.NOVEL_SPEEDS[1]);

        SetChatBalloonSpeed((int)setting.chat_balloon_speed < GameType.CHAT_BALLOON_SPEEDS.Length ?
            GameType.CHAT_BALLOON_SPEEDS[setting.chat_balloon_speed] :
            GameType.CHAT_BALLOON_SPEEDS[0]);

        SaveSoundLocal();
    }

    /// <summary>
    /// Maps the saved login code to a LoginType. A missing key, an empty value or any unrecognized
    /// code gives Guest.
    /// </summary>
    public LoginType GetLoginType()
    {
        var saveLogin = PlayerPrefs.GetString("LoginType");
        if (!string.IsNullOrEmpty(saveLogin))
        {
            if (saveLogin.Equals("fb"))
            {
                return LoginType.Facebook;
            }
            else if (saveLogin.Equals("ap"))
            {
                return LoginType.Apple;
            }
            else if (saveLogin.Equals("line"))
            {
                return LoginType.Line;
            }
            else if (saveLogin.Equals("g2"))
            {
                return LoginType.GameindyID;
            }
        }

        return LoginType.Guest;
    }

    public enum LoginType
    {
        Guest,
        Facebook,
        Apple,
        Line,
        GameindyID
    }
    #endregion

    public enum StoryViewState
    {
        Normal,
        Contest
    }
    #region Private Methods
    /// <summary>
    /// Uses its own PlayerPrefs key names, separate from the flag keys declared above, and only
    /// stores mute and volume; vibrate and speeds are not saved locally.
    /// </summary>
    private void SaveSoundLocal()
    {
        PlayerPrefs.SetInt("MUSIC_MUTE", GetMusicMute());
        PlayerPrefs.SetInt("SOUND_MUTE", GetSoundMute());
        PlayerPrefs.SetFloat("MUSIC_VOLUME", GetMusicVolume());
        PlayerPrefs.SetFloat("SOUND_VOLUME", GetSoundVolume());
    }

    /// <summary>
    /// Each stored value falls back to the current field value, so a missing key leaves that
    /// setting unchanged, but the setter still runs and applies the mixer level.
    /// </summary>
    private void LoadSoundLocal()
    {
        this.SetMusicMute(PlayerPrefs.GetInt("MUSIC_MUTE", this.GetMusicMute()));
        this.SetSoundMute(PlayerPrefs.GetInt("SOUND_MUTE", this.GetSoundMute()));
        this.SetMusicVolume(PlayerPrefs.GetFloat("MUSIC_VOLUME", this.GetMusicVolume()));
        this.SetSoundVolume(PlayerPrefs.GetFloat("SOUND_VOLUME", this.GetSoundVolume()));
    }

    /// <summary>
    /// Muted sound is set to -80 directly. Otherwise the 0–100 volume is scaled to 0–1 and
    /// converted to a level by SetLinearVolume.
    /// </summary>
    private void UpdateSoundVolume()
    {
        if (soundMute != 0)
        {
            // -80 is also what SetLinearVolume produces for a zero volume: 0 is raised to 0.0001,
            // whose base-10 log is -4, and -4 times 20 is -80.
            SoundController.SetVolumeChannel("SoundVolume", -80);
        }
        else
        {
            SetLinearVolume("SoundVolume", soundVolume / 100f);
        }
    }

    /// <summary>
    /// Same mute-or-scale logic as the sound channel, applied to the music channel.
    /// </summary>
    private void UpdateMusicVolume()
    {
        if (musicMute != 0)
        {
            SoundController.SetVolumeChannel("MusicVolume", -80);
        }
        else
        {
            SetLinearVolume("MusicVolume", musicVolume / 100f);
        }
    }

    private void SetLinearVolume(string name, float value)
    {
        // Values below 0.0001 are raised to it first, because the log of 0 is negative infinity
        // and would not be a usable channel level. The result is 20 times the base-10 log of the
        // 0–1 value, so 0.5 gives about -6.0 and 1.0 gives 0.
        SoundController.SetVolumeChannel(name, Mathf.Log10(value < 0.0001f ? 0.0001f : value) * 20);
    }

    public void SetStoryViewState(StoryViewState state)
    {
        storyViewState = state;
    }


    public uint GetCSPMessageCount() { return cspMsgCount.GetValue(); }

    /// <summary>
    /// Stored as uint, so the int count is cast on the way in.
    /// </summary>
    public void SetCSPMessageCount(int count)
    {
        cspMsgCount.SetValue((uint)count);
    }

    /// <summary>
    /// Row selector for the currency grid: Value is row 0 and Limit is row 1, matching the first
    /// dimension of 2 in the constructor.
    /// </summary>
    private enum CurrencyStore
    {
        Value,
        Limit
    }
    #endregion
}
