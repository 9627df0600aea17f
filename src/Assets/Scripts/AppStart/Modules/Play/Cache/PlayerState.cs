/*
 * Lists the player's four states: moving, falling, flying and sleeping.
 */
using UnityEngine;

public enum PlayerState { Move, Fall, Fly, Sleep }
