/// <summary>
/// Holds constant URL strings for the two store pages, the contact page, the terms of service and
/// the privacy policy.
/// </summary>
public static class Link {
    public const string GAME_PLAYSTORE_LINK = "market://details?id=com.example.app";
    public const string GAME_APPSTORE_LINK = "itms://itunes.apple.com/app/id0000000000";
    public const string CONTACT_US_LINK = "https://m.me/ExamplePage/";
    public const string TERM_LINK = "https://www.studio.example/legal/terms-of-service/";
    public const string POLICY_LINK = "https://www.studio.example/legal/privacy-policy/";
}
