/*
 * Converts between typed client calls and a binary message protocol. Each Create method returns a
 * PacketWriter that starts with a 16-bit message code, followed by the request's fields in a fixed
 * order. DispatchPacket reads the code from an incoming PacketReader, looks it up in dispatch_map_
 * and runs the matching Recv method. That method decodes the payload field by field and then calls
 * the same-named delegate on the DelegateReceiver if one is set. Private Write/Read helper pairs
 * encode composite records and length-prefixed arrays, so a helper's field order is the wire
 * layout of every message that embeds it. Outbound and inbound codes are numbered separately, so
 * one number can name different messages in each direction (1000 is create_name going out and
 * user_data coming in).
 */
using Pritaza;
using System;
using System.Collections.Generic;

/// <summary>
/// Every member is static and the only state is the dispatch table, so the class is used without an
/// instance. The Write and Read helper pairs near the end define the byte layout for every
/// composite type used by the messages above them.
/// </summary>
public class ApiTranslator {

	/// <summary>
	/// Maps each inbound message code to the Recv method that decodes its payload. Entries go in
	/// through the collection initializer's Add calls when the class is first used, so a repeated
	/// code throws at that point and makes the whole class unusable. DispatchPacket reads the code
	/// with ReadUint16, so a key above 65535 could never match; the highest code here is 12401. A
	/// code missing from this table is skipped silently, so a new Recv method does nothing until it
	/// is registered here.
	/// </summary>
	private static Dictionary<uint, Action<DelegateReceiver, PacketReader>> dispatch_map_ = new Dictionary<uint, Action<DelegateReceiver, PacketReader>>
	{
		// 1: error
		{ 1, RecvError },

		// 2: new_user_data
		{ 2, RecvNewUserData },

		// 3: invalid_protocol_version
		{ 3, RecvInvalidProtocolVersion },

		// 4: error_login
		{ 4, RecvErrorLogin },

		// 10: dialog_code
		{ 10, RecvDialogCode },

		// 11: dialog
		{ 11, RecvDialog },

		// 12: currency_dialog
		{ 12, RecvCurrencyDialog },

		// 100: forward_to_frontend
		{ 100, RecvForwardToFrontend },

		// 101: login_token
		{ 101, RecvLoginToken },

		// 200: ping
		{ 200, RecvPing },

		// 201: pong
		{ 201, RecvPong },

		// 300: announce_code
		{ 300, RecvAnnounceCode },

		// 301: announce
		{ 301, RecvAnnounce },

		// 500: firebase_event
		{ 500, RecvFirebaseEvent },

		// 501: firebase_event_custom
		{ 501, RecvFirebaseEventCustom },

		// 1000: user_data
		{ 1000, RecvUserData },

		// 1001: update_display_name
		{ 1001, RecvUpdateDisplayName },

		// 1002: update_gold
		{ 1002, RecvUpdateGold },

		// 1003: update_platinum
		{ 1003, RecvUpdatePlatinum },

		// 1004: update_silver
		{ 1004, RecvUpdateSilver },

		// 1005: update_bell
		{ 1005, RecvUpdateBell },

		// 1006: update_cafe_point
		{ 1006, RecvUpdateCafePoint },

		// 1007: update_crystal
		{ 1007, RecvUpdateCrystal },

		// 1008: update_jade
		{ 1008, RecvUpdateJade },

		// 1009: update_heart
		{ 1009, RecvUpdateHeart },

		// 1010: update_key
		{ 1010, RecvUpdateKey },

		// 1011: update_cafe_cat_happy
		{ 1011, RecvUpdateCafeCatHappy },

		// 1012: update_diamond
		{ 1012, RecvUpdateDiamond },

		// 1013: update_ticket
		{ 1013, RecvUpdateTicket },

		// 1014: update_ticket_max
		{ 1014, RecvUpdateTicketMax },

		// 1015: update_ticket_time_max
		{ 1015, RecvUpdateTicketTimeMax },

		// 1016: update_story_favorite
		{ 1016, RecvUpdateStoryFavorite },

		// 1017: update_ads_token
		{ 1017, RecvUpdateAdsToken },

		// 1018: open_newbie_promo_banner
		{ 1018, RecvOpenNewbiePromoBanner },

		// 1019: update_diamond_v2
		{ 1019, RecvUpdateDiamondV2 },

		// 1020: update_story_currencies
		{ 1020, RecvUpdateStoryCurrencies },

		// 1021: update_wallet_status
		{ 1021, RecvUpdateWalletStatus },

		// 1022: update_ads_read_token
		{ 1022, RecvUpdateAdsReadToken },

		// 1023: update_ads_read_token_max
		{ 1023, RecvUpdateAdsReadTokenMax },

		// 1024: shop_deactive_content_date
		{ 1024, RecvShopDeactiveContentDate },

		// 1025: promotion_notice_message
		{ 1025, RecvPromotionNoticeMessage },

		// 1026: update_ads_read_token_time_max
		{ 1026, RecvUpdateAdsReadTokenTimeMax },

		// 1027: shop_deactive_content_date_v2
		{ 1027, RecvShopDeactiveContentDateV2 },

		// 1028: checkpoint
		{ 1028, RecvCheckpoint },

		// 1029: can_save_checkpoint_result
		{ 1029, RecvCanSaveCheckpointResult },

		// 1030: save_checkpoint_result
		{ 1030, RecvSaveCheckpointResult },

		// 1031: update_diamond_v3
		{ 1031, RecvUpdateDiamondV3 },

		// 1100: setting
		{ 1100, RecvSetting },

		// 1101: reward
		{ 1101, RecvReward },

		// 1102: reward_bulk
		{ 1102, RecvRewardBulk },

		// 1103: setting_new
		{ 1103, RecvSettingNew },

		// 1104: video_ads_limit
		{ 1104, RecvVideoAdsLimit },

		// 1105: force_end_new_intro
		{ 1105, RecvForceEndNewIntro },

		// 1106: reward_receive_batch
		{ 1106, RecvRewardReceiveBatch },

		// 1107: set_player_pref_value
		{ 1107, RecvSetPlayerPrefValue },

		// 1108: user_no_ads_timer
		{ 1108, RecvUserNoAdsTimer },

		// 1400: inv_novel_add
		{ 1400, RecvInvNovelAdd },

		// 1401: inv_novel_update
		{ 1401, RecvInvNovelUpdate },

		// 1402: inv_novel_remove
		{ 1402, RecvInvNovelRemove },

		// 1800: scene_create_name
		{ 1800, RecvSceneCreateName },

		// 1801: scene_home
		{ 1801, RecvSceneHome },

		// 1802: scene_story_more
		{ 1802, RecvSceneStoryMore },

		// 1803: scene_story
		{ 1803, RecvSceneStory },

		// 1804: scene_story_suggest
		{ 1804, RecvSceneStorySuggest },

		// 1805: scene_novel
		{ 1805, RecvSceneNovel },

		// 1806: scene_chat
		{ 1806, RecvSceneChat },

		// 1807: goto_scene_with_params
		{ 1807, RecvGotoSceneWithParams },

		// 1808: scene_home_new
		{ 1808, RecvSceneHomeNew },

		// 1809: scene_novel_with_dynamic_link
		{ 1809, RecvSceneNovelWithDynamicLink },

		// 1810: scene_home_with_dynamic_link
		{ 1810, RecvSceneHomeWithDynamicLink },

		// 1811: scene_story_with_recommend
		{ 1811, RecvSceneStoryWithRecommend },

		// 1812: scene_suggest_story_new
		{ 1812, RecvSceneSuggestStoryNew },

		// 1813: scene_contest_story
		{ 1813, RecvSceneContestStory },

		// 1814: scene_home_with_dynamic_link_v2
		{ 1814, RecvSceneHomeWithDynamicLinkV2 },

		// 1815: scene_story_with_recommend_v2
		{ 1815, RecvSceneStoryWithRecommendV2 },

		// 1816: scene_story_more_v2
		{ 1816, RecvSceneStoryMoreV2 },

		// 1817: scene_light_novel
		{ 1817, RecvSceneLightNovel },

		// 1818: story_view_type
		{ 1818, RecvStoryViewType },

		// 1819: story_episodes
		{ 1819, RecvStoryEpisodes },

		// 1820: scene_chat_with_theme
		{ 1820, RecvSceneChatWithTheme },

		// 1821: home_story_favorite
		{ 1821, RecvHomeStoryFavorite },

		// 1822: buy_story_all_episode_cost
		{ 1822, RecvBuyStoryAllEpisodeCost },

		// 1823: buy_story_all_episode_complete
		{ 1823, RecvBuyStoryAllEpisodeComplete },

		// 1824: current_story_id
		{ 1824, RecvCurrentStoryId },

		// 1825: scene_story_with_recommend_v3
		{ 1825, RecvSceneStoryWithRecommendV3 },

		// 1826: scene_home_with_scrollable_category
		{ 1826, RecvSceneHomeWithScrollableCategory },

		// 1827: update_gallery_preview
		{ 1827, RecvUpdateGalleryPreview },

		// 1828: show_recommend_story
		{ 1828, RecvShowRecommendStory },

		// 1829: home_story_favorite2
		{ 1829, RecvHomeStoryFavorite2 },

		// 1830: scene_home_new_lobby
		{ 1830, RecvSceneHomeNewLobby },

		// 1831: scene_story_with_recommend_new_lobby
		{ 1831, RecvSceneStoryWithRecommendNewLobby },

		// 1832: scene_story_more_new_ui
		{ 1832, RecvSceneStoryMoreNewUI },

		// 1833: scene_story_with_recommend_v5
		{ 1833, RecvSceneStoryWithRecommendV5 },

		// 1834: scene_home_with_language
		{ 1834, RecvSceneHomeWithLanguage },

		// 1835: scene_story_more_with_language
		{ 1835, RecvSceneStoryMoreWithLanguage },

		// 1836: scene_home_v2
		{ 1836, RecvSceneHomeV2 },

		// 1837: story_more_new_ui_v2
		{ 1837, RecvStoryMoreNewUIV2 },

		// 1900: current_day
		{ 1900, RecvCurrentDay },

		// 1901: main_story
		{ 1901, RecvMainStory },

		// 1902: gallery
		{ 1902, RecvGallery },

		// 1903: gallery_data
		{ 1903, RecvGalleryData },

		// 1904: main_story_2
		{ 1904, RecvMainStory2 },

		// 1905: staff_story_data2
		{ 1905, RecvStaffStoryData2 },

		// 1906: update_last_read_to_be_continue_story
		{ 1906, RecvUpdateLastReadToBeContinueStory },

		// 1907: shop_notification
		{ 1907, RecvShopNotification },

		// 1908: request_read_with_insufficient_ticket
		{ 1908, RecvRequestReadWithInsufficientTicket },

		// 1909: show_play_next_dialog
		{ 1909, RecvShowPlayNextDialog },

		// 1910: show_newbie_recommend_story
		{ 1910, RecvShowNewbieRecommendStory },

		// 1911: close_ui_popup
		{ 1911, RecvCloseUIPopup },

		// 2000: chat_dialog
		{ 2000, RecvChatDialog },

		// 2001: novel_dialog
		{ 2001, RecvNovelDialog },

		// 2002: previous_dialog
		{ 2002, RecvPreviousDialog },

		// 2003: feedback_relation
		{ 2003, RecvFeedbackRelation },

		// 2800: open_notice_window
		{ 2800, RecvOpenNoticeWindow },

		// 2801: open_precarious_dialog
		{ 2801, RecvOpenPrecariousDialog },

		// 2802: open_in_app_review
		{ 2802, RecvOpenInAppReview },

		// 2900: open_bind_account_dialog
		{ 2900, RecvOpenBindAccountDialog },

		// 2901: bind_account_data
		{ 2901, RecvBindAccountData },

		// 2902: bind_account_complete
		{ 2902, RecvBindAccountComplete },

		// 2903: bind_account_data_v2
		{ 2903, RecvBindAccountDataV2 },

		// 3000: update_ticket_regen_time
		{ 3000, RecvUpdateTicketRegenTime },

		// 3100: user_profile
		{ 3100, RecvUserProfile },

		// 3101: update_profile_data
		{ 3101, RecvUpdateProfileData },

		// 3102: update_story_completed
		{ 3102, RecvUpdateStoryCompleted },

		// 3103: update_favorite_count
		{ 3103, RecvUpdateFavoriteCount },

		// 3104: user_complete_1_chapter_status
		{ 3104, RecvUserComplete1ChapterStatus },

		// 3105: user_continue_read_count
		{ 3105, RecvUserContinueReadCount },

		// 3200: inbox_unread
		{ 3200, RecvInboxUnread },

		// 3201: inbox_content
		{ 3201, RecvInboxContent },

		// 3300: story_pass
		{ 3300, RecvStoryPass },

		// 3301: update_story_pass_cooldown_time
		{ 3301, RecvUpdateStoryPassCooldownTime },

		// 3302: update_all_story_pass_cooldown_time
		{ 3302, RecvUpdateAllStoryPassCooldownTime },

		// 3400: delete_account_complete
		{ 3400, RecvDeleteAccountComplete },

		// 9000: debug
		{ 9000, RecvDebug },

		// 9001: debug_error
		{ 9001, RecvDebugError },

		// 10000: video_ads_shop_data
		{ 10000, RecvVideoAdsShopData },

		// 10001: update_video_ads_cooldown_time
		{ 10001, RecvUpdateVideoAdsCooldownTime },

		// 11000: update_invite_person
		{ 11000, RecvUpdateInvitePerson },

		// 11001: referral_shop
		{ 11001, RecvReferralShop },

		// 11002: update_is_referral_buy
		{ 11002, RecvUpdateIsReferralBuy },

		// 11003: update_referral_gift_time
		{ 11003, RecvUpdateReferralGiftTime },

		// 11100: newbie_promotion_status_data
		{ 11100, RecvNewbiePromotionStatusData },

		// 11101: open_newbie_promotion_popup
		{ 11101, RecvOpenNewbiePromotionPopup },

		// 11102: promotion_end_time
		{ 11102, RecvPromotionEndTime },

		// 11103: newbie_promotion_status_data_v2
		{ 11103, RecvNewbiePromotionStatusDataV2 },

		// 11104: newbie_promotion_status_data_v3
		{ 11104, RecvNewbiePromotionStatusDataV3 },

		// 11105: no_ads_check_result
		{ 11105, RecvNoAdsCheckResult },

		// 12000: user_online_success
		{ 12000, RecvUserOnlineSuccess },

		// 12100: vote_story_dialog_data
		{ 12100, RecvVoteStoryDialogData },

		// 12101: user_vote_data
		{ 12101, RecvUserVoteData },

		// 12102: vote_success
		{ 12102, RecvVoteSuccess },

		// 12103: have_contest_story
		{ 12103, RecvHaveContestStory },

		// 12104: wait_for_ready_at_home_scene_for_story_more
		{ 12104, RecvWaitForReadyAtHomeSceneForStoryMore },

		// 12105: show_gender_poll
		{ 12105, RecvShowGenderPoll },

		// 12200: daily_login_data
		{ 12200, RecvDailyLoginData },

		// 12201: open_daily_login_popup
		{ 12201, RecvOpenDailyLoginPopup },

		// 12202: daily_login_success
		{ 12202, RecvDailyLoginSuccess },

		// 12203: daily_login_double_reward_success
		{ 12203, RecvDailyLoginDoubleRewardSuccess },

		// 12220: mission_data
		{ 12220, RecvMissionData },

		// 12221: update_mission_progress
		{ 12221, RecvUpdateMissionProgress },

		// 12222: open_mission_popup
		{ 12222, RecvOpenMissionPopup },

		// 12223: mission_data_v2
		{ 12223, RecvMissionDataV2 },

		// 12224: mission_data_v3
		{ 12224, RecvMissionDataV3 },

		// 12300: story_search_result
		{ 12300, RecvStorySearchResult },

		// 12301: story_search_recommend
		{ 12301, RecvStorySearchRecommend },

		// 12400: mail_box_data
		{ 12400, RecvMailBoxData },

		// 12401: mail_delete_data
		{ 12401, RecvMailDeleteData },

	};


	/// <summary>
	/// Builds the shortest outbound message: code 1 and then the protocol version written as one
	/// byte. The constructor argument 1 equals the payload size after the code. Other fixed-width
	/// requests follow the same pattern (4 for one Uint32, 5 for a Uint32 plus a Uint8), while
	/// requests that carry strings pass 64.
	/// </summary>
	public static PacketWriter CreateNewUser(uint version)
	{
		var writer = new PacketWriter(1);
		// 1: new_user
		writer.WriteUint16(1);
		writer.WriteUint8(version);
		return writer;
	}

	/// <summary>
	/// Guest login keyed by a numeric user id and a password. Version and platform go out as single
	/// bytes, then the 32-bit id and the password. After that comes a tail of client, instance_id,
	/// force_mute, sync_data and campaign. The login codes 3 to 8 and 10 write that same tail in
	/// the same order, so the receiver can parse it the same way after the credential fields.
	/// </summary>
	public static PacketWriter CreateLoginGuest(uint version, uint platform, uint user_id, string password, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 2: login_guest
		writer.WriteUint16(2);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteUint32(user_id);
		writer.WriteString(password);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		// force_mute and sync_data are written with WriteVaryUlong, the writer used for every
		// UInt64 field in this class, so the receiving side must decode them with the matching
		// variable-length reader and not a fixed-width one.
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// Same layout as CreateLoginGuest except that the numeric id and password are replaced by two
	/// strings: a provider id and an access token, under code 3.
	/// </summary>
	public static PacketWriter CreateLoginFacebook(uint version, uint platform, string fb_id, string access_token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 3: login_facebook
		writer.WriteUint16(3);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(fb_id);
		writer.WriteString(access_token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// Identical byte layout to CreateLoginFacebook. Only the code (4) and the meaning of the two
	/// leading strings differ.
	/// </summary>
	public static PacketWriter CreateLoginLINE(uint version, uint platform, string line_id, string access_token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 4: login_line
		writer.WriteUint16(4);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(line_id);
		writer.WriteString(access_token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// Sends one token string where the other provider logins send an id and a token, followed by
	/// the shared login tail. Its byte layout is identical to CreateLoginToken, so only the code (5
	/// or 10) tells them apart on the wire.
	/// </summary>
	public static PacketWriter CreateLoginAppleID(uint version, uint platform, string token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 5: login_apple_id
		writer.WriteUint16(5);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// Same shape as the two-string provider logins, with an email in the id position and a token
	/// after it.
	/// </summary>
	public static PacketWriter CreateLoginGameIndyID(uint version, uint platform, string email, string token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 6: login_gameindy_id
		writer.WriteUint16(6);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(email);
		writer.WriteString(token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// Extends CreateLoginGameIndyID's layout by writing app_id after campaign, under its own code
	/// 7. A receiver has to read the whole shared tail before it reaches app_id.
	/// </summary>
	public static PacketWriter CreateLoginGameIndyIDNew(uint version, uint platform, string email, string access_token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign, string app_id)
	{
		var writer = new PacketWriter(64);
		// 7: login_gameindy_id_new
		writer.WriteUint16(7);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(email);
		writer.WriteString(access_token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		writer.WriteString(app_id);
		return writer;
	}

	/// <summary>
	/// Two-string provider login under code 8, laid out field for field like CreateLoginFacebook.
	/// </summary>
	public static PacketWriter CreateLoginGoogle(uint version, uint platform, string google_id, string token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 8: login_google
		writer.WriteUint16(8);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(google_id);
		writer.WriteString(token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// Like CreateNewUser, but an instance id string follows the version byte, so the writer is
	/// created with the string-sized 64 instead of 1.
	/// </summary>
	public static PacketWriter CreateNewUserWithInstanceId(uint version, string instance_id)
	{
		var writer = new PacketWriter(64);
		// 9: new_user_with_instance_id
		writer.WriteUint16(9);
		writer.WriteUint8(version);
		writer.WriteString(instance_id);
		return writer;
	}

	/// <summary>
	/// Uses CreateLoginAppleID's exact field order (version, platform, token, then the common
	/// tail). The code written first is the only difference between the two on the wire.
	/// </summary>
	public static PacketWriter CreateLoginToken(uint version, uint platform, string token, string client, string instance_id, UInt64 force_mute, UInt64 sync_data, string campaign)
	{
		var writer = new PacketWriter(64);
		// 10: login_token
		writer.WriteUint16(10);
		writer.WriteUint8(version);
		writer.WriteUint8(platform);
		writer.WriteString(token);
		writer.WriteString(client);
		writer.WriteString(instance_id);
		writer.WriteVaryUlong(force_mute);
		writer.WriteVaryUlong(sync_data);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// The new_ login variants (codes 11 to 16) drop the platform byte and the instance_id,
	/// force_mute and sync_data tail. Each keeps only the version, its credentials and client; 14
	/// also adds campaign and 15 adds app_id. This one sends the numeric id as a 32-bit value and
	/// then the password.
	/// </summary>
	public static PacketWriter CreateNewLoginGuest(uint version, uint user_id, string password, string client)
	{
		var writer = new PacketWriter(64);
		// 11: new_login_guest
		writer.WriteUint16(11);
		writer.WriteUint8(version);
		writer.WriteUint32(user_id);
		writer.WriteString(password);
		writer.WriteString(client);
		return writer;
	}

	/// <summary>
	/// Provider id then access token then client, with no platform byte between the version and the
	/// id.
	/// </summary>
	public static PacketWriter CreateNewLoginFacebook(uint version, string fb_id, string access_token, string client)
	{
		var writer = new PacketWriter(64);
		// 12: new_login_facebook
		writer.WriteUint16(12);
		writer.WriteUint8(version);
		writer.WriteString(fb_id);
		writer.WriteString(access_token);
		writer.WriteString(client);
		return writer;
	}

	/// <summary>
	/// Same three-string layout as CreateNewLoginFacebook under code 13.
	/// </summary>
	public static PacketWriter CreateNewLoginLINE(uint version, string line_id, string access_token, string client)
	{
		var writer = new PacketWriter(64);
		// 13: new_login_line
		writer.WriteUint16(13);
		writer.WriteUint8(version);
		writer.WriteString(line_id);
		writer.WriteString(access_token);
		writer.WriteString(client);
		return writer;
	}

	/// <summary>
	/// Unlike the other new_ variants, this one keeps a campaign string after client.
	/// </summary>
	public static PacketWriter CreateNewLoginAppleID(uint version, string token, string client, string campaign)
	{
		var writer = new PacketWriter(64);
		// 14: new_login_apple_id
		writer.WriteUint16(14);
		writer.WriteUint8(version);
		writer.WriteString(token);
		writer.WriteString(client);
		writer.WriteString(campaign);
		return writer;
	}

	/// <summary>
	/// app_id comes last, directly after client, whereas CreateLoginGameIndyIDNew puts it after
	/// campaign.
	/// </summary>
	public static PacketWriter CreateNewLoginGameIndyID(uint version, string email, string token, string client, string app_id)
	{
		var writer = new PacketWriter(64);
		// 15: new_login_gameindy_id
		writer.WriteUint16(15);
		writer.WriteUint8(version);
		writer.WriteString(email);
		writer.WriteString(token);
		writer.WriteString(client);
		writer.WriteString(app_id);
		return writer;
	}

	/// <summary>
	/// Same three-string layout as CreateNewLoginFacebook under code 16.
	/// </summary>
	public static PacketWriter CreateNewLoginGoogle(uint version, string google_id, string token, string client)
	{
		var writer = new PacketWriter(64);
		// 16: new_login_google
		writer.WriteUint16(16);
		writer.WriteUint8(version);
		writer.WriteString(google_id);
		writer.WriteString(token);
		writer.WriteString(client);
		return writer;
	}

	/// <summary>
	/// Logs in with an AccessToken instead of credentials. The argument 21 matches the payload: one
	/// version byte plus the token's five Uint32 fields written by WriteAccessToken (5 × 4 = 20).
	/// The token has the same layout that RecvForwardToFrontend decodes with ReadAccessToken.
	/// </summary>
	public static PacketWriter CreateLoginWithToken(uint version, AccessToken token)
	{
		var writer = new PacketWriter(21);
		// 100: login_with_token
		writer.WriteUint16(100);
		writer.WriteUint8(version);
		WriteAccessToken(writer, token);
		return writer;
	}

	/// <summary>
	/// The bind requests (codes 101 to 105 and 107) carry no version or platform byte, only the
	/// provider credentials.
	/// </summary>
	public static PacketWriter CreateBindFacebook(string fb_id, string access_token)
	{
		var writer = new PacketWriter(64);
		// 101: bind_facebook
		writer.WriteUint16(101);
		writer.WriteString(fb_id);
		writer.WriteString(access_token);
		return writer;
	}

	public static PacketWriter CreateBindLINE(string line_id, string access_token)
	{
		var writer = new PacketWriter(64);
		// 102: bind_line
		writer.WriteUint16(102);
		writer.WriteString(line_id);
		writer.WriteString(access_token);
		return writer;
	}

	/// <summary>
	/// Sends only the token, the same single-credential form CreateLoginAppleID uses.
	/// </summary>
	public static PacketWriter CreateBindAppleID(string token)
	{
		var writer = new PacketWriter(64);
		// 103: bind_apple_id
		writer.WriteUint16(103);
		writer.WriteString(token);
		return writer;
	}

	/// <summary>
	/// Sends just the email. The access token and app_id appear only in CreateBindGameIndyIDNew
	/// under code 105.
	/// </summary>
	public static PacketWriter CreateBindGameIndyID(string email)
	{
		var writer = new PacketWriter(64);
		// 104: bind_gameindy_id
		writer.WriteUint16(104);
		writer.WriteString(email);
		return writer;
	}

	public static PacketWriter CreateBindGameIndyIDNew(string email, string access_token, string app_id)
	{
		var writer = new PacketWriter(64);
		// 105: bind_gameindy_id_new
		writer.WriteUint16(105);
		writer.WriteString(email);
		writer.WriteString(access_token);
		writer.WriteString(app_id);
		return writer;
	}

	/// <summary>
	/// Adds wait_enter_packet as one trailing byte after the token, which is why the size argument
	/// grows from 21 to 22.
	/// </summary>
	public static PacketWriter CreateLoginWithTokenV2(uint version, AccessToken token, uint wait_enter_packet)
	{
		var writer = new PacketWriter(22);
		// 106: login_with_token_v2
		writer.WriteUint16(106);
		writer.WriteUint8(version);
		WriteAccessToken(writer, token);
		writer.WriteUint8(wait_enter_packet);
		return writer;
	}

	/// <summary>
	/// Id then id token, the same two-string order as the other two-string bind requests. Code 107
	/// follows the token login at 106, so bind and token-login codes are interleaved in this range.
	/// </summary>
	public static PacketWriter CreateBindGoogle(string google_id, string id_token)
	{
		var writer = new PacketWriter(64);
		// 107: bind_google
		writer.WriteUint16(107);
		writer.WriteString(google_id);
		writer.WriteString(id_token);
		return writer;
	}

	/// <summary>
	/// Extends the V2 layout with app_version and instance_id strings after wait_enter_packet, so
	/// the size argument switches to the string default of 64.
	/// </summary>
	public static PacketWriter CreateLoginWithTokenV3(uint version, AccessToken token, uint wait_enter_packet, string app_version, string instance_id)
	{
		var writer = new PacketWriter(64);
		// 108: login_with_token_v3
		writer.WriteUint16(108);
		writer.WriteUint8(version);
		WriteAccessToken(writer, token);
		writer.WriteUint8(wait_enter_packet);
		writer.WriteString(app_version);
		writer.WriteString(instance_id);
		return writer;
	}

	/// <summary>
	/// Ping and pong carry nothing but the code, hence size 0. Codes 200 and 201 are also inbound
	/// entries in dispatch_map_, so both directions use the same numbers for these two messages.
	/// </summary>
	public static PacketWriter CreatePing()
	{
		var writer = new PacketWriter(0);
		// 200: ping
		writer.WriteUint16(200);
		return writer;
	}

	public static PacketWriter CreatePong()
	{
		var writer = new PacketWriter(0);
		// 201: pong
		writer.WriteUint16(201);
		return writer;
	}

	/// <summary>
	/// The activity name string is the entire payload.
	/// </summary>
	public static PacketWriter CreateRecordStoryActivity(string activity_name)
	{
		var writer = new PacketWriter(64);
		// 300: record_story_activity
		writer.WriteUint16(300);
		writer.WriteString(activity_name);
		return writer;
	}

	public static PacketWriter CreateCreateName(string name)
	{
		var writer = new PacketWriter(64);
		// 1000: create_name
		writer.WriteUint16(1000);
		writer.WriteString(name);
		return writer;
	}

	/// <summary>
	/// The five settings are written with WriteVaryUlong. The argument 40 allows 8 per value, the
	/// same allowance CreateMainStory (8) and CreateDonate (16) use for variable-length fields. The
	/// order must match ReadUserSetting, which decodes the inbound setting message 1100.
	/// </summary>
	public static PacketWriter CreateSetting(UserSetting setting)
	{
		var writer = new PacketWriter(40);
		// 1001: setting
		writer.WriteUint16(1001);
		WriteUserSetting(writer, setting);
		return writer;
	}

	/// <summary>
	/// One of several requests with no payload; the receiver gets everything it needs from code
	/// 1002 itself.
	/// </summary>
	public static PacketWriter CreateEnterHome()
	{
		var writer = new PacketWriter(0);
		// 1002: enter_home
		writer.WriteUint16(1002);
		return writer;
	}

	/// <summary>
	/// scene is narrowed to one byte and followed by a free-form parameter string. The inbound
	/// goto_scene_with_params (1807) carries only a string, so the two directions of this message
	/// have different layouts.
	/// </summary>
	public static PacketWriter CreateGotoSceneWithParams(uint scene, string scene_params)
	{
		var writer = new PacketWriter(64);
		// 1003: goto_scene_with_params
		writer.WriteUint16(1003);
		writer.WriteUint8(scene);
		writer.WriteString(scene_params);
		return writer;
	}

	/// <summary>
	/// The four scene acknowledgements (codes 1004 to 1007) are empty and differ only by code.
	/// </summary>
	public static PacketWriter CreateSceneCreateNameAck()
	{
		var writer = new PacketWriter(0);
		// 1004: scene_create_name_ack
		writer.WriteUint16(1004);
		return writer;
	}

	public static PacketWriter CreateSceneHomeAck()
	{
		var writer = new PacketWriter(0);
		// 1005: scene_home_ack
		writer.WriteUint16(1005);
		return writer;
	}

	public static PacketWriter CreateSceneNovelAck()
	{
		var writer = new PacketWriter(0);
		// 1006: scene_novel_ack
		writer.WriteUint16(1006);
		return writer;
	}

	public static PacketWriter CreateSceneChatAck()
	{
		var writer = new PacketWriter(0);
		// 1007: scene_chat_ack
		writer.WriteUint16(1007);
		return writer;
	}

	/// <summary>
	/// Seven variable-length values at 8 each give the argument 56. The first five are in
	/// UserSetting's order, with novel_text_speed and chat_balloon_speed appended.
	/// </summary>
	public static PacketWriter CreateSettingNew(UserSettingNew setting)
	{
		var writer = new PacketWriter(56);
		// 1008: setting_new
		writer.WriteUint16(1008);
		WriteUserSettingNew(writer, setting);
		return writer;
	}

	public static PacketWriter CreateCreateReferralCode(string referral_code)
	{
		var writer = new PacketWriter(64);
		// 1009: create_referral_code
		writer.WriteUint16(1009);
		writer.WriteString(referral_code);
		return writer;
	}

	/// <summary>
	/// The array goes out as a count from WriteLength followed by each string. An empty array sends
	/// only the count. A null array throws when WriteArrayOfString reads v.Length, after the code
	/// has already been written.
	/// </summary>
	public static PacketWriter CreateUserEnterGameNew(string[] ab_test_datas)
	{
		var writer = new PacketWriter(64);
		// 1010: user_enter_game_new
		writer.WriteUint16(1010);
		WriteArrayOfString(writer, ab_test_datas);
		return writer;
	}

	public static PacketWriter CreateRequestReceivedRewardBatch()
	{
		var writer = new PacketWriter(0);
		// 1011: request_received_reward_batch
		writer.WriteUint16(1011);
		return writer;
	}

	/// <summary>
	/// Each notification is written as its key then its param string, the same layout
	/// RecvShopNotification reads for inbound code 1907.
	/// </summary>
	public static PacketWriter CreateUpdateShopNotification(PacketShopNotification[] update_list)
	{
		var writer = new PacketWriter(64);
		// 1012: update_shop_notification
		writer.WriteUint16(1012);
		WriteArrayOfPacketShopNotification(writer, update_list);
		return writer;
	}

	/// <summary>
	/// Most checkpoint requests from 1013 to 1019 name the story by a 32-bit id and pass 4. Codes
	/// 1015 and 1019 also send a label string and use 64.
	/// </summary>
	public static PacketWriter CreateCheckSaveCheckpoint(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1013: check_save_checkpoint
		writer.WriteUint16(1013);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateUnlockCheckpointSlot()
	{
		var writer = new PacketWriter(0);
		// 1014: unlock_checkpoint_slot
		writer.WriteUint16(1014);
		return writer;
	}

	public static PacketWriter CreateDeleteCheckpoint(uint story_id, string label)
	{
		var writer = new PacketWriter(64);
		// 1015: delete_checkpoint
		writer.WriteUint16(1015);
		writer.WriteUint32(story_id);
		writer.WriteString(label);
		return writer;
	}

	public static PacketWriter CreatePrepareSaveCheckpoint(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1016: prepare_save_checkpoint
		writer.WriteUint16(1016);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateSaveCheckpoint(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1017: save_checkpoint
		writer.WriteUint16(1017);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateUnlockAndSaveCheckpoint(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1018: unlock_and_save_checkpoint
		writer.WriteUint16(1018);
		writer.WriteUint32(story_id);
		return writer;
	}

	/// <summary>
	/// Writes the story id, then the id of the story whose checkpoint is replaced, then that
	/// checkpoint's label.
	/// </summary>
	public static PacketWriter CreateReplaceCheckpoint(uint story_id, uint replace_story_id, string replace_label)
	{
		var writer = new PacketWriter(64);
		// 1019: replace_checkpoint
		writer.WriteUint16(1019);
		writer.WriteUint32(story_id);
		writer.WriteUint32(replace_story_id);
		writer.WriteString(replace_label);
		return writer;
	}

	/// <summary>
	/// day is a UInt64 sent with WriteVaryUlong; 8 is the allowance this class gives each such
	/// value.
	/// </summary>
	public static PacketWriter CreateMainStory(UInt64 day)
	{
		var writer = new PacketWriter(8);
		// 1100: main_story
		writer.WriteUint16(1100);
		writer.WriteVaryUlong(day);
		return writer;
	}

	public static PacketWriter CreateUnlockRoom(string label)
	{
		var writer = new PacketWriter(64);
		// 1101: unlock_room
		writer.WriteUint16(1101);
		writer.WriteString(label);
		return writer;
	}

	/// <summary>
	/// Both arguments are narrowed to one byte each, which is why the size is 2.
	/// </summary>
	public static PacketWriter CreateResetStoryPart(uint index, uint cost_index)
	{
		var writer = new PacketWriter(2);
		// 1102: reset_story_part
		writer.WriteUint16(1102);
		writer.WriteUint8(index);
		writer.WriteUint8(cost_index);
		return writer;
	}

	/// <summary>
	/// The currency selector follows the label as one byte.
	/// </summary>
	public static PacketWriter CreateUndoRoom(string label, uint currency)
	{
		var writer = new PacketWriter(64);
		// 1103: undo_room
		writer.WriteUint16(1103);
		writer.WriteString(label);
		writer.WriteUint8(currency);
		return writer;
	}

	public static PacketWriter CreateGallery(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1104: gallery
		writer.WriteUint16(1104);
		writer.WriteUint32(story_id);
		return writer;
	}

	/// <summary>
	/// The 32-bit story id is written before the label string.
	/// </summary>
	public static PacketWriter CreateGalleryData(uint story_id, string label)
	{
		var writer = new PacketWriter(64);
		// 1105: gallery_data
		writer.WriteUint16(1105);
		writer.WriteUint32(story_id);
		writer.WriteString(label);
		return writer;
	}

	public static PacketWriter CreateUnlockRoomWithGold(string label)
	{
		var writer = new PacketWriter(64);
		// 1106: unlock_room_with_gold
		writer.WriteUint16(1106);
		writer.WriteString(label);
		return writer;
	}

	public static PacketWriter CreateRequestStoryRecentReadMore()
	{
		var writer = new PacketWriter(0);
		// 1107: request_story_recent_read_more
		writer.WriteUint16(1107);
		return writer;
	}

	/// <summary>
	/// Requests that send only a 32-bit story id pass 4. Those that send a category or type string
	/// pass 64.
	/// </summary>
	public static PacketWriter CreateRequestStory(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1108: request_story
		writer.WriteUint16(1108);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestRead(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1109: request_read
		writer.WriteUint16(1109);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestStoryMore(string category_id)
	{
		var writer = new PacketWriter(64);
		// 1110: request_story_more
		writer.WriteUint16(1110);
		writer.WriteString(category_id);
		return writer;
	}

	public static PacketWriter CreateResetStory(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1111: reset_story
		writer.WriteUint16(1111);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestStoryRequireEnding(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1112: request_story_require_ending
		writer.WriteUint16(1112);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestStoryFavoriteMore()
	{
		var writer = new PacketWriter(0);
		// 1113: request_story_favorite_more
		writer.WriteUint16(1113);
		return writer;
	}

	public static PacketWriter CreateSkipToHomePage(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1114: skip_to_home_page
		writer.WriteUint16(1114);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestFreeRead(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1115: request_free_read
		writer.WriteUint16(1115);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestContestStory()
	{
		var writer = new PacketWriter(0);
		// 1116: request_contest_story
		writer.WriteUint16(1116);
		return writer;
	}

	/// <summary>
	/// Carries a cost along with the story: the 32-bit id, then the label, then the cost as another
	/// Uint32.
	/// </summary>
	public static PacketWriter CreateRequestReadLightNovel(uint story_id, string label, uint cost)
	{
		var writer = new PacketWriter(64);
		// 1117: request_read_light_novel
		writer.WriteUint16(1117);
		writer.WriteUint32(story_id);
		writer.WriteString(label);
		writer.WriteUint32(cost);
		return writer;
	}

	public static PacketWriter CreateRequestStoryEpisodes(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1118: request_story_episodes
		writer.WriteUint16(1118);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestStoryMoreNotHome(string category_id)
	{
		var writer = new PacketWriter(64);
		// 1119: request_story_more_not_home
		writer.WriteUint16(1119);
		writer.WriteString(category_id);
		return writer;
	}

	/// <summary>
	/// The category id comes before the story type. The favorite and recent _with_type variants
	/// below send the type alone.
	/// </summary>
	public static PacketWriter CreateRequestStoryMoreWithType(string category_id, string story_type)
	{
		var writer = new PacketWriter(64);
		// 1120: request_story_more_with_type
		writer.WriteUint16(1120);
		writer.WriteString(category_id);
		writer.WriteString(story_type);
		return writer;
	}

	public static PacketWriter CreateRequestStoryFavoriteMoreWithType(string story_type)
	{
		var writer = new PacketWriter(64);
		// 1121: request_story_favorite_more_with_type
		writer.WriteUint16(1121);
		writer.WriteString(story_type);
		return writer;
	}

	public static PacketWriter CreateRequestStoryRecentReadMoreWithType(string story_type)
	{
		var writer = new PacketWriter(64);
		// 1122: request_story_recent_read_more_with_type
		writer.WriteUint16(1122);
		writer.WriteString(story_type);
		return writer;
	}

	public static PacketWriter CreateRequestStoryFavorite()
	{
		var writer = new PacketWriter(0);
		// 1123: request_story_favorite
		writer.WriteUint16(1123);
		return writer;
	}

	/// <summary>
	/// Here story_id is a UInt64 sent with WriteVaryUlong, while most story requests send a 32-bit
	/// WriteUint32 id. The same story is therefore encoded differently depending on the message,
	/// and each Create method's parameter type decides which encoding is used.
	/// </summary>
	public static PacketWriter CreateRequestUnlockAllEpisodeCost(UInt64 story_id)
	{
		var writer = new PacketWriter(8);
		// 1124: request_unlock_all_episode_cost
		writer.WriteUint16(1124);
		writer.WriteVaryUlong(story_id);
		return writer;
	}

	/// <summary>
	/// Same variable-length story id encoding as CreateRequestUnlockAllEpisodeCost, under code
	/// 1125.
	/// </summary>
	public static PacketWriter CreateBuyStoryAllEpisode(UInt64 story_id)
	{
		var writer = new PacketWriter(8);
		// 1125: buy_story_all_episode
		writer.WriteUint16(1125);
		writer.WriteVaryUlong(story_id);
		return writer;
	}

	/// <summary>
	/// Both the story id and the amount are variable-length values, giving the size argument 16.
	/// </summary>
	public static PacketWriter CreateDonate(UInt64 story_id, UInt64 amount)
	{
		var writer = new PacketWriter(16);
		// 1126: donate
		writer.WriteUint16(1126);
		writer.WriteVaryUlong(story_id);
		writer.WriteVaryUlong(amount);
		return writer;
	}

	public static PacketWriter CreateViewSuggestCategory(string category)
	{
		var writer = new PacketWriter(64);
		// 1127: view_suggest_category
		writer.WriteUint16(1127);
		writer.WriteString(category);
		return writer;
	}

	/// <summary>
	/// image_index is written with WriteUint16, the only two-byte payload field in any Create
	/// method. The variable-length story id and the label come before it.
	/// </summary>
	public static PacketWriter CreateUnlockGalleryImage(UInt64 story_id, string label, uint image_index)
	{
		var writer = new PacketWriter(64);
		// 1128: unlock_gallery_image
		writer.WriteUint16(1128);
		writer.WriteVaryUlong(story_id);
		writer.WriteString(label);
		writer.WriteUint16(image_index);
		return writer;
	}

	public static PacketWriter CreateRequestReadCheckCurrency(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1129: request_read_check_currency
		writer.WriteUint16(1129);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateRequestReadWithAds(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1130: request_read_with_ads
		writer.WriteUint16(1130);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateCloseTutorial()
	{
		var writer = new PacketWriter(0);
		// 1131: close_tutorial
		writer.WriteUint16(1131);
		return writer;
	}

	public static PacketWriter CreateRequestStoryEndedMore()
	{
		var writer = new PacketWriter(0);
		// 1132: request_story_ended_more
		writer.WriteUint16(1132);
		return writer;
	}

	/// <summary>
	/// Codes 1133 to 1138 all send a 32-bit story id followed by one string. For the _with_language
	/// requests that string is the language.
	/// </summary>
	public static PacketWriter CreateResetStoryToCheckpoint(uint story_id, string label)
	{
		var writer = new PacketWriter(64);
		// 1133: reset_story_to_checkpoint
		writer.WriteUint16(1133);
		writer.WriteUint32(story_id);
		writer.WriteString(label);
		return writer;
	}

	public static PacketWriter CreateRequestStoryWithLanguage(uint story_id, string language)
	{
		var writer = new PacketWriter(64);
		// 1134: request_story_with_language
		writer.WriteUint16(1134);
		writer.WriteUint32(story_id);
		writer.WriteString(language);
		return writer;
	}

	public static PacketWriter CreateRequestReadWithLanguage(uint story_id, string language)
	{
		var writer = new PacketWriter(64);
		// 1135: request_read_with_language
		writer.WriteUint16(1135);
		writer.WriteUint32(story_id);
		writer.WriteString(language);
		return writer;
	}

	public static PacketWriter CreateRequestAdsReadWithLanguage(uint story_id, string language)
	{
		var writer = new PacketWriter(64);
		// 1136: request_ads_read_with_language
		writer.WriteUint16(1136);
		writer.WriteUint32(story_id);
		writer.WriteString(language);
		return writer;
	}

	public static PacketWriter CreateRequestFreeReadWithLanguage(uint story_id, string language)
	{
		var writer = new PacketWriter(64);
		// 1137: request_free_read_with_language
		writer.WriteUint16(1137);
		writer.WriteUint32(story_id);
		writer.WriteString(language);
		return writer;
	}

	public static PacketWriter CreateRequestReadCheckCurrencyWithLanguage(uint story_id, string language)
	{
		var writer = new PacketWriter(64);
		// 1138: request_read_check_currency_with_language
		writer.WriteUint16(1138);
		writer.WriteUint32(story_id);
		writer.WriteString(language);
		return writer;
	}

	/// <summary>
	/// Entering a room sends its label string, while ending and exiting (1201, 1202) have no
	/// payload.
	/// </summary>
	public static PacketWriter CreateEnterRoom(string label)
	{
		var writer = new PacketWriter(64);
		// 1200: enter_room
		writer.WriteUint16(1200);
		writer.WriteString(label);
		return writer;
	}

	public static PacketWriter CreateEndRoom()
	{
		var writer = new PacketWriter(0);
		// 1201: end_room
		writer.WriteUint16(1201);
		return writer;
	}

	public static PacketWriter CreateExitRoom()
	{
		var writer = new PacketWriter(0);
		// 1202: exit_room
		writer.WriteUint16(1202);
		return writer;
	}

	/// <summary>
	/// The choice goes out as one byte, as in CreateNovelChoice, so size 1 matches.
	/// </summary>
	public static PacketWriter CreateChatChoice(uint choice)
	{
		var writer = new PacketWriter(1);
		// 1203: chat_choice
		writer.WriteUint16(1203);
		writer.WriteUint8(choice);
		return writer;
	}

	public static PacketWriter CreateNovelChoice(uint choice)
	{
		var writer = new PacketWriter(1);
		// 1204: novel_choice
		writer.WriteUint16(1204);
		writer.WriteUint8(choice);
		return writer;
	}

	public static PacketWriter CreateRequestStoryId()
	{
		var writer = new PacketWriter(0);
		// 1205: request_story_id
		writer.WriteUint16(1205);
		return writer;
	}

	/// <summary>
	/// Both exit variants (1206 and 1207) send a single 32-bit story id.
	/// </summary>
	public static PacketWriter CreateExitRoomCheckReadNext(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1206: exit_room_check_read_next
		writer.WriteUint16(1206);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateExitRoomToRecommend(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1207: exit_room_to_recommend
		writer.WriteUint16(1207);
		writer.WriteUint32(story_id);
		return writer;
	}

	/// <summary>
	/// item_id is a variable-length UInt64. The bulk form below adds a quantity with the same
	/// encoding.
	/// </summary>
	public static PacketWriter CreateActionInvNovel(UInt64 item_id)
	{
		var writer = new PacketWriter(8);
		// 1300: action_inv_novel
		writer.WriteUint16(1300);
		writer.WriteVaryUlong(item_id);
		return writer;
	}

	public static PacketWriter CreateActionInvNovelBulk(UInt64 item_id, UInt64 quantity)
	{
		var writer = new PacketWriter(16);
		// 1301: action_inv_novel_bulk
		writer.WriteUint16(1301);
		writer.WriteVaryUlong(item_id);
		writer.WriteVaryUlong(quantity);
		return writer;
	}

	/// <summary>
	/// Three requests in the 1400 range have no payload and are identified by their code alone.
	/// </summary>
	public static PacketWriter CreateUpdateRegenTicket()
	{
		var writer = new PacketWriter(0);
		// 1400: update_regen_ticket
		writer.WriteUint16(1400);
		return writer;
	}

	public static PacketWriter CreateUpdateRegenAdsReadToken()
	{
		var writer = new PacketWriter(0);
		// 1401: update_regen_ads_read_token
		writer.WriteUint16(1401);
		return writer;
	}

	public static PacketWriter CreateUpdateMissionTimeProgress()
	{
		var writer = new PacketWriter(0);
		// 1402: update_mission_time_progress
		writer.WriteUint16(1402);
		return writer;
	}

	/// <summary>
	/// favorite is one byte after the 32-bit story id, giving size 5. The inbound
	/// update_story_favorite (1016) uses the same id-then-byte order.
	/// </summary>
	public static PacketWriter CreateStoryFavorite(uint story_id, uint favorite)
	{
		var writer = new PacketWriter(5);
		// 1500: story_favorite
		writer.WriteUint16(1500);
		writer.WriteUint32(story_id);
		writer.WriteUint8(favorite);
		return writer;
	}

	/// <summary>
	/// ProfileData is written by the helper whose Read counterpart decodes the first part of
	/// inbound 3100 and 3101, so its field order serves both directions.
	/// </summary>
	public static PacketWriter CreateUserProfile(ProfileData data)
	{
		var writer = new PacketWriter(64);
		// 1600: user_profile
		writer.WriteUint16(1600);
		WriteProfileData(writer, data);
		return writer;
	}

	public static PacketWriter CreateInboxRequest()
	{
		var writer = new PacketWriter(0);
		// 1700: inbox_request
		writer.WriteUint16(1700);
		return writer;
	}

	public static PacketWriter CreateInboxRequestMore()
	{
		var writer = new PacketWriter(0);
		// 1701: inbox_request_more
		writer.WriteUint16(1701);
		return writer;
	}

	public static PacketWriter CreateDynamicLinksPromoteStory(string story_name)
	{
		var writer = new PacketWriter(64);
		// 1800: dynamic_links_promote_story
		writer.WriteUint16(1800);
		writer.WriteString(story_name);
		return writer;
	}

	public static PacketWriter CreateDynamicLinksPromoteStoryWithId(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1801: dynamic_links_promote_story_with_id
		writer.WriteUint16(1801);
		writer.WriteUint32(story_id);
		return writer;
	}

	/// <summary>
	/// Two 32-bit ids, hence size 8. CreateBuyStoryPassWithCurrency uses an identical layout under
	/// code 1902.
	/// </summary>
	public static PacketWriter CreateBuyStoryPass(uint story_id, uint id)
	{
		var writer = new PacketWriter(8);
		// 1900: buy_story_pass
		writer.WriteUint16(1900);
		writer.WriteUint32(story_id);
		writer.WriteUint32(id);
		return writer;
	}

	public static PacketWriter CreateUpdateStoryPassCooldown(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 1901: update_story_pass_cooldown
		writer.WriteUint16(1901);
		writer.WriteUint32(story_id);
		return writer;
	}

	public static PacketWriter CreateBuyStoryPassWithCurrency(uint story_id, uint id)
	{
		var writer = new PacketWriter(8);
		// 1902: buy_story_pass_with_currency
		writer.WriteUint16(1902);
		writer.WriteUint32(story_id);
		writer.WriteUint32(id);
		return writer;
	}

	/// <summary>
	/// The user id is sent as a 32-bit value, the same width as user_id in the guest logins.
	/// </summary>
	public static PacketWriter CreateDeleteAccount(uint user_id)
	{
		var writer = new PacketWriter(4);
		// 2000: delete_account
		writer.WriteUint16(2000);
		writer.WriteUint32(user_id);
		return writer;
	}

	/// <summary>
	/// dev_cmd and gm_cmd each carry one command string and differ only by code (9000 or 9001).
	/// </summary>
	public static PacketWriter CreateDevCmd(string command)
	{
		var writer = new PacketWriter(64);
		// 9000: dev_cmd
		writer.WriteUint16(9000);
		writer.WriteString(command);
		return writer;
	}

	public static PacketWriter CreateGmCmd(string command)
	{
		var writer = new PacketWriter(64);
		// 9001: gm_cmd
		writer.WriteUint16(9001);
		writer.WriteString(command);
		return writer;
	}

	public static PacketWriter CreateWatchVideoAdsFinish()
	{
		var writer = new PacketWriter(0);
		// 10000: watch_video_ads_finish
		writer.WriteUint16(10000);
		return writer;
	}

	/// <summary>
	/// The product id is narrowed to one byte; CreateGetReferralItem sends its id the same way.
	/// </summary>
	public static PacketWriter CreateTradeProduct(uint id)
	{
		var writer = new PacketWriter(1);
		// 10001: trade_product
		writer.WriteUint16(10001);
		writer.WriteUint8(id);
		return writer;
	}

	public static PacketWriter CreateUpdateVideoAdsCooldown()
	{
		var writer = new PacketWriter(0);
		// 10002: update_video_ads_cooldown
		writer.WriteUint16(10002);
		return writer;
	}

	public static PacketWriter CreateRecalculate()
	{
		var writer = new PacketWriter(0);
		// 10003: recalculate
		writer.WriteUint16(10003);
		return writer;
	}

	public static PacketWriter CreateRequestReferralShop()
	{
		var writer = new PacketWriter(0);
		// 11000: request_referral_shop
		writer.WriteUint16(11000);
		return writer;
	}

	public static PacketWriter CreateGetReferralItem(uint id)
	{
		var writer = new PacketWriter(1);
		// 11001: get_referral_item
		writer.WriteUint16(11001);
		writer.WriteUint8(id);
		return writer;
	}

	public static PacketWriter CreateVerifyReferralCode(string referral_code)
	{
		var writer = new PacketWriter(64);
		// 11002: verify_referral_code
		writer.WriteUint16(11002);
		writer.WriteString(referral_code);
		return writer;
	}

	public static PacketWriter CreateUpdateReferralGiftTimer()
	{
		var writer = new PacketWriter(0);
		// 11003: update_referral_gift_timer
		writer.WriteUint16(11003);
		return writer;
	}

	public static PacketWriter CreateActiveReferralGift()
	{
		var writer = new PacketWriter(0);
		// 11004: active_referral_gift
		writer.WriteUint16(11004);
		return writer;
	}

	/// <summary>
	/// The product id string is the whole payload. CreateRequestCheckUserNoAds has the same layout
	/// under code 11106.
	/// </summary>
	public static PacketWriter CreateNewbiePromoPurchased(string product_id)
	{
		var writer = new PacketWriter(64);
		// 11100: newbie_promo_purchased
		writer.WriteUint16(11100);
		writer.WriteString(product_id);
		return writer;
	}

	public static PacketWriter CreateUpdateOpenNewbieBanner()
	{
		var writer = new PacketWriter(0);
		// 11101: update_open_newbie_banner
		writer.WriteUint16(11101);
		return writer;
	}

	/// <summary>
	/// The promotion name comes first, then the status strings as a length-prefixed array. This is
	/// the same order ReadPromotionPurchasedStatus uses for each inbound entry.
	/// </summary>
	public static PacketWriter CreateUpdatePromotionPurchased(string promotion_name, string[] status)
	{
		var writer = new PacketWriter(64);
		// 11102: update_promotion_purchased
		writer.WriteUint16(11102);
		writer.WriteString(promotion_name);
		WriteArrayOfString(writer, status);
		return writer;
	}

	public static PacketWriter CreateUpdateNotShowPromotion()
	{
		var writer = new PacketWriter(0);
		// 11103: update_not_show_promotion
		writer.WriteUint16(11103);
		return writer;
	}

	public static PacketWriter CreateRequestUpdatePromotionPurchasedStatus()
	{
		var writer = new PacketWriter(0);
		// 11104: request_update_promotion_purchased_status
		writer.WriteUint16(11104);
		return writer;
	}

	public static PacketWriter CreateUpdateNoAdsTimer()
	{
		var writer = new PacketWriter(0);
		// 11105: update_no_ads_timer
		writer.WriteUint16(11105);
		return writer;
	}

	public static PacketWriter CreateRequestCheckUserNoAds(string product_id)
	{
		var writer = new PacketWriter(64);
		// 11106: request_check_user_no_ads
		writer.WriteUint16(11106);
		writer.WriteString(product_id);
		return writer;
	}

	public static PacketWriter CreateEndSuggestStoryNew()
	{
		var writer = new PacketWriter(0);
		// 11200: end_suggest_story_new
		writer.WriteUint16(11200);
		return writer;
	}

	/// <summary>
	/// The voted story is sent as a 32-bit id, size 4.
	/// </summary>
	public static PacketWriter CreateVoteStory(uint story_id)
	{
		var writer = new PacketWriter(4);
		// 11300: vote_story
		writer.WriteUint16(11300);
		writer.WriteUint32(story_id);
		return writer;
	}

	/// <summary>
	/// The choice is sent as a string, not as an index.
	/// </summary>
	public static PacketWriter CreateVoteGenderPoll(string choose)
	{
		var writer = new PacketWriter(64);
		// 11301: vote_gender_poll
		writer.WriteUint16(11301);
		writer.WriteString(choose);
		return writer;
	}

	public static PacketWriter CreateRequestDailyLoginData()
	{
		var writer = new PacketWriter(0);
		// 11400: request_daily_login_data
		writer.WriteUint16(11400);
		return writer;
	}

	public static PacketWriter CreateCheckin()
	{
		var writer = new PacketWriter(0);
		// 11401: checkin
		writer.WriteUint16(11401);
		return writer;
	}

	/// <summary>
	/// index is a full 32-bit value here (size 4), while the older CreateCheckin sends nothing
	/// after its code.
	/// </summary>
	public static PacketWriter CreateCheckinV2(uint index)
	{
		var writer = new PacketWriter(4);
		// 11402: checkin_v2
		writer.WriteUint16(11402);
		writer.WriteUint32(index);
		return writer;
	}

	public static PacketWriter CreateReceiveDoubleCheckinReward(uint index)
	{
		var writer = new PacketWriter(4);
		// 11403: receive_double_checkin_reward
		writer.WriteUint16(11403);
		writer.WriteUint32(index);
		return writer;
	}

	/// <summary>
	/// mission_id is variable-length, matching the id field that ReadClientMissionData and its
	/// V2/V3 forms decode inbound.
	/// </summary>
	public static PacketWriter CreateReceiveMissionReward(UInt64 mission_id)
	{
		var writer = new PacketWriter(8);
		// 11500: receive_mission_reward
		writer.WriteUint16(11500);
		writer.WriteVaryUlong(mission_id);
		return writer;
	}

	/// <summary>
	/// The keyword string comes before the variable-length amount.
	/// </summary>
	public static PacketWriter CreateUpdateMissionProgress(string mission_keyword, UInt64 update_amount)
	{
		var writer = new PacketWriter(64);
		// 11501: update_mission_progress
		writer.WriteUint16(11501);
		writer.WriteString(mission_keyword);
		writer.WriteVaryUlong(update_amount);
		return writer;
	}

	public static PacketWriter CreateStorySearchQuery(string query)
	{
		var writer = new PacketWriter(64);
		// 11550: story_search_query
		writer.WriteUint16(11550);
		writer.WriteString(query);
		return writer;
	}

	/// <summary>
	/// Each entry is a 32-bit id followed by WriteMailState's four flag bytes. An empty array sends
	/// only the count.
	/// </summary>
	public static PacketWriter CreateMailUpdateState(MailUpdateStateData[] states)
	{
		var writer = new PacketWriter(64);
		// 11560: mail_update_state
		writer.WriteUint16(11560);
		WriteArrayOfMailUpdateStateData(writer, states);
		return writer;
	}

	public static PacketWriter CreateMailDeleteAll()
	{
		var writer = new PacketWriter(0);
		// 11561: mail_delete_all
		writer.WriteUint16(11561);
		return writer;
	}

	public static PacketWriter CreateMailClaimAll()
	{
		var writer = new PacketWriter(0);
		// 11562: mail_claim_all
		writer.WriteUint16(11562);
		return writer;
	}

	/// <summary>
	/// Entry point for every inbound packet. It consumes the 16-bit code first, so each Recv method
	/// starts with the reader at the first payload field. A code with no table entry returns
	/// without reading further and without any report, leaving the rest of the packet unread. For
	/// example, a packet starting with 1002 goes to RecvUpdateGold, which reads one Uint32 and
	/// passes it to OnUpdateGold.
	/// </summary>
	public static void DispatchPacket(DelegateReceiver receiver, PacketReader packet)
	{
		uint msg_type = packet.ReadUint16();
		if (!dispatch_map_.ContainsKey(msg_type))
		{
			return;
		}

		// The indexer cannot miss here: ContainsKey has just succeeded, and nothing in this class
		// adds or removes entries after the initializer.
		dispatch_map_[msg_type](receiver, packet);
	}

	/// <summary>
	/// Every Recv method has this shape. It reads the whole payload first and checks for a handler
	/// only afterwards, so the reader always ends past the payload even when nobody is listening.
	/// Here the payload is two strings and a one-byte code.
	/// </summary>
	private static void RecvError(DelegateReceiver receiver, PacketReader reader)
	{
		var title = reader.ReadString();
		var content = reader.ReadString();
		var code = reader.ReadUint8();
		if (receiver.OnError != null)
		{
			receiver.OnError(title, content, code);
		}
	}

	/// <summary>
	/// Receives a 32-bit user id and a password string, the same pair of types that
	/// CreateLoginGuest and CreateNewLoginGuest send.
	/// </summary>
	private static void RecvNewUserData(DelegateReceiver receiver, PacketReader reader)
	{
		var user_id = reader.ReadUint32();
		var password = reader.ReadString();
		if (receiver.OnNewUserData != null)
		{
			receiver.OnNewUserData(user_id, password);
		}
	}

	/// <summary>
	/// No payload: the handler fires on the code alone and the reader is not touched.
	/// </summary>
	private static void RecvInvalidProtocolVersion(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnInvalidProtocolVersion != null)
		{
			receiver.OnInvalidProtocolVersion();
		}
	}

	private static void RecvErrorLogin(DelegateReceiver receiver, PacketReader reader)
	{
		var title = reader.ReadString();
		var content = reader.ReadString();
		if (receiver.OnErrorLogin != null)
		{
			receiver.OnErrorLogin(title, content);
		}
	}

	/// <summary>
	/// RecvDialogCode and RecvDialog decode the same layout (type byte, title, content) and differ
	/// only in which delegate they call.
	/// </summary>
	private static void RecvDialogCode(DelegateReceiver receiver, PacketReader reader)
	{
		var dialog_type = reader.ReadUint8();
		var title = reader.ReadString();
		var content = reader.ReadString();
		if (receiver.OnDialogCode != null)
		{
			receiver.OnDialogCode(dialog_type, title, content);
		}
	}

	private static void RecvDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var dialog_type = reader.ReadUint8();
		var title = reader.ReadString();
		var content = reader.ReadString();
		if (receiver.OnDialog != null)
		{
			receiver.OnDialog(dialog_type, title, content);
		}
	}

	/// <summary>
	/// The currency and the price are one byte each.
	/// </summary>
	private static void RecvCurrencyDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var currency = reader.ReadUint8();
		var price = reader.ReadUint8();
		if (receiver.OnCurrencyDialog != null)
		{
			receiver.OnCurrencyDialog(currency, price);
		}
	}

	/// <summary>
	/// Reads a host string and a 16-bit port, then five Uint32 token fields through
	/// ReadAccessToken. That is the same layout CreateLoginWithToken and its V2/V3 forms write.
	/// </summary>
	private static void RecvForwardToFrontend(DelegateReceiver receiver, PacketReader reader)
	{
		var ip = reader.ReadString();
		var port = reader.ReadUint16();
		var token = ReadAccessToken(reader);
		if (receiver.OnForwardToFrontend != null)
		{
			receiver.OnForwardToFrontend(ip, port, token);
		}
	}

	/// <summary>
	/// The token here is a plain string, unlike the structured AccessToken read by
	/// RecvForwardToFrontend.
	/// </summary>
	private static void RecvLoginToken(DelegateReceiver receiver, PacketReader reader)
	{
		var token = reader.ReadString();
		if (receiver.OnLoginToken != null)
		{
			receiver.OnLoginToken(token);
		}
	}

	private static void RecvPing(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnPing != null)
		{
			receiver.OnPing();
		}
	}

	private static void RecvPong(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnPong != null)
		{
			receiver.OnPong();
		}
	}

	private static void RecvAnnounceCode(DelegateReceiver receiver, PacketReader reader)
	{
		var code = reader.ReadString();
		if (receiver.OnAnnounceCode != null)
		{
			receiver.OnAnnounceCode(code);
		}
	}

	private static void RecvAnnounce(DelegateReceiver receiver, PacketReader reader)
	{
		var announce = reader.ReadString();
		if (receiver.OnAnnounce != null)
		{
			receiver.OnAnnounce(announce);
		}
	}

	private static void RecvFirebaseEvent(DelegateReceiver receiver, PacketReader reader)
	{
		var name = reader.ReadString();
		var campaign = reader.ReadString();
		if (receiver.OnFirebaseEvent != null)
		{
			receiver.OnFirebaseEvent(name, campaign);
		}
	}

	/// <summary>
	/// The event name is followed by a length-prefixed list of parameters; each parameter is a
	/// name, a value string and a type byte.
	/// </summary>
	private static void RecvFirebaseEventCustom(DelegateReceiver receiver, PacketReader reader)
	{
		var name = reader.ReadString();
		var params_list = ReadArrayOfFireBaseParamData(reader);
		if (receiver.OnFirebaseEventCustom != null)
		{
			receiver.OnFirebaseEventCustom(name, params_list);
		}
	}

	/// <summary>
	/// After the 32-bit id comes a GameCurrency (ticket, diamond and ads_token as three Uint32
	/// values), then one byte named setting_packet.
	/// </summary>
	private static void RecvUserData(DelegateReceiver receiver, PacketReader reader)
	{
		var user_id = reader.ReadUint32();
		var currency = ReadGameCurrency(reader);
		var setting_packet = reader.ReadUint8();
		if (receiver.OnUserData != null)
		{
			receiver.OnUserData(user_id, currency, setting_packet);
		}
	}

	private static void RecvUpdateDisplayName(DelegateReceiver receiver, PacketReader reader)
	{
		var display_name = reader.ReadString();
		if (receiver.OnUpdateDisplayName != null)
		{
			receiver.OnUpdateDisplayName(display_name);
		}
	}

	/// <summary>
	/// The single-value updates from 1002 to 1015, plus 1017, 1023 and 1026, each carry exactly one
	/// Uint32 and pass it on unchanged.
	/// </summary>
	private static void RecvUpdateGold(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateGold != null)
		{
			receiver.OnUpdateGold(amount);
		}
	}

	private static void RecvUpdatePlatinum(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdatePlatinum != null)
		{
			receiver.OnUpdatePlatinum(amount);
		}
	}

	private static void RecvUpdateSilver(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateSilver != null)
		{
			receiver.OnUpdateSilver(amount);
		}
	}

	private static void RecvUpdateBell(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateBell != null)
		{
			receiver.OnUpdateBell(amount);
		}
	}

	private static void RecvUpdateCafePoint(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateCafePoint != null)
		{
			receiver.OnUpdateCafePoint(amount);
		}
	}

	private static void RecvUpdateCrystal(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateCrystal != null)
		{
			receiver.OnUpdateCrystal(amount);
		}
	}

	private static void RecvUpdateJade(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateJade != null)
		{
			receiver.OnUpdateJade(amount);
		}
	}

	private static void RecvUpdateHeart(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateHeart != null)
		{
			receiver.OnUpdateHeart(amount);
		}
	}

	private static void RecvUpdateKey(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateKey != null)
		{
			receiver.OnUpdateKey(amount);
		}
	}

	private static void RecvUpdateCafeCatHappy(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateCafeCatHappy != null)
		{
			receiver.OnUpdateCafeCatHappy(amount);
		}
	}

	private static void RecvUpdateDiamond(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateDiamond != null)
		{
			receiver.OnUpdateDiamond(amount);
		}
	}

	private static void RecvUpdateTicket(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateTicket != null)
		{
			receiver.OnUpdateTicket(amount);
		}
	}

	private static void RecvUpdateTicketMax(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateTicketMax != null)
		{
			receiver.OnUpdateTicketMax(amount);
		}
	}

	private static void RecvUpdateTicketTimeMax(DelegateReceiver receiver, PacketReader reader)
	{
		var time = reader.ReadUint32();
		if (receiver.OnUpdateTicketTimeMax != null)
		{
			receiver.OnUpdateTicketTimeMax(time);
		}
	}

	/// <summary>
	/// The 32-bit story id comes first, then a one-byte favorite flag, the same order
	/// CreateStoryFavorite sends.
	/// </summary>
	private static void RecvUpdateStoryFavorite(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var favorite = reader.ReadUint8();
		if (receiver.OnUpdateStoryFavorite != null)
		{
			receiver.OnUpdateStoryFavorite(story_id, favorite);
		}
	}

	private static void RecvUpdateAdsToken(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateAdsToken != null)
		{
			receiver.OnUpdateAdsToken(amount);
		}
	}

	private static void RecvOpenNewbiePromoBanner(DelegateReceiver receiver, PacketReader reader)
	{
		var condition_data = reader.ReadString();
		if (receiver.OnOpenNewbiePromoBanner != null)
		{
			receiver.OnOpenNewbiePromoBanner(condition_data);
		}
	}

	/// <summary>
	/// Two Uint32 values, diamond then rest. RecvUpdateDiamondV3 adds a third, minimum_req.
	/// </summary>
	private static void RecvUpdateDiamondV2(DelegateReceiver receiver, PacketReader reader)
	{
		var diamond = reader.ReadUint32();
		var rest = reader.ReadUint32();
		if (receiver.OnUpdateDiamondV2 != null)
		{
			receiver.OnUpdateDiamondV2(diamond, rest);
		}
	}

	/// <summary>
	/// story_id is variable-length here. The two currency values after it are also variable-length
	/// and come diamond first, ticket second, so this is not the order or width GameCurrency uses.
	/// </summary>
	private static void RecvUpdateStoryCurrencies(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadVaryUlong();
		var currencies = ReadStoryCurrencies(reader);
		if (receiver.OnUpdateStoryCurrencies != null)
		{
			receiver.OnUpdateStoryCurrencies(story_id, currencies);
		}
	}

	private static void RecvUpdateWalletStatus(DelegateReceiver receiver, PacketReader reader)
	{
		var status = reader.ReadVaryUlong();
		if (receiver.OnUpdateWalletStatus != null)
		{
			receiver.OnUpdateWalletStatus(status);
		}
	}

	/// <summary>
	/// A 32-bit token count followed by a variable-length remaining time.
	/// </summary>
	private static void RecvUpdateAdsReadToken(DelegateReceiver receiver, PacketReader reader)
	{
		var token = reader.ReadUint32();
		var remain_time = reader.ReadVaryUlong();
		if (receiver.OnUpdateAdsReadToken != null)
		{
			receiver.OnUpdateAdsReadToken(token, remain_time);
		}
	}

	private static void RecvUpdateAdsReadTokenMax(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateAdsReadTokenMax != null)
		{
			receiver.OnUpdateAdsReadTokenMax(amount);
		}
	}

	/// <summary>
	/// Three strings: activate date, deactivate date, then content. The V2 message 1027 replaces
	/// each one with a TimeData.
	/// </summary>
	private static void RecvShopDeactiveContentDate(DelegateReceiver receiver, PacketReader reader)
	{
		var activate_date = reader.ReadString();
		var deactivate_date = reader.ReadString();
		var deactivating_content = reader.ReadString();
		if (receiver.OnShopDeactiveContentDate != null)
		{
			receiver.OnShopDeactiveContentDate(activate_date, deactivate_date, deactivating_content);
		}
	}

	private static void RecvPromotionNoticeMessage(DelegateReceiver receiver, PacketReader reader)
	{
		var title = reader.ReadString();
		var message = reader.ReadString();
		if (receiver.OnPromotionNoticeMessage != null)
		{
			receiver.OnPromotionNoticeMessage(title, message);
		}
	}

	private static void RecvUpdateAdsReadTokenTimeMax(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateAdsReadTokenTimeMax != null)
		{
			receiver.OnUpdateAdsReadTokenTimeMax(amount);
		}
	}

	/// <summary>
	/// Each of the three values is a TimeData of four variable-length numbers, so the payload is
	/// twelve such numbers. The third, named deactivating_content, is read as a TimeData as well.
	/// </summary>
	private static void RecvShopDeactiveContentDateV2(DelegateReceiver receiver, PacketReader reader)
	{
		var activate_date = ReadTimeData(reader);
		var deactivate_date = ReadTimeData(reader);
		var deactivating_content = ReadTimeData(reader);
		if (receiver.OnShopDeactiveContentDateV2 != null)
		{
			receiver.OnShopDeactiveContentDateV2(activate_date, deactivate_date, deactivating_content);
		}
	}

	/// <summary>
	/// The checkpoint list comes first. Its count and every CheckpointData must be consumed before
	/// the slot-count byte and the variable-length save time can be read.
	/// </summary>
	private static void RecvCheckpoint(DelegateReceiver receiver, PacketReader reader)
	{
		var check_points = ReadArrayOfCheckpointData(reader);
		var slot_count = reader.ReadUint8();
		var last_save_time = reader.ReadVaryUlong();
		if (receiver.OnCheckpoint != null)
		{
			receiver.OnCheckpoint(check_points, slot_count, last_save_time);
		}
	}

	private static void RecvCanSaveCheckpointResult(DelegateReceiver receiver, PacketReader reader)
	{
		var can_save = reader.ReadUint8();
		if (receiver.OnCanSaveCheckpointResult != null)
		{
			receiver.OnCanSaveCheckpointResult(can_save);
		}
	}

	/// <summary>
	/// A one-byte result followed by the checkpoint label string.
	/// </summary>
	private static void RecvSaveCheckpointResult(DelegateReceiver receiver, PacketReader reader)
	{
		var success = reader.ReadUint8();
		var label = reader.ReadString();
		if (receiver.OnSaveCheckpointResult != null)
		{
			receiver.OnSaveCheckpointResult(success, label);
		}
	}

	private static void RecvUpdateDiamondV3(DelegateReceiver receiver, PacketReader reader)
	{
		var diamond = reader.ReadUint32();
		var rest = reader.ReadUint32();
		var minimum_req = reader.ReadUint32();
		if (receiver.OnUpdateDiamondV3 != null)
		{
			receiver.OnUpdateDiamondV3(diamond, rest, minimum_req);
		}
	}

	private static void RecvSetting(DelegateReceiver receiver, PacketReader reader)
	{
		var setting = ReadUserSetting(reader);
		if (receiver.OnSetting != null)
		{
			receiver.OnSetting(setting);
		}
	}

	/// <summary>
	/// A one-byte response comes before a list of RewardData, each an id and a quantity.
	/// </summary>
	private static void RecvReward(DelegateReceiver receiver, PacketReader reader)
	{
		var response = reader.ReadUint8();
		var rewards = ReadArrayOfRewardData(reader);
		if (receiver.OnReward != null)
		{
			receiver.OnReward(response, rewards);
		}
	}

	/// <summary>
	/// Same response byte, then a list of lists. ReadArrayOfArrayOfRewardData reads an outer count,
	/// then a separately counted RewardData array for each entry.
	/// </summary>
	private static void RecvRewardBulk(DelegateReceiver receiver, PacketReader reader)
	{
		var response = reader.ReadUint8();
		var rewards = ReadArrayOfArrayOfRewardData(reader);
		if (receiver.OnRewardBulk != null)
		{
			receiver.OnRewardBulk(response, rewards);
		}
	}

	private static void RecvSettingNew(DelegateReceiver receiver, PacketReader reader)
	{
		var setting = ReadUserSettingNew(reader);
		if (receiver.OnSettingNew != null)
		{
			receiver.OnSettingNew(setting);
		}
	}

	/// <summary>
	/// A single UserVideoAdsLimit record: a shop id byte and a 32-bit limit.
	/// </summary>
	private static void RecvVideoAdsLimit(DelegateReceiver receiver, PacketReader reader)
	{
		var usage = ReadUserVideoAdsLimit(reader);
		if (receiver.OnVideoAdsLimit != null)
		{
			receiver.OnVideoAdsLimit(usage);
		}
	}

	private static void RecvForceEndNewIntro(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnForceEndNewIntro != null)
		{
			receiver.OnForceEndNewIntro();
		}
	}

	/// <summary>
	/// The ids arrive as a length-prefixed array of variable-length values. Zero entries gives an
	/// empty array, never null.
	/// </summary>
	private static void RecvRewardReceiveBatch(DelegateReceiver receiver, PacketReader reader)
	{
		var received_ids = ReadArrayOfVaryUlong(reader);
		if (receiver.OnRewardReceiveBatch != null)
		{
			receiver.OnRewardReceiveBatch(received_ids);
		}
	}

	/// <summary>
	/// Three strings in a fixed order: key, key suffix, value.
	/// </summary>
	private static void RecvSetPlayerPrefValue(DelegateReceiver receiver, PacketReader reader)
	{
		var key = reader.ReadString();
		var key_suffix = reader.ReadString();
		var value = reader.ReadString();
		if (receiver.OnSetPlayerPrefValue != null)
		{
			receiver.OnSetPlayerPrefValue(key, key_suffix, value);
		}
	}

	private static void RecvUserNoAdsTimer(DelegateReceiver receiver, PacketReader reader)
	{
		var remain_time = reader.ReadVaryUlong();
		if (receiver.OnUserNoAdsTimer != null)
		{
			receiver.OnUserNoAdsTimer(remain_time);
		}
	}

	/// <summary>
	/// The inventory add and update messages share a type-then-quantity Uint32 layout; remove sends
	/// only the type.
	/// </summary>
	private static void RecvInvNovelAdd(DelegateReceiver receiver, PacketReader reader)
	{
		var type = reader.ReadUint32();
		var quantity = reader.ReadUint32();
		if (receiver.OnInvNovelAdd != null)
		{
			receiver.OnInvNovelAdd(type, quantity);
		}
	}

	private static void RecvInvNovelUpdate(DelegateReceiver receiver, PacketReader reader)
	{
		var type = reader.ReadUint32();
		var quantity = reader.ReadUint32();
		if (receiver.OnInvNovelUpdate != null)
		{
			receiver.OnInvNovelUpdate(type, quantity);
		}
	}

	private static void RecvInvNovelRemove(DelegateReceiver receiver, PacketReader reader)
	{
		var type = reader.ReadUint32();
		if (receiver.OnInvNovelRemove != null)
		{
			receiver.OnInvNovelRemove(type);
		}
	}

	private static void RecvSceneCreateName(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnSceneCreateName != null)
		{
			receiver.OnSceneCreateName();
		}
	}

	/// <summary>
	/// Decodes four sections in a row: banners, a list of ReadingPreview (id, name, image), the
	/// categories and one favorite category. RecvSceneHomeNew and RecvSceneHomeWithDynamicLink
	/// decode exactly this layout and differ only in the delegate. ReadHomeStoryData, used by later
	/// home messages, reads StoryPreview items in the second section, so the two layouts are not
	/// interchangeable.
	/// </summary>
	private static void RecvSceneHome(DelegateReceiver receiver, PacketReader reader)
	{
		var banners = ReadArrayOfBanner(reader);
		var reading_list = ReadArrayOfReadingPreview(reader);
		var story_list = ReadArrayOfStoryCategory(reader);
		var favorite = ReadStoryCategory(reader);
		if (receiver.OnSceneHome != null)
		{
			receiver.OnSceneHome(banners, reading_list, story_list, favorite);
		}
	}

	private static void RecvSceneStoryMore(DelegateReceiver receiver, PacketReader reader)
	{
		var category = ReadStoryCategory(reader);
		if (receiver.OnSceneStoryMore != null)
		{
			receiver.OnSceneStoryMore(category);
		}
	}

	/// <summary>
	/// Reads fourteen fields in StoryViewContent's order, without its trailing recommendation.
	/// RecvSceneStoryWithRecommend reads these same fields plus that recommendation, so its payload
	/// is exactly what ReadStoryViewContent reads. The summary here is the V1 form, with a one-byte
	/// completed count.
	/// </summary>
	private static void RecvSceneStory(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var asset_id = reader.ReadUint32();
		var story_status = reader.ReadUint8();
		var name = reader.ReadString();
		var image = reader.ReadString();
		var episode_title = reader.ReadString();
		var cost = reader.ReadUint32();
		var reset_cost = reader.ReadUint32();
		var summary = ReadStorySummary(reader);
		var info = ReadStoryInfo(reader);
		var gallery = ReadArrayOfGalleryPreview(reader);
		var favorite = reader.ReadUint8();
		var to_be_continue_title = reader.ReadString();
		var require_ending = reader.ReadUint8();
		if (receiver.OnSceneStory != null)
		{
			receiver.OnSceneStory(story_id, asset_id, story_status, name, image, episode_title, cost, reset_cost, summary, info, gallery, favorite, to_be_continue_title, require_ending);
		}
	}

	/// <summary>
	/// genre is a length-prefixed string array read after the image.
	/// </summary>
	private static void RecvSceneStorySuggest(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var asset_id = reader.ReadUint32();
		var name = reader.ReadString();
		var image = reader.ReadString();
		var genre = ReadArrayOfString(reader);
		if (receiver.OnSceneStorySuggest != null)
		{
			receiver.OnSceneStorySuggest(story_id, asset_id, name, image, genre);
		}
	}

	/// <summary>
	/// The two scripts are read with ReadLongString, not ReadString, so the sender must use the
	/// matching long form for them. In this layout is_label and object_name come after the scripts.
	/// </summary>
	private static void RecvSceneNovel(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var chapter = reader.ReadString();
		var image = reader.ReadString();
		var background = reader.ReadString();
		var script1 = reader.ReadLongString();
		var script2 = reader.ReadLongString();
		var is_label = reader.ReadUint8();
		var object_name = reader.ReadString();
		if (receiver.OnSceneNovel != null)
		{
			receiver.OnSceneNovel(story_id, chapter, image, background, script1, script2, is_label, object_name);
		}
	}

	/// <summary>
	/// Starts with the same story id and three strings as RecvSceneNovel, but object_name is read
	/// before the scripts and the last field is a left_or_right string instead of an is_label byte.
	/// Copying the field order from one method to the other would misread the packet.
	/// </summary>
	private static void RecvSceneChat(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var chapter = reader.ReadString();
		var image = reader.ReadString();
		var background = reader.ReadString();
		var object_name = reader.ReadString();
		var script1 = reader.ReadLongString();
		var script2 = reader.ReadLongString();
		var left_or_right = reader.ReadString();
		if (receiver.OnSceneChat != null)
		{
			receiver.OnSceneChat(story_id, chapter, image, background, object_name, script1, script2, left_or_right);
		}
	}

	/// <summary>
	/// Receives only a scene name string, while the outbound goto_scene_with_params (1003) also
	/// sends a scene byte.
	/// </summary>
	private static void RecvGotoSceneWithParams(DelegateReceiver receiver, PacketReader reader)
	{
		var scene_name = reader.ReadString();
		if (receiver.OnGotoSceneWithParams != null)
		{
			receiver.OnGotoSceneWithParams(scene_name);
		}
	}

	private static void RecvSceneHomeNew(DelegateReceiver receiver, PacketReader reader)
	{
		var banners = ReadArrayOfBanner(reader);
		var reading_list = ReadArrayOfReadingPreview(reader);
		var story_list = ReadArrayOfStoryCategory(reader);
		var favorite = ReadStoryCategory(reader);
		if (receiver.OnSceneHomeNew != null)
		{
			receiver.OnSceneHomeNew(banners, reading_list, story_list, favorite);
		}
	}

	/// <summary>
	/// RecvSceneNovel's layout with a trailing 32-bit current_day.
	/// </summary>
	private static void RecvSceneNovelWithDynamicLink(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var chapter = reader.ReadString();
		var image = reader.ReadString();
		var background = reader.ReadString();
		var script1 = reader.ReadLongString();
		var script2 = reader.ReadLongString();
		var is_label = reader.ReadUint8();
		var object_name = reader.ReadString();
		var current_day = reader.ReadUint32();
		if (receiver.OnSceneNovelWithDynamicLink != null)
		{
			receiver.OnSceneNovelWithDynamicLink(story_id, chapter, image, background, script1, script2, is_label, object_name, current_day);
		}
	}

	private static void RecvSceneHomeWithDynamicLink(DelegateReceiver receiver, PacketReader reader)
	{
		var banners = ReadArrayOfBanner(reader);
		var reading_list = ReadArrayOfReadingPreview(reader);
		var story_list = ReadArrayOfStoryCategory(reader);
		var favorite = ReadStoryCategory(reader);
		if (receiver.OnSceneHomeWithDynamicLink != null)
		{
			receiver.OnSceneHomeWithDynamicLink(banners, reading_list, story_list, favorite);
		}
	}

	private static void RecvSceneStoryWithRecommend(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var asset_id = reader.ReadUint32();
		var story_status = reader.ReadUint8();
		var name = reader.ReadString();
		var image = reader.ReadString();
		var episode_title = reader.ReadString();
		var cost = reader.ReadUint32();
		var reset_cost = reader.ReadUint32();
		var summary = ReadStorySummary(reader);
		var info = ReadStoryInfo(reader);
		var gallery = ReadArrayOfGalleryPreview(reader);
		var favorite = reader.ReadUint8();
		var to_be_continue_title = reader.ReadString();
		var require_ending = reader.ReadUint8();
		var recommend = ReadStoryCategory(reader);
		if (receiver.OnSceneStoryWithRecommend != null)
		{
			receiver.OnSceneStoryWithRecommend(story_id, asset_id, story_status, name, image, episode_title, cost, reset_cost, summary, info, gallery, favorite, to_be_continue_title, require_ending, recommend);
		}
	}

	/// <summary>
	/// A list of StoryCategory, each a category id, a name and a StoryPreview list.
	/// </summary>
	private static void RecvSceneSuggestStoryNew(DelegateReceiver receiver, PacketReader reader)
	{
		var suggest_story = ReadArrayOfStoryCategory(reader);
		if (receiver.OnSceneSuggestStoryNew != null)
		{
			receiver.OnSceneSuggestStoryNew(suggest_story);
		}
	}

	/// <summary>
	/// Each ContestStory starts with its category id, ahead of the story id.
	/// </summary>
	private static void RecvSceneContestStory(DelegateReceiver receiver, PacketReader reader)
	{
		var contest_story = ReadArrayOfContestStory(reader);
		if (receiver.OnSceneContestStory != null)
		{
			receiver.OnSceneContestStory(contest_story);
		}
	}

	/// <summary>
	/// Reads two HomeStoryData blocks back to back, then num_video_ads (a string, not a number),
	/// then a string array named daily_login.
	/// </summary>
	private static void RecvSceneHomeWithDynamicLinkV2(DelegateReceiver receiver, PacketReader reader)
	{
		var story = ReadHomeStoryData(reader);
		var recommend = ReadHomeStoryData(reader);
		var num_video_ads = reader.ReadString();
		var daily_login = ReadArrayOfString(reader);
		if (receiver.OnSceneHomeWithDynamicLinkV2 != null)
		{
			receiver.OnSceneHomeWithDynamicLinkV2(story, recommend, num_video_ads, daily_login);
		}
	}

	/// <summary>
	/// After the StoryViewContent come the ad-count string, the episode block, the active_options
	/// string and the StoryOptions pair, each consumed in this order.
	/// </summary>
	private static void RecvSceneStoryWithRecommendV2(DelegateReceiver receiver, PacketReader reader)
	{
		var story_data = ReadStoryViewContent(reader);
		var num_video_ads = reader.ReadString();
		var episode = ReadStoryEpisode(reader);
		var active_options = reader.ReadString();
		var options = ReadStoryOptions(reader);
		if (receiver.OnSceneStoryWithRecommendV2 != null)
		{
			receiver.OnSceneStoryWithRecommendV2(story_data, num_video_ads, episode, active_options, options);
		}
	}

	private static void RecvSceneStoryMoreV2(DelegateReceiver receiver, PacketReader reader)
	{
		var category = ReadStoryCategory(reader);
		if (receiver.OnSceneStoryMoreV2 != null)
		{
			receiver.OnSceneStoryMoreV2(category);
		}
	}

	/// <summary>
	/// Mixes fixed-width ids with nested blocks. The script is a long string, the StoryEpisode
	/// block ends with a 32-bit current index, and the ShortStoryDetail starts with a
	/// variable-length story id, unlike the 32-bit id read at the top.
	/// </summary>
	private static void RecvSceneLightNovel(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var label = reader.ReadString();
		var script = reader.ReadLongString();
		var episode = ReadStoryEpisode(reader);
		var category_list = ReadStoryCategory(reader);
		var short_story = ReadShortStoryDetail(reader);
		var is_complete = reader.ReadUint8();
		var final_cost = reader.ReadUint32();
		if (receiver.OnSceneLightNovel != null)
		{
			receiver.OnSceneLightNovel(story_id, label, script, episode, category_list, short_story, is_complete, final_cost);
		}
	}

	private static void RecvStoryViewType(DelegateReceiver receiver, PacketReader reader)
	{
		var story_view_type = reader.ReadString();
		if (receiver.OnStoryViewType != null)
		{
			receiver.OnStoryViewType(story_view_type);
		}
	}

	/// <summary>
	/// The episode list is followed by a 32-bit cost for all episodes. RecvBuyStoryAllEpisodeCost,
	/// by contrast, sends cost and balance as variable-length values.
	/// </summary>
	private static void RecvStoryEpisodes(DelegateReceiver receiver, PacketReader reader)
	{
		var current_episode_list = ReadArrayOfStoryEpisodeData(reader);
		var all_episode_cost = reader.ReadUint32();
		if (receiver.OnStoryEpisodes != null)
		{
			receiver.OnStoryEpisodes(current_episode_list, all_episode_cost);
		}
	}

	/// <summary>
	/// RecvSceneChat's eight fields, followed by another scene type string and a 32-bit story id.
	/// </summary>
	private static void RecvSceneChatWithTheme(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var chapter = reader.ReadString();
		var image = reader.ReadString();
		var background = reader.ReadString();
		var object_name = reader.ReadString();
		var script1 = reader.ReadLongString();
		var script2 = reader.ReadLongString();
		var left_or_right = reader.ReadString();
		var other_scene_type = reader.ReadString();
		var other_story_id = reader.ReadUint32();
		if (receiver.OnSceneChatWithTheme != null)
		{
			receiver.OnSceneChatWithTheme(story_id, chapter, image, background, object_name, script1, script2, left_or_right, other_scene_type, other_story_id);
		}
	}

	/// <summary>
	/// Two StoryCategory blocks: favorites, then ended stories. RecvHomeStoryFavorite2 has the same
	/// shape with StoryCategory2 entries.
	/// </summary>
	private static void RecvHomeStoryFavorite(DelegateReceiver receiver, PacketReader reader)
	{
		var favorite = ReadStoryCategory(reader);
		var story_ended = ReadStoryCategory(reader);
		if (receiver.OnHomeStoryFavorite != null)
		{
			receiver.OnHomeStoryFavorite(favorite, story_ended);
		}
	}

	private static void RecvBuyStoryAllEpisodeCost(DelegateReceiver receiver, PacketReader reader)
	{
		var cost = reader.ReadVaryUlong();
		var balance = reader.ReadVaryUlong();
		if (receiver.OnBuyStoryAllEpisodeCost != null)
		{
			receiver.OnBuyStoryAllEpisodeCost(cost, balance);
		}
	}

	private static void RecvBuyStoryAllEpisodeComplete(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadVaryUlong();
		if (receiver.OnBuyStoryAllEpisodeComplete != null)
		{
			receiver.OnBuyStoryAllEpisodeComplete(story_id);
		}
	}

	private static void RecvCurrentStoryId(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadVaryUlong();
		if (receiver.OnCurrentStoryId != null)
		{
			receiver.OnCurrentStoryId(story_id);
		}
	}

	/// <summary>
	/// Like V2, except the story block uses the V2 summary, whose completed count is a Uint16, and
	/// two blocks are appended: the reader pass progress and a GalleryUnlockData list.
	/// </summary>
	private static void RecvSceneStoryWithRecommendV3(DelegateReceiver receiver, PacketReader reader)
	{
		var story_data = ReadStoryViewContentV2(reader);
		var num_video_ads = reader.ReadString();
		var episode = ReadStoryEpisode(reader);
		var active_options = reader.ReadString();
		var options = ReadStoryOptions(reader);
		var pass_progress = ReadReaderPassProgress(reader);
		var gallery_unlock_info = ReadArrayOfGalleryUnlockData(reader);
		if (receiver.OnSceneStoryWithRecommendV3 != null)
		{
			receiver.OnSceneStoryWithRecommendV3(story_data, num_video_ads, episode, active_options, options, pass_progress, gallery_unlock_info);
		}
	}

	/// <summary>
	/// The first block uses previews with sub-categories, while the second is an ordinary
	/// HomeStoryData.
	/// </summary>
	private static void RecvSceneHomeWithScrollableCategory(DelegateReceiver receiver, PacketReader reader)
	{
		var story = ReadHomeStoryWithSubCategoryData(reader);
		var recommend = ReadHomeStoryData(reader);
		var num_video_ads = reader.ReadString();
		var daily_login = ReadArrayOfString(reader);
		if (receiver.OnSceneHomeWithScrollableCategory != null)
		{
			receiver.OnSceneHomeWithScrollableCategory(story, recommend, num_video_ads, daily_login);
		}
	}

	/// <summary>
	/// story_id is read as a string in this message, not as a number. A GalleryPreview and a single
	/// GalleryUnlockData follow it.
	/// </summary>
	private static void RecvUpdateGalleryPreview(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadString();
		var preview = ReadGalleryPreview(reader);
		var unlock_data = ReadGalleryUnlockData(reader);
		if (receiver.OnUpdateGalleryPreview != null)
		{
			receiver.OnUpdateGalleryPreview(story_id, preview, unlock_data);
		}
	}

	private static void RecvShowRecommendStory(DelegateReceiver receiver, PacketReader reader)
	{
		var current_id = reader.ReadUint32();
		if (receiver.OnShowRecommendStory != null)
		{
			receiver.OnShowRecommendStory(current_id);
		}
	}

	private static void RecvHomeStoryFavorite2(DelegateReceiver receiver, PacketReader reader)
	{
		var favorite = ReadStoryCategory2(reader);
		var story_ended = ReadStoryCategory2(reader);
		if (receiver.OnHomeStoryFavorite2 != null)
		{
			receiver.OnHomeStoryFavorite2(favorite, story_ended);
		}
	}

	/// <summary>
	/// Everything is in one HomeStoryData2 record, which adds an ended-stories category after the
	/// favorites.
	/// </summary>
	private static void RecvSceneHomeNewLobby(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadHomeStoryData2(reader);
		if (receiver.OnSceneHomeNewLobby != null)
		{
			receiver.OnSceneHomeNewLobby(data);
		}
	}

	/// <summary>
	/// Same sequence as V3, except the story block is StoryViewContentNewLobby, whose
	/// recommendation uses StoryCategory2.
	/// </summary>
	private static void RecvSceneStoryWithRecommendNewLobby(DelegateReceiver receiver, PacketReader reader)
	{
		var story_data = ReadStoryViewContentNewLobby(reader);
		var num_video_ads = reader.ReadString();
		var episode = ReadStoryEpisode(reader);
		var active_options = reader.ReadString();
		var options = ReadStoryOptions(reader);
		var pass_progress = ReadReaderPassProgress(reader);
		var gallery_unlock_info = ReadArrayOfGalleryUnlockData(reader);
		if (receiver.OnSceneStoryWithRecommendNewLobby != null)
		{
			receiver.OnSceneStoryWithRecommendNewLobby(story_data, num_video_ads, episode, active_options, options, pass_progress, gallery_unlock_info);
		}
	}

	private static void RecvSceneStoryMoreNewUI(DelegateReceiver receiver, PacketReader reader)
	{
		var category = ReadStoryCategory2(reader);
		if (receiver.OnSceneStoryMoreNewUI != null)
		{
			receiver.OnSceneStoryMoreNewUI(category);
		}
	}

	/// <summary>
	/// Same as the NewLobby variant, except the options include a language list and a
	/// StoryCheckpoint (two CheckpointData lists) is appended last.
	/// </summary>
	private static void RecvSceneStoryWithRecommendV5(DelegateReceiver receiver, PacketReader reader)
	{
		var story_data = ReadStoryViewContentNewLobby(reader);
		var num_video_ads = reader.ReadString();
		var episode = ReadStoryEpisode(reader);
		var active_options = reader.ReadString();
		var options = ReadStoryOptionsWithLanguage(reader);
		var pass_progress = ReadReaderPassProgress(reader);
		var gallery_unlock_info = ReadArrayOfGalleryUnlockData(reader);
		var story_checkpoints = ReadStoryCheckpoint(reader);
		if (receiver.OnSceneStoryWithRecommendV5 != null)
		{
			receiver.OnSceneStoryWithRecommendV5(story_data, num_video_ads, episode, active_options, options, pass_progress, gallery_unlock_info, story_checkpoints);
		}
	}

	/// <summary>
	/// HomeStoryData3 uses language-aware previews throughout. RecvSceneHomeV2 uses HomeStoryData4
	/// with StoryPreviewV3 entries instead.
	/// </summary>
	private static void RecvSceneHomeWithLanguage(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadHomeStoryData3(reader);
		if (receiver.OnSceneHomeWithLanguage != null)
		{
			receiver.OnSceneHomeWithLanguage(data);
		}
	}

	private static void RecvSceneStoryMoreWithLanguage(DelegateReceiver receiver, PacketReader reader)
	{
		var category = ReadStoryCategoryWithLanguage(reader);
		if (receiver.OnSceneStoryMoreWithLanguage != null)
		{
			receiver.OnSceneStoryMoreWithLanguage(category);
		}
	}

	private static void RecvSceneHomeV2(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadHomeStoryData4(reader);
		if (receiver.OnSceneHomeV2 != null)
		{
			receiver.OnSceneHomeV2(data);
		}
	}

	private static void RecvStoryMoreNewUIV2(DelegateReceiver receiver, PacketReader reader)
	{
		var category = ReadStoryCategoryV3(reader);
		if (receiver.OnStoryMoreNewUIV2 != null)
		{
			receiver.OnStoryMoreNewUIV2(category);
		}
	}

	/// <summary>
	/// A variable-length day followed by a StoryPart list.
	/// </summary>
	private static void RecvCurrentDay(DelegateReceiver receiver, PacketReader reader)
	{
		var day = reader.ReadVaryUlong();
		var story = ReadArrayOfStoryPart(reader);
		if (receiver.OnCurrentDay != null)
		{
			receiver.OnCurrentDay(day, story);
		}
	}

	/// <summary>
	/// RecvMainStory and RecvMainStory2 share the day-then-list shape. Their lists differ only in
	/// whether each entry's lock block includes the extra by_pass value (HistoryData2).
	/// </summary>
	private static void RecvMainStory(DelegateReceiver receiver, PacketReader reader)
	{
		var day = reader.ReadVaryUlong();
		var history = ReadArrayOfHistoryData(reader);
		if (receiver.OnMainStory != null)
		{
			receiver.OnMainStory(day, history);
		}
	}

	private static void RecvGallery(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfGalleryPreview(reader);
		if (receiver.OnGallery != null)
		{
			receiver.OnGallery(data);
		}
	}

	/// <summary>
	/// Reads the label, then three variable-length arrays, with one unlock_status byte between the
	/// first and second array. Each array has its own length prefix.
	/// </summary>
	private static void RecvGalleryData(DelegateReceiver receiver, PacketReader reader)
	{
		var label = reader.ReadString();
		var image_index = ReadArrayOfVaryUlong(reader);
		var unlock_status = reader.ReadUint8();
		var view_index = ReadArrayOfVaryUlong(reader);
		var locked_image_index = ReadArrayOfVaryUlong(reader);
		if (receiver.OnGalleryData != null)
		{
			receiver.OnGalleryData(label, image_index, unlock_status, view_index, locked_image_index);
		}
	}

	private static void RecvMainStory2(DelegateReceiver receiver, PacketReader reader)
	{
		var day = reader.ReadVaryUlong();
		var data = ReadArrayOfHistoryData2(reader);
		if (receiver.OnMainStory2 != null)
		{
			receiver.OnMainStory2(day, data);
		}
	}

	/// <summary>
	/// The story id is variable-length, but asset_id and dev_id are 32-bit. The same HistoryData2
	/// list as in RecvMainStory2 follows.
	/// </summary>
	private static void RecvStaffStoryData2(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadVaryUlong();
		var asset_id = reader.ReadUint32();
		var dev_id = reader.ReadUint32();
		var data = ReadArrayOfHistoryData2(reader);
		if (receiver.OnStaffStoryData2 != null)
		{
			receiver.OnStaffStoryData2(story_id, asset_id, dev_id, data);
		}
	}

	private static void RecvUpdateLastReadToBeContinueStory(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var label = reader.ReadString();
		var title = reader.ReadString();
		if (receiver.OnUpdateLastReadToBeContinueStory != null)
		{
			receiver.OnUpdateLastReadToBeContinueStory(story_id, label, title);
		}
	}

	private static void RecvShopNotification(DelegateReceiver receiver, PacketReader reader)
	{
		var notification_list = ReadArrayOfPacketShopNotification(reader);
		if (receiver.OnShopNotification != null)
		{
			receiver.OnShopNotification(notification_list);
		}
	}

	/// <summary>
	/// Story id, then day and progress as variable-length values. RecvShowPlayNextDialog has the
	/// same three fields plus a trailing dialog byte.
	/// </summary>
	private static void RecvRequestReadWithInsufficientTicket(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var day = reader.ReadVaryUlong();
		var progress = reader.ReadVaryUlong();
		if (receiver.OnRequestReadWithInsufficientTicket != null)
		{
			receiver.OnRequestReadWithInsufficientTicket(story_id, day, progress);
		}
	}

	private static void RecvShowPlayNextDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var story_id = reader.ReadUint32();
		var day = reader.ReadVaryUlong();
		var progress = reader.ReadVaryUlong();
		var dialog = reader.ReadUint8();
		if (receiver.OnShowPlayNextDialog != null)
		{
			receiver.OnShowPlayNextDialog(story_id, day, progress, dialog);
		}
	}

	/// <summary>
	/// Each RecommendStory is an id, a title, a synopsis, a category array and a cover string.
	/// </summary>
	private static void RecvShowNewbieRecommendStory(DelegateReceiver receiver, PacketReader reader)
	{
		var recommend_list = ReadArrayOfRecommendStory(reader);
		if (receiver.OnShowNewbieRecommendStory != null)
		{
			receiver.OnShowNewbieRecommendStory(recommend_list);
		}
	}

	private static void RecvCloseUIPopup(DelegateReceiver receiver, PacketReader reader)
	{
		var ui_name = reader.ReadString();
		if (receiver.OnCloseUIPopup != null)
		{
			receiver.OnCloseUIPopup(ui_name);
		}
	}

	/// <summary>
	/// Both dialog messages carry a single long string. RecvPreviousDialog adds an is_label byte
	/// after it.
	/// </summary>
	private static void RecvChatDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var data = reader.ReadLongString();
		if (receiver.OnChatDialog != null)
		{
			receiver.OnChatDialog(data);
		}
	}

	private static void RecvNovelDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var data = reader.ReadLongString();
		if (receiver.OnNovelDialog != null)
		{
			receiver.OnNovelDialog(data);
		}
	}

	private static void RecvPreviousDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var data = reader.ReadLongString();
		var is_label = reader.ReadUint8();
		if (receiver.OnPreviousDialog != null)
		{
			receiver.OnPreviousDialog(data, is_label);
		}
	}

	private static void RecvFeedbackRelation(DelegateReceiver receiver, PacketReader reader)
	{
		var feedback_relation_list = ReadArrayOfFeedbackRelationData(reader);
		if (receiver.OnFeedbackRelation != null)
		{
			receiver.OnFeedbackRelation(feedback_relation_list);
		}
	}

	private static void RecvOpenNoticeWindow(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnOpenNoticeWindow != null)
		{
			receiver.OnOpenNoticeWindow();
		}
	}

	private static void RecvOpenPrecariousDialog(DelegateReceiver receiver, PacketReader reader)
	{
		var unlock_id = reader.ReadUint32();
		if (receiver.OnOpenPrecariousDialog != null)
		{
			receiver.OnOpenPrecariousDialog(unlock_id);
		}
	}

	private static void RecvOpenInAppReview(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnOpenInAppReview != null)
		{
			receiver.OnOpenInAppReview();
		}
	}

	private static void RecvOpenBindAccountDialog(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnOpenBindAccountDialog != null)
		{
			receiver.OnOpenBindAccountDialog();
		}
	}

	/// <summary>
	/// Platforms arrive as a length-prefixed list of single bytes widened to uint. V2 (2903) has
	/// the identical layout.
	/// </summary>
	private static void RecvBindAccountData(DelegateReceiver receiver, PacketReader reader)
	{
		var platforms = ReadArrayOfUint8(reader);
		if (receiver.OnBindAccountData != null)
		{
			receiver.OnBindAccountData(platforms);
		}
	}

	private static void RecvBindAccountComplete(DelegateReceiver receiver, PacketReader reader)
	{
		var platform = reader.ReadString();
		if (receiver.OnBindAccountComplete != null)
		{
			receiver.OnBindAccountComplete(platform);
		}
	}

	private static void RecvBindAccountDataV2(DelegateReceiver receiver, PacketReader reader)
	{
		var platforms = ReadArrayOfUint8(reader);
		if (receiver.OnBindAccountDataV2 != null)
		{
			receiver.OnBindAccountDataV2(platforms);
		}
	}

	private static void RecvUpdateTicketRegenTime(DelegateReceiver receiver, PacketReader reader)
	{
		var time = reader.ReadVaryUlong();
		if (receiver.OnUpdateTicketRegenTime != null)
		{
			receiver.OnUpdateTicketRegenTime(time);
		}
	}

	/// <summary>
	/// After the ProfileData (display name, introduction, avatar byte) come two 16-bit counts.
	/// </summary>
	private static void RecvUserProfile(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadProfileData(reader);
		var play_time = reader.ReadUint16();
		var num_achv = reader.ReadUint16();
		if (receiver.OnUserProfile != null)
		{
			receiver.OnUserProfile(data, play_time, num_achv);
		}
	}

	/// <summary>
	/// ProfileData is followed by a StoryPreview2 list and two StoryCategory2 blocks.
	/// </summary>
	private static void RecvUpdateProfileData(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadProfileData(reader);
		var stories_played = ReadArrayOfStoryPreview2(reader);
		var stories_preview = ReadStoryCategory2(reader);
		var stories_completed = ReadStoryCategory2(reader);
		if (receiver.OnUpdateProfileData != null)
		{
			receiver.OnUpdateProfileData(data, stories_played, stories_preview, stories_completed);
		}
	}

	private static void RecvUpdateStoryCompleted(DelegateReceiver receiver, PacketReader reader)
	{
		var story_completed = reader.ReadUint16();
		if (receiver.OnUpdateStoryCompleted != null)
		{
			receiver.OnUpdateStoryCompleted(story_completed);
		}
	}

	private static void RecvUpdateFavoriteCount(DelegateReceiver receiver, PacketReader reader)
	{
		var favorite_count = reader.ReadUint16();
		if (receiver.OnUpdateFavoriteCount != null)
		{
			receiver.OnUpdateFavoriteCount(favorite_count);
		}
	}

	/// <summary>
	/// The completion status arrives as a string, not a byte flag.
	/// </summary>
	private static void RecvUserComplete1ChapterStatus(DelegateReceiver receiver, PacketReader reader)
	{
		var is_complete = reader.ReadString();
		if (receiver.OnUserComplete1ChapterStatus != null)
		{
			receiver.OnUserComplete1ChapterStatus(is_complete);
		}
	}

	private static void RecvUserContinueReadCount(DelegateReceiver receiver, PacketReader reader)
	{
		var continue_read_count = reader.ReadUint16();
		if (receiver.OnUserContinueReadCount != null)
		{
			receiver.OnUserContinueReadCount(continue_read_count);
		}
	}

	private static void RecvInboxUnread(DelegateReceiver receiver, PacketReader reader)
	{
		var count = reader.ReadUint8();
		if (receiver.OnInboxUnread != null)
		{
			receiver.OnInboxUnread(count);
		}
	}

	/// <summary>
	/// Reads a 32-bit remaining count, the inbox entries, a StoryPreview2 list, then two
	/// StoryCategory2 blocks. The order is fixed, and each block carries its own length prefixes.
	/// </summary>
	private static void RecvInboxContent(DelegateReceiver receiver, PacketReader reader)
	{
		var remain_count = reader.ReadUint32();
		var list = ReadArrayOfInboxEntry(reader);
		var unlock_story = ReadArrayOfStoryPreview2(reader);
		var recent_read = ReadStoryCategory2(reader);
		var story_ended = ReadStoryCategory2(reader);
		if (receiver.OnInboxContent != null)
		{
			receiver.OnInboxContent(remain_count, list, unlock_story, recent_read, story_ended);
		}
	}

	/// <summary>
	/// Each StoryPassData is a 32-bit story id and a status byte.
	/// </summary>
	private static void RecvStoryPass(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfStoryPassData(reader);
		if (receiver.OnStoryPass != null)
		{
			receiver.OnStoryPass(data);
		}
	}

	/// <summary>
	/// A single cooldown timer (32-bit story id, variable-length time).
	/// RecvUpdateAllStoryPassCooldownTime reads a list of the same record.
	/// </summary>
	private static void RecvUpdateStoryPassCooldownTime(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadStoryPassCooldownTimer(reader);
		if (receiver.OnUpdateStoryPassCooldownTime != null)
		{
			receiver.OnUpdateStoryPassCooldownTime(data);
		}
	}

	private static void RecvUpdateAllStoryPassCooldownTime(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfStoryPassCooldownTimer(reader);
		if (receiver.OnUpdateAllStoryPassCooldownTime != null)
		{
			receiver.OnUpdateAllStoryPassCooldownTime(data);
		}
	}

	private static void RecvDeleteAccountComplete(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnDeleteAccountComplete != null)
		{
			receiver.OnDeleteAccountComplete();
		}
	}

	private static void RecvDebug(DelegateReceiver receiver, PacketReader reader)
	{
		var content = reader.ReadString();
		if (receiver.OnDebug != null)
		{
			receiver.OnDebug(content);
		}
	}

	private static void RecvDebugError(DelegateReceiver receiver, PacketReader reader)
	{
		var content = reader.ReadString();
		if (receiver.OnDebugError != null)
		{
			receiver.OnDebugError(content);
		}
	}

	/// <summary>
	/// The shop list comes before a variable-length cooldown, and each VideoAdsShop holds its own
	/// nested ObtainData list.
	/// </summary>
	private static void RecvVideoAdsShopData(DelegateReceiver receiver, PacketReader reader)
	{
		var data_list = ReadArrayOfVideoAdsShop(reader);
		var cooldown_time = reader.ReadVaryUlong();
		if (receiver.OnVideoAdsShopData != null)
		{
			receiver.OnVideoAdsShopData(data_list, cooldown_time);
		}
	}

	private static void RecvUpdateVideoAdsCooldownTime(DelegateReceiver receiver, PacketReader reader)
	{
		var remain_time = reader.ReadVaryUlong();
		if (receiver.OnUpdateVideoAdsCooldownTime != null)
		{
			receiver.OnUpdateVideoAdsCooldownTime(remain_time);
		}
	}

	private static void RecvUpdateInvitePerson(DelegateReceiver receiver, PacketReader reader)
	{
		var amount = reader.ReadUint32();
		if (receiver.OnUpdateInvitePerson != null)
		{
			receiver.OnUpdateInvitePerson(amount);
		}
	}

	private static void RecvReferralShop(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfReferralShopData(reader);
		if (receiver.OnReferralShop != null)
		{
			receiver.OnReferralShop(data);
		}
	}

	/// <summary>
	/// The id and the bought flag are one byte each.
	/// </summary>
	private static void RecvUpdateIsReferralBuy(DelegateReceiver receiver, PacketReader reader)
	{
		var id = reader.ReadUint8();
		var is_buy = reader.ReadUint8();
		if (receiver.OnUpdateIsReferralBuy != null)
		{
			receiver.OnUpdateIsReferralBuy(id, is_buy);
		}
	}

	private static void RecvUpdateReferralGiftTime(DelegateReceiver receiver, PacketReader reader)
	{
		var remain_time = reader.ReadVaryUlong();
		if (receiver.OnUpdateReferralGiftTime != null)
		{
			receiver.OnUpdateReferralGiftTime(remain_time);
		}
	}

	/// <summary>
	/// V1 carries only a string array. V2 and V3 replace it with named records, and V3 adds a
	/// TimeData to each record.
	/// </summary>
	private static void RecvNewbiePromotionStatusData(DelegateReceiver receiver, PacketReader reader)
	{
		var promotion_purchased_status = ReadArrayOfString(reader);
		if (receiver.OnNewbiePromotionStatusData != null)
		{
			receiver.OnNewbiePromotionStatusData(promotion_purchased_status);
		}
	}

	private static void RecvOpenNewbiePromotionPopup(DelegateReceiver receiver, PacketReader reader)
	{
		var promotion_name = reader.ReadString();
		if (receiver.OnOpenNewbiePromotionPopup != null)
		{
			receiver.OnOpenNewbiePromotionPopup(promotion_name);
		}
	}

	private static void RecvPromotionEndTime(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfPromotionEndTime(reader);
		if (receiver.OnPromotionEndTime != null)
		{
			receiver.OnPromotionEndTime(data);
		}
	}

	private static void RecvNewbiePromotionStatusDataV2(DelegateReceiver receiver, PacketReader reader)
	{
		var promotion_purchased_data = ReadArrayOfPromotionPurchasedStatus(reader);
		if (receiver.OnNewbiePromotionStatusDataV2 != null)
		{
			receiver.OnNewbiePromotionStatusDataV2(promotion_purchased_data);
		}
	}

	private static void RecvNewbiePromotionStatusDataV3(DelegateReceiver receiver, PacketReader reader)
	{
		var promotion_purchased_data = ReadArrayOfPromotionPurchasedStatusV2(reader);
		if (receiver.OnNewbiePromotionStatusDataV3 != null)
		{
			receiver.OnNewbiePromotionStatusDataV3(promotion_purchased_data);
		}
	}

	/// <summary>
	/// Status and expiry date are both strings.
	/// </summary>
	private static void RecvNoAdsCheckResult(DelegateReceiver receiver, PacketReader reader)
	{
		var status = reader.ReadString();
		var expires_date = reader.ReadString();
		if (receiver.OnNoAdsCheckResult != null)
		{
			receiver.OnNoAdsCheckResult(status, expires_date);
		}
	}

	private static void RecvUserOnlineSuccess(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnUserOnlineSuccess != null)
		{
			receiver.OnUserOnlineSuccess();
		}
	}

	/// <summary>
	/// The vote count is variable-length and sits between two strings.
	/// </summary>
	private static void RecvVoteStoryDialogData(DelegateReceiver receiver, PacketReader reader)
	{
		var story_name = reader.ReadString();
		var vote_count = reader.ReadVaryUlong();
		var text_label = reader.ReadString();
		if (receiver.OnVoteStoryDialogData != null)
		{
			receiver.OnVoteStoryDialogData(story_name, vote_count, text_label);
		}
	}

	private static void RecvUserVoteData(DelegateReceiver receiver, PacketReader reader)
	{
		var user_vote_data = ReadArrayOfUserVoteData(reader);
		if (receiver.OnUserVoteData != null)
		{
			receiver.OnUserVoteData(user_vote_data);
		}
	}

	private static void RecvVoteSuccess(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnVoteSuccess != null)
		{
			receiver.OnVoteSuccess();
		}
	}

	private static void RecvHaveContestStory(DelegateReceiver receiver, PacketReader reader)
	{
		var to_be_continue = reader.ReadString();
		if (receiver.OnHaveContestStory != null)
		{
			receiver.OnHaveContestStory(to_be_continue);
		}
	}

	private static void RecvWaitForReadyAtHomeSceneForStoryMore(DelegateReceiver receiver, PacketReader reader)
	{
		var current_category = reader.ReadString();
		if (receiver.OnWaitForReadyAtHomeSceneForStoryMore != null)
		{
			receiver.OnWaitForReadyAtHomeSceneForStoryMore(current_category);
		}
	}

	private static void RecvShowGenderPoll(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnShowGenderPoll != null)
		{
			receiver.OnShowGenderPoll();
		}
	}

	/// <summary>
	/// Six parts in order: the reward list, two variable-length times, an ad name string, a status
	/// byte and a list of variable-length history values.
	/// </summary>
	private static void RecvDailyLoginData(DelegateReceiver receiver, PacketReader reader)
	{
		var reward_data = ReadArrayOfDailyLoginRewardData(reader);
		var remain_time = reader.ReadVaryUlong();
		var next_reward_time = reader.ReadVaryUlong();
		var double_reward_ads_name = reader.ReadString();
		var status = reader.ReadUint8();
		var reward_history = ReadArrayOfVaryUlong(reader);
		if (receiver.OnDailyLoginData != null)
		{
			receiver.OnDailyLoginData(reward_data, remain_time, next_reward_time, double_reward_ads_name, status, reward_history);
		}
	}

	private static void RecvOpenDailyLoginPopup(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnOpenDailyLoginPopup != null)
		{
			receiver.OnOpenDailyLoginPopup();
		}
	}

	/// <summary>
	/// day_count is one byte and next_time is a variable-length value.
	/// </summary>
	private static void RecvDailyLoginSuccess(DelegateReceiver receiver, PacketReader reader)
	{
		var day_count = reader.ReadUint8();
		var next_time = reader.ReadVaryUlong();
		if (receiver.OnDailyLoginSuccess != null)
		{
			receiver.OnDailyLoginSuccess(day_count, next_time);
		}
	}

	private static void RecvDailyLoginDoubleRewardSuccess(DelegateReceiver receiver, PacketReader reader)
	{
		if (receiver.OnDailyLoginDoubleRewardSuccess != null)
		{
			receiver.OnDailyLoginDoubleRewardSuccess();
		}
	}

	/// <summary>
	/// The three mission data versions differ only in the per-mission record. The category wrapper
	/// of name, missions and 32-bit remaining time is the same in all three.
	/// </summary>
	private static void RecvMissionData(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfClientMissionCategory(reader);
		if (receiver.OnMissionData != null)
		{
			receiver.OnMissionData(data);
		}
	}

	/// <summary>
	/// Each update entry gives its category as a string and carries four variable-length values.
	/// </summary>
	private static void RecvUpdateMissionProgress(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfUpdateProgressData(reader);
		if (receiver.OnUpdateMissionProgress != null)
		{
			receiver.OnUpdateMissionProgress(data);
		}
	}

	private static void RecvOpenMissionPopup(DelegateReceiver receiver, PacketReader reader)
	{
		var missionType = reader.ReadString();
		if (receiver.OnOpenMissionPopup != null)
		{
			receiver.OnOpenMissionPopup(missionType);
		}
	}

	private static void RecvMissionDataV2(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfClientMissionCategoryV2(reader);
		if (receiver.OnMissionDataV2 != null)
		{
			receiver.OnMissionDataV2(data);
		}
	}

	private static void RecvMissionDataV3(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfClientMissionCategoryV3(reader);
		if (receiver.OnMissionDataV3 != null)
		{
			receiver.OnMissionDataV3(data);
		}
	}

	/// <summary>
	/// The input string comes before the StoryPreview2 results.
	/// </summary>
	private static void RecvStorySearchResult(DelegateReceiver receiver, PacketReader reader)
	{
		var input = reader.ReadString();
		var data = ReadArrayOfStoryPreview2(reader);
		if (receiver.OnStorySearchResult != null)
		{
			receiver.OnStorySearchResult(input, data);
		}
	}

	private static void RecvStorySearchRecommend(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfStoryPreview2(reader);
		if (receiver.OnStorySearchRecommend != null)
		{
			receiver.OnStorySearchRecommend(data);
		}
	}

	/// <summary>
	/// Each MailClientData contains a nested reward list and a four-byte MailState, so the list
	/// must be read entry by entry.
	/// </summary>
	private static void RecvMailBoxData(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfMailClientData(reader);
		if (receiver.OnMailBoxData != null)
		{
			receiver.OnMailBoxData(data);
		}
	}

	/// <summary>
	/// The deleted mail ids are a list of 32-bit values, the same width as MailClientData.id.
	/// </summary>
	private static void RecvMailDeleteData(DelegateReceiver receiver, PacketReader reader)
	{
		var data = ReadArrayOfUint32(reader);
		if (receiver.OnMailDeleteData != null)
		{
			receiver.OnMailDeleteData(data);
		}
	}

	/// <summary>
	/// Writes the token as five consecutive Uint32 values. This 20-byte block is why the token
	/// logins pass 21 and 22 to PacketWriter: one version byte, plus one trailing byte in V2.
	/// </summary>
	private static void WriteAccessToken(PacketWriter writer, AccessToken v)
	{
		writer.WriteUint32(v.user_id);
		writer.WriteUint32(v.time);
		writer.WriteUint32(v.password);
		writer.WriteUint32(v.sync_data);
		writer.WriteUint32(v.signature);
	}

	/// <summary>
	/// Object initializer members run in the order written, so the reads happen as user_id, time,
	/// password, sync_data, signature, exactly matching WriteAccessToken. Reordering these lines
	/// would change the wire format.
	/// </summary>
	private static AccessToken ReadAccessToken(PacketReader reader)
	{
		return new AccessToken
		{
			user_id = reader.ReadUint32(),
			time = reader.ReadUint32(),
			password = reader.ReadUint32(),
			sync_data = reader.ReadUint32(),
			signature = reader.ReadUint32()
		};
	}

	/// <summary>
	/// Three Uint32 values in the order ticket, diamond, ads_token.
	/// </summary>
	private static void WriteGameCurrency(PacketWriter writer, GameCurrency v)
	{
		writer.WriteUint32(v.ticket);
		writer.WriteUint32(v.diamond);
		writer.WriteUint32(v.ads_token);
	}

	private static GameCurrency ReadGameCurrency(PacketReader reader)
	{
		return new GameCurrency
		{
			ticket = reader.ReadUint32(),
			diamond = reader.ReadUint32(),
			ads_token = reader.ReadUint32()
		};
	}

	/// <summary>
	/// HistoryData and HistoryData2 have the same layout except for the lock block: HistoryData2
	/// uses Locked2, which appends a variable-length by_pass after the condition and cost lists.
	/// The avatars array and the undo cost list each carry their own length prefix.
	/// </summary>
	private static void WriteHistoryData(PacketWriter writer, HistoryData v)
	{
		writer.WriteString(v.label);
		writer.WriteUint8(v.status);
		writer.WriteString(v.title);
		writer.WriteUint8(v.type);
		WriteArrayOfString(writer, v.avatars);
		WriteCost(writer, v.cost);
		WriteLocked(writer, v.locked);
		WriteArrayOfCost(writer, v.undo);
	}

	private static HistoryData ReadHistoryData(PacketReader reader)
	{
		return new HistoryData
		{
			label = reader.ReadString(),
			status = reader.ReadUint8(),
			title = reader.ReadString(),
			type = reader.ReadUint8(),
			avatars = ReadArrayOfString(reader),
			cost = ReadCost(reader),
			locked = ReadLocked(reader),
			undo = ReadArrayOfCost(reader)
		};
	}

	private static void WriteHistoryData2(PacketWriter writer, HistoryData2 v)
	{
		writer.WriteString(v.label);
		writer.WriteUint8(v.status);
		writer.WriteString(v.title);
		writer.WriteUint8(v.type);
		WriteArrayOfString(writer, v.avatars);
		WriteCost(writer, v.cost);
		WriteLocked2(writer, v.locked);
		WriteArrayOfCost(writer, v.undo);
	}

	private static HistoryData2 ReadHistoryData2(PacketReader reader)
	{
		return new HistoryData2
		{
			label = reader.ReadString(),
			status = reader.ReadUint8(),
			title = reader.ReadString(),
			type = reader.ReadUint8(),
			avatars = ReadArrayOfString(reader),
			cost = ReadCost(reader),
			locked = ReadLocked2(reader),
			undo = ReadArrayOfCost(reader)
		};
	}

	/// <summary>
	/// A cost is a type byte followed by a variable-length value. Arrays of costs are used for
	/// plain costs, undo costs and lock costs.
	/// </summary>
	private static void WriteCost(PacketWriter writer, Cost v)
	{
		writer.WriteUint8(v.type);
		writer.WriteVaryUlong(v.value);
	}

	private static Cost ReadCost(PacketReader reader)
	{
		return new Cost
		{
			type = reader.ReadUint8(),
			value = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Same as Cost, with a trailing status byte.
	/// </summary>
	private static void WriteUnlockCond(PacketWriter writer, UnlockCond v)
	{
		writer.WriteUint8(v.type);
		writer.WriteVaryUlong(v.value);
		writer.WriteUint8(v.status);
	}

	private static UnlockCond ReadUnlockCond(PacketReader reader)
	{
		return new UnlockCond
		{
			type = reader.ReadUint8(),
			value = reader.ReadVaryUlong(),
			status = reader.ReadUint8()
		};
	}

	/// <summary>
	/// Conditions are written before costs, and both lists carry their own length prefix.
	/// </summary>
	private static void WriteLocked(PacketWriter writer, Locked v)
	{
		WriteArrayOfUnlockCond(writer, v.cond);
		WriteArrayOfCost(writer, v.cost);
	}

	private static Locked ReadLocked(PacketReader reader)
	{
		return new Locked
		{
			cond = ReadArrayOfUnlockCond(reader),
			cost = ReadArrayOfCost(reader)
		};
	}

	private static void WriteLocked2(PacketWriter writer, Locked2 v)
	{
		WriteArrayOfUnlockCond(writer, v.cond);
		WriteArrayOfCost(writer, v.cost);
		writer.WriteVaryUlong(v.by_pass);
	}

	private static Locked2 ReadLocked2(PacketReader reader)
	{
		return new Locked2
		{
			cond = ReadArrayOfUnlockCond(reader),
			cost = ReadArrayOfCost(reader),
			by_pass = reader.ReadVaryUlong()
		};
	}

	private static void WriteUserSetting(PacketWriter writer, UserSetting v)
	{
		writer.WriteVaryUlong(v.music_mute);
		writer.WriteVaryUlong(v.music_volume);
		writer.WriteVaryUlong(v.sound_mute);
		writer.WriteVaryUlong(v.sound_volume);
		writer.WriteVaryUlong(v.vibrate);
	}

	/// <summary>
	/// Reads the five values in the order CreateSetting writes them, so a setting sent out and read
	/// back matches field for field.
	/// </summary>
	private static UserSetting ReadUserSetting(PacketReader reader)
	{
		return new UserSetting
		{
			music_mute = reader.ReadVaryUlong(),
			music_volume = reader.ReadVaryUlong(),
			sound_mute = reader.ReadVaryUlong(),
			sound_volume = reader.ReadVaryUlong(),
			vibrate = reader.ReadVaryUlong()
		};
	}

	private static void WriteUserSettingNew(PacketWriter writer, UserSettingNew v)
	{
		writer.WriteVaryUlong(v.music_mute);
		writer.WriteVaryUlong(v.music_volume);
		writer.WriteVaryUlong(v.sound_mute);
		writer.WriteVaryUlong(v.sound_volume);
		writer.WriteVaryUlong(v.vibrate);
		writer.WriteVaryUlong(v.novel_text_speed);
		writer.WriteVaryUlong(v.chat_balloon_speed);
	}

	/// <summary>
	/// The first five reads match ReadUserSetting, so a UserSettingNew payload starts with a
	/// complete UserSetting payload.
	/// </summary>
	private static UserSettingNew ReadUserSettingNew(PacketReader reader)
	{
		return new UserSettingNew
		{
			music_mute = reader.ReadVaryUlong(),
			music_volume = reader.ReadVaryUlong(),
			sound_mute = reader.ReadVaryUlong(),
			sound_volume = reader.ReadVaryUlong(),
			vibrate = reader.ReadVaryUlong(),
			novel_text_speed = reader.ReadVaryUlong(),
			chat_balloon_speed = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// end_time is a string here, while PromotionPurchasedStatusV2 carries its remaining time as a
	/// structured TimeData.
	/// </summary>
	private static void WritePromotionEndTime(PacketWriter writer, PromotionEndTime v)
	{
		writer.WriteString(v.promotion_name);
		writer.WriteString(v.end_time);
	}

	private static PromotionEndTime ReadPromotionEndTime(PacketReader reader)
	{
		return new PromotionEndTime
		{
			promotion_name = reader.ReadString(),
			end_time = reader.ReadString()
		};
	}

	private static void WriteRewardData(PacketWriter writer, RewardData v)
	{
		writer.WriteVaryUlong(v.reward_id);
		writer.WriteVaryUlong(v.quantity);
	}

	private static RewardData ReadRewardData(PacketReader reader)
	{
		return new RewardData
		{
			reward_id = reader.ReadVaryUlong(),
			quantity = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Differs from RewardData by carrying a list of quantities instead of one.
	/// </summary>
	private static void WriteRewardDataV2(PacketWriter writer, RewardDataV2 v)
	{
		writer.WriteVaryUlong(v.reward_id);
		WriteArrayOfVaryUlong(writer, v.quantity);
	}

	private static RewardDataV2 ReadRewardDataV2(PacketReader reader)
	{
		return new RewardDataV2
		{
			reward_id = reader.ReadVaryUlong(),
			quantity = ReadArrayOfVaryUlong(reader)
		};
	}

	/// <summary>
	/// Names the currency with a string instead of a numeric id.
	/// </summary>
	private static void WriteCurrencyRewardData(PacketWriter writer, CurrencyRewardData v)
	{
		writer.WriteString(v.currency);
		writer.WriteVaryUlong(v.quantity);
	}

	private static CurrencyRewardData ReadCurrencyRewardData(PacketReader reader)
	{
		return new CurrencyRewardData
		{
			currency = reader.ReadString(),
			quantity = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Two strings, then three single bytes (date_begin, date_end, flags), then a cost list.
	/// </summary>
	private static void WriteStoryPart(PacketWriter writer, StoryPart v)
	{
		writer.WriteString(v.title);
		writer.WriteString(v.image);
		writer.WriteUint8(v.date_begin);
		writer.WriteUint8(v.date_end);
		writer.WriteUint8(v.flags);
		WriteArrayOfCost(writer, v.cost);
	}

	private static StoryPart ReadStoryPart(PacketReader reader)
	{
		return new StoryPart
		{
			title = reader.ReadString(),
			image = reader.ReadString(),
			date_begin = reader.ReadUint8(),
			date_end = reader.ReadUint8(),
			flags = reader.ReadUint8(),
			cost = ReadArrayOfCost(reader)
		};
	}

	/// <summary>
	/// Every parameter value is sent as a string, with a separate type byte after it.
	/// </summary>
	private static void WriteFireBaseParamData(PacketWriter writer, FireBaseParamData v)
	{
		writer.WriteString(v.name);
		writer.WriteString(v.value);
		writer.WriteUint8(v.type);
	}

	private static FireBaseParamData ReadFireBaseParamData(PacketReader reader)
	{
		return new FireBaseParamData
		{
			name = reader.ReadString(),
			value = reader.ReadString(),
			type = reader.ReadUint8()
		};
	}

	/// <summary>
	/// A 32-bit id, a type byte, the content string and a 32-bit time.
	/// </summary>
	private static void WriteInboxEntry(PacketWriter writer, InboxEntry v)
	{
		writer.WriteUint32(v.msg_id);
		writer.WriteUint8(v.type);
		writer.WriteString(v.content);
		writer.WriteUint32(v.time);
	}

	private static InboxEntry ReadInboxEntry(PacketReader reader)
	{
		return new InboxEntry
		{
			msg_id = reader.ReadUint32(),
			type = reader.ReadUint8(),
			content = reader.ReadString(),
			time = reader.ReadUint32()
		};
	}

	/// <summary>
	/// The StoryPreview family grows mostly by appending. StoryPreview2 adds authors, statuses and
	/// is_light_novel after update_at, and StoryPreviewWithLanguage adds a languages array after
	/// those. StoryPreviewV3 breaks the pattern by inserting episode_name between name and image,
	/// so its bytes do not start with a StoryPreview.
	/// </summary>
	private static void WriteStoryPreview(PacketWriter writer, StoryPreview v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.update_status);
		writer.WriteString(v.update_at);
	}

	private static StoryPreview ReadStoryPreview(PacketReader reader)
	{
		return new StoryPreview
		{
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			update_status = reader.ReadString(),
			update_at = reader.ReadString()
		};
	}

	private static void WriteStoryPreview2(PacketWriter writer, StoryPreview2 v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.update_status);
		writer.WriteString(v.update_at);
		WriteArrayOfString(writer, v.authors);
		WriteArrayOfUint8(writer, v.statuses);
		writer.WriteUint8(v.is_light_novel);
	}

	private static StoryPreview2 ReadStoryPreview2(PacketReader reader)
	{
		return new StoryPreview2
		{
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			update_status = reader.ReadString(),
			update_at = reader.ReadString(),
			authors = ReadArrayOfString(reader),
			statuses = ReadArrayOfUint8(reader),
			is_light_novel = reader.ReadUint8()
		};
	}

	private static void WriteStoryPreviewWithLanguage(PacketWriter writer, StoryPreviewWithLanguage v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.update_status);
		writer.WriteString(v.update_at);
		WriteArrayOfString(writer, v.authors);
		WriteArrayOfUint8(writer, v.statuses);
		writer.WriteUint8(v.is_light_novel);
		WriteArrayOfString(writer, v.languages);
	}

	private static StoryPreviewWithLanguage ReadStoryPreviewWithLanguage(PacketReader reader)
	{
		return new StoryPreviewWithLanguage
		{
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			update_status = reader.ReadString(),
			update_at = reader.ReadString(),
			authors = ReadArrayOfString(reader),
			statuses = ReadArrayOfUint8(reader),
			is_light_novel = reader.ReadUint8(),
			languages = ReadArrayOfString(reader)
		};
	}

	private static void WriteStoryPreviewV3(PacketWriter writer, StoryPreviewV3 v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.episode_name);
		writer.WriteString(v.image);
		writer.WriteString(v.update_status);
		writer.WriteString(v.update_at);
		WriteArrayOfString(writer, v.authors);
		WriteArrayOfUint8(writer, v.statuses);
		writer.WriteUint8(v.is_light_novel);
		WriteArrayOfString(writer, v.languages);
		WriteArrayOfString(writer, v.categories);
	}

	private static StoryPreviewV3 ReadStoryPreviewV3(PacketReader reader)
	{
		return new StoryPreviewV3
		{
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			episode_name = reader.ReadString(),
			image = reader.ReadString(),
			update_status = reader.ReadString(),
			update_at = reader.ReadString(),
			authors = ReadArrayOfString(reader),
			statuses = ReadArrayOfUint8(reader),
			is_light_novel = reader.ReadUint8(),
			languages = ReadArrayOfString(reader),
			categories = ReadArrayOfString(reader)
		};
	}

	/// <summary>
	/// Shares StoryPreview's first five fields and appends only a sub-category string array.
	/// </summary>
	private static void WriteStoryPreviewWithSubCat(PacketWriter writer, StoryPreviewWithSubCat v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.update_status);
		writer.WriteString(v.update_at);
		WriteArrayOfString(writer, v.sub_categories);
	}

	private static StoryPreviewWithSubCat ReadStoryPreviewWithSubCat(PacketReader reader)
	{
		return new StoryPreviewWithSubCat
		{
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			update_status = reader.ReadString(),
			update_at = reader.ReadString(),
			sub_categories = ReadArrayOfString(reader)
		};
	}

	/// <summary>
	/// The smallest preview: a 32-bit id and two strings.
	/// </summary>
	private static void WriteReadingPreview(PacketWriter writer, ReadingPreview v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
	}

	private static ReadingPreview ReadReadingPreview(PacketReader reader)
	{
		return new ReadingPreview
		{
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			image = reader.ReadString()
		};
	}

	/// <summary>
	/// Every StoryCategory variant starts with the category id and name strings and differs only in
	/// the preview type that fills its list. The variant to read is therefore fixed by the message
	/// code, not by anything in the bytes.
	/// </summary>
	private static void WriteStoryCategory(PacketWriter writer, StoryCategory v)
	{
		writer.WriteString(v.category_id);
		writer.WriteString(v.name);
		WriteArrayOfStoryPreview(writer, v.story);
	}

	private static StoryCategory ReadStoryCategory(PacketReader reader)
	{
		return new StoryCategory
		{
			category_id = reader.ReadString(),
			name = reader.ReadString(),
			story = ReadArrayOfStoryPreview(reader)
		};
	}

	private static void WriteStoryCategory2(PacketWriter writer, StoryCategory2 v)
	{
		writer.WriteString(v.category_id);
		writer.WriteString(v.name);
		WriteArrayOfStoryPreview2(writer, v.story);
	}

	private static StoryCategory2 ReadStoryCategory2(PacketReader reader)
	{
		return new StoryCategory2
		{
			category_id = reader.ReadString(),
			name = reader.ReadString(),
			story = ReadArrayOfStoryPreview2(reader)
		};
	}

	private static void WriteStoryCategoryWithSub(PacketWriter writer, StoryCategoryWithSub v)
	{
		writer.WriteString(v.category_id);
		writer.WriteString(v.name);
		WriteArrayOfStoryPreviewWithSubCat(writer, v.story);
	}

	private static StoryCategoryWithSub ReadStoryCategoryWithSub(PacketReader reader)
	{
		return new StoryCategoryWithSub
		{
			category_id = reader.ReadString(),
			name = reader.ReadString(),
			story = ReadArrayOfStoryPreviewWithSubCat(reader)
		};
	}

	private static void WriteStoryCategoryWithLanguage(PacketWriter writer, StoryCategoryWithLanguage v)
	{
		writer.WriteString(v.category_id);
		writer.WriteString(v.name);
		WriteArrayOfStoryPreviewWithLanguage(writer, v.story);
	}

	private static StoryCategoryWithLanguage ReadStoryCategoryWithLanguage(PacketReader reader)
	{
		return new StoryCategoryWithLanguage
		{
			category_id = reader.ReadString(),
			name = reader.ReadString(),
			story = ReadArrayOfStoryPreviewWithLanguage(reader)
		};
	}

	private static void WriteStoryCategoryV3(PacketWriter writer, StoryCategoryV3 v)
	{
		writer.WriteString(v.category_id);
		writer.WriteString(v.name);
		WriteArrayOfStoryPreviewV3(writer, v.story);
	}

	private static StoryCategoryV3 ReadStoryCategoryV3(PacketReader reader)
	{
		return new StoryCategoryV3
		{
			category_id = reader.ReadString(),
			name = reader.ReadString(),
			story = ReadArrayOfStoryPreviewV3(reader)
		};
	}

	/// <summary>
	/// Image string, then action string.
	/// </summary>
	private static void WriteBanner(PacketWriter writer, Banner v)
	{
		writer.WriteString(v.image);
		writer.WriteString(v.action);
	}

	private static Banner ReadBanner(PacketReader reader)
	{
		return new Banner
		{
			image = reader.ReadString(),
			action = reader.ReadString()
		};
	}

	/// <summary>
	/// A string key with a one-byte value.
	/// </summary>
	private static void WriteStoryProgress(PacketWriter writer, StoryProgress v)
	{
		writer.WriteString(v.key);
		writer.WriteUint8(v.value);
	}

	private static StoryProgress ReadStoryProgress(PacketReader reader)
	{
		return new StoryProgress
		{
			key = reader.ReadString(),
			value = reader.ReadUint8()
		};
	}

	/// <summary>
	/// StorySummary and StorySummaryV2 differ only in completed, which is one byte here and two
	/// bytes in V2. Messages that use V2 (through StoryViewContentV2 and NewLobby) can therefore
	/// carry counts above 255.
	/// </summary>
	private static void WriteStorySummary(PacketWriter writer, StorySummary v)
	{
		writer.WriteUint8(v.status);
		writer.WriteUint8(v.completed);
		WriteArrayOfStoryProgress(writer, v.progress);
		writer.WriteString(v.ending_title);
		writer.WriteString(v.ending_subtitle);
	}

	private static StorySummary ReadStorySummary(PacketReader reader)
	{
		return new StorySummary
		{
			status = reader.ReadUint8(),
			completed = reader.ReadUint8(),
			progress = ReadArrayOfStoryProgress(reader),
			ending_title = reader.ReadString(),
			ending_subtitle = reader.ReadString()
		};
	}

	private static void WriteStorySummaryV2(PacketWriter writer, StorySummaryV2 v)
	{
		writer.WriteUint8(v.status);
		writer.WriteUint16(v.completed);
		WriteArrayOfStoryProgress(writer, v.progress);
		writer.WriteString(v.ending_title);
		writer.WriteString(v.ending_subtitle);
	}

	private static StorySummaryV2 ReadStorySummaryV2(PacketReader reader)
	{
		return new StorySummaryV2
		{
			status = reader.ReadUint8(),
			completed = reader.ReadUint16(),
			progress = ReadArrayOfStoryProgress(reader),
			ending_title = reader.ReadString(),
			ending_subtitle = reader.ReadString()
		};
	}

	/// <summary>
	/// Three string arrays, then a status byte and the mini_story string.
	/// </summary>
	private static void WriteStoryInfo(PacketWriter writer, StoryInfo v)
	{
		WriteArrayOfString(writer, v.author);
		WriteArrayOfString(writer, v.story_line);
		WriteArrayOfString(writer, v.image_line);
		writer.WriteUint8(v.status);
		writer.WriteString(v.mini_story);
	}

	private static StoryInfo ReadStoryInfo(PacketReader reader)
	{
		return new StoryInfo
		{
			author = ReadArrayOfString(reader),
			story_line = ReadArrayOfString(reader),
			image_line = ReadArrayOfString(reader),
			status = reader.ReadUint8(),
			mini_story = reader.ReadString()
		};
	}

	/// <summary>
	/// A label and a variable-length count.
	/// </summary>
	private static void WriteGalleryPreview(PacketWriter writer, GalleryPreview v)
	{
		writer.WriteString(v.label);
		writer.WriteVaryUlong(v.count);
	}

	private static GalleryPreview ReadGalleryPreview(PacketReader reader)
	{
		return new GalleryPreview
		{
			label = reader.ReadString(),
			count = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Used in both directions: CreateUserProfile writes it, and RecvUserProfile and
	/// RecvUpdateProfileData read it. A change here must keep both halves in step.
	/// </summary>
	private static void WriteProfileData(PacketWriter writer, ProfileData v)
	{
		writer.WriteString(v.display_name);
		writer.WriteString(v.introduce);
		writer.WriteUint8(v.avatar_index);
	}

	private static ProfileData ReadProfileData(PacketReader reader)
	{
		return new ProfileData
		{
			display_name = reader.ReadString(),
			introduce = reader.ReadString(),
			avatar_index = reader.ReadUint8()
		};
	}

	/// <summary>
	/// limit is written with WriteInt8, the only signed field in this class, so negative limits can
	/// be represented. price is a 32-bit value, and the obtain list ends the record.
	/// </summary>
	private static void WriteVideoAdsShop(PacketWriter writer, VideoAdsShop v)
	{
		writer.WriteUint8(v.id);
		writer.WriteString(v.image);
		writer.WriteInt8(v.limit);
		writer.WriteUint32(v.price);
		WriteArrayOfObtainData(writer, v.obtain);
	}

	private static VideoAdsShop ReadVideoAdsShop(PacketReader reader)
	{
		return new VideoAdsShop
		{
			id = reader.ReadUint8(),
			image = reader.ReadString(),
			limit = reader.ReadInt8(),
			price = reader.ReadUint32(),
			obtain = ReadArrayOfObtainData(reader)
		};
	}

	/// <summary>
	/// A type byte, a name string and a 32-bit quantity.
	/// </summary>
	private static void WriteObtainData(PacketWriter writer, ObtainData v)
	{
		writer.WriteUint8(v.type);
		writer.WriteString(v.name);
		writer.WriteUint32(v.quantity);
	}

	private static ObtainData ReadObtainData(PacketReader reader)
	{
		return new ObtainData
		{
			type = reader.ReadUint8(),
			name = reader.ReadString(),
			quantity = reader.ReadUint32()
		};
	}

	private static void WriteUserVideoAdsLimit(PacketWriter writer, UserVideoAdsLimit v)
	{
		writer.WriteUint8(v.shop_id);
		writer.WriteUint32(v.limit);
	}

	private static UserVideoAdsLimit ReadUserVideoAdsLimit(PacketReader reader)
	{
		return new UserVideoAdsLimit
		{
			shop_id = reader.ReadUint8(),
			limit = reader.ReadUint32()
		};
	}

	/// <summary>
	/// Writes a full ReferralShop first and the bought flag byte after it, so the flag follows the
	/// length-prefixed obtain list.
	/// </summary>
	private static void WriteReferralShopData(PacketWriter writer, ReferralShopData v)
	{
		WriteReferralShop(writer, v.data);
		writer.WriteUint8(v.is_buy);
	}

	private static ReferralShopData ReadReferralShopData(PacketReader reader)
	{
		return new ReferralShopData
		{
			data = ReadReferralShop(reader),
			is_buy = reader.ReadUint8()
		};
	}

	private static void WriteReferralShop(PacketWriter writer, ReferralShop v)
	{
		writer.WriteUint32(v.id);
		writer.WriteString(v.image);
		writer.WriteUint32(v.person);
		WriteArrayOfObtainData(writer, v.obtain);
	}

	private static ReferralShop ReadReferralShop(PacketReader reader)
	{
		return new ReferralShop
		{
			id = reader.ReadUint32(),
			image = reader.ReadString(),
			person = reader.ReadUint32(),
			obtain = ReadArrayOfObtainData(reader)
		};
	}

	private static void WriteStoryPassData(PacketWriter writer, StoryPassData v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteUint8(v.status);
	}

	private static StoryPassData ReadStoryPassData(PacketReader reader)
	{
		return new StoryPassData
		{
			story_id = reader.ReadUint32(),
			status = reader.ReadUint8()
		};
	}

	/// <summary>
	/// 32-bit story id, then a variable-length time.
	/// </summary>
	private static void WriteStoryPassCooldownTimer(PacketWriter writer, StoryPassCooldownTimer v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteVaryUlong(v.time);
	}

	private static StoryPassCooldownTimer ReadStoryPassCooldownTimer(PacketReader reader)
	{
		return new StoryPassCooldownTimer
		{
			story_id = reader.ReadUint32(),
			time = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// category_id comes first, then the 32-bit story id, the name, the authors array and the
	/// image.
	/// </summary>
	private static void WriteContestStory(PacketWriter writer, ContestStory v)
	{
		writer.WriteString(v.category_id);
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.name);
		WriteArrayOfString(writer, v.author);
		writer.WriteString(v.image);
	}

	private static ContestStory ReadContestStory(PacketReader reader)
	{
		return new ContestStory
		{
			category_id = reader.ReadString(),
			story_id = reader.ReadUint32(),
			name = reader.ReadString(),
			author = ReadArrayOfString(reader),
			image = reader.ReadString()
		};
	}

	private static void WriteUserVoteData(PacketWriter writer, UserVoteData v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteUint32(v.vote_count);
	}

	private static UserVoteData ReadUserVoteData(PacketReader reader)
	{
		return new UserVoteData
		{
			story_id = reader.ReadUint32(),
			vote_count = reader.ReadUint32()
		};
	}

	/// <summary>
	/// Every numeric field here, including index and story_id, is variable-length, unlike the
	/// 32-bit story ids in most requests.
	/// </summary>
	private static void WriteStoryEpisodeData(PacketWriter writer, StoryEpisodeData v)
	{
		writer.WriteVaryUlong(v.index);
		writer.WriteVaryUlong(v.story_id);
		writer.WriteString(v.title);
		writer.WriteString(v.label);
		writer.WriteVaryUlong(v.read_cost);
		writer.WriteVaryUlong(v.status);
	}

	private static StoryEpisodeData ReadStoryEpisodeData(PacketReader reader)
	{
		return new StoryEpisodeData
		{
			index = reader.ReadVaryUlong(),
			story_id = reader.ReadVaryUlong(),
			title = reader.ReadString(),
			label = reader.ReadString(),
			read_cost = reader.ReadVaryUlong(),
			status = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// story_id is variable-length, favorite is a byte and end_status is a variable-length value.
	/// </summary>
	private static void WriteShortStoryDetail(PacketWriter writer, ShortStoryDetail v)
	{
		writer.WriteVaryUlong(v.story_id);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		WriteArrayOfString(writer, v.author);
		WriteArrayOfString(writer, v.artist);
		writer.WriteUint8(v.favorite);
		writer.WriteVaryUlong(v.end_status);
	}

	private static ShortStoryDetail ReadShortStoryDetail(PacketReader reader)
	{
		return new ShortStoryDetail
		{
			story_id = reader.ReadVaryUlong(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			author = ReadArrayOfString(reader),
			artist = ReadArrayOfString(reader),
			favorite = reader.ReadUint8(),
			end_status = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Banner, reading, story and favorite sections, in the same order as RecvSceneHome's inline
	/// layout. Here, though, reading holds StoryPreview entries (with update_status and update_at),
	/// not ReadingPreview entries.
	/// </summary>
	private static void WriteHomeStoryData(PacketWriter writer, HomeStoryData v)
	{
		WriteArrayOfBanner(writer, v.banner);
		WriteArrayOfStoryPreview(writer, v.reading);
		WriteArrayOfStoryCategory(writer, v.story);
		WriteStoryCategory(writer, v.favorite);
	}

	private static HomeStoryData ReadHomeStoryData(PacketReader reader)
	{
		return new HomeStoryData
		{
			banner = ReadArrayOfBanner(reader),
			reading = ReadArrayOfStoryPreview(reader),
			story = ReadArrayOfStoryCategory(reader),
			favorite = ReadStoryCategory(reader)
		};
	}

	/// <summary>
	/// HomeStoryData2, 3 and 4 share the same five-section order (banner, reading, categories,
	/// favorite, ended) and differ only in the preview and category versions. The banner list is
	/// the one section identical in all of them.
	/// </summary>
	private static void WriteHomeStoryData2(PacketWriter writer, HomeStoryData2 v)
	{
		WriteArrayOfBanner(writer, v.banner);
		WriteArrayOfStoryPreview2(writer, v.reading);
		WriteArrayOfStoryCategory2(writer, v.story);
		WriteStoryCategory2(writer, v.favorite);
		WriteStoryCategory2(writer, v.story_ended);
	}

	private static HomeStoryData2 ReadHomeStoryData2(PacketReader reader)
	{
		return new HomeStoryData2
		{
			banner = ReadArrayOfBanner(reader),
			reading = ReadArrayOfStoryPreview2(reader),
			story = ReadArrayOfStoryCategory2(reader),
			favorite = ReadStoryCategory2(reader),
			story_ended = ReadStoryCategory2(reader)
		};
	}

	private static void WriteHomeStoryData3(PacketWriter writer, HomeStoryData3 v)
	{
		WriteArrayOfBanner(writer, v.banner);
		WriteArrayOfStoryPreviewWithLanguage(writer, v.reading);
		WriteArrayOfStoryCategoryWithLanguage(writer, v.story);
		WriteStoryCategoryWithLanguage(writer, v.favorite);
		WriteStoryCategoryWithLanguage(writer, v.story_ended);
	}

	private static HomeStoryData3 ReadHomeStoryData3(PacketReader reader)
	{
		return new HomeStoryData3
		{
			banner = ReadArrayOfBanner(reader),
			reading = ReadArrayOfStoryPreviewWithLanguage(reader),
			story = ReadArrayOfStoryCategoryWithLanguage(reader),
			favorite = ReadStoryCategoryWithLanguage(reader),
			story_ended = ReadStoryCategoryWithLanguage(reader)
		};
	}

	private static void WriteHomeStoryData4(PacketWriter writer, HomeStoryData4 v)
	{
		WriteArrayOfBanner(writer, v.banner);
		WriteArrayOfStoryPreviewV3(writer, v.reading);
		WriteArrayOfStoryCategoryV3(writer, v.story);
		WriteStoryCategoryV3(writer, v.favorite);
		WriteStoryCategoryV3(writer, v.story_ended);
	}

	private static HomeStoryData4 ReadHomeStoryData4(PacketReader reader)
	{
		return new HomeStoryData4
		{
			banner = ReadArrayOfBanner(reader),
			reading = ReadArrayOfStoryPreviewV3(reader),
			story = ReadArrayOfStoryCategoryV3(reader),
			favorite = ReadStoryCategoryV3(reader),
			story_ended = ReadStoryCategoryV3(reader)
		};
	}

	/// <summary>
	/// Same as HomeStoryData, except the category list uses StoryCategoryWithSub.
	/// </summary>
	private static void WriteHomeStoryWithSubCategoryData(PacketWriter writer, HomeStoryWithSubCategoryData v)
	{
		WriteArrayOfBanner(writer, v.banner);
		WriteArrayOfStoryPreview(writer, v.reading);
		WriteArrayOfStoryCategoryWithSub(writer, v.story);
		WriteStoryCategory(writer, v.favorite);
	}

	private static HomeStoryWithSubCategoryData ReadHomeStoryWithSubCategoryData(PacketReader reader)
	{
		return new HomeStoryWithSubCategoryData
		{
			banner = ReadArrayOfBanner(reader),
			reading = ReadArrayOfStoryPreview(reader),
			story = ReadArrayOfStoryCategoryWithSub(reader),
			favorite = ReadStoryCategory(reader)
		};
	}

	/// <summary>
	/// The three StoryViewContent forms share the same fifteen-field order. V2 swaps in
	/// StorySummaryV2, and NewLobby does the same and also uses StoryCategory2 for the trailing
	/// recommendation.
	/// </summary>
	private static void WriteStoryViewContent(PacketWriter writer, StoryViewContent v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteUint32(v.asset_id);
		writer.WriteUint8(v.status);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.episode_title);
		writer.WriteUint32(v.cost);
		writer.WriteUint32(v.reset_cost);
		WriteStorySummary(writer, v.summary);
		WriteStoryInfo(writer, v.info);
		WriteArrayOfGalleryPreview(writer, v.gallery);
		writer.WriteUint8(v.favorite);
		writer.WriteString(v.to_be_continue_title);
		writer.WriteUint8(v.require_ending);
		WriteStoryCategory(writer, v.recommend_next_story);
	}

	private static StoryViewContent ReadStoryViewContent(PacketReader reader)
	{
		return new StoryViewContent
		{
			story_id = reader.ReadUint32(),
			asset_id = reader.ReadUint32(),
			status = reader.ReadUint8(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			episode_title = reader.ReadString(),
			cost = reader.ReadUint32(),
			reset_cost = reader.ReadUint32(),
			summary = ReadStorySummary(reader),
			info = ReadStoryInfo(reader),
			gallery = ReadArrayOfGalleryPreview(reader),
			favorite = reader.ReadUint8(),
			to_be_continue_title = reader.ReadString(),
			require_ending = reader.ReadUint8(),
			recommend_next_story = ReadStoryCategory(reader)
		};
	}

	private static void WriteStoryViewContentV2(PacketWriter writer, StoryViewContentV2 v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteUint32(v.asset_id);
		writer.WriteUint8(v.status);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.episode_title);
		writer.WriteUint32(v.cost);
		writer.WriteUint32(v.reset_cost);
		WriteStorySummaryV2(writer, v.summary);
		WriteStoryInfo(writer, v.info);
		WriteArrayOfGalleryPreview(writer, v.gallery);
		writer.WriteUint8(v.favorite);
		writer.WriteString(v.to_be_continue_title);
		writer.WriteUint8(v.require_ending);
		WriteStoryCategory(writer, v.recommend_next_story);
	}

	private static StoryViewContentV2 ReadStoryViewContentV2(PacketReader reader)
	{
		return new StoryViewContentV2
		{
			story_id = reader.ReadUint32(),
			asset_id = reader.ReadUint32(),
			status = reader.ReadUint8(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			episode_title = reader.ReadString(),
			cost = reader.ReadUint32(),
			reset_cost = reader.ReadUint32(),
			summary = ReadStorySummaryV2(reader),
			info = ReadStoryInfo(reader),
			gallery = ReadArrayOfGalleryPreview(reader),
			favorite = reader.ReadUint8(),
			to_be_continue_title = reader.ReadString(),
			require_ending = reader.ReadUint8(),
			recommend_next_story = ReadStoryCategory(reader)
		};
	}

	private static void WriteStoryViewContentNewLobby(PacketWriter writer, StoryViewContentNewLobby v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteUint32(v.asset_id);
		writer.WriteUint8(v.status);
		writer.WriteString(v.name);
		writer.WriteString(v.image);
		writer.WriteString(v.episode_title);
		writer.WriteUint32(v.cost);
		writer.WriteUint32(v.reset_cost);
		WriteStorySummaryV2(writer, v.summary);
		WriteStoryInfo(writer, v.info);
		WriteArrayOfGalleryPreview(writer, v.gallery);
		writer.WriteUint8(v.favorite);
		writer.WriteString(v.to_be_continue_title);
		writer.WriteUint8(v.require_ending);
		WriteStoryCategory2(writer, v.recommend_next_story);
	}

	private static StoryViewContentNewLobby ReadStoryViewContentNewLobby(PacketReader reader)
	{
		return new StoryViewContentNewLobby
		{
			story_id = reader.ReadUint32(),
			asset_id = reader.ReadUint32(),
			status = reader.ReadUint8(),
			name = reader.ReadString(),
			image = reader.ReadString(),
			episode_title = reader.ReadString(),
			cost = reader.ReadUint32(),
			reset_cost = reader.ReadUint32(),
			summary = ReadStorySummaryV2(reader),
			info = ReadStoryInfo(reader),
			gallery = ReadArrayOfGalleryPreview(reader),
			favorite = reader.ReadUint8(),
			to_be_continue_title = reader.ReadString(),
			require_ending = reader.ReadUint8(),
			recommend_next_story = ReadStoryCategory2(reader)
		};
	}

	/// <summary>
	/// A one-byte discount followed by a variable-length ended value. The WithLanguage form appends
	/// a language array.
	/// </summary>
	private static void WriteStoryOptions(PacketWriter writer, StoryOptions v)
	{
		writer.WriteUint8(v.ln_unlock_all_discount);
		writer.WriteVaryUlong(v.ended);
	}

	private static StoryOptions ReadStoryOptions(PacketReader reader)
	{
		return new StoryOptions
		{
			ln_unlock_all_discount = reader.ReadUint8(),
			ended = reader.ReadVaryUlong()
		};
	}

	private static void WriteStoryOptionsWithLanguage(PacketWriter writer, StoryOptionsWithLanguage v)
	{
		writer.WriteUint8(v.ln_unlock_all_discount);
		writer.WriteVaryUlong(v.ended);
		WriteArrayOfString(writer, v.languages);
	}

	private static StoryOptionsWithLanguage ReadStoryOptionsWithLanguage(PacketReader reader)
	{
		return new StoryOptionsWithLanguage
		{
			ln_unlock_all_discount = reader.ReadUint8(),
			ended = reader.ReadVaryUlong(),
			languages = ReadArrayOfString(reader)
		};
	}

	/// <summary>
	/// The episode list comes before the 32-bit current index.
	/// </summary>
	private static void WriteStoryEpisode(PacketWriter writer, StoryEpisode v)
	{
		WriteArrayOfStoryEpisodeData(writer, v.episode_datas);
		writer.WriteUint32(v.current);
	}

	private static StoryEpisode ReadStoryEpisode(PacketReader reader)
	{
		return new StoryEpisode
		{
			episode_datas = ReadArrayOfStoryEpisodeData(reader),
			current = reader.ReadUint32()
		};
	}

	/// <summary>
	/// The reward type as a string and a variable-length amount.
	/// </summary>
	private static void WriteDailyLoginRewardData(PacketWriter writer, DailyLoginRewardData v)
	{
		writer.WriteString(v.type);
		writer.WriteVaryUlong(v.amount);
	}

	private static DailyLoginRewardData ReadDailyLoginRewardData(PacketReader reader)
	{
		return new DailyLoginRewardData
		{
			type = reader.ReadString(),
			amount = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// The mission list sits between the name and the 32-bit remaining time, so the time can only
	/// be read after every mission has been consumed.
	/// </summary>
	private static void WriteClientMissionCategory(PacketWriter writer, ClientMissionCategory v)
	{
		writer.WriteString(v.name);
		WriteArrayOfClientMissionData(writer, v.mission_datas);
		writer.WriteUint32(v.remain_time);
	}

	private static ClientMissionCategory ReadClientMissionCategory(PacketReader reader)
	{
		return new ClientMissionCategory
		{
			name = reader.ReadString(),
			mission_datas = ReadArrayOfClientMissionData(reader),
			remain_time = reader.ReadUint32()
		};
	}

	private static void WriteClientMissionCategoryV2(PacketWriter writer, ClientMissionCategoryV2 v)
	{
		writer.WriteString(v.name);
		WriteArrayOfClientMissionDataV2(writer, v.mission_datas);
		writer.WriteUint32(v.remain_time);
	}

	private static ClientMissionCategoryV2 ReadClientMissionCategoryV2(PacketReader reader)
	{
		return new ClientMissionCategoryV2
		{
			name = reader.ReadString(),
			mission_datas = ReadArrayOfClientMissionDataV2(reader),
			remain_time = reader.ReadUint32()
		};
	}

	private static void WriteClientMissionCategoryV3(PacketWriter writer, ClientMissionCategoryV3 v)
	{
		writer.WriteString(v.name);
		WriteArrayOfClientMissionDataV3(writer, v.mission_datas);
		writer.WriteUint32(v.remain_time);
	}

	private static ClientMissionCategoryV3 ReadClientMissionCategoryV3(PacketReader reader)
	{
		return new ClientMissionCategoryV3
		{
			name = reader.ReadString(),
			mission_datas = ReadArrayOfClientMissionDataV3(reader),
			remain_time = reader.ReadUint32()
		};
	}

	/// <summary>
	/// ClientMissionData V1, V2 and V3 share the id, description and two progress values but differ
	/// in the reward. V1 has one RewardData, V2 has one RewardDataV2 with a quantity list, and V3
	/// has a whole RewardData list. V3 also appends an action string and an is_time byte after
	/// is_received.
	/// </summary>
	private static void WriteClientMissionData(PacketWriter writer, ClientMissionData v)
	{
		writer.WriteVaryUlong(v.id);
		writer.WriteString(v.description);
		writer.WriteVaryUlong(v.current_progress);
		writer.WriteVaryUlong(v.max_progress);
		WriteRewardData(writer, v.reward);
		writer.WriteUint8(v.is_received);
	}

	private static ClientMissionData ReadClientMissionData(PacketReader reader)
	{
		return new ClientMissionData
		{
			id = reader.ReadVaryUlong(),
			description = reader.ReadString(),
			current_progress = reader.ReadVaryUlong(),
			max_progress = reader.ReadVaryUlong(),
			reward = ReadRewardData(reader),
			is_received = reader.ReadUint8()
		};
	}

	private static void WriteClientMissionDataV2(PacketWriter writer, ClientMissionDataV2 v)
	{
		writer.WriteVaryUlong(v.id);
		writer.WriteString(v.description);
		writer.WriteVaryUlong(v.current_progress);
		writer.WriteVaryUlong(v.max_progress);
		WriteRewardDataV2(writer, v.reward);
		writer.WriteUint8(v.is_received);
	}

	private static ClientMissionDataV2 ReadClientMissionDataV2(PacketReader reader)
	{
		return new ClientMissionDataV2
		{
			id = reader.ReadVaryUlong(),
			description = reader.ReadString(),
			current_progress = reader.ReadVaryUlong(),
			max_progress = reader.ReadVaryUlong(),
			reward = ReadRewardDataV2(reader),
			is_received = reader.ReadUint8()
		};
	}

	private static void WriteClientMissionDataV3(PacketWriter writer, ClientMissionDataV3 v)
	{
		writer.WriteVaryUlong(v.id);
		writer.WriteString(v.description);
		writer.WriteVaryUlong(v.current_progress);
		writer.WriteVaryUlong(v.max_progress);
		WriteArrayOfRewardData(writer, v.reward);
		writer.WriteUint8(v.is_received);
		writer.WriteString(v.action);
		writer.WriteUint8(v.is_time);
	}

	private static ClientMissionDataV3 ReadClientMissionDataV3(PacketReader reader)
	{
		return new ClientMissionDataV3
		{
			id = reader.ReadVaryUlong(),
			description = reader.ReadString(),
			current_progress = reader.ReadVaryUlong(),
			max_progress = reader.ReadVaryUlong(),
			reward = ReadArrayOfRewardData(reader),
			is_received = reader.ReadUint8(),
			action = reader.ReadString(),
			is_time = reader.ReadUint8()
		};
	}

	/// <summary>
	/// The category name string, then mission id, update amount, completed and received as
	/// variable-length values.
	/// </summary>
	private static void WriteUpdateProgressData(PacketWriter writer, UpdateProgressData v)
	{
		writer.WriteString(v.category_name);
		writer.WriteVaryUlong(v.mission_id);
		writer.WriteVaryUlong(v.update_amount);
		writer.WriteVaryUlong(v.completed);
		writer.WriteVaryUlong(v.received);
	}

	private static UpdateProgressData ReadUpdateProgressData(PacketReader reader)
	{
		return new UpdateProgressData
		{
			category_name = reader.ReadString(),
			mission_id = reader.ReadVaryUlong(),
			update_amount = reader.ReadVaryUlong(),
			completed = reader.ReadVaryUlong(),
			received = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Diamond comes before ticket here and both are variable-length, while GameCurrency sends
	/// ticket first as 32-bit values. The two records cannot be swapped for each other.
	/// </summary>
	private static void WriteStoryCurrencies(PacketWriter writer, StoryCurrencies v)
	{
		writer.WriteVaryUlong(v.diamond);
		writer.WriteVaryUlong(v.ticket);
	}

	private static StoryCurrencies ReadStoryCurrencies(PacketReader reader)
	{
		return new StoryCurrencies
		{
			diamond = reader.ReadVaryUlong(),
			ticket = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// Title and banner strings, three variable-length numbers, the reward list and finally an
	/// active byte.
	/// </summary>
	private static void WriteReaderPassProgress(PacketWriter writer, ReaderPassProgress v)
	{
		writer.WriteString(v.title);
		writer.WriteString(v.banner);
		writer.WriteVaryUlong(v.progress);
		writer.WriteVaryUlong(v.max);
		writer.WriteVaryUlong(v.time_left);
		WriteArrayOfReaderPassReward(writer, v.rewards);
		writer.WriteUint8(v.active);
	}

	private static ReaderPassProgress ReadReaderPassProgress(PacketReader reader)
	{
		return new ReaderPassProgress
		{
			title = reader.ReadString(),
			banner = reader.ReadString(),
			progress = reader.ReadVaryUlong(),
			max = reader.ReadVaryUlong(),
			time_left = reader.ReadVaryUlong(),
			rewards = ReadArrayOfReaderPassReward(reader),
			active = reader.ReadUint8()
		};
	}

	/// <summary>
	/// reward_id is one byte between two variable-length values.
	/// </summary>
	private static void WriteReaderPassReward(PacketWriter writer, ReaderPassReward v)
	{
		writer.WriteVaryUlong(v.required);
		writer.WriteUint8(v.reward_id);
		writer.WriteVaryUlong(v.quantity);
	}

	private static ReaderPassReward ReadReaderPassReward(PacketReader reader)
	{
		return new ReaderPassReward
		{
			required = reader.ReadVaryUlong(),
			reward_id = reader.ReadUint8(),
			quantity = reader.ReadVaryUlong()
		};
	}

	private static void WritePromotionPurchasedStatus(PacketWriter writer, PromotionPurchasedStatus v)
	{
		writer.WriteString(v.promotion_name);
		WriteArrayOfString(writer, v.status);
	}

	private static PromotionPurchasedStatus ReadPromotionPurchasedStatus(PacketReader reader)
	{
		return new PromotionPurchasedStatus
		{
			promotion_name = reader.ReadString(),
			status = ReadArrayOfString(reader)
		};
	}

	/// <summary>
	/// PromotionPurchasedStatus plus a trailing TimeData of four variable-length values.
	/// </summary>
	private static void WritePromotionPurchasedStatusV2(PacketWriter writer, PromotionPurchasedStatusV2 v)
	{
		writer.WriteString(v.promotion_name);
		WriteArrayOfString(writer, v.status);
		WriteTimeData(writer, v.reset_time_remain);
	}

	private static PromotionPurchasedStatusV2 ReadPromotionPurchasedStatusV2(PacketReader reader)
	{
		return new PromotionPurchasedStatusV2
		{
			promotion_name = reader.ReadString(),
			status = ReadArrayOfString(reader),
			reset_time_remain = ReadTimeData(reader)
		};
	}

	/// <summary>
	/// Used outbound by CreateUpdateShopNotification and inbound by RecvShopNotification, both with
	/// key before param.
	/// </summary>
	private static void WritePacketShopNotification(PacketWriter writer, PacketShopNotification v)
	{
		writer.WriteString(v.key);
		writer.WriteString(v.param);
	}

	private static PacketShopNotification ReadPacketShopNotification(PacketReader reader)
	{
		return new PacketShopNotification
		{
			key = reader.ReadString(),
			param = reader.ReadString()
		};
	}

	/// <summary>
	/// A flag byte and a variable-length remaining time.
	/// </summary>
	private static void WriteGalleryUnlockData(PacketWriter writer, GalleryUnlockData v)
	{
		writer.WriteUint8(v.unlockable);
		writer.WriteVaryUlong(v.time_remain);
	}

	private static GalleryUnlockData ReadGalleryUnlockData(PacketReader reader)
	{
		return new GalleryUnlockData
		{
			unlockable = reader.ReadUint8(),
			time_remain = reader.ReadVaryUlong()
		};
	}

	private static void WriteFeedbackRelationData(PacketWriter writer, FeedbackRelationData v)
	{
		writer.WriteString(v.image);
		writer.WriteString(v.message);
	}

	private static FeedbackRelationData ReadFeedbackRelationData(PacketReader reader)
	{
		return new FeedbackRelationData
		{
			image = reader.ReadString(),
			message = reader.ReadString()
		};
	}

	/// <summary>
	/// The categories array sits between the synopsis and the cover.
	/// </summary>
	private static void WriteRecommendStory(PacketWriter writer, RecommendStory v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.title);
		writer.WriteString(v.synopsis);
		WriteArrayOfString(writer, v.categories);
		writer.WriteString(v.cover);
	}

	private static RecommendStory ReadRecommendStory(PacketReader reader)
	{
		return new RecommendStory
		{
			story_id = reader.ReadUint32(),
			title = reader.ReadString(),
			synopsis = reader.ReadString(),
			categories = ReadArrayOfString(reader),
			cover = reader.ReadString()
		};
	}

	/// <summary>
	/// Four variable-length values in day, hour, minute, second order. Nothing here normalises
	/// them, so 90 minutes is sent as 0, 0, 90, 0 rather than 0, 1, 30, 0.
	/// </summary>
	private static void WriteTimeData(PacketWriter writer, TimeData v)
	{
		writer.WriteVaryUlong(v.day);
		writer.WriteVaryUlong(v.hour);
		writer.WriteVaryUlong(v.minute);
		writer.WriteVaryUlong(v.second);
	}

	private static TimeData ReadTimeData(PacketReader reader)
	{
		return new TimeData
		{
			day = reader.ReadVaryUlong(),
			hour = reader.ReadVaryUlong(),
			minute = reader.ReadVaryUlong(),
			second = reader.ReadVaryUlong()
		};
	}

	/// <summary>
	/// A 32-bit story id followed by title, label and image strings.
	/// </summary>
	private static void WriteCheckpointData(PacketWriter writer, CheckpointData v)
	{
		writer.WriteUint32(v.story_id);
		writer.WriteString(v.title);
		writer.WriteString(v.label);
		writer.WriteString(v.image);
	}

	private static CheckpointData ReadCheckpointData(PacketReader reader)
	{
		return new CheckpointData
		{
			story_id = reader.ReadUint32(),
			title = reader.ReadString(),
			label = reader.ReadString(),
			image = reader.ReadString()
		};
	}

	/// <summary>
	/// Two CheckpointData lists, story checkpoints first and user checkpoints second, each with its
	/// own length prefix.
	/// </summary>
	private static void WriteStoryCheckpoint(PacketWriter writer, StoryCheckpoint v)
	{
		WriteArrayOfCheckpointData(writer, v.story_checkpoint);
		WriteArrayOfCheckpointData(writer, v.user_checkpoint);
	}

	private static StoryCheckpoint ReadStoryCheckpoint(PacketReader reader)
	{
		return new StoryCheckpoint
		{
			story_checkpoint = ReadArrayOfCheckpointData(reader),
			user_checkpoint = ReadArrayOfCheckpointData(reader)
		};
	}

	/// <summary>
	/// remain_time is always written, even when have_limit_time is 0. The reward list and MailState
	/// end the record, and ReadMailClientData reads every field unconditionally in the same order.
	/// </summary>
	private static void WriteMailClientData(PacketWriter writer, MailClientData v)
	{
		writer.WriteUint32(v.id);
		writer.WriteUint8(v.type);
		writer.WriteString(v.title);
		writer.WriteString(v.content);
		writer.WriteString(v.sender);
		writer.WriteString(v.create_time);
		writer.WriteUint8(v.have_limit_time);
		writer.WriteVaryUlong(v.remain_time);
		WriteArrayOfCurrencyRewardData(writer, v.rewards);
		WriteMailState(writer, v.state);
	}

	private static MailClientData ReadMailClientData(PacketReader reader)
	{
		return new MailClientData
		{
			id = reader.ReadUint32(),
			type = reader.ReadUint8(),
			title = reader.ReadString(),
			content = reader.ReadString(),
			sender = reader.ReadString(),
			create_time = reader.ReadString(),
			have_limit_time = reader.ReadUint8(),
			remain_time = reader.ReadVaryUlong(),
			rewards = ReadArrayOfCurrencyRewardData(reader),
			state = ReadMailState(reader)
		};
	}

	/// <summary>
	/// A 32-bit id followed by the four state bytes.
	/// </summary>
	private static void WriteMailUpdateStateData(PacketWriter writer, MailUpdateStateData v)
	{
		writer.WriteUint32(v.id);
		WriteMailState(writer, v.state);
	}

	private static MailUpdateStateData ReadMailUpdateStateData(PacketReader reader)
	{
		return new MailUpdateStateData
		{
			id = reader.ReadUint32(),
			state = ReadMailState(reader)
		};
	}

	/// <summary>
	/// Four single-byte flags in the order claimed, favorite, read, deleted.
	/// </summary>
	private static void WriteMailState(PacketWriter writer, MailState v)
	{
		writer.WriteUint8(v.is_claimed);
		writer.WriteUint8(v.is_favorite);
		writer.WriteUint8(v.is_read);
		writer.WriteUint8(v.is_deleted);
	}

	private static MailState ReadMailState(PacketReader reader)
	{
		return new MailState
		{
			is_claimed = reader.ReadUint8(),
			is_favorite = reader.ReadUint8(),
			is_read = reader.ReadUint8(),
			is_deleted = reader.ReadUint8()
		};
	}

	/// <summary>
	/// Every WriteArrayOf helper has this shape: a count from WriteLength, then each element
	/// through its single-item writer. An empty array writes only the count. A null array throws at
	/// v.Length, after the earlier parts of the message are already in the writer.
	/// </summary>
	private static void WriteArrayOfString(PacketWriter writer, string[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			writer.WriteString(v[i]);
		}
	}

	/// <summary>
	/// Every ReadArrayOf helper has this shape: ReadLength gives the count, an array of exactly
	/// that size is allocated and filled in order, and a count of 0 returns an empty array rather
	/// than null. Elements must be read in sequence, because each one ends where the next begins.
	/// </summary>
	private static string[] ReadArrayOfString(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new string[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = reader.ReadString();
		}
		return result;
	}

	private static void WriteArrayOfPacketShopNotification(PacketWriter writer, PacketShopNotification[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WritePacketShopNotification(writer, v[i]);
		}
	}

	private static PacketShopNotification[] ReadArrayOfPacketShopNotification(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new PacketShopNotification[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadPacketShopNotification(reader);
		}
		return result;
	}

	private static void WriteArrayOfMailUpdateStateData(PacketWriter writer, MailUpdateStateData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteMailUpdateStateData(writer, v[i]);
		}
	}

	private static MailUpdateStateData[] ReadArrayOfMailUpdateStateData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new MailUpdateStateData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadMailUpdateStateData(reader);
		}
		return result;
	}

	private static void WriteArrayOfFireBaseParamData(PacketWriter writer, FireBaseParamData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteFireBaseParamData(writer, v[i]);
		}
	}

	private static FireBaseParamData[] ReadArrayOfFireBaseParamData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new FireBaseParamData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadFireBaseParamData(reader);
		}
		return result;
	}

	private static void WriteArrayOfCheckpointData(PacketWriter writer, CheckpointData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteCheckpointData(writer, v[i]);
		}
	}

	private static CheckpointData[] ReadArrayOfCheckpointData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new CheckpointData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadCheckpointData(reader);
		}
		return result;
	}

	private static void WriteArrayOfRewardData(PacketWriter writer, RewardData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteRewardData(writer, v[i]);
		}
	}

	private static RewardData[] ReadArrayOfRewardData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new RewardData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadRewardData(reader);
		}
		return result;
	}

	/// <summary>
	/// Writes an outer count, then for each inner array its own count and elements. For example,
	/// [[a], [b, c]] becomes 2, 1, a, 2, b, c.
	/// </summary>
	private static void WriteArrayOfArrayOfRewardData(PacketWriter writer, RewardData[][] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteArrayOfRewardData(writer, v[i]);
		}
	}

	/// <summary>
	/// Reads the nested form written above. Each inner array's length is independent of the others.
	/// </summary>
	private static RewardData[][] ReadArrayOfArrayOfRewardData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new RewardData[list_size][];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadArrayOfRewardData(reader);
		}
		return result;
	}

	/// <summary>
	/// Each element uses WriteVaryUlong, the same encoding as single UInt64 fields.
	/// </summary>
	private static void WriteArrayOfVaryUlong(PacketWriter writer, UInt64[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			writer.WriteVaryUlong(v[i]);
		}
	}

	private static UInt64[] ReadArrayOfVaryUlong(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new UInt64[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = reader.ReadVaryUlong();
		}
		return result;
	}

	private static void WriteArrayOfBanner(PacketWriter writer, Banner[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteBanner(writer, v[i]);
		}
	}

	private static Banner[] ReadArrayOfBanner(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new Banner[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadBanner(reader);
		}
		return result;
	}

	private static void WriteArrayOfReadingPreview(PacketWriter writer, ReadingPreview[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteReadingPreview(writer, v[i]);
		}
	}

	private static ReadingPreview[] ReadArrayOfReadingPreview(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ReadingPreview[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadReadingPreview(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryCategory(PacketWriter writer, StoryCategory[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryCategory(writer, v[i]);
		}
	}

	private static StoryCategory[] ReadArrayOfStoryCategory(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryCategory[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryCategory(reader);
		}
		return result;
	}

	private static void WriteArrayOfGalleryPreview(PacketWriter writer, GalleryPreview[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteGalleryPreview(writer, v[i]);
		}
	}

	private static GalleryPreview[] ReadArrayOfGalleryPreview(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new GalleryPreview[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadGalleryPreview(reader);
		}
		return result;
	}

	private static void WriteArrayOfContestStory(PacketWriter writer, ContestStory[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteContestStory(writer, v[i]);
		}
	}

	private static ContestStory[] ReadArrayOfContestStory(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ContestStory[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadContestStory(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryEpisodeData(PacketWriter writer, StoryEpisodeData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryEpisodeData(writer, v[i]);
		}
	}

	private static StoryEpisodeData[] ReadArrayOfStoryEpisodeData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryEpisodeData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryEpisodeData(reader);
		}
		return result;
	}

	private static void WriteArrayOfGalleryUnlockData(PacketWriter writer, GalleryUnlockData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteGalleryUnlockData(writer, v[i]);
		}
	}

	private static GalleryUnlockData[] ReadArrayOfGalleryUnlockData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new GalleryUnlockData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadGalleryUnlockData(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPart(PacketWriter writer, StoryPart[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPart(writer, v[i]);
		}
	}

	private static StoryPart[] ReadArrayOfStoryPart(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPart[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPart(reader);
		}
		return result;
	}

	private static void WriteArrayOfHistoryData(PacketWriter writer, HistoryData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteHistoryData(writer, v[i]);
		}
	}

	private static HistoryData[] ReadArrayOfHistoryData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new HistoryData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadHistoryData(reader);
		}
		return result;
	}

	private static void WriteArrayOfHistoryData2(PacketWriter writer, HistoryData2[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteHistoryData2(writer, v[i]);
		}
	}

	private static HistoryData2[] ReadArrayOfHistoryData2(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new HistoryData2[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadHistoryData2(reader);
		}
		return result;
	}

	private static void WriteArrayOfRecommendStory(PacketWriter writer, RecommendStory[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteRecommendStory(writer, v[i]);
		}
	}

	private static RecommendStory[] ReadArrayOfRecommendStory(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new RecommendStory[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadRecommendStory(reader);
		}
		return result;
	}

	private static void WriteArrayOfFeedbackRelationData(PacketWriter writer, FeedbackRelationData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteFeedbackRelationData(writer, v[i]);
		}
	}

	private static FeedbackRelationData[] ReadArrayOfFeedbackRelationData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new FeedbackRelationData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadFeedbackRelationData(reader);
		}
		return result;
	}

	/// <summary>
	/// Takes uint values but writes each one with WriteUint8, and ReadArrayOfUint8 returns them as
	/// uint again. The element type in memory is wider than the field on the wire.
	/// </summary>
	private static void WriteArrayOfUint8(PacketWriter writer, uint[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			writer.WriteUint8(v[i]);
		}
	}

	private static uint[] ReadArrayOfUint8(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new uint[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = reader.ReadUint8();
		}
		return result;
	}

	private static void WriteArrayOfStoryPreview2(PacketWriter writer, StoryPreview2[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPreview2(writer, v[i]);
		}
	}

	private static StoryPreview2[] ReadArrayOfStoryPreview2(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPreview2[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPreview2(reader);
		}
		return result;
	}

	private static void WriteArrayOfInboxEntry(PacketWriter writer, InboxEntry[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteInboxEntry(writer, v[i]);
		}
	}

	private static InboxEntry[] ReadArrayOfInboxEntry(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new InboxEntry[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadInboxEntry(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPassData(PacketWriter writer, StoryPassData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPassData(writer, v[i]);
		}
	}

	private static StoryPassData[] ReadArrayOfStoryPassData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPassData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPassData(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPassCooldownTimer(PacketWriter writer, StoryPassCooldownTimer[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPassCooldownTimer(writer, v[i]);
		}
	}

	private static StoryPassCooldownTimer[] ReadArrayOfStoryPassCooldownTimer(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPassCooldownTimer[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPassCooldownTimer(reader);
		}
		return result;
	}

	private static void WriteArrayOfVideoAdsShop(PacketWriter writer, VideoAdsShop[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteVideoAdsShop(writer, v[i]);
		}
	}

	private static VideoAdsShop[] ReadArrayOfVideoAdsShop(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new VideoAdsShop[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadVideoAdsShop(reader);
		}
		return result;
	}

	private static void WriteArrayOfReferralShopData(PacketWriter writer, ReferralShopData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteReferralShopData(writer, v[i]);
		}
	}

	private static ReferralShopData[] ReadArrayOfReferralShopData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ReferralShopData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadReferralShopData(reader);
		}
		return result;
	}

	private static void WriteArrayOfPromotionEndTime(PacketWriter writer, PromotionEndTime[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WritePromotionEndTime(writer, v[i]);
		}
	}

	private static PromotionEndTime[] ReadArrayOfPromotionEndTime(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new PromotionEndTime[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadPromotionEndTime(reader);
		}
		return result;
	}

	private static void WriteArrayOfPromotionPurchasedStatus(PacketWriter writer, PromotionPurchasedStatus[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WritePromotionPurchasedStatus(writer, v[i]);
		}
	}

	private static PromotionPurchasedStatus[] ReadArrayOfPromotionPurchasedStatus(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new PromotionPurchasedStatus[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadPromotionPurchasedStatus(reader);
		}
		return result;
	}

	private static void WriteArrayOfPromotionPurchasedStatusV2(PacketWriter writer, PromotionPurchasedStatusV2[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WritePromotionPurchasedStatusV2(writer, v[i]);
		}
	}

	private static PromotionPurchasedStatusV2[] ReadArrayOfPromotionPurchasedStatusV2(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new PromotionPurchasedStatusV2[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadPromotionPurchasedStatusV2(reader);
		}
		return result;
	}

	private static void WriteArrayOfUserVoteData(PacketWriter writer, UserVoteData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteUserVoteData(writer, v[i]);
		}
	}

	private static UserVoteData[] ReadArrayOfUserVoteData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new UserVoteData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadUserVoteData(reader);
		}
		return result;
	}

	private static void WriteArrayOfDailyLoginRewardData(PacketWriter writer, DailyLoginRewardData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteDailyLoginRewardData(writer, v[i]);
		}
	}

	private static DailyLoginRewardData[] ReadArrayOfDailyLoginRewardData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new DailyLoginRewardData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadDailyLoginRewardData(reader);
		}
		return result;
	}

	private static void WriteArrayOfClientMissionCategory(PacketWriter writer, ClientMissionCategory[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteClientMissionCategory(writer, v[i]);
		}
	}

	private static ClientMissionCategory[] ReadArrayOfClientMissionCategory(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ClientMissionCategory[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadClientMissionCategory(reader);
		}
		return result;
	}

	private static void WriteArrayOfUpdateProgressData(PacketWriter writer, UpdateProgressData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteUpdateProgressData(writer, v[i]);
		}
	}

	private static UpdateProgressData[] ReadArrayOfUpdateProgressData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new UpdateProgressData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadUpdateProgressData(reader);
		}
		return result;
	}

	private static void WriteArrayOfClientMissionCategoryV2(PacketWriter writer, ClientMissionCategoryV2[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteClientMissionCategoryV2(writer, v[i]);
		}
	}

	private static ClientMissionCategoryV2[] ReadArrayOfClientMissionCategoryV2(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ClientMissionCategoryV2[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadClientMissionCategoryV2(reader);
		}
		return result;
	}

	private static void WriteArrayOfClientMissionCategoryV3(PacketWriter writer, ClientMissionCategoryV3[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteClientMissionCategoryV3(writer, v[i]);
		}
	}

	private static ClientMissionCategoryV3[] ReadArrayOfClientMissionCategoryV3(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ClientMissionCategoryV3[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadClientMissionCategoryV3(reader);
		}
		return result;
	}

	private static void WriteArrayOfMailClientData(PacketWriter writer, MailClientData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteMailClientData(writer, v[i]);
		}
	}

	private static MailClientData[] ReadArrayOfMailClientData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new MailClientData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadMailClientData(reader);
		}
		return result;
	}

	/// <summary>
	/// Same uint[] element type as the Uint8 array helper, but each element is written with
	/// WriteUint32. The helper chosen, not the array type, decides the wire width.
	/// </summary>
	private static void WriteArrayOfUint32(PacketWriter writer, uint[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			writer.WriteUint32(v[i]);
		}
	}

	private static uint[] ReadArrayOfUint32(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new uint[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = reader.ReadUint32();
		}
		return result;
	}

	private static void WriteArrayOfCost(PacketWriter writer, Cost[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteCost(writer, v[i]);
		}
	}

	private static Cost[] ReadArrayOfCost(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new Cost[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadCost(reader);
		}
		return result;
	}

	private static void WriteArrayOfUnlockCond(PacketWriter writer, UnlockCond[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteUnlockCond(writer, v[i]);
		}
	}

	private static UnlockCond[] ReadArrayOfUnlockCond(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new UnlockCond[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadUnlockCond(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPreview(PacketWriter writer, StoryPreview[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPreview(writer, v[i]);
		}
	}

	private static StoryPreview[] ReadArrayOfStoryPreview(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPreview[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPreview(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPreviewWithSubCat(PacketWriter writer, StoryPreviewWithSubCat[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPreviewWithSubCat(writer, v[i]);
		}
	}

	private static StoryPreviewWithSubCat[] ReadArrayOfStoryPreviewWithSubCat(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPreviewWithSubCat[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPreviewWithSubCat(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPreviewWithLanguage(PacketWriter writer, StoryPreviewWithLanguage[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPreviewWithLanguage(writer, v[i]);
		}
	}

	private static StoryPreviewWithLanguage[] ReadArrayOfStoryPreviewWithLanguage(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPreviewWithLanguage[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPreviewWithLanguage(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryPreviewV3(PacketWriter writer, StoryPreviewV3[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryPreviewV3(writer, v[i]);
		}
	}

	private static StoryPreviewV3[] ReadArrayOfStoryPreviewV3(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryPreviewV3[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryPreviewV3(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryProgress(PacketWriter writer, StoryProgress[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryProgress(writer, v[i]);
		}
	}

	private static StoryProgress[] ReadArrayOfStoryProgress(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryProgress[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryProgress(reader);
		}
		return result;
	}

	private static void WriteArrayOfObtainData(PacketWriter writer, ObtainData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteObtainData(writer, v[i]);
		}
	}

	private static ObtainData[] ReadArrayOfObtainData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ObtainData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadObtainData(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryCategory2(PacketWriter writer, StoryCategory2[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryCategory2(writer, v[i]);
		}
	}

	private static StoryCategory2[] ReadArrayOfStoryCategory2(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryCategory2[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryCategory2(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryCategoryWithLanguage(PacketWriter writer, StoryCategoryWithLanguage[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryCategoryWithLanguage(writer, v[i]);
		}
	}

	private static StoryCategoryWithLanguage[] ReadArrayOfStoryCategoryWithLanguage(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryCategoryWithLanguage[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryCategoryWithLanguage(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryCategoryV3(PacketWriter writer, StoryCategoryV3[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryCategoryV3(writer, v[i]);
		}
	}

	private static StoryCategoryV3[] ReadArrayOfStoryCategoryV3(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryCategoryV3[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryCategoryV3(reader);
		}
		return result;
	}

	private static void WriteArrayOfStoryCategoryWithSub(PacketWriter writer, StoryCategoryWithSub[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteStoryCategoryWithSub(writer, v[i]);
		}
	}

	private static StoryCategoryWithSub[] ReadArrayOfStoryCategoryWithSub(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new StoryCategoryWithSub[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadStoryCategoryWithSub(reader);
		}
		return result;
	}

	private static void WriteArrayOfClientMissionData(PacketWriter writer, ClientMissionData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteClientMissionData(writer, v[i]);
		}
	}

	private static ClientMissionData[] ReadArrayOfClientMissionData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ClientMissionData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadClientMissionData(reader);
		}
		return result;
	}

	private static void WriteArrayOfClientMissionDataV2(PacketWriter writer, ClientMissionDataV2[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteClientMissionDataV2(writer, v[i]);
		}
	}

	private static ClientMissionDataV2[] ReadArrayOfClientMissionDataV2(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ClientMissionDataV2[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadClientMissionDataV2(reader);
		}
		return result;
	}

	private static void WriteArrayOfClientMissionDataV3(PacketWriter writer, ClientMissionDataV3[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteClientMissionDataV3(writer, v[i]);
		}
	}

	private static ClientMissionDataV3[] ReadArrayOfClientMissionDataV3(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ClientMissionDataV3[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadClientMissionDataV3(reader);
		}
		return result;
	}

	private static void WriteArrayOfReaderPassReward(PacketWriter writer, ReaderPassReward[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteReaderPassReward(writer, v[i]);
		}
	}

	private static ReaderPassReward[] ReadArrayOfReaderPassReward(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new ReaderPassReward[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadReaderPassReward(reader);
		}
		return result;
	}

	/// <summary>
	/// Each entry is a currency name string and a variable-length quantity, as read inside
	/// MailClientData.
	/// </summary>
	private static void WriteArrayOfCurrencyRewardData(PacketWriter writer, CurrencyRewardData[] v)
	{
		writer.WriteLength(v.Length);
		for (var i=0; i < v.Length; i++)
		{
			WriteCurrencyRewardData(writer, v[i]);
		}
	}

	private static CurrencyRewardData[] ReadArrayOfCurrencyRewardData(PacketReader reader)
	{
		var list_size = reader.ReadLength();
		var result = new CurrencyRewardData[list_size];
		for (var i=0; i < list_size; i++)
		{
			result[i] = ReadCurrencyRewardData(reader);
		}
		return result;
	}

}
