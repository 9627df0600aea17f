/*
 * Lists key names for saved settings and progress, covering sound and music switches, rating
 * state, level and fruit progress, login and award timing, and juice amounts. Platform's bonus
 * code uses its own literal keys rather than these.
 */
using UnityEngine;

public class PrefsKey {

    public const string SOUND = "Sound";
    public const string MUSIC = "Music";
    public const string FRUIT = "Fruit";
    public const string JUICE = "Juice";
    public const string HAS_RATED = "HasRated";
    public const string RATE_SHOWED = "RateShowed";
    public const string CURRENT_LEVEL = "CurrentLevel";
    public const string FRUIT_UNLOCK = "FruitUnlock"; 
    public const string LAST_LOGIN = "LastLogin";
    public const string DAY = "Day";
    public const string CURRENT_JUICE = "CurrentJuice";
    public const string LAST_AWARD = "LastAward";
    public const string NEXT_AWARD = "NextAward";
    public const string REMAIN_JUICE = "RemainJuice";

    public const string CUR_UNLOCK = "CurUnlock";
    public const string FIRST_OPEN = "FirstOpen";
   
}
