// Stand-in for the Unity engine's Application, Debug, the attributes the code carries and
// WaitForEndOfFrame. It renders nothing; Debug writes to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// This is a folder under the system temp path, unlike Unity's fixed per-application
        /// folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.Combine(Path.GetTempPath(), "unity-standin");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // The game has one scene; the stand-in only says it was asked.
        public static void LoadLevel(int index) { Console.WriteLine("[application] LoadLevel(" + index + ")"); }
    }

    public static class Debug
    {
        // A release player.
        public static bool isDebugBuild { get { return false; } }

        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
