/*
 * Declares the set of callbacks a lobby client can subscribe to, plus the plain data classes a few
 * of those callbacks carry. DelegateReceiver has one public field per message kind, and each field
 * is typed by a delegate declared inside the class. A consumer attaches a handler to the field for
 * the message it wants, and whatever raises that field passes the message's values as arguments.
 * The classes after the receiver, from AccessToken through UserSettingNew, only hold fields and
 * have no behaviour. They reach handlers by reference, so every subscriber in a chain sees the
 * same instance.
 */
using DmlApi;

/// <summary>
/// Every member is a public, mutable field. Assigning with = drops every earlier subscriber, while
/// += keeps them and runs the handlers in the order they were added. A field that is never assigned
/// stays null, and invoking a null delegate directly throws NullReferenceException, so a raise site
/// must test for null or use ?.Invoke.
/// </summary>
public class DelegateReceiver
{
    /// <summary>
    /// Carries reconnect_to alongside the code and text. OnErrorLogin below has the same two
    /// strings without reconnect_to, so one handler method cannot serve both fields.
    /// </summary>
    public DelegateError OnError;

    // AUTH
    public DelegateNewUserData OnNewUserData;

    // COMMON
    public DelegateInvalidProtocolVersion OnInvalidProtocolVersion;
    public DelegateErrorLogin OnErrorLogin;
    /// <summary>
    /// DelegateDialogCode and DelegateDialog have identical parameter lists but are distinct
    /// delegate types. One method can be attached to both fields, but a delegate instance of one
    /// type cannot be stored in the other field without a lambda that forwards the three arguments.
    /// </summary>
    public DelegateDialogCode OnDialogCode;
    public DelegateDialog OnDialog;
    /// <summary>
    /// The delegate types are declared after the fields that use them. C# resolves nested type
    /// names regardless of order, so position inside the class carries no meaning.
    /// </summary>
    public delegate void DelegateError(string err_code, string err_string, uint reconnect_to);
    /// <summary>
    /// The password arrives here as a string, while AccessToken.password is a uint. This file
    /// converts nothing between the two.
    /// </summary>
    public delegate void DelegateNewUserData(uint user_id, string password);
    public delegate void DelegateInvalidProtocolVersion();
    public delegate void DelegateErrorLogin(string err_code, string err_string);
    public delegate void DelegateDialogCode(uint theme, string title, string content);
    public delegate void DelegateDialog(uint theme, string title, string content);
    
    // MISC
    public DelegateCurrencyDialog OnCurrencyDialog;
    /// <summary>
    /// The AccessToken is passed by reference. If one handler in a multicast chain changes its
    /// fields, every later handler sees the changed values.
    /// </summary>
    public DelegateForwardToFrontend OnForwardToFrontend;
    public DelegateLoginToken OnLoginToken;
    public DelegatePing OnPing;
    public DelegatePong OnPong;
    public DelegateAnnounceCode OnAnnounceCode;
    public DelegateAnnounce OnAnnounce;
    public DelegateFirebaseEvent OnFirebaseEvent;
    /// <summary>
    /// Unlike OnFirebaseEvent, which takes a single param_name string, this passes an array that a
    /// handler should check for null or zero length before indexing.
    /// </summary>
    public DelegateFirebaseEventCustom OnFirebaseEventCustom;
    public delegate void DelegateCurrencyDialog(uint dialog_type, uint type);
    public delegate void DelegateForwardToFrontend(string host, uint port, AccessToken token);
    public delegate void DelegateLoginToken(string game_token);
    public delegate void DelegatePing();
    public delegate void DelegatePong();
    public delegate void DelegateAnnounceCode(string message);
    public delegate void DelegateAnnounce(string message);
    public delegate void DelegateFirebaseEvent(string name, string param_name);
    public delegate void DelegateFirebaseEventCustom(string name, FireBaseParamData[] param);

    // LOBBY
    // Home
    public DelegateUserData OnUserData;
    public DelegateUpdateDisplayName OnUpdateDisplayName;
    /// <summary>
    /// Each single-value Update* delegate carries a uint from 0 to 4294967295. Unsigned arithmetic
    /// in a handler wraps in an unchecked context, for example 5u - 7u yields 4294967294.
    /// </summary>
    public DelegateUpdateGold OnUpdateGold;
    public DelegateUpdatePlatinum OnUpdatePlatinum;
    public DelegateUpdateSilver OnUpdateSilver;
    public DelegateUpdateBell OnUpdateBell;
    public DelegateUpdateCafePoint OnUpdateCafePoint;
    public DelegateUpdateCrystal OnUpdateCrystal;
    public DelegateUpdateJade OnUpdateJade;
    public DelegateUpdateHeart OnUpdateHeart;
    public DelegateUpdateKey OnUpdateKey;
    public DelegateUpdateCafeCatHappy OnUpdateCafeCatHappy;
    public DelegateUpdateDiamond OnUpdateDiamond;
    public DelegateUpdateTicket OnUpdateTicket;
    public DelegateUpdateTicketMax OnUpdateTicketMax;
    public DelegateUpdateTicketTimeMax OnUpdateTicketTimeMax;
    public DelegateUpdateStoryFavorite OnUpdateStoryFavorite;
    public DelegateUpdateAdsToken OnUpdateAdsToken;
    public DelegateOpenNewbiePromoBanner OnOpenNewbiePromoBanner;
    /// <summary>
    /// Diamonds arrive as free and non_free parts here and as free, ads and paid parts in V3.
    /// Summing the parts as uint can overflow: 4000000000 + 400000000 wraps to 105032704 unless the
    /// sum is done in ulong.
    /// </summary>
    public DelegateUpdateDiamondV2 OnUpdateDiamondV2;
    /// <summary>
    /// story_id is a ulong here, while most scene delegates use uint. A dictionary keyed by uint
    /// needs a narrowing cast to hold both.
    /// </summary>
    public DelegateUpdateStoryCurrencies OnUpdateStoryCurrencies;
    public DelegateUpdateWalletStatus OnUpdateWalletStatus;
    public DelegateUpdateAdsReadToken OnUpdateAdsReadToken;
    public DelegateUpdateAdsReadTokenMax OnUpdateAdsReadTokenMax;
    public DelegateShopDeactiveContentDate OnShopDeactiveContentDate;
    public DelegatePromotionNoticeMessage OnPromotionNoticeMessage;
    public DelegateUpdateAdsReadTokenTimeMax OnUpdateAdsReadTokenTimeMax;
    /// <summary>
    /// V2 replaces the three strings of OnShopDeactiveContentDate with three TimeData objects in
    /// the same order: watch ads, diamond exchange, ticket exchange.
    /// </summary>
    public DelegateShopDeactiveContentDateV2 OnShopDeactiveContentDateV2;
    /// <summary>
    /// The checkpoint list arrives with its own slot_count and unlock_cost. Nothing in this type
    /// ties the array length to slot_count.
    /// </summary>
    public DelegateCheckpoint OnCheckpoint;
    public DelegateCanSaveCheckpointResult OnCanSaveCheckpointResult;
    public DelegateSaveCheckpointResult OnSaveCheckpointResult;
    public DelegateUpdateDiamondV3 OnUpdateDiamondV3;
    public delegate void DelegateUserData(uint user_id, GameCurrency currency, uint lock_wallet);
    public delegate void DelegateUpdateDisplayName(string name);
    public delegate void DelegateUpdateGold(uint gold);    
    public delegate void DelegateUpdatePlatinum(uint platinum);
    public delegate void DelegateUpdateSilver(uint silver);        
    public delegate void DelegateUpdateBell(uint bell);
    public delegate void DelegateUpdateCafePoint(uint cafe_point);
    public delegate void DelegateUpdateCrystal(uint crystal);
    public delegate void DelegateUpdateJade(uint jade);    
    public delegate void DelegateUpdateHeart(uint heart);       
    public delegate void DelegateUpdateKey(uint key);       
    public delegate void DelegateUpdateCafeCatHappy(uint cafe_cat_happy);       
    public delegate void DelegateUpdateDiamond(uint diamond);
    public delegate void DelegateUpdateTicket(uint ticket);
    public delegate void DelegateUpdateTicketMax(uint ticket_max);
    public delegate void DelegateUpdateTicketTimeMax(uint time_max);
    public delegate void DelegateUpdateStoryFavorite(uint story_id, uint favorite);
    public delegate void DelegateUpdateAdsToken(uint ads_token);
    public delegate void DelegateOpenNewbiePromoBanner(string isNewbieBannerOpened);
    public delegate void DelegateUpdateDiamondV2(uint free, uint non_free);
    public delegate void DelegateUpdateStoryCurrencies(ulong story_id, StoryCurrencies currencies);
    public delegate void DelegateUpdateWalletStatus(ulong lock_wallet);
    /// <summary>
    /// Pairs the current token count, a uint, with a regen value that is a ulong. Handlers storing
    /// both need matching widths.
    /// </summary>
    public delegate void DelegateUpdateAdsReadToken(uint token, ulong regen);
    public delegate void DelegateUpdateAdsReadTokenMax(uint max);
    public delegate void DelegateShopDeactiveContentDate(string watchAds, string diamondExchange, string ticketExchange);
    public delegate void DelegatePromotionNoticeMessage(string promotion_name, string message);
    public delegate void DelegateUpdateAdsReadTokenTimeMax(uint time_max);
    public delegate void DelegateShopDeactiveContentDateV2(TimeData watchAdsRemain, TimeData diamondExchangeRemain, TimeData ticketExchangeRemain);
    public delegate void DelegateCheckpoint(CheckpointData[] checkpoint_datas, uint slot_count, ulong unlock_cost);
    public delegate void DelegateCanSaveCheckpointResult(uint can_save);
    public delegate void DelegateSaveCheckpointResult(uint success, string reason);
    public delegate void DelegateUpdateDiamondV3(uint free, uint ads, uint paid);

    // Common
    public DelegateRequestReadWithInsufficientTicket OnRequestReadWithInsufficientTicket;
    /// <summary>
    /// Rewards arrive as a jagged array. Each inner array may have any length or be null. With two
    /// groups of 3 and 0 entries, a nested loop visits three RewardData items.
    /// </summary>
    public DelegateRewardBulk OnRewardBulk;
    public DelegateReward OnReward;
    public DelegateRewardReceiveBatch OnRewardReceiveBatch;
    public DelegateSettingNew OnSettingNew;
    public DelegateVideoAdsLimit OnVideoAdsLimit;
    public DelegateForceEndNewIntro OnForceEndNewIntro;
    public DelegateSetting OnSetting;
    /// <summary>
    /// The key, the value and its value_type all come as strings. Any parsing into the named type
    /// is left to the handler.
    /// </summary>
    public DelegateSetPlayerPrefValue OnSetPlayerPrefValue;
    public DelegateUserNoAdsTimer OnUserNoAdsTimer;
    public DelegateOpenBindAccountDialog OnOpenBindAccountDialog;
    public DelegateBindAccountData OnBindAccountData;
    public DelegateBindAccountComplete OnBindAccountComplete;
    /// <summary>
    /// Same uint[] signature as DelegateBindAccountData, but a separate type, so handlers must be
    /// attached to each field separately.
    /// </summary>
    public DelegateBindAccountDataV2 OnBindAccountDataV2;
    public DelegateShowPlayNextDialog OnShowPlayNextDialog;
    public DelegateShowNewbieRecommendStory OnShowNewbieRecommendStory;
    public DelegateCloseUIPopup OnCloseUIPopup;
    public DelegateUpdateTicketRegenTime OnUpdateTicketRegenTime;

    /// <summary>
    /// These inventory fields and OnSceneCreateName are typed by delegates declared further down,
    /// under the My Novel and Scene Novel groups.
    /// </summary>
    public DelegateInvNovelAdd OnInvNovelAdd;
    /// <summary>
    /// Add and Update share the same (item_id, quantity) signature yet are distinct types. Remove
    /// carries only item_id.
    /// </summary>
    public DelegateInvNovelUpdate OnInvNovelUpdate;
    public DelegateInvNovelRemove OnInvNovelRemove;
    public DelegateSceneCreateName OnSceneCreateName;


    /// <summary>
    /// DelegateSceneHomeNew, DelegateSceneHome and DelegateSceneHomeWithDynamicLink share one
    /// parameter list. Each field still needs its own handler assignment.
    /// </summary>
    public DelegateSceneHomeNew OnSceneHomeNew;
    public DelegateSceneStoryMoreV2 OnSceneStoryMoreV2;
    public DelegateSceneStoryWithRecommendV2 OnSceneStoryWithRecommendV2;
    public DelegateSceneHomeWithDynamicLinkV2 OnSceneHomeWithDynamicLinkV2;
    public DelegateStoryViewType OnStoryViewType;
    public DelegateNovelDialog OnNovelDialog;
    public DelegatePreviousDialog OnPreviousDialog;
    public DelegateChatDialog OnChatDialog;
    public DelegateOpenPrecariousDialog OnOpenPrecariousDialog;
    public DelegateOpenInAppReview OnOpenInAppReview;

    public delegate void DelegateRequestReadWithInsufficientTicket(uint story_id, ulong ticket_cost, ulong remain_ads);
    public delegate void DelegateRewardBulk(uint dialog_type, RewardData[][] rewards);
    public delegate void DelegateReward(uint dialog_type, RewardData[] reward);
    public delegate void DelegateRewardReceiveBatch(ulong[] reward_ids);
    public delegate void DelegateSettingNew(UserSettingNew setting);
    public delegate void DelegateVideoAdsLimit(UserVideoAdsLimit video_ads_limits);
    public delegate void DelegateForceEndNewIntro();
    public delegate void DelegateSetting(UserSetting setting);
    public delegate void DelegateSetPlayerPrefValue(string key, string value, string value_type);
    public delegate void DelegateUserNoAdsTimer(ulong timer);
    public delegate void DelegateOpenBindAccountDialog();
    public delegate void DelegateBindAccountData(uint[] data);
    public delegate void DelegateBindAccountComplete(string platform);
    public delegate void DelegateBindAccountDataV2(uint[] data);
    /// <summary>
    /// Repeats the three parameters of DelegateRequestReadWithInsufficientTicket and adds
    /// story_status at the end.
    /// </summary>
    public delegate void DelegateShowPlayNextDialog(uint story_id, ulong ticket_cost, ulong remain_ads, uint story_status);
    public delegate void DelegateShowNewbieRecommendStory(RecommendStory[] stories);
    public delegate void DelegateCloseUIPopup(string tag);
    public delegate void DelegateUpdateTicketRegenTime(ulong time);
    public delegate void DelegateNovelDialog(string dialog);
    /// <summary>
    /// is_last arrives as a uint, not a bool. What counts as true is up to the handler comparing
    /// it.
    /// </summary>
    public delegate void DelegatePreviousDialog(string dialog, uint is_last);
    public delegate void DelegateChatDialog(string dialog);
    public delegate void DelegateOpenPrecariousDialog(uint story_id);
    public delegate void DelegateOpenInAppReview();

    // My Novel
    public delegate void DelegateInvNovelAdd(uint item_id, uint quantity);
    public delegate void DelegateInvNovelUpdate(uint item_id, uint quantity);
    public delegate void DelegateInvNovelRemove(uint item_id);

    // Scene Novel
    public DelegateSceneHome OnSceneHome;
    public DelegateSceneStoryMore OnSceneStoryMore;
    public DelegateSceneStory OnSceneStory;
    public DelegateSceneStorySuggest OnSceneStorySuggest;
    public DelegateSceneNovel OnSceneNovel;
    public DelegateSceneChat OnSceneChat;
    public DelegateGotoSceneWithParams OnGotoSceneWithParams;
    public DelegateSceneNovelWithDynamicLink OnSceneNovelWithDynamicLink;
    public DelegateSceneHomeWithDynamicLink OnSceneHomeWithDynamicLink;
    public DelegateSceneStoryWithRecommend OnSceneStoryWithRecommend;
    public DelegateSceneSuggestStoryNew OnSceneSuggestStoryNew;
    public DelegateSceneContestStory OnSceneContestStory;
    public DelegateSceneLightNovel OnSceneLightNovel;
    public DelegateStoryEpisodes OnStoryEpisodes;
    public DelegateSceneChatWithTheme OnSceneChatWithTheme;
    public DelegateHomeStoryFavorite OnHomeStoryFavorite;
    public DelegateBuyStoryAllEpisodeCost OnBuyStoryAllEpisodeCost;
    public DelegateBuyStoryAllEpisodeComplete OnBuyStoryAllEpisodeComplete;
    public DelegateCurrentStoryId OnCurrentStoryId;
    public DelegateSceneStoryWithRecommendV3 OnSceneStoryWithRecommendV3;
    public DelegateSceneHomeWithScrollableCategory OnSceneHomeWithScrollableCategory;
    public DelegateUpdateGalleryPreview OnUpdateGalleryPreview;
    public DelegateShowRecommendStory OnShowRecommendStory;
    public DelegateHomeStoryFavorite2 OnHomeStoryFavorite2;
    public DelegateSceneHomeNewLobby OnSceneHomeNewLobby;
    public DelegateSceneStoryWithRecommendNewLobby OnSceneStoryWithRecommendNewLobby;
    public DelegateSceneStoryMoreNewUI OnSceneStoryMoreNewUI;
    public DelegateSceneStoryWithRecommendV5 OnSceneStoryWithRecommendV5;
    public DelegateSceneHomeWithLanguage OnSceneHomeWithLanguage;
    public DelegateSceneStoryMoreWithLanguage OnSceneStoryMoreWithLanguage;
    public DelegateSceneHomeV2 OnSceneHomeV2;
    public DelegateStoryMoreNewUIV2 OnStoryMoreNewUIV2;
    public DelegateCurrentDay OnCurrentDay;
    public DelegateMainStory OnMainStory;
    public DelegateGallery OnGallery;
    public DelegateGalleryData OnGalleryData;
    public DelegateMainStory2 OnMainStory2;
    public DelegateStaffStoryData2 OnStaffStoryData2;
    public DelegateUpdateLastReadToBeContinueStory OnUpdateLastReadToBeContinueStory;

    public delegate void DelegateSceneCreateName();
    public delegate void DelegateSceneHome(Banner[] banner, ReadingPreview[] reading, StoryCategory[] story, StoryCategory favorite);
    public delegate void DelegateSceneStoryMore(StoryCategory story);
    /// <summary>
    /// Takes fourteen positional parameters. DelegateSceneStoryWithRecommend repeats them in the
    /// same order and adds recommended_next_story as a fifteenth, so one handler can feed the other
    /// through a lambda that supplies that extra argument.
    /// </summary>
    public delegate void DelegateSceneStory(uint story_id, uint asset_id, uint status, string name, string image, string episode, uint cost, uint reset_cost, StorySummary summary, StoryInfo info, GalleryPreview[] gallery, uint favorite, string to_be_continue_title, uint require_ending);
    public delegate void DelegateSceneStorySuggest(uint story_id, uint asset_id, string image, string short_mini_story, string[] story_line);
    public delegate void DelegateSceneNovel(uint asset_id, string avatar_id, string avatar_name, string label, string previous_dialog, string current_dialog, uint disabled_back, string last_state);
    public delegate void DelegateSceneChat(uint asset_id, string avatar_id, string avatar_name, string label, string title, string previous_dialog, string current_dialog, string last_state);
    public delegate void DelegateGotoSceneWithParams(string scene_params);
    public delegate void DelegateSceneHomeNew(Banner[] banner, ReadingPreview[] reading, StoryCategory[] story, StoryCategory favorite);
    /// <summary>
    /// Same eight parameters as DelegateSceneNovel with story_id appended as the ninth.
    /// </summary>
    public delegate void DelegateSceneNovelWithDynamicLink(uint asset_id, string avatar_id, string avatar_name, string label, string previous_dialog, string current_dialog, uint disabled_back, string last_state, uint story_id);
    public delegate void DelegateSceneHomeWithDynamicLink(Banner[] banner, ReadingPreview[] reading, StoryCategory[] story, StoryCategory favorite);
    public delegate void DelegateSceneStoryWithRecommend(uint story_id, uint asset_id, uint status, string name, string image, string episode, uint cost, uint reset_cost, StorySummary summary, StoryInfo info, GalleryPreview[] gallery, uint favorite, string to_be_continue_title, uint require_ending, StoryCategory recommended_next_story);
    public delegate void DelegateSceneSuggestStoryNew(StoryCategory[] stories);
    public delegate void DelegateSceneContestStory(ContestStory[] stories);
    public delegate void DelegateSceneHomeWithDynamicLinkV2(HomeStoryData home_novel, HomeStoryData home_light_novel, string current_category, string[] promote_categories);
    /// <summary>
    /// Differs from DelegateSceneHomeWithDynamicLinkV2 only in the type of home_novel, which is
    /// HomeStoryWithSubCategoryData instead of HomeStoryData.
    /// </summary>
    public delegate void DelegateSceneHomeWithScrollableCategory(HomeStoryWithSubCategoryData home_novel, HomeStoryData home_light_novel, string current_category, string[] promote_categories);
    public delegate void DelegateSceneStoryWithRecommendV2(StoryViewContent content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptions opts);
    /// <summary>
    /// V3 swaps StoryViewContent for StoryViewContentV2 and adds reader_pass and
    /// gallery_unlock_data after the V2 parameters.
    /// </summary>
    public delegate void DelegateSceneStoryWithRecommendV3(StoryViewContentV2 content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptions opts, ReaderPassProgress reader_pass, GalleryUnlockData[] gallery_unlock_data);
    public delegate void DelegateSceneStoryMoreV2(StoryCategory story);
    public delegate void DelegateSceneLightNovel(uint asset_id, string title, string data, StoryEpisode episode_data, StoryCategory recommended_story, ShortStoryDetail story_short_data, uint ended, uint story_id);
    public delegate void DelegateStoryViewType(string story_view_type);
    public delegate void DelegateStoryEpisodes(StoryEpisodeData[] episode_datas, uint current);
    public delegate void DelegateSceneChatWithTheme(uint asset_id, string avatar_id, string avatar_name, string label, string title, string previous_dialog, string current_dialog, string last_state, string theme, uint story_id);
    public delegate void DelegateHomeStoryFavorite(StoryCategory novel_favorite, StoryCategory light_novel_favorite);
    /// <summary>
    /// Same shape as DelegateHomeStoryFavorite but with StoryCategory2 for both favorites. Handlers
    /// for the two cannot be swapped.
    /// </summary>
    public delegate void DelegateHomeStoryFavorite2(StoryCategory2 novel_favorite, StoryCategory2 light_novel_favorite);
    /// <summary>
    /// The buy-all, complete and current-story delegates all carry story_id as a ulong.
    /// </summary>
    public delegate void DelegateBuyStoryAllEpisodeCost(ulong story_id, ulong buy_cost);
    public delegate void DelegateBuyStoryAllEpisodeComplete(ulong story_id);
    public delegate void DelegateCurrentStoryId(ulong story_id);
    /// <summary>
    /// V5 has the same content type as the NewLobby variant but takes StoryOptionsWithLanguage
    /// instead of StoryOptions, and appends checkpoint_data as an eighth parameter.
    /// </summary>
    public delegate void DelegateSceneStoryWithRecommendV5(StoryViewContentNewLobby content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptionsWithLanguage opts, ReaderPassProgress reader_pass, GalleryUnlockData[] gallery_unlock_data, StoryCheckpoint checkpoint_data);

    public delegate void DelegateUpdateGalleryPreview(string label, GalleryPreview gallery, GalleryUnlockData gallery_unlock_data);
    public delegate void DelegateShowRecommendStory(uint story_id);
    public delegate void DelegateSceneHomeNewLobby(HomeStoryData2 novel);
    /// <summary>
    /// Seven parameters. Compared with V3, only the content type changes, to
    /// StoryViewContentNewLobby.
    /// </summary>
    public delegate void DelegateSceneStoryWithRecommendNewLobby(StoryViewContentNewLobby content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptions opts, ReaderPassProgress reader_pass, GalleryUnlockData[] gallery_unlock_data);
    public delegate void DelegateSceneStoryMoreNewUI(StoryCategory2 story);
    public delegate void DelegateSceneHomeWithLanguage(HomeStoryData3 novel);
    public delegate void DelegateSceneStoryMoreWithLanguage(StoryCategoryWithLanguage story);
    public delegate void DelegateSceneHomeV2(HomeStoryData4 novel);
    public delegate void DelegateStoryMoreNewUIV2(StoryCategoryV3 story);
    public delegate void DelegateCurrentDay(ulong current_day, StoryPart[] part);
    public delegate void DelegateMainStory(ulong day, HistoryData[] history);
    public delegate void DelegateGallery(GalleryPreview[] gallery);
    /// <summary>
    /// Carries three ulong arrays next to a label and an unlockable flag. Nothing here requires the
    /// arrays to have equal lengths.
    /// </summary>
    public delegate void DelegateGalleryData(string label, ulong[] data, uint unlockable, ulong[] unlock_cost, ulong[] premium_data);
    public delegate void DelegateMainStory2(ulong day, HistoryData2[] history);
    /// <summary>
    /// Uses HistoryData2, so each history entry's locked field is a Locked2 with by_pass, not a
    /// Locked.
    /// </summary>
    public delegate void DelegateStaffStoryData2(ulong id, uint completed, uint completed_max, HistoryData2[] history);
    /// <summary>
    /// Both last_read and isContinueOrEnd arrive as strings and are passed through unparsed.
    /// </summary>
    public delegate void DelegateUpdateLastReadToBeContinueStory(uint story_id, string last_read, string isContinueOrEnd);

    // Shop
    public DelegateShopNotification OnShopNotification;
    public DelegateOpenNewbiePromotionPopup OnOpenNewbiePromotionPopup;
    public DelegatePromotionEndTime OnPromotionEndTime;
    public DelegateNewbiePromotionStatusData OnNewbiePromotionStatusData;
    public DelegateNewbiePromotionStatusDataV2 OnNewbiePromotionStatusDataV2;
    public DelegateNewbiePromotionStatusDataV3 OnNewbiePromotionStatusDataV3;
    public DelegateNoAdsCheckResult OnNoAdsCheckResult;
    public DelegateUserOnlineSuccess OnUserOnlineSuccess;
    public delegate void DelegateShopNotification(PacketShopNotification[] data_list);
    public delegate void DelegateOpenNewbiePromotionPopup(string date);
    public delegate void DelegatePromotionEndTime(PromotionEndTime[] promotion_end_times);
    /// <summary>
    /// Three generations of purchase-status payload: plain strings here, then
    /// PromotionPurchasedStatus in V2 and PromotionPurchasedStatusV2 in V3. Each is a separate
    /// field, so handlers must be attached per version.
    /// </summary>
    public delegate void DelegateNewbiePromotionStatusData(string[] purchased_datas);
    public delegate void DelegateNewbiePromotionStatusDataV2(PromotionPurchasedStatus[] purchased_datas);
    public delegate void DelegateNewbiePromotionStatusDataV3(PromotionPurchasedStatusV2[] purchased_datas);
    public delegate void DelegateNoAdsCheckResult(string result, string product_id);
    public delegate void DelegateUserOnlineSuccess();    

    // Vote
    public DelegateVoteStoryDialogData OnVoteStoryDialogData;
    public DelegateUserVoteData OnUserVoteData;
    public DelegateVoteSuccess OnVoteSuccess;
    public DelegateHaveContestStory OnHaveContestStory;

    /// <summary>
    /// storyId is a ulong here, next to the story name and image strings.
    /// </summary>
    public delegate void DelegateVoteStoryDialogData(string storyName, ulong storyId, string image);
    public delegate void DelegateUserVoteData(UserVoteData[] vote_data);
    public delegate void DelegateVoteSuccess();
    /// <summary>
    /// The flag arrives as a string rather than a numeric value.
    /// </summary>
    public delegate void DelegateHaveContestStory(string have_contest_story);


    // InAppReview Popup
    public DelegateWaitForReadyAtHomeSceneForStoryMore OnWaitForReadyAtHomeSceneForStoryMore;
    public DelegateShowGenderPoll OnShowGenderPoll;

    public delegate void DelegateWaitForReadyAtHomeSceneForStoryMore(string category_id);
    public delegate void DelegateShowGenderPoll();

    // Daily login
    public DelegateDailyLoginData OnDailyLoginData;
    public DelegateOpenDailyLoginPopup OnOpenDailyLoginPopup;
    public DelegateDailyLoginSuccess OnDailyLoginSuccess;
    public DelegateDailyLoginDoubleRewardSuccess OnDailyLoginDoubleRewardSuccess;

    /// <summary>
    /// Carries the reward list, the current index, a ulong countdown, a weekly reset time as a
    /// string, an is_checked_in uint and the list of available indexes.
    /// </summary>
    public delegate void DelegateDailyLoginData(DailyLoginRewardData[] rewards, ulong index, ulong timeleft_til_daily_reset, string weekly_reset_time, uint is_checked_in, ulong[] available_index);    
    public delegate void DelegateOpenDailyLoginPopup();
    /// <summary>
    /// Reports success as a uint together with the index it applies to.
    /// </summary>
    public delegate void DelegateDailyLoginSuccess(uint success, ulong index);
    public delegate void DelegateDailyLoginDoubleRewardSuccess();

    // Mission
    public DelegateMissionData OnMissionData;
    public DelegateUpdateMissionProgress OnUpdateMissionProgress;    
    public DelegateOpenMissionPopup OnOpenMissionPopup;
    public DelegateMissionDataV2 OnMissionDataV2;
    public DelegateMissionDataV3 OnMissionDataV3;

    /// <summary>
    /// Three mission payload versions differ only in the category element type.
    /// OnUpdateMissionProgress sends progress entries separately from any full list.
    /// </summary>
    public delegate void DelegateMissionData(ClientMissionCategory[] missions);
    public delegate void DelegateUpdateMissionProgress(UpdateProgressData[] missions);    
    public delegate void DelegateOpenMissionPopup(string mission_category);
    public delegate void DelegateMissionDataV2(ClientMissionCategoryV2[] missions);
    public delegate void DelegateMissionDataV3(ClientMissionCategoryV3[] missions);

    // Search
    public DelegateStorySearchResult OnStorySearchResult;
    public DelegateStorySearchRecommend OnStorySearchRecommend;

    /// <summary>
    /// The query string comes back with the results, so a handler can compare it with the current
    /// search text before showing them.
    /// </summary>
    public delegate void DelegateStorySearchResult(string query, StoryPreview2[] results);
    public delegate void DelegateStorySearchRecommend(StoryPreview2[] recommends);

    // Mail box
    public DelegateMailBoxData OnMailBoxData;
    public DelegateMailDeleteData OnMailDeleteData;

    public delegate void DelegateMailBoxData(MailClientData[] contents);
    /// <summary>
    /// Deletion identifies mails by uint id only. Matching them against stored MailClientData is up
    /// to the handler.
    /// </summary>
    public delegate void DelegateMailDeleteData(uint[] ids);

    // IOS 권락 대응
    public DelegateFeedbackRelation OnFeedbackRelation;
    /// <summary>
    /// Carries an array of FeedbackRelationData that may be empty.
    /// </summary>
    public delegate void DelegateFeedbackRelation(FeedbackRelationData[] datas);

    //팝업
    public DelegateOpenNoticeWindow OnOpenNoticeWindow;
    public delegate void DelegateOpenNoticeWindow();

    /// <summary>
    /// Two plain string channels, one for messages and one for errors, with no level or code
    /// attached.
    /// </summary>
    public DelegateDebug OnDebug;
    public DelegateDebugError OnDebugError;
    public delegate void DelegateDebug(string message);
    public delegate void DelegateDebugError(string message);

    //VideoAds
    public DelegateVideoAdsShopData OnVideoAdsShopData;
    public DelegateUpdateVideoAdsCooldownTime OnUpdateVideoAdsCooldownTime;
    public DelegateUpdateInvitePerson OnUpdateInvitePerson;
    public DelegateReferralShop OnReferralShop;
    public DelegateUpdateIsReferralBuy OnUpdateIsReferralBuy;
    public DelegateUpdateReferralGiftTime OnUpdateReferralGiftTime;

    /// <summary>
    /// The shop entries arrive together with a ulong time value. The cooldown has its own delegate
    /// below carrying a single ulong.
    /// </summary>
    public delegate void DelegateVideoAdsShopData(VideoAdsShop[] video_ads_shop, ulong time);
    public delegate void DelegateUpdateVideoAdsCooldownTime(ulong time);
    public delegate void DelegateUpdateInvitePerson(uint invite_person);
    public delegate void DelegateReferralShop(ReferralShopData[] referral_shop_data);
    /// <summary>
    /// Updates one referral item's bought state by id, with is_buy as a uint.
    /// </summary>
    public delegate void DelegateUpdateIsReferralBuy(uint id, uint is_buy);
    public delegate void DelegateUpdateReferralGiftTime(ulong time);

    //Story Pass
    public DelegateStoryPass OnStoryPass;
    public DelegateUpdateStoryPassCooldownTime OnUpdateStoryPassCooldownTime;    
    public DelegateUpdateAllStoryPassCooldownTime OnUpdateAllStoryPassCooldownTime;

    /// <summary>
    /// StoryPass sends the full list. The two cooldown delegates send either one
    /// StoryPassCooldownTimer or an array of them.
    /// </summary>
    public delegate void DelegateStoryPass(StoryPassData[] story_pass_data);
    public delegate void DelegateUpdateStoryPassCooldownTime(StoryPassCooldownTimer time);
    public delegate void DelegateUpdateAllStoryPassCooldownTime(StoryPassCooldownTimer[] time);

    public DelegateUserComplete1ChapterStatus OnUserComplete1ChapterStatus;
    public DelegateUserContinueReadCount OnUserContinueReadCount;

    /// <summary>
    /// The at-least-one-chapter status is a string flag, not a number.
    /// </summary>
    public delegate void DelegateUserComplete1ChapterStatus(string isCompleteAtLeast1Chapter);
    public delegate void DelegateUserContinueReadCount(uint continue_read_count);

    // Inbox
    public DelegateInboxUnread OnInboxUnread;
    public DelegateInboxContent OnInboxContent;
    public delegate void DelegateInboxUnread(uint unread);
    /// <summary>
    /// The inbox payload bundles the read message id with the entries, reading previews, favorites
    /// and ended stories, all in one call.
    /// </summary>
    public delegate void DelegateInboxContent(uint read_msg_id, InboxEntry[] content, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 story_ended);

    // Profile
    public DelegateUserProfile OnUserProfile;
    public DelegateUpdateProfileData OnUpdateProfileData;
    public DelegateUpdateStoryCompleted OnUpdateStoryCompleted;
    public DelegateUpdateFavoriteCount OnUpdateFavoriteCount;

    /// <summary>
    /// OnUserProfile sends the profile with both counters, while OnUpdateStoryCompleted and
    /// OnUpdateFavoriteCount each carry a single uint.
    /// </summary>
    public delegate void DelegateUserProfile(ProfileData data, uint story_completed, uint favorite_count);
    public delegate void DelegateUpdateProfileData(ProfileData data, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 story_ended);
    public delegate void DelegateUpdateStoryCompleted(uint story_completed);
    public delegate void DelegateUpdateFavoriteCount(uint favorite_count);

    // Account
    public DelegateDeleteAccountComplete OnDeleteAccountComplete;
    /// <summary>
    /// Has no parameters, so the handler learns only that the call happened.
    /// </summary>
    public delegate void DelegateDeleteAccountComplete();
}

#region protocol struct
/// <summary>
/// A class with five uint fields. A new instance has every field at 0, and since it is a reference
/// type, assigning it shares one object rather than copying it.
/// </summary>
public class AccessToken
{
    
    public uint user_id;
    public uint time;
    public uint password;
    public uint sync_data;
    public uint signature;
}

/// <summary>
/// Three uint counters. The diamond balance here is a single number, while the update delegates
/// above can split it into two or three parts.
/// </summary>
public class GameCurrency
{
    public uint ticket;
    public uint diamond;
    public uint ads_token;
}

/// <summary>
/// Reference-typed fields such as label, avatars, cost, locked and undo start as null on a new
/// instance, and status and type start at 0.
/// </summary>
public class HistoryData
{
    public string label;
    public uint status;

    public string title;
    public uint type;
    public string[] avatars;

    public Cost cost;
    public Locked locked;
    public Cost[] undo;
}
/// <summary>
/// Identical to HistoryData except that locked is a Locked2. There is no inheritance between the
/// two, so code written for one type does not accept the other.
/// </summary>
public class HistoryData2
{
    public string label;
    public uint status;

    public string title;
    public uint type;
    public string[] avatars;

    public Cost cost;
    public Locked2 locked;
    public Cost[] undo;
}


/// <summary>
/// A type code with a ulong amount. undo in the history classes holds an array of these.
/// </summary>
public class Cost
{
    public uint type;
    public ulong value;
}

/// <summary>
/// Adds a status to the same type and value pair that Cost uses.
/// </summary>
public class UnlockCond
{
    public uint type;
    public ulong value;
    public uint status;
}

public class Locked
{
    public UnlockCond[] cond;
    public Cost[] cost;
}

/// <summary>
/// Same cond and cost arrays as Locked, plus a ulong by_pass.
/// </summary>
public class Locked2
{
    public UnlockCond[] cond;
    public Cost[] cost;
    public ulong by_pass;
}

/// <summary>
/// All five settings are ulong fields, and a new instance starts every one at 0.
/// </summary>
public class UserSetting
{
    public ulong music_mute;
    public ulong music_volume;
    public ulong sound_mute;
    public ulong sound_volume;
    public ulong vibrate;
}

/// <summary>
/// Repeats the five UserSetting fields and adds novel_text_speed and chat_balloon_speed. There is
/// no inheritance, so a UserSetting handler cannot receive this type.
/// </summary>
public class UserSettingNew
{
    public ulong music_mute;
    public ulong music_volume;
    public ulong sound_mute;
    public ulong sound_volume;
    public ulong vibrate;
    public ulong novel_text_speed;
    public ulong chat_balloon_speed;
}

#endregion
