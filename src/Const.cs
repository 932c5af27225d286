/*
 * Holds shared fixed strings, numbers and small lookup helpers: keys and names, chat text size and
 * style lookups, per-story key and link builders, and a choice between two recommendation
 * endpoints by server channel. Everything is static, so callers read it without any setup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Const
{
    public static readonly string CONTEST_CATEGORY_NAME = "ผลงานประกวดแฟนฟิกชั่น";
    public static readonly int CONTEST_VOTE_COST = 1; //ราคาโหวต 1 ขีด
    public static readonly string LAST_READ_TO_BE_CONTINUE_PREFIX = "lastReadToBeContinue";
    public static readonly string NO_ADS_SHOW_NOTI_KEY = "noti_noads";
    public static readonly string ALLOW_NOTIFICATION_KEY = "allow_noti";
    public static readonly string ALLOW_NOTIFICATION_CANCEL_KEY = "allow_noti_cancel";
    public static readonly string[] GAMEPLAY_SCENE_NAME = { "Home", "Novel", "Chat2", "LightNovel" };
    public static readonly string SHOP_VIDEO_ADS_NOTI_KEY = "shop_video_ads_notice";
    public static readonly string SHOP_DAILY_LOGIN_NOTI_KEY = "shop_daily_login_notice";
    public static readonly string HOME_TUTORIAL_KEY = "home_tutorial";
    public static readonly string VN_TUTORIAL_KEY = "vn_tutorial";
    public static readonly string CHAT_TUTORIAL_KEY = "chat_tutorial";
    public static readonly string RECOMMENDED_STORY_ID = "แนะนำ";
    public static readonly string CONTINUE_NOTICE_EXPIRE_KEY = "continue_expired";
    public static readonly string PUSH_NOTI_LOGIN_1_DAY = "login_1";
    public static readonly string PUSH_NOTI_LOGIN_3_DAY = "login_3";
    public static readonly string PUSH_NOTI_MAX_ENERGY = "max_energy";

    /// <summary>
    /// Named chat sizes map to point sizes, which GetChatFontSize hands back as strings.
    /// </summary>
    private static Dictionary<string, int> CHAT_FONT_SIZE = new Dictionary<string, int>()
    {
        { "small", 42 },
        { "medium", 65 },
        { "large", 95 }
    };

    /// <summary>
    /// Maps style names to the tag names that GetChatFontStyle hands back.
    /// </summary>
    private static Dictionary<string, string> CHAT_FONT_STYLE = new Dictionary<string, string>()
    {
        { "italic", "i" },
        { "bold", "b" },
        { "underline", "u" },
        { "color", "color" },
        { "size", "size" }
    };

    public static readonly string GENDER_POLL_KEY = "gender_poll";
    public const string SCHOOL_HOLIDAY_PROMOTION_NAME = "school_holiday";
    public const string NEWBIE_DIAMOND_PROMOTION_NAME = "newbie";
    public const string NEWBIE_TICKET_PROMOTION_NAME = "newbie_ticket";
    public static readonly string NEWBIE_POPUP_CLOSE_KEY = "newbie_promotion_close";
    public static readonly string OPEN_UNLOCK_ALL_TYPE_KEY = "open_unlock_all";

    /// <summary>
    /// For story 42 the key is story_language_42.
    /// </summary>
    public static string GetStorySelectLanguageKey(int storyId) => $"story_language_{storyId}";
    /// <summary>
    /// A known name gives its number as text, so medium gives 65. Any other input, such as 30,
    /// comes back unchanged, which lets callers pass raw sizes through.
    /// </summary>
    public static string GetChatFontSize(string size_text) => CHAT_FONT_SIZE.ContainsKey(size_text) ? CHAT_FONT_SIZE[size_text].ToString() : size_text;
    /// <summary>
    /// Unknown style names give an empty string rather than throwing.
    /// </summary>
    public static string GetChatFontStyle(string style_name) => CHAT_FONT_STYLE.ContainsKey(style_name) ? CHAT_FONT_STYLE[style_name].ToString() : "";

    public static string GetDeepLinksToStory(int storyId)
    {
        return string.Format("https://stories.example/read/{0}", storyId);
    }

    public static readonly string[] REQUEST_RECOMMEND_API = { "https://api-dev.example/recommend", "https://api.example/recommend" };
    public static readonly string[] RECOMMEND_CLICK_API = { "https://api-dev.example/clicked", "https://api.example/clicked" };

    /// <summary>
    /// Channels above 1 pick the second entry, while 0, 1 and negative values pick the first; for
    /// example, channel 2 gives index 1.
    /// </summary>
    public static string GetRecommendAPIUrl(int serverChanel)
    {
        int idx = serverChanel > 1 ? 1 : 0;
        return REQUEST_RECOMMEND_API[idx];
    }

    /// <summary>
    /// Uses the same channel rule as GetRecommendAPIUrl, applied to the click-tracking list.
    /// </summary>
    public static string GetRecommendClickAPIUrl(int serverChanel)
    {
        int idx = serverChanel > 1 ? 1 : 0;
        return RECOMMEND_CLICK_API[idx];
    }

    public static string TOOL_VERSION = "3.4.1";
    public static string[] SCENE_NOT_SHOW_OPEN_ADS = new string[] { "FirstOpen", "Login", "PreConsent", "Logo" };
}
