/*
 * Plain data records with public fields and no methods, grouped under a response-data file name.
 * Most classes nest others: HomeStoryData variants hold Banner, preview and category arrays;
 * StoryViewContent variants hold summary, info, gallery and category records; mission categories
 * hold mission data that holds rewards; mail records hold reward and state records. Several types
 * come in numbered or suffixed variants that copy the earlier fields and then add fields or change
 * a field's type, with no inheritance between them. Nothing here holds shared state or needs calls
 * in any order, and every numeric field starts at zero and every string, array or nested reference
 * starts at null when built with new.
 */
using System;
using UnityEngine;

/// <summary>
/// The end time is kept as a raw string, so no date format is checked here and any parsing is left
/// to whoever reads it.
/// </summary>
[Serializable]
public class PromotionEndTime
{
    public string promotion_name;
    public string end_time;
}
    
[Serializable]
public class RewardData
{
    public UInt64 reward_id;
    public UInt64 quantity;
}

/// <summary>
/// Keeps RewardData's reward_id but makes quantity an array, so the two types cannot be assigned to
/// each other and a reader must pick an element; an empty or null array gives no amount at all.
/// </summary>
[Serializable]
public class RewardDataV2
{
    public UInt64 reward_id;
    public UInt64[] quantity;
}

[Serializable]
public class CurrencyRewardData
{
    public string currency;
    public UInt64 quantity;
}

/// <summary>
/// Dates and flags are unsigned 32-bit values, each limited to the range 0 to 4294967295; what the
/// flag bits mean is not defined in this class.
/// </summary>
[Serializable]
public class StoryPart
{
    public string title;
    public string image;
    public UInt32 date_begin;
    public UInt32 date_end;
    public UInt32 flags;
    public Cost[] cost;
}

/// <summary>
/// Value is held as a string whatever the parameter is, with a separate numeric type beside it, so
/// any conversion of value is up to the code reading it.
/// </summary>
[Serializable]
public class FireBaseParamData
{
    public string name;
    public string value;
    public UInt32 type;
}

[Serializable]
public class InboxEntry
{
    public UInt32 msg_id;
    public UInt32 type;
    public string content;
    public UInt32 time;
}

[Serializable]
public class StoryPreview
{
    public UInt32 story_id;
    public string name;
    public string image;
    public string update_status;
    public string update_at;
}

/// <summary>
/// Repeats StoryPreview's fields and adds authors, statuses and is_light_novel.
/// StoryPreviewWithLanguage adds languages, and StoryPreviewV3 adds episode_name and categories.
/// None of them inherits from another, so turning one into another means copying fields one by one.
/// </summary>
[Serializable]
public class StoryPreview2
{
    public UInt32 story_id;
    public string name;
    public string image;
    public string update_status;
    public string update_at;
    public string[] authors;
    public UInt32[] statuses;
    public UInt32 is_light_novel;
}

[Serializable]
public class StoryPreviewWithLanguage
{
    public UInt32 story_id;
    public string name;
    public string image;
    public string update_status;
    public string update_at;
    public string[] authors;
    public UInt32[] statuses;
    public UInt32 is_light_novel;
    public string[] languages;
}

[Serializable]
public class StoryPreviewV3
{
    public UInt32 story_id;
    public string name;
    public string episode_name;
    public string image;
    public string update_status;
    public string update_at;
    public string[] authors;
    public UInt32[] statuses;
    public UInt32 is_light_novel;
    public string[] languages;
    public string[] categories;
}

[Serializable]
public class StoryPreviewWithSubCat
{
    public UInt32 story_id;
    public string name;
    public string image;
    public string update_status;
    public string update_at;
    public string[] sub_categories;
}

[Serializable]
public class ReadingPreview
{
    public UInt32 story_id;
    public string name;
    public string image;
}

/// <summary>
/// Each category variant pairs an id and name with an array of one matching preview type; the
/// suffix on the category decides which preview type its story array holds.
/// </summary>
[Serializable]
public class StoryCategory
{
    public string category_id;
    public string name;
    public StoryPreview[] story;
}

[Serializable]
public class StoryCategory2
{
    public string category_id;
    public string name;
    public StoryPreview2[] story;
}

[Serializable]
public class StoryCategoryWithSub
{
    public string category_id;
    public string name;
    public StoryPreviewWithSubCat[] story;
}

[Serializable]
public class StoryCategoryWithLanguage
{
    public string category_id;
    public string name;
    public StoryPreviewWithLanguage[] story;
}

[Serializable]
public class StoryCategoryV3
{
    public string category_id;
    public string name;
    public StoryPreviewV3[] story;
}

[Serializable]
public class Banner
{
    public string image;
    public string action;
}

[Serializable]
public class StoryProgress
{
    public string key;
    public UInt32 value;
}

/// <summary>
/// StorySummary and StorySummaryV2 have identical fields but are separate types, so a value of one
/// cannot be passed where the other is declared.
/// </summary>
[Serializable]
public class StorySummary
{
    public UInt32 status;
    public UInt32 completed;
    public StoryProgress[] progress;
    public string ending_title;
    public string ending_subtitle;
}

[Serializable]
public class StorySummaryV2
{
    public UInt32 status;
    public UInt32 completed;
    public StoryProgress[] progress;
    public string ending_title;
    public string ending_subtitle;
}

[Serializable]
public class StoryInfo
{
    public string[] author;
    public string[] story_line;
    public string[] image_line;
    public UInt32 status;
    public string mini_story;
}

[Serializable]
public class GalleryPreview
{
    public string label;
    public UInt64 count;
}

[Serializable]
public class ProfileData
{
    public string display_name;
    public string introduce;
    public UInt32 avatar_index;
}

/// <summary>
/// Limit here is a signed int, while UserVideoAdsLimit.limit is unsigned, so moving a value between
/// them needs a cast. For example, -1 cast to UInt32 becomes 4294967295.
/// </summary>
[Serializable]
public class VideoAdsShop
{
    public UInt32 id;
    public string image;
    public int limit;
    public UInt32 price;
    public ObtainData[] obtain;
}

[Serializable]
public class ObtainData
{
    public UInt32 type;
    public string name;
    public UInt32 quantity;
}

[Serializable]
public class UserVideoAdsLimit
{
    public UInt32 shop_id;
    public UInt32 limit;
}

/// <summary>
/// Wraps one ReferralShop together with a purchase flag. That flag is held as an unsigned integer
/// rather than a bool, like the other is_ and favorite fields in this file.
/// </summary>
[Serializable]
public class ReferralShopData
{
    public ReferralShop data;
    public UInt32 is_buy;
}
    
[Serializable]
public class ReferralShop
{
    public UInt32 id;
    public string image;
    public UInt32 person;
    public ObtainData[] obtain;
}

[Serializable]
public class StoryPassData
{
    public UInt32 story_id;
    public UInt32 status;
}

[Serializable]
public class StoryPassCooldownTimer
{
    public UInt32 story_id;
    public UInt64 time;
}

[Serializable]
public class ContestStory
{
    public string category_id;
    public UInt32 story_id;
    public string name;
    public string[] author;
    public string image;
}

[Serializable]
public class UserVoteData
{
    public UInt32 story_id;
    public UInt32 vote_count;
}

[Serializable]
public class StoryEpisodeData
{
    public UInt64 index;
    public UInt64 story_id;
    public string title;
    public string label;
    public UInt64 read_cost;
    public UInt64 status;
}

[Serializable]
public class ShortStoryDetail
{
    public UInt64 story_id;
    public string name;
    public string image;
    public string[] author;
    public string[] artist;
    public UInt32 favorite;
    public UInt64 end_status;
}

/// <summary>
/// Each HomeStoryData variant uses matching preview and category types. From HomeStoryData2 on, a
/// story_ended category sits beside favorite.
/// </summary>
[Serializable]
public class HomeStoryData
{
    public Banner[] banner;
    public StoryPreview[] reading;
    public StoryCategory[] story;
    public StoryCategory favorite;
}
    
[Serializable]
public class HomeStoryData2
{
    public Banner[] banner;
    public StoryPreview2[] reading;
    public StoryCategory2[] story;
    public StoryCategory2 favorite;
    public StoryCategory2 story_ended;
}

[Serializable]
public class HomeStoryData3
{
    public Banner[] banner;
    public StoryPreviewWithLanguage[] reading;
    public StoryCategoryWithLanguage[] story;
    public StoryCategoryWithLanguage favorite;
    public StoryCategoryWithLanguage story_ended;
}

[Serializable]
public class HomeStoryData4
{
    public Banner[] banner;
    public StoryPreviewV3[] reading;
    public StoryCategoryV3[] story;
    public StoryCategoryV3 favorite;
    public StoryCategoryV3 story_ended;
}

/// <summary>
/// Mixes generations: the story array uses StoryCategoryWithSub, while reading and favorite keep
/// the first StoryPreview and StoryCategory types.
/// </summary>
[Serializable]
public class HomeStoryWithSubCategoryData
{
    public Banner[] banner;
    public StoryPreview[] reading;
    public StoryCategoryWithSub[] story;
    public StoryCategory favorite;
}

[Serializable]
public class StoryViewContent
{
    public UInt32 story_id;
    public UInt32 asset_id;
    public UInt32 status;
    public string name;
    public string image;
    public string episode_title;
    public UInt32 cost;
    public UInt32 reset_cost;
    public StorySummary summary;
    public StoryInfo info;
    public GalleryPreview[] gallery;
    public UInt32 favorite;
    public string to_be_continue_title;
    public UInt32 require_ending;
    public StoryCategory recommend_next_story;
}

/// <summary>
/// Differs from StoryViewContent only in the type of summary. StoryViewContentNewLobby then also
/// switches recommend_next_story to StoryCategory2.
/// </summary>
[Serializable]
public class StoryViewContentV2
{
    public UInt32 story_id;
    public UInt32 asset_id;
    public UInt32 status;
    public string name;
    public string image;
    public string episode_title;
    public UInt32 cost;
    public UInt32 reset_cost;
    public StorySummaryV2 summary;
    public StoryInfo info;
    public GalleryPreview[] gallery;
    public UInt32 favorite;
    public string to_be_continue_title;
    public UInt32 require_ending;
    public StoryCategory recommend_next_story;
}

[Serializable]
public class StoryViewContentNewLobby
{
    public UInt32 story_id;
    public UInt32 asset_id;
    public UInt32 status;
    public string name;
    public string image;
    public string episode_title;
    public UInt32 cost;
    public UInt32 reset_cost;
    public StorySummaryV2 summary;
    public StoryInfo info;
    public GalleryPreview[] gallery;
    public UInt32 favorite;
    public string to_be_continue_title;
    public UInt32 require_ending;
    public StoryCategory2 recommend_next_story;
}

[Serializable]
public class StoryOptions
{
    public UInt32 ln_unlock_all_discount;
    public UInt64 ended;
}

[Serializable]
public class StoryOptionsWithLanguage
{
    public UInt32 ln_unlock_all_discount;
    public UInt64 ended;
    public string[] languages;
}

[Serializable]
public class StoryEpisode
{
    public StoryEpisodeData[] episode_datas;
    public UInt32 current;
}

[Serializable]
public class DailyLoginRewardData
{
    public string type;
    public UInt64 amount;
}

/// <summary>
/// The three mission category versions differ only in the mission data type of their array;
/// remain_time is declared as uint, the same type as UInt32.
/// </summary>
[Serializable]
public class ClientMissionCategory
{
    public string name;
    public ClientMissionData[] mission_datas;
    public uint remain_time;
}

[Serializable]
public class ClientMissionCategoryV2
{
    public string name;
    public ClientMissionDataV2[] mission_datas;
    public uint remain_time;
}

[Serializable]
public class ClientMissionCategoryV3
{
    public string name;
    public ClientMissionDataV3[] mission_datas;
    public uint remain_time;
}

/// <summary>
/// Progress is two independent counts. Nothing here clamps current_progress to max_progress or ties
/// is_received to them, so a value of 7 against a max of 5 is representable.
/// </summary>
[Serializable]
public class ClientMissionData
{
    public UInt64 id;
    public string description;
    public UInt64 current_progress;
    public UInt64 max_progress;
    public RewardData reward;
    public UInt32 is_received;
}

[Serializable]
public class ClientMissionDataV2
{
    public UInt64 id;
    public string description;
    public UInt64 current_progress;
    public UInt64 max_progress;
    public RewardDataV2 reward;
    public UInt32 is_received;
}

/// <summary>
/// Unlike the earlier versions, reward is an array of RewardData, so one mission can list several
/// rewards, or none if the array is empty.
/// </summary>
[Serializable]
public class ClientMissionDataV3
{
    public UInt64 id;
    public string description;
    public UInt64 current_progress;
    public UInt64 max_progress;
    public RewardData[] reward;
    public UInt32 is_received;
    public string action;
    public UInt32 is_time;
}

/// <summary>
/// Carries a category name and mission id of the same types as ClientMissionCategory.name and
/// ClientMissionData.id. Here completed and received are UInt64, while the mission's is_received is
/// UInt32.
/// </summary>
[Serializable]
public class UpdateProgressData
{
    public string category_name;
    public UInt64 mission_id;
    public UInt64 update_amount;
    public UInt64 completed;
    public UInt64 received;
}

[Serializable]
public class StoryCurrencies
{
    public UInt64 diamond;
    public UInt64 ticket;
}

/// <summary>
/// Progress, max and each reward's required value are all UInt64, so they can be compared without
/// casts.
/// </summary>
[Serializable]
public class ReaderPassProgress
{
    public string title;
    public string banner;
    public UInt64 progress;
    public UInt64 max;
    public UInt64 time_left;
    public ReaderPassReward[] rewards;
    public uint active;
}

[Serializable]
public class ReaderPassReward
{
    public UInt64 required;
    public UInt32 reward_id;
    public UInt64 quantity;
}
    
[Serializable]
public class PromotionPurchasedStatus
{
    public string promotion_name;
    public string[] status;
}
    
/// <summary>
/// Adds a reset countdown as TimeData to the fields of PromotionPurchasedStatus.
/// </summary>
[Serializable]
public class PromotionPurchasedStatusV2
{
    public string promotion_name;
    public string[] status;
    public TimeData reset_time_remain;
}

[Serializable]
public class PacketShopNotification
{
    public string key;
    public string param;
}

/// <summary>
/// Pairs an unlock flag with a remaining time. Like the other records, nothing here keeps the two
/// fields consistent with each other.
/// </summary>
[Serializable]
public class GalleryUnlockData
{
    public UInt32 unlockable;
    public UInt64 time_remain;
}
    
[Serializable]
public class FeedbackRelationData
{
    public string image;
    public string message;
}

[Serializable]
public class RecommendStory
{
    public UInt32 story_id;
    public string title;
    public string synopsis;
    public string[] categories;
    public string cover;
}

/// <summary>
/// A duration split into four parts rather than one count. Combining them as day*86400 + hour*3600
/// + minute*60 + second turns 1, 2, 3, 4 into 93784 seconds. Nothing here keeps hour under 24 or
/// minute and second under 60.
/// </summary>
[Serializable]
public class TimeData
{
    public UInt64 day;
    public UInt64 hour;
    public UInt64 minute;
    public UInt64 second;
}

[Serializable]
public class CheckpointData
{
    public UInt32 story_id;
    public string title;
    public string label;
    public string image;
}

/// <summary>
/// Holds two arrays of the same CheckpointData type, so entries from either list can be handled by
/// the same code.
/// </summary>
[Serializable]
public class StoryCheckpoint
{
    public CheckpointData[] story_checkpoint;
    public CheckpointData[] user_checkpoint;
}
    
/// <summary>
/// Create_time is a string, while remain_time is an unsigned count with have_limit_time as a
/// separate flag beside it. The rewards use CurrencyRewardData, which names its currency as a
/// string rather than a numeric reward id.
/// </summary>
[Serializable]
public class MailClientData
{
    public UInt32 id;
    public UInt32 type;
    public string title;
    public string content;
    public string sender;
    public string create_time;
    public UInt32 have_limit_time;
    public UInt64 remain_time;
    public CurrencyRewardData[] rewards;
    public MailState state;
}

/// <summary>
/// Reuses the full MailState record, so a state update carries all four flags for one mail id
/// rather than a single changed flag.
/// </summary>
[Serializable]
public class MailUpdateStateData
{
    public UInt32 id;
    public MailState state;
}
    
[Serializable]
public class MailState
{
    public UInt32 is_claimed;
    public UInt32 is_favorite;
    public UInt32 is_read;
    public UInt32 is_deleted;
}
