/*
 * Gathers fixed identifiers for third-party services. They cover the game and an attribution key,
 * an iOS app ID, and per-platform ad unit IDs for banner, interstitial, rewarded and app-open ads.
 * They also cover web ad client settings, video ad network IDs, and login, push notification and
 * purchase-tracking values. Every member is static readonly, so each value is set once when the
 * class is first used and cannot be reassigned.
 */
using UnityEngine;

public static class PluginInfo
{
    public static readonly string GAMEINDYGameID = "YOUR_GAME_ID";
    public static readonly string GameCodeName = "buzzde";
    public static readonly string AppsFlyerGAMEINDYKey = "YOUR_APPSFLYER_KEY";

    public static readonly string AppIDIOS = "YOUR_IOS_APP_ID";

    /// <summary>
    /// Ad unit IDs come in Android and iOS pairs for each ad format.
    /// </summary>
    public static readonly string AdMobBannerAdIDAndroid = "YOUR_ADMOB_BANNER_ID_ANDROID";
    public static readonly string AdMobBannerAdIDIOS = "YOUR_ADMOB_BANNER_ID_IOS";

    public static readonly string AdMobInterstitialAdIDAndroid = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
    public static readonly string AdMobInterstitialAdIDIOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";

    /// <summary>
    /// Rewarded ads have three IDs per platform: a general one, one for entering a story and one
    /// for ads tokens.
    /// </summary>
    public static readonly string AdMobRewardedAdIDAndroid = "YOUR_ADMOB_REWARDED_ID_ANDROID";
    public static readonly string AdMobRewardedAdIDAndroidEnterStory = "YOUR_ADMOB_REWARDED_ENTER_STORY_ID_ANDROID";
    public static readonly string AdMobRewardedAdIDAndroidAdsToken = "YOUR_ADMOB_REWARDED_ADS_TOKEN_ID_ANDROID";
    public static readonly string AdMobRewardedAdIDIOS = "YOUR_ADMOB_REWARDED_ID_IOS";
    public static readonly string AdMobRewardedAdIDIOSEnterStory = "YOUR_ADMOB_REWARDED_ENTER_STORY_ID_IOS";
    public static readonly string AdMobRewardedAdIDIOSAdsToken = "YOUR_ADMOB_REWARDED_ADS_TOKEN_ID_IOS";

    /// <summary>
    /// App-open ads have only an Android ID here.
    /// </summary>
    public static readonly string AdmobAppOpenIdAndroid = "YOUR_ADMOB_APP_OPEN_ID_ANDROID";

    public static readonly string GoogleH5Client = "YOUR_GOOGLE_H5_CLIENT";
    public static readonly string GoogleH5Channel = "YOUR_GOOGLE_H5_CHANNEL";
    public static readonly string GoogleH5SecretKey = "YOUR_GOOGLE_H5_SECRET_KEY";
    /// <summary>
    /// Each video ad network has an app ID plus a second value, such as a placement, signature or
    /// zone, for each platform.
    /// </summary>
    public static readonly string UnityVideoAdIDAndroid = "YOUR_UNITY_ADS_ID_ANDROID";
    public static readonly string UnityVideoAdIDIOS = "YOUR_UNITY_ADS_ID_IOS";
    public static readonly string VungleVideoAdIDAndroid = "YOUR_VUNGLE_APP_ID_ANDROID";
    public static readonly string VungleVideoPlacementAndroid = "YOUR_VUNGLE_PLACEMENT_ANDROID";
    public static readonly string VungleVideoAdIDIOS = "YOUR_VUNGLE_APP_ID_IOS";
    public static readonly string VungleVideoPlacementIOS = "YOUR_VUNGLE_PLACEMENT_IOS";
    public static readonly string ChartboostVideoAdIDAndroid = "YOUR_CHARTBOOST_APP_ID_ANDROID";
    public static readonly string ChartboostVideoAdKeyAndroid = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";
    public static readonly string ChartboostVideoAdIDIOS = "YOUR_CHARTBOOST_APP_ID_IOS";
    public static readonly string ChartboostVideoAdKeyIOS = "YOUR_CHARTBOOST_APP_SIGNATURE_IOS";
    public static readonly string AdColonyVideoAdIDAndroid = "YOUR_ADCOLONY_APP_ID_ANDROID";
    public static readonly string AdColonyVideoAdKeyAndroid = "YOUR_ADCOLONY_ZONE_ID_ANDROID";
    public static readonly string AdColonyVideoAdIDIOS = "YOUR_ADCOLONY_APP_ID_IOS";
    public static readonly string AdColonyVideoAdKeyIOS = "YOUR_ADCOLONY_ZONE_ID_IOS";
    /// <summary>
    /// Login, push notification and purchase-tracking identifiers follow.
    /// </summary>
    public static readonly string LineChannelID = "YOUR_LINE_CHANNEL_ID";
    public static readonly string PushNotificationAppID = "YOUR_PUSH_APP_ID";
    public static readonly string PushNotificationGCNNumber = "YOUR_PUSH_SENDER_ID";
    public static readonly string PushNotificationClientToken = "YOUR_PUSH_CLIENT_TOKEN";
    public static readonly string AdjustAppToken = "YOUR_ADJUST_APP_TOKEN";
    /// <summary>
    /// Unlike the other entries, this one is a number array rather than a string.
    /// </summary>
    public static readonly long[] AdjustSecretKey = {0, 0, 0, 0, 0};
    public static readonly string AdjustPurchaseToken = "YOUR_ADJUST_PURCHASE_TOKEN";
    public static readonly string CSPConnectorID = "YOUR_CSP_CONNECTOR_ID";
}
