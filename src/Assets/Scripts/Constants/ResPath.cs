/*
 * Holds folder prefixes, each ending in a slash so a file name can be appended directly; nested
 * entries repeat their parent, e.g. UI_PANEL is UI followed by "Panel/" and LEVEL is GAME followed
 * by "Level/".
 */
using UnityEngine;



public class ResPath
{
    public const string AUDIO = "Audio/";
    public const string CSV = "CSV/";
    public const string UI = "UI/";
    public const string UI_DIALOG = "UI/Dialog/";
    public const string UI_PANEL = "UI/Panel/";
    public const string UI_WIDGET = "UI/Widget/";
    public const string UI_EFFECT = "UI/Effect/";
	public const string GAME = "Game/";
	public const string CHARACTER = "Game/Character/";
	public const string PREFAB = "Game/Prefab/";
	public const string LEVEL = "Game/Level/";
    public const string EFFECT = "Game/Effect/";
  
}
