/// <summary>
/// Holds string constants for analytics keys. Capitalised values such as Level, Single, Progress,
/// Others, Part and Ad each head a group of lower-case entries, many in _1/_2 pairs. C# string
/// comparison is case-sensitive by default, so AD ("Ad") and ADAD ("ad") are distinct values, and
/// mixed forms such as level_adSuccess_1 and adsuccess must be matched with their exact case. Being
/// const, each value is compiled into the code that uses it.
/// </summary>
public class FlurryKey
{
    public const string LEVEL = "Level";
    public const string LEVEL_START_1 = "level_start_1";
    public const string LEVEL_START_2 = "level_start_2";

    public const string LEVEL_FIRST_PLAY_1 = "level_firstPlay_1";
    public const string LEVEL_FIRST_PLAY_2 = "level_firstPlay_2";

    public const string LEVEL_WIN_1 = "level_win_1";
    public const string LEVEL_WIN_2 = "level_win_2";

    public const string LEVEL_FAIL_1 = "level_fail_1";
    public const string LEVEL_FAIL_2 = "level_fail_2";

    public const string LEVEL_AD_1 = "level_ad_1";
    public const string LEVEL_AD_2 = "level_ad_2";

    public const string LEVEL_AD_READY_1 = "level_adready_1";
    public const string LEVEL_AD_READY_2 = "level_adready_2";

    public const string LEVEL_AD_TAP_1 = "level_adtap_1";
    public const string LEVEL_AD_TAP_2 = "level_adtap_2";

    public const string LEVEL_AD_SUCCESS_1 = "level_adSuccess_1";
    public const string LEVEL_AD_SUCCESS_2 = "level_adSuccess_2";

    public const string LEVEL_BUTTON_1 = "level_button_1";
    public const string LEVEL_BUTTON_2 = "level_button_2";

    public const string SINGLE = "Single";
    public const string PROGRESS = "Progress";
    public const string PROGRESS_LEVEL_1 = "progress_level_1";
    public const string PROGRESS_LEVEL_2 = "progress_level_2";
    public const string PROGRESS_MILESTONE = "progress_milestone";
    public const string PROGRESS_FRUIT = "progress_fruit";
    public const string PROGRESS_JUICE = "progress_juice";

    public const string OTHERS = "Others";
    public const string BUTTONS = "buttons";
    public const string CREDIT = "credit";
    public const string SETTING = "setting";
    public const string SKIN = "skin";
    public const string FOOTMARK = "footmark";
    public const string COLLECTABLES = "collectables";
    public const string APPEAR = "appear";
    public const string GET = "get";

    public const string PART = "Part";
    public const string START_A = "start_a";
    public const string START_B = "start_b";
    public const string START_C = "start_c";
    public const string WIN_A = "win_a";
    public const string WIN_B = "win_b";
    public const string WIN_C = "win_c";
    public const string LOSE_A = "lose_a";
    public const string LOSE_B = "lose_b";
    public const string LOSE_C = "lose_c";

    public const string AD = "Ad";
    public const string AD_VIDEO = "ad_video";
    public const string ADAD = "ad";
    public const string ADREADY = "adready";
    public const string ADTAP = "adtap";
    public const string ADSUCCESS = "adsuccess";
    public const string AD_PAGE = "ad_page";
}
