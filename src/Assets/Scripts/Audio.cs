/*
 * Collects string constants, identifiers named for background music and for sound effects of game
 * objects, impacts and outcomes. The class has no behavior and only supplies the text.
 */
using UnityEngine;

public class Audio 
{
	public const string MENU = "music--bgm";

	/// <summary>
	/// Only the quoted text counts: the alignment whitespace before it is not part of the value,
	/// and a change of case or underscore makes a different string.
	/// </summary>
	public const string BUTTON  	         	= "button";
	public const string CUPBOARD_UP_OPEN 	= "cupboard_trap_on";
	public const string CUPBOARD_UP_OFF  	= "cupboard_trap_off";
	public const string CUPBOARD_DOWN_OPEN= "cupboard_door_on";
	public const string CUPBOARD_DOWN_OFF = "cupboard_door_off";
	public const string FRUIT_ROLL        = "fruit_roll";
	public const string HARD_FRUIT_ROLL   = "hard_fruit_roll";
	public const string VEGETABLE_ROLL    = "vegetable_roll";
	public const string PLATE             = "shredding_plate";
	public const string FAN               = "fan";
	public const string CART              = "dinning_cart";
	public const string BREAD             = "bread_up";
    public const string HIT_GROUND        = "hit_ground";
	public const string HIT_GLASS         = "hit_glass";
	public const string HIT_TUBE          = "hit_tube";
	public const string GLASS_FALL        = "glass_fall";
	public const string REFRESH           = "refresh";

	public const string CANNON_SUCK       = "cannon_suck";
    public const string CANNON_LAUNCH     = "cannon_launch";
	public const string SQUASH			  = "squash";

    public const string WIN               = "win";
    public const string FAIL              = "fail";
    public const string POP_UP            = "pop_up";
    public const string UNLOCK            = "unlock";
}
