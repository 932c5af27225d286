/*
 * Shared game constants: enums for currency kinds, shop acquisition kinds and bindable accounts,
 * string keys, novel text speed presets, chat balloon speed steps, and a struct holding free and
 * paid diamond counts.
 */
using UnityEngine.Assertions;

public static class GameType
{
    public enum CurrencyType
    {
        None             = 0,
        Diamond          = 1, //無料＋有料
        Ticket           = 2, //チケット
        AdsToken         = 3, //広告トークン
        NonFreeDiamond   = 4, //有料ダイアモンド
        Ads              = 5, //サファリパークで使用。広告による誘導カウント。直接広告視聴ではない
    }


    public enum ShopObtainType
    {
        Currency  = 0, //通貨
    }


    //広告インターバル表示時間
    public static readonly string KEY_ADINTERSTITIAL_TIME = "video_adinterstitial_time";
    //お知らせリンクからのお知らせ画面連続起動を防ぐ為のフラグ 1なら有効 0なら無効
    public static readonly string KEY_ENABLED_CAFE = "enabled_cafe";
    //最速のノベルパートの文字送り速度
    public static readonly float FASTEST_NOVEL_TEXT_SPEEDS = -1f;
    /// <summary>
    /// Three presets; the last uses the -1 fastest value, and every entry keeps delayDivider at 1.
    /// </summary>
    public static readonly GameState.NovelSpeed[] NOVEL_SPEEDS =
    {
        new GameState.NovelSpeed { textSpeed = 0.03f, delayDivider = 1f },
        new GameState.NovelSpeed { textSpeed = 0.01f, delayDivider = 1f },
        new GameState.NovelSpeed { textSpeed = FASTEST_NOVEL_TEXT_SPEEDS, delayDivider = 1f }
    };
    public static readonly float[] CHAT_BALLOON_SPEEDS =
    {
        1f,
        2f,
        3f,
        4f,
        5f
    };

    //会話確認ダイアログが表示されたかどうかのキー
    public static readonly string KEY_ACCEPT_POLICY_DIALOG = "accept_policy_dialog";

    /// <summary>
    /// Values are implicit, 0 to 4 in declaration order, so reordering changes each member's
    /// number.
    /// </summary>
    public enum BindAccounts {
        Facebook,
        Line,
        Apple,
        GameIndyID,
        Google,
    }

    /// <summary>
    /// Free and paid diamonds are kept as separate counts.
    /// </summary>
    public struct DiamondStruct
    {
        public int free;
        public int nonFree;
    }
}
