/*
 * Groups resource name constants into nested classes by kind, so callers write Name.Panel.PAUSE or
 * Name.Effect.JIANGLI; the Prefab and Dialog groups have no entries.
 */
using UnityEngine;

public class Name {
    public class Prefab
    {
    }

    /// <summary>
    /// Panel values are bare names without a folder; ResPath keeps folder prefixes such as
    /// UI/Panel/ separately.
    /// </summary>
    public class Panel
    {
        public const string PAUSE = "Pause";
        public const string EXIT = "Exit";
        public const string LOADING = "Loading";
        public const string MAIN_MENU = "MainMenu";
        public const string SETTING = "Setting";
        public const string DAILY_BONUS = "DailyBonus";
        public const string SPECIAL_OFFER = "SpecialOffer";
        public const string RATE = "Rate";
    }

    public class Dialog
    {
    }

    public class Widget
    {
        public const string JUICE = "Juice";
    }

    /// <summary>
    /// Effect names come in two families by prefix: effect_baoZha_ with six suffixed variants and
    /// TK_teXiao_diMianBao_01_ with five, the second having no lan form. Two effect_daoJu_ entries
    /// follow.
    /// </summary>
    public class Effect
    {
        public const string BAOZHA_BAI = "effect_baoZha_bai";
        public const string BAOZHA_HONG = "effect_baoZha_hong";
        public const string BAOZHA_HUANG = "effect_baoZha_huang";
        public const string BAOZHA_LAN = "effect_baoZha_lan";
        public const string BAOZHA_LV = "effect_baoZha_lv";
        public const string BAOZHA_ZI = "effect_baoZha_zi";
        public const string DIMIAN_BAI = "TK_teXiao_diMianBao_01_bai";
        public const string DIMIAN_HONG = "TK_teXiao_diMianBao_01_hong";
        public const string DIMIAN_HUANG = "TK_teXiao_diMianBao_01_huang";
        public const string DIMIAN_LV = "TK_teXiao_diMianBao_01_lv";
        public const string DIMIAN_ZI = "TK_teXiao_diMianBao_01_zi";
        public const string JIANGLI = "effect_daoJu_jiangLiBao";
        public const string JIANGLI_QIU = "effect_daoJu_jiangLiBao_qiu";
    }
}
