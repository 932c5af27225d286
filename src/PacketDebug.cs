/// <summary>
/// Turns the receiver's incoming-packet events into log lines for debugging. Hook subscribes a
/// separate anonymous handler to each listed event. Each handler writes one line named after its
/// event, with Recv in place of On, followed by its arguments in parentheses, for example
/// "RecvUpdateGold(1500)". The handlers keep no state and change nothing they receive, so they run
/// beside any other subscribers, in the order the delegates were added. Numbers and strings print
/// by value, arrays of numbers or strings are expanded with string.Join, and other objects print
/// through their own ToString.
/// </summary>
public class PacketDebug
{
	/// <summary>
	/// Adds one anonymous handler to each listed event of the given receiver. No reference to any
	/// handler is kept, so none can be removed later with -=. Each call to Hook on the same
	/// receiver therefore adds another full set, and every packet is logged once per call.
	/// MonoBehaviour.print is static and writes to the Unity log the same way as Debug.Log, so no
	/// component instance is needed. A null receiver fails with NullReferenceException at the first
	/// subscription, before any handler is attached.
	/// </summary>
	public static void Hook(DelegateReceiver receiver)
	{
		// Three arguments select the string.Format overload taking three objects, and the uint is
		// boxed and printed in decimal. For example, ("E1", "lost", 0) gives "RecvError(E1, lost,
		// 0)"; a null string argument becomes empty text.
		receiver.OnError += delegate(string err_code, string err_string, uint reconnect_to)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvError({0}, {1}, {2})", err_code, err_string, reconnect_to));
		};
		receiver.OnNewUserData += delegate(uint user_id, string password)
		{
			// Only user_id is formatted; the password parameter is received but replaced by the
			// fixed text "***", so the credential never reaches the log. For example, user 42 logs
			// as "RecvNewUserData(42, ***)".
			UnityEngine.MonoBehaviour.print(string.Format("RecvNewUserData({0}, {1})", user_id, "***"));
		};
		// The anonymous-method form with no parameter list converts to the event's delegate type
		// whatever that type's parameters are. Any arguments the event passes are ignored and the
		// line is fixed text.
		receiver.OnInvalidProtocolVersion += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvInvalidProtocolVersion()");
		};
		receiver.OnErrorLogin += delegate(string err_code, string err_string)
		{
			// Plain concatenation treats a null string as empty. So err_code null with err_string
			// "bad" logs "RecvErrorLogin(, bad)" rather than throwing.
			UnityEngine.MonoBehaviour.print("RecvErrorLogin(" + err_code + ", " + err_string + ")");
		};
		receiver.OnDialogCode += delegate(uint theme, string title, string content)
		{
			// OnDialogCode and OnDialog take the same three arguments. The differing prefix is the
			// only way to tell in the log which of the two events fired.
			UnityEngine.MonoBehaviour.print(string.Format("RecvDialogCode({0}, {1}, {2})", theme, title, content));
		};
		receiver.OnDialog += delegate(uint theme, string title, string content)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvDialog({0}, {1}, {2})", theme, title, content));
		};
		receiver.OnCurrencyDialog += delegate(uint dialog_type, uint type)
		{
			// Both values are uints printed as numbers; no lookup turns dialog_type or type into
			// names here.
			UnityEngine.MonoBehaviour.print(string.Format("RecvCurrencyDialog({0}, {1})", dialog_type, type));
		};
		receiver.OnForwardToFrontend += delegate(string host, uint port, AccessToken token)
		{
			// The token object prints through its own ToString, so what appears depends on
			// AccessToken's implementation, not on this handler.
			UnityEngine.MonoBehaviour.print(string.Format("RecvForwardToFrontend({0}, {1}, {2})", host, port, token));
		};
		receiver.OnLoginToken += delegate(string game_token)
		{
			// The string is concatenated as received, with no masking, unlike the password handled
			// above.
			UnityEngine.MonoBehaviour.print("RecvLoginToken(" + game_token + ")");
		};
		receiver.OnPing += delegate
		{
			// Ping and Pong are logged as separate fixed lines, so the log shows which direction
			// each fired in without any payload.
			UnityEngine.MonoBehaviour.print("RecvPing()");
		};
		receiver.OnPong += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvPong()");
		};
		receiver.OnAnnounceCode += delegate(string message)
		{
			UnityEngine.MonoBehaviour.print("RecvAnnounceCode(" + message + ")");
		};
		receiver.OnAnnounce += delegate(string message)
		{
			UnityEngine.MonoBehaviour.print("RecvAnnounce(" + message + ")");
		};
		receiver.OnFirebaseEvent += delegate(string name, string param_name)
		{
			UnityEngine.MonoBehaviour.print("RecvFirebaseEvent(" + name + ", " + param_name + ")");
		};
		receiver.OnFirebaseEventCustom += delegate(string name, FireBaseParamData[] param)
		{
			// With two format arguments, the param array binds to an object parameter. It prints
			// via the array's ToString, which gives the array type's name, not its elements.
			UnityEngine.MonoBehaviour.print(string.Format("RecvFirebaseEventCustom({0}, {1})", name, param));
		};
		receiver.OnUserData += delegate(uint user_id, GameCurrency currency, uint lock_wallet)
		{
			// currency prints through its own ToString and lock_wallet as a decimal uint. For
			// example, (7, c, 1) gives "RecvUserData(7, " + c.ToString() + ", 1)".
			UnityEngine.MonoBehaviour.print(string.Format("RecvUserData({0}, {1}, {2})", user_id, currency, lock_wallet));
		};
		receiver.OnUpdateDisplayName += delegate(string name)
		{
			UnityEngine.MonoBehaviour.print("RecvUpdateDisplayName(" + name + ")");
		};
		// The currency and counter updates from here on each carry one uint. It is boxed into the
		// single-object string.Format overload and printed in decimal, for example gold 1500
		// giving "RecvUpdateGold(1500)". A value of 0 prints as 0, and no sign can appear because
		// the type is unsigned.
		receiver.OnUpdateGold += delegate(uint gold)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateGold({0})", gold));
		};
		receiver.OnUpdatePlatinum += delegate(uint platinum)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdatePlatinum({0})", platinum));
		};
		receiver.OnUpdateSilver += delegate(uint silver)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateSilver({0})", silver));
		};
		receiver.OnUpdateBell += delegate(uint bell)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateBell({0})", bell));
		};
		receiver.OnUpdateCafePoint += delegate(uint cafe_point)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateCafePoint({0})", cafe_point));
		};
		receiver.OnUpdateCrystal += delegate(uint crystal)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateCrystal({0})", crystal));
		};
		receiver.OnUpdateJade += delegate(uint jade)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateJade({0})", jade));
		};
		receiver.OnUpdateHeart += delegate(uint heart)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateHeart({0})", heart));
		};
		receiver.OnUpdateKey += delegate(uint key)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateKey({0})", key));
		};
		receiver.OnUpdateCafeCatHappy += delegate(uint cafe_cat_happy)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateCafeCatHappy({0})", cafe_cat_happy));
		};
		receiver.OnUpdateDiamond += delegate(uint diamond)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateDiamond({0})", diamond));
		};
		receiver.OnUpdateTicket += delegate(uint ticket)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateTicket({0})", ticket));
		};
		receiver.OnUpdateTicketMax += delegate(uint ticket_max)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateTicketMax({0})", ticket_max));
		};
		receiver.OnUpdateTicketTimeMax += delegate(uint time_max)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateTicketTimeMax({0})", time_max));
		};
		// Both ids are numbers, so favorite is logged as 0, 1 or whatever value arrived, not as
		// true or false.
		receiver.OnUpdateStoryFavorite += delegate(uint story_id, uint favorite)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateStoryFavorite({0}, {1})", story_id, favorite));
		};
		receiver.OnUpdateAdsToken += delegate(uint ads_token)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateAdsToken({0})", ads_token));
		};
		receiver.OnOpenNewbiePromoBanner += delegate(string isNewbieBannerOpened)
		{
			// The flag arrives as a string and is concatenated verbatim; nothing here parses or
			// checks it.
			UnityEngine.MonoBehaviour.print("RecvOpenNewbiePromoBanner(" + isNewbieBannerOpened + ")");
		};
		receiver.OnUpdateDiamondV2 += delegate(uint free, uint non_free)
		{
			// The V2 update and the V3 update at the later handler are separate events with
			// different splits of the same counter. Each logs under its own name, so the log shows
			// which form was received.
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateDiamondV2({0}, {1})", free, non_free));
		};
		receiver.OnUpdateStoryCurrencies += delegate(ulong story_id, StoryCurrencies currencies)
		{
			// story_id is a ulong here, unlike the uint ids in other handlers; string.Format
			// prints either width the same way.
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateStoryCurrencies({0}, {1})", story_id, currencies));
		};
		receiver.OnUpdateWalletStatus += delegate(ulong lock_wallet)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateWalletStatus({0})", lock_wallet));
		};
		receiver.OnUpdateAdsReadToken += delegate(uint token, ulong regen)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateAdsReadToken({0}, {1})", token, regen));
		};
		receiver.OnUpdateAdsReadTokenMax += delegate(uint max)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateAdsReadTokenMax({0})", max));
		};
		receiver.OnShopDeactiveContentDate += delegate(string watchAds, string diamondExchange, string ticketExchange)
		{
			// Three strings are joined with ", "; any null among them leaves an empty slot, such
			// as "RecvShopDeactiveContentDate(a, , c)".
			UnityEngine.MonoBehaviour.print("RecvShopDeactiveContentDate(" + watchAds + ", " + diamondExchange + ", " + ticketExchange + ")");
		};
		receiver.OnPromotionNoticeMessage += delegate(string promotion_name, string message)
		{
			UnityEngine.MonoBehaviour.print("RecvPromotionNoticeMessage(" + promotion_name + ", " + message + ")");
		};
		receiver.OnUpdateAdsReadTokenTimeMax += delegate(uint time_max)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateAdsReadTokenTimeMax({0})", time_max));
		};
		receiver.OnShopDeactiveContentDateV2 += delegate(TimeData watchAdsRemain, TimeData diamondExchangeRemain, TimeData ticketExchangeRemain)
		{
			// The three TimeData values print through their ToString, in the order watch ads,
			// diamond exchange, ticket exchange.
			UnityEngine.MonoBehaviour.print(string.Format("RecvShopDeactiveContentDateV2({0}, {1}, {2})", watchAdsRemain, diamondExchangeRemain, ticketExchangeRemain));
		};
		receiver.OnCheckpoint += delegate(CheckpointData[] checkpoint_datas, uint slot_count, ulong unlock_cost)
		{
			// checkpoint_datas shows only as the array type name, while slot_count and unlock_cost
			// print as numbers.
			UnityEngine.MonoBehaviour.print(string.Format("RecvCheckpoint({0}, {1}, {2})", checkpoint_datas, slot_count, unlock_cost));
		};
		receiver.OnCanSaveCheckpointResult += delegate(uint can_save)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvCanSaveCheckpointResult({0})", can_save));
		};
		receiver.OnSaveCheckpointResult += delegate(uint success, string reason)
		{
			// success is logged as its raw uint and reason as given; a null reason prints as empty
			// text.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSaveCheckpointResult({0}, {1})", success, reason));
		};
		receiver.OnUpdateDiamondV3 += delegate(uint free, uint ads, uint paid)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateDiamondV3({0}, {1}, {2})", free, ads, paid));
		};
		receiver.OnSetting += delegate(UserSetting setting)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSetting({0})", setting));
		};
		receiver.OnReward += delegate(uint dialog_type, RewardData[] reward)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvReward({0}, {1})", dialog_type, reward));
		};
		receiver.OnRewardBulk += delegate(uint dialog_type, RewardData[][] rewards)
		{
			// rewards is an array of arrays. Like the single array in the previous handler, it
			// prints as its type name, so individual rewards are not visible in this line.
			UnityEngine.MonoBehaviour.print(string.Format("RecvRewardBulk({0}, {1})", dialog_type, rewards));
		};
		receiver.OnSettingNew += delegate(UserSettingNew setting)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSettingNew({0})", setting));
		};
		receiver.OnVideoAdsLimit += delegate(UserVideoAdsLimit video_ads_limits)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvVideoAdsLimit({0})", video_ads_limits));
		};
		receiver.OnForceEndNewIntro += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvForceEndNewIntro()");
		};
		receiver.OnRewardReceiveBatch += delegate(ulong[] reward_ids)
		{
			// With a ulong[] argument, string.Join resolves to the generic IEnumerable overload
			// and prints each element. For example, {3, 7} gives "RecvRewardReceiveBatch([3, 7])",
			// and an empty array gives "RecvRewardReceiveBatch([])".
			UnityEngine.MonoBehaviour.print("RecvRewardReceiveBatch([" + string.Join(", ", reward_ids) + "])");
		};
		receiver.OnSetPlayerPrefValue += delegate(string key, string value, string value_type)
		{
			// value is logged as text next to value_type; the handler does not convert it to the
			// type that value_type names.
			UnityEngine.MonoBehaviour.print("RecvSetPlayerPrefValue(" + key + ", " + value + ", " + value_type + ")");
		};
		receiver.OnUserNoAdsTimer += delegate(ulong timer)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUserNoAdsTimer({0})", timer));
		};
		receiver.OnInvNovelAdd += delegate(uint item_id, uint quantity)
		{
			// The add and update events share the (item_id, quantity) shape, and the remove event
			// carries item_id only. The prefix is what separates them in the log.
			UnityEngine.MonoBehaviour.print(string.Format("RecvInvNovelAdd({0}, {1})", item_id, quantity));
		};
		receiver.OnInvNovelUpdate += delegate(uint item_id, uint quantity)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvInvNovelUpdate({0}, {1})", item_id, quantity));
		};
		receiver.OnInvNovelRemove += delegate(uint item_id)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvInvNovelRemove({0})", item_id));
		};
		receiver.OnSceneCreateName += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvSceneCreateName()");
		};
		receiver.OnSceneHome += delegate(Banner[] banner, ReadingPreview[] reading, StoryCategory[] story, StoryCategory favorite)
		{
			// Four or more values go through the params object[] overload, so they are packed in
			// an explicit array. Each element's position must match its {n} placeholder; a
			// placeholder index at or past the array length throws FormatException when the event
			// fires.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHome({0}, {1}, {2}, {3})", new object[]{banner, reading, story, favorite}));
		};
		receiver.OnSceneStoryMore += delegate(StoryCategory story)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryMore({0})", story));
		};
		receiver.OnSceneStory += delegate(uint story_id, uint asset_id, uint status, string name, string image, string episode, uint cost, uint reset_cost, StorySummary summary, StoryInfo info, GalleryPreview[] gallery, uint favorite, string to_be_continue_title, uint require_ending)
		{
			// Fourteen placeholders, {0} to {13}, map one-to-one onto the fourteen array elements
			// in parameter order. Adding a parameter means extending both the format string and
			// the array together.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStory({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13})", new object[]{story_id, asset_id, status, name, image, episode, cost, reset_cost, summary, info, gallery, favorite, to_be_continue_title, require_ending}));
		};
		receiver.OnSceneStorySuggest += delegate(uint story_id, uint asset_id, string image, string short_mini_story, string[] story_line)
		{
			// Only the first four values go through string.Format; the format string ends with ",
			// " so the bracketed story_line list can be appended. For example, lines {"a", "b"}
			// end the text with "[a, b])". string.Join throws ArgumentNullException if story_line
			// is null.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStorySuggest({0}, {1}, {2}, {3}, ", new object[]{story_id, asset_id, image, short_mini_story}) + "[" + string.Join(", ", story_line) + "])");
		};
		receiver.OnSceneNovel += delegate(uint asset_id, string avatar_id, string avatar_name, string label, string previous_dialog, string current_dialog, uint disabled_back, string last_state)
		{
			// Novel lines carry disabled_back as a number in the seventh slot, while the chat
			// handler below has a title string in the fifth slot instead. Compare by name, not by
			// position, when reading the two in a log.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneNovel({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})", new object[]{asset_id, avatar_id, avatar_name, label, previous_dialog, current_dialog, disabled_back, last_state}));
		};
		receiver.OnSceneChat += delegate(uint asset_id, string avatar_id, string avatar_name, string label, string title, string previous_dialog, string current_dialog, string last_state)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneChat({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})", new object[]{asset_id, avatar_id, avatar_name, label, title, previous_dialog, current_dialog, last_state}));
		};
		receiver.OnGotoSceneWithParams += delegate(string scene_params)
		{
			UnityEngine.MonoBehaviour.print("RecvGotoSceneWithParams(" + scene_params + ")");
		};
		receiver.OnSceneHomeNew += delegate(Banner[] banner, ReadingPreview[] reading, StoryCategory[] story, StoryCategory favorite)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeNew({0}, {1}, {2}, {3})", new object[]{banner, reading, story, favorite}));
		};
		receiver.OnSceneNovelWithDynamicLink += delegate(uint asset_id, string avatar_id, string avatar_name, string label, string previous_dialog, string current_dialog, uint disabled_back, string last_state, uint story_id)
		{
			// Same as the plain novel handler with story_id appended as a ninth element, {8}.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneNovelWithDynamicLink({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})", new object[]{asset_id, avatar_id, avatar_name, label, previous_dialog, current_dialog, disabled_back, last_state, story_id}));
		};
		receiver.OnSceneHomeWithDynamicLink += delegate(Banner[] banner, ReadingPreview[] reading, StoryCategory[] story, StoryCategory favorite)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeWithDynamicLink({0}, {1}, {2}, {3})", new object[]{banner, reading, story, favorite}));
		};
		receiver.OnSceneStoryWithRecommend += delegate(uint story_id, uint asset_id, uint status, string name, string image, string episode, uint cost, uint reset_cost, StorySummary summary, StoryInfo info, GalleryPreview[] gallery, uint favorite, string to_be_continue_title, uint require_ending, StoryCategory recommended_next_story)
		{
			// Fifteen elements, {0} to {14}; the last one, recommended_next_story, is the only
			// addition over the fourteen-value story handler.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryWithRecommend({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14})", new object[]{story_id, asset_id, status, name, image, episode, cost, reset_cost, summary, info, gallery, favorite, to_be_continue_title, require_ending, recommended_next_story}));
		};
		receiver.OnSceneSuggestStoryNew += delegate(StoryCategory[] stories)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneSuggestStoryNew({0})", stories));
		};
		receiver.OnSceneContestStory += delegate(ContestStory[] stories)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneContestStory({0})", stories));
		};
		receiver.OnSceneHomeWithDynamicLinkV2 += delegate(HomeStoryData home_novel, HomeStoryData home_light_novel, string current_category, string[] promote_categories)
		{
			// Three leading values use the three-object overload, then promote_categories is
			// joined and appended with its closing "])". A null promote_categories makes
			// string.Join throw instead of logging.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeWithDynamicLinkV2({0}, {1}, {2}, ", home_novel, home_light_novel, current_category) + "[" + string.Join(", ", promote_categories) + "])");
		};
		receiver.OnSceneStoryWithRecommendV2 += delegate(StoryViewContent content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptions opts)
		{
			// Five elements in an explicit object[]. The objects print via ToString, while the two
			// strings appear as given.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryWithRecommendV2({0}, {1}, {2}, {3}, {4})", new object[]{content, story_view_type, episode_data, story_type, opts}));
		};
		receiver.OnSceneStoryMoreV2 += delegate(StoryCategory story)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryMoreV2({0})", story));
		};
		receiver.OnSceneLightNovel += delegate(uint asset_id, string title, string data, StoryEpisode episode_data, StoryCategory recommended_story, ShortStoryDetail story_short_data, uint ended, uint story_id)
		{
			// Eight elements, with ended and story_id printed as numbers in the last two slots.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneLightNovel({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})", new object[]{asset_id, title, data, episode_data, recommended_story, story_short_data, ended, story_id}));
		};
		receiver.OnStoryViewType += delegate(string story_view_type)
		{
			UnityEngine.MonoBehaviour.print("RecvStoryViewType(" + story_view_type + ")");
		};
		receiver.OnStoryEpisodes += delegate(StoryEpisodeData[] episode_datas, uint current)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvStoryEpisodes({0}, {1})", episode_datas, current));
		};
		receiver.OnSceneChatWithTheme += delegate(uint asset_id, string avatar_id, string avatar_name, string label, string title, string previous_dialog, string current_dialog, string last_state, string theme, uint story_id)
		{
			// Ten elements; theme and story_id are appended after the eight values the plain chat
			// handler logs.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneChatWithTheme({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})", new object[]{asset_id, avatar_id, avatar_name, label, title, previous_dialog, current_dialog, last_state, theme, story_id}));
		};
		receiver.OnHomeStoryFavorite += delegate(StoryCategory novel_favorite, StoryCategory light_novel_favorite)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvHomeStoryFavorite({0}, {1})", novel_favorite, light_novel_favorite));
		};
		receiver.OnBuyStoryAllEpisodeCost += delegate(ulong story_id, ulong buy_cost)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvBuyStoryAllEpisodeCost({0}, {1})", story_id, buy_cost));
		};
		receiver.OnBuyStoryAllEpisodeComplete += delegate(ulong story_id)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvBuyStoryAllEpisodeComplete({0})", story_id));
		};
		receiver.OnCurrentStoryId += delegate(ulong story_id)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvCurrentStoryId({0})", story_id));
		};
		receiver.OnSceneStoryWithRecommendV3 += delegate(StoryViewContentV2 content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptions opts, ReaderPassProgress reader_pass, GalleryUnlockData[] gallery_unlock_data)
		{
			// Seven elements; gallery_unlock_data, in the last slot, prints as the array type
			// name.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryWithRecommendV3({0}, {1}, {2}, {3}, {4}, {5}, {6})", new object[]{content, story_view_type, episode_data, story_type, opts, reader_pass, gallery_unlock_data}));
		};
		receiver.OnSceneHomeWithScrollableCategory += delegate(HomeStoryWithSubCategoryData home_novel, HomeStoryData home_light_novel, string current_category, string[] promote_categories)
		{
			// Built the same way as the earlier dynamic-link home handler: three formatted values
			// plus an appended joined list. Only home_novel's type differs.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeWithScrollableCategory({0}, {1}, {2}, ", home_novel, home_light_novel, current_category) + "[" + string.Join(", ", promote_categories) + "])");
		};
		receiver.OnUpdateGalleryPreview += delegate(string label, GalleryPreview gallery, GalleryUnlockData gallery_unlock_data)
		{
			// Three values, one string and two objects, use the three-object overload; no array is
			// involved.
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateGalleryPreview({0}, {1}, {2})", label, gallery, gallery_unlock_data));
		};
		receiver.OnShowRecommendStory += delegate(uint story_id)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvShowRecommendStory({0})", story_id));
		};
		receiver.OnHomeStoryFavorite2 += delegate(StoryCategory2 novel_favorite, StoryCategory2 light_novel_favorite)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvHomeStoryFavorite2({0}, {1})", novel_favorite, light_novel_favorite));
		};
		receiver.OnSceneHomeNewLobby += delegate(HomeStoryData2 novel)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeNewLobby({0})", novel));
		};
		receiver.OnSceneStoryWithRecommendNewLobby += delegate(StoryViewContentNewLobby content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptions opts, ReaderPassProgress reader_pass, GalleryUnlockData[] gallery_unlock_data)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryWithRecommendNewLobby({0}, {1}, {2}, {3}, {4}, {5}, {6})", new object[]{content, story_view_type, episode_data, story_type, opts, reader_pass, gallery_unlock_data}));
		};
		receiver.OnSceneStoryMoreNewUI += delegate(StoryCategory2 story)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryMoreNewUI({0})", story));
		};
		receiver.OnSceneStoryWithRecommendV5 += delegate(StoryViewContentNewLobby content, string story_view_type, StoryEpisode episode_data, string story_type, StoryOptionsWithLanguage opts, ReaderPassProgress reader_pass, GalleryUnlockData[] gallery_unlock_data, StoryCheckpoint checkpoint_data)
		{
			// Eight elements; checkpoint_data is added after the seven values the new-lobby story
			// handler logs.
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryWithRecommendV5({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})", new object[]{content, story_view_type, episode_data, story_type, opts, reader_pass, gallery_unlock_data, checkpoint_data}));
		};
		receiver.OnSceneHomeWithLanguage += delegate(HomeStoryData3 novel)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeWithLanguage({0})", novel));
		};
		receiver.OnSceneStoryMoreWithLanguage += delegate(StoryCategoryWithLanguage story)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneStoryMoreWithLanguage({0})", story));
		};
		receiver.OnSceneHomeV2 += delegate(HomeStoryData4 novel)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvSceneHomeV2({0})", novel));
		};
		receiver.OnStoryMoreNewUIV2 += delegate(StoryCategoryV3 story)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvStoryMoreNewUIV2({0})", story));
		};
		receiver.OnCurrentDay += delegate(ulong current_day, StoryPart[] part)
		{
			// current_day prints as a number and part as its array type name, through the
			// two-object overload.
			UnityEngine.MonoBehaviour.print(string.Format("RecvCurrentDay({0}, {1})", current_day, part));
		};
		receiver.OnMainStory += delegate(ulong day, HistoryData[] history)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvMainStory({0}, {1})", day, history));
		};
		receiver.OnGallery += delegate(GalleryPreview[] gallery)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvGallery({0})", gallery));
		};
		receiver.OnGalleryData += delegate(string label, ulong[] data, uint unlockable, ulong[] unlock_cost, ulong[] premium_data)
		{
			// Built wholly by concatenation. Each array is expanded with string.Join and
			// unlockable is converted through its ToString. For example, ("g", {1, 2}, 1, {5}, {})
			// gives "RecvGalleryData(g, [1, 2], 1, [5], [])".
			UnityEngine.MonoBehaviour.print("RecvGalleryData(" + label + ", [" + string.Join(", ", data) + "], " + unlockable + ", [" + string.Join(", ", unlock_cost) + "], [" + string.Join(", ", premium_data) + "])");
		};
		receiver.OnMainStory2 += delegate(ulong day, HistoryData2[] history)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvMainStory2({0}, {1})", day, history));
		};
		receiver.OnStaffStoryData2 += delegate(ulong id, uint completed, uint completed_max, HistoryData2[] history)
		{
			// Four elements, so an explicit object[] is used; completed and completed_max print as
			// separate numbers.
			UnityEngine.MonoBehaviour.print(string.Format("RecvStaffStoryData2({0}, {1}, {2}, {3})", new object[]{id, completed, completed_max, history}));
		};
		receiver.OnUpdateLastReadToBeContinueStory += delegate(uint story_id, string last_read, string isContinueOrEnd)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateLastReadToBeContinueStory({0}, {1}, {2})", story_id, last_read, isContinueOrEnd));
		};
		receiver.OnShopNotification += delegate(PacketShopNotification[] data_list)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvShopNotification({0})", data_list));
		};
		receiver.OnRequestReadWithInsufficientTicket += delegate(uint story_id, ulong ticket_cost, ulong remain_ads)
		{
			// The two-cost values and story_id print in parameter order. The dialog handler below
			// adds story_status as a fourth element, so it needs an object[].
			UnityEngine.MonoBehaviour.print(string.Format("RecvRequestReadWithInsufficientTicket({0}, {1}, {2})", story_id, ticket_cost, remain_ads));
		};
		receiver.OnShowPlayNextDialog += delegate(uint story_id, ulong ticket_cost, ulong remain_ads, uint story_status)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvShowPlayNextDialog({0}, {1}, {2}, {3})", new object[]{story_id, ticket_cost, remain_ads, story_status}));
		};
		receiver.OnShowNewbieRecommendStory += delegate(RecommendStory[] stories)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvShowNewbieRecommendStory({0})", stories));
		};
		receiver.OnCloseUIPopup += delegate(string tag)
		{
			UnityEngine.MonoBehaviour.print("RecvCloseUIPopup(" + tag + ")");
		};
		receiver.OnChatDialog += delegate(string dialog)
		{
			UnityEngine.MonoBehaviour.print("RecvChatDialog(" + dialog + ")");
		};
		receiver.OnNovelDialog += delegate(string dialog)
		{
			UnityEngine.MonoBehaviour.print("RecvNovelDialog(" + dialog + ")");
		};
		receiver.OnPreviousDialog += delegate(string dialog, uint is_last)
		{
			// is_last is logged as its raw uint beside the dialog text.
			UnityEngine.MonoBehaviour.print(string.Format("RecvPreviousDialog({0}, {1})", dialog, is_last));
		};
		receiver.OnFeedbackRelation += delegate(FeedbackRelationData[] datas)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvFeedbackRelation({0})", datas));
		};
		receiver.OnOpenNoticeWindow += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvOpenNoticeWindow()");
		};
		receiver.OnOpenPrecariousDialog += delegate(uint story_id)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvOpenPrecariousDialog({0})", story_id));
		};
		receiver.OnOpenInAppReview += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvOpenInAppReview()");
		};
		receiver.OnOpenBindAccountDialog += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvOpenBindAccountDialog()");
		};
		receiver.OnBindAccountData += delegate(uint[] data)
		{
			// The uint[] argument takes the generic string.Join overload, so {1, 0} gives
			// "RecvBindAccountData([1, 0])". The V2 handler below logs the same shape under its
			// own name.
			UnityEngine.MonoBehaviour.print("RecvBindAccountData([" + string.Join(", ", data) + "])");
		};
		receiver.OnBindAccountComplete += delegate(string platform)
		{
			UnityEngine.MonoBehaviour.print("RecvBindAccountComplete(" + platform + ")");
		};
		receiver.OnBindAccountDataV2 += delegate(uint[] data)
		{
			UnityEngine.MonoBehaviour.print("RecvBindAccountDataV2([" + string.Join(", ", data) + "])");
		};
		receiver.OnUpdateTicketRegenTime += delegate(ulong time)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateTicketRegenTime({0})", time));
		};
		receiver.OnUserProfile += delegate(ProfileData data, uint story_completed, uint favorite_count)
		{
			// data prints through ProfileData's ToString; the two counts follow as numbers.
			UnityEngine.MonoBehaviour.print(string.Format("RecvUserProfile({0}, {1}, {2})", data, story_completed, favorite_count));
		};
		receiver.OnUpdateProfileData += delegate(ProfileData data, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 story_ended)
		{
			// Four elements in an explicit object[]; reading prints as its array type name.
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateProfileData({0}, {1}, {2}, {3})", new object[]{data, reading, favorite, story_ended}));
		};
		receiver.OnUpdateStoryCompleted += delegate(uint story_completed)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateStoryCompleted({0})", story_completed));
		};
		receiver.OnUpdateFavoriteCount += delegate(uint favorite_count)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateFavoriteCount({0})", favorite_count));
		};
		receiver.OnUserComplete1ChapterStatus += delegate(string isCompleteAtLeast1Chapter)
		{
			UnityEngine.MonoBehaviour.print("RecvUserComplete1ChapterStatus(" + isCompleteAtLeast1Chapter + ")");
		};
		receiver.OnUserContinueReadCount += delegate(uint continue_read_count)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUserContinueReadCount({0})", continue_read_count));
		};
		receiver.OnInboxUnread += delegate(uint unread)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvInboxUnread({0})", unread));
		};
		receiver.OnInboxContent += delegate(uint read_msg_id, InboxEntry[] content, StoryPreview2[] reading, StoryCategory2 favorite, StoryCategory2 story_ended)
		{
			// Five elements, starting with read_msg_id as a number; content and reading print as
			// array type names.
			UnityEngine.MonoBehaviour.print(string.Format("RecvInboxContent({0}, {1}, {2}, {3}, {4})", new object[]{read_msg_id, content, reading, favorite, story_ended}));
		};
		receiver.OnStoryPass += delegate(StoryPassData[] story_pass_data)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvStoryPass({0})", story_pass_data));
		};
		receiver.OnUpdateStoryPassCooldownTime += delegate(StoryPassCooldownTimer time)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateStoryPassCooldownTime({0})", time));
		};
		receiver.OnUpdateAllStoryPassCooldownTime += delegate(StoryPassCooldownTimer[] time)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateAllStoryPassCooldownTime({0})", time));
		};
		receiver.OnDeleteAccountComplete += delegate
		{
			// No account data is passed, so only the fixed name is logged.
			UnityEngine.MonoBehaviour.print("RecvDeleteAccountComplete()");
		};
		receiver.OnDebug += delegate(string message)
		{
			// Messages from OnDebug and OnDebugError both go through print, so both reach the
			// Unity log at the same level. Only the prefix separates them.
			UnityEngine.MonoBehaviour.print("RecvDebug(" + message + ")");
		};
		receiver.OnDebugError += delegate(string message)
		{
			UnityEngine.MonoBehaviour.print("RecvDebugError(" + message + ")");
		};
		receiver.OnVideoAdsShopData += delegate(VideoAdsShop[] video_ads_shop, ulong time)
		{
			// The two-object overload prints the shop array as its type name and time as a ulong
			// number.
			UnityEngine.MonoBehaviour.print(string.Format("RecvVideoAdsShopData({0}, {1})", video_ads_shop, time));
		};
		receiver.OnUpdateVideoAdsCooldownTime += delegate(ulong time)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateVideoAdsCooldownTime({0})", time));
		};
		receiver.OnUpdateInvitePerson += delegate(uint invite_person)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateInvitePerson({0})", invite_person));
		};
		receiver.OnReferralShop += delegate(ReferralShopData[] referral_shop_data)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvReferralShop({0})", referral_shop_data));
		};
		receiver.OnUpdateIsReferralBuy += delegate(uint id, uint is_buy)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateIsReferralBuy({0}, {1})", id, is_buy));
		};
		receiver.OnUpdateReferralGiftTime += delegate(ulong time)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateReferralGiftTime({0})", time));
		};
		receiver.OnNewbiePromotionStatusData += delegate(string[] purchased_datas)
		{
			// string[] binds straight to string.Join's string-array overload. For example, {"a"}
			// gives "RecvNewbiePromotionStatusData([a])"; a null array throws
			// ArgumentNullException.
			UnityEngine.MonoBehaviour.print("RecvNewbiePromotionStatusData([" + string.Join(", ", purchased_datas) + "])");
		};
		receiver.OnOpenNewbiePromotionPopup += delegate(string date)
		{
			UnityEngine.MonoBehaviour.print("RecvOpenNewbiePromotionPopup(" + date + ")");
		};
		receiver.OnPromotionEndTime += delegate(PromotionEndTime[] promotion_end_times)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvPromotionEndTime({0})", promotion_end_times));
		};
		receiver.OnNewbiePromotionStatusDataV2 += delegate(PromotionPurchasedStatus[] purchased_datas)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvNewbiePromotionStatusDataV2({0})", purchased_datas));
		};
		receiver.OnNewbiePromotionStatusDataV3 += delegate(PromotionPurchasedStatusV2[] purchased_datas)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvNewbiePromotionStatusDataV3({0})", purchased_datas));
		};
		receiver.OnNoAdsCheckResult += delegate(string result, string product_id)
		{
			// Both strings are concatenated as received, so a null product_id leaves the second
			// slot empty.
			UnityEngine.MonoBehaviour.print("RecvNoAdsCheckResult(" + result + ", " + product_id + ")");
		};
		receiver.OnUserOnlineSuccess += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvUserOnlineSuccess()");
		};
		receiver.OnVoteStoryDialogData += delegate(string storyName, ulong storyId, string image)
		{
			// storyId is a ulong between two strings, all three passed to the three-object
			// overload.
			UnityEngine.MonoBehaviour.print(string.Format("RecvVoteStoryDialogData({0}, {1}, {2})", storyName, storyId, image));
		};
		receiver.OnUserVoteData += delegate(UserVoteData[] vote_data)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUserVoteData({0})", vote_data));
		};
		receiver.OnVoteSuccess += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvVoteSuccess()");
		};
		receiver.OnHaveContestStory += delegate(string have_contest_story)
		{
			UnityEngine.MonoBehaviour.print("RecvHaveContestStory(" + have_contest_story + ")");
		};
		receiver.OnWaitForReadyAtHomeSceneForStoryMore += delegate(string category_id)
		{
			UnityEngine.MonoBehaviour.print("RecvWaitForReadyAtHomeSceneForStoryMore(" + category_id + ")");
		};
		receiver.OnShowGenderPoll += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvShowGenderPoll()");
		};
		receiver.OnDailyLoginData += delegate(DailyLoginRewardData[] rewards, ulong index, ulong timeleft_til_daily_reset, string weekly_reset_time, uint is_checked_in, ulong[] available_index)
		{
			// Five values go through an explicit object[], then available_index is joined and
			// appended. For example, {0, 2} ends the line with "[0, 2])".
			UnityEngine.MonoBehaviour.print(string.Format("RecvDailyLoginData({0}, {1}, {2}, {3}, {4}, ", new object[]{rewards, index, timeleft_til_daily_reset, weekly_reset_time, is_checked_in}) + "[" + string.Join(", ", available_index) + "])");
		};
		receiver.OnOpenDailyLoginPopup += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvOpenDailyLoginPopup()");
		};
		receiver.OnDailyLoginSuccess += delegate(uint success, ulong index)
		{
			// success and index print as raw numbers, so a failed check-in is visible as whatever
			// success value arrived.
			UnityEngine.MonoBehaviour.print(string.Format("RecvDailyLoginSuccess({0}, {1})", success, index));
		};
		receiver.OnDailyLoginDoubleRewardSuccess += delegate
		{
			UnityEngine.MonoBehaviour.print("RecvDailyLoginDoubleRewardSuccess()");
		};
		receiver.OnMissionData += delegate(ClientMissionCategory[] missions)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvMissionData({0})", missions));
		};
		receiver.OnUpdateMissionProgress += delegate(UpdateProgressData[] missions)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvUpdateMissionProgress({0})", missions));
		};
		receiver.OnOpenMissionPopup += delegate(string mission_category)
		{
			UnityEngine.MonoBehaviour.print("RecvOpenMissionPopup(" + mission_category + ")");
		};
		receiver.OnMissionDataV2 += delegate(ClientMissionCategoryV2[] missions)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvMissionDataV2({0})", missions));
		};
		receiver.OnMissionDataV3 += delegate(ClientMissionCategoryV3[] missions)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvMissionDataV3({0})", missions));
		};
		receiver.OnStorySearchResult += delegate(string query, StoryPreview2[] results)
		{
			// query is logged as text and results only as the array type name, so result contents
			// are not in the log.
			UnityEngine.MonoBehaviour.print(string.Format("RecvStorySearchResult({0}, {1})", query, results));
		};
		receiver.OnStorySearchRecommend += delegate(StoryPreview2[] recommends)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvStorySearchRecommend({0})", recommends));
		};
		receiver.OnMailBoxData += delegate(MailClientData[] contents)
		{
			UnityEngine.MonoBehaviour.print(string.Format("RecvMailBoxData({0})", contents));
		};
		receiver.OnMailDeleteData += delegate(uint[] ids)
		{
			// The final handler: ids is a uint[] joined with ", ", so {4, 9} gives
			// "RecvMailDeleteData([4, 9])".
			UnityEngine.MonoBehaviour.print("RecvMailDeleteData([" + string.Join(", ", ids) + "])");
		};
	}
}
