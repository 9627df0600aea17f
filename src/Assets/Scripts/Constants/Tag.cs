/*
 * String constants named as object tags; ComponentExtension.IsTagOf can test a component against
 * one.
 */
using UnityEngine;

public class Tag
{
	public const string PLAYER = "Player";
	public const string STAGE = "Stage";
	public const string END = "End";
	public const string ENEMY = "Enemy";
    public const string INTERVAL = "Interval";
    public const string GLASS = "Glass";
}
