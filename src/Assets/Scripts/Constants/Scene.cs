/*
 * Declares an empty Scene class with no members.
 */
using UnityEngine;

public class Scene
{
    
}
