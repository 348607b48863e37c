/// <summary>
/// Holds static settings used across the program. MODE_TEST gates test-device registration, debug
/// logs and Unity Ads test mode when it equals 1, and STRBANNER is the banner position string
/// passed to the Facebook wrapper. The remaining fields are app and ad placement ids, the remote
/// config database address, store and leaderboard ids, and build values.
/// </summary>
public class Config
{
    public static int MODE_TEST = 0;
    /************BANNER***************/
    public static string STRBANNER = "BOTTOM";
    //admob
    public static string ADMOB_ID_APP = "YOUR_ADMOB_APP_ID";
    public static string ADMOB_BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";
    public static string ADMOB_FULL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    public static string ADMOB_REWARD = "YOUR_ADMOB_REWARD_UNIT_ID";
    //fb
    public static string FB_ID_APP = "YOUR_FB_APP_ID";
    public static string FB_BANNER = "YOUR_FB_BANNER_PLACEMENT_ID";
    public static string FB_FULL = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
    public static string FB_REWARD = "";
    //unity
    public static string UNITY_ID_APP = "YOUR_UNITY_GAME_ID";
    //database url
    public static string FIREBASE_URL = "https://game-config.example/";
    //app link play store
    public static string LINK_APP = "https://play.google.com/store/apps/details?id=com.game.candy.blast.funny";

    public static string NAME_APP = "Candy Blast";

    public static int DAY_RW_END = 236;

    public static string GAMEID = "274";
    public static int VERSION = 101;
    public static string PLATFORM = "ANDROID";
    public static string LEADER_ID = "com.game.candy.blast.funny.highscore";
}
