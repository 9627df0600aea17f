// Stand-in for the Unity engine's Resources and its assets: TextAsset read from the game's
// shipped files, GameObject prefabs built by registered recipes, blank AudioClips. It renders nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        // A placeholder's play time, so that a one-shot sound ends.
        public float length { get { return 1f; } }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".csv", ".txt", ".json", ".bytes" };
        static readonly Dictionary<string, Func<GameObject>> s_recipes = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        // Stand-in API: the recipe builds a fresh hierarchy whose root is inactive.
        public static void Register(string path, Func<GameObject> recipe)
        {
            s_recipes[path] = recipe;
            s_loaded.Remove("GameObject:" + path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (s_loaded.TryGetValue(key, out Object cached))
            {
                return (T)cached;
            }
            string last = path.Substring(path.LastIndexOf('/') + 1);
            Object loaded = null;
            if (typeof(T) == typeof(GameObject))
            {
                if (s_recipes.TryGetValue(path, out Func<GameObject> recipe))
                {
                    loaded = new GameObject(last, recipe);
                }
            }
            else if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        loaded = new TextAsset { name = last, text = File.ReadAllText(file) };
                        break;
                    }
                }
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                loaded = new AudioClip { name = last };
            }
            if (loaded != null)
            {
                s_loaded[key] = loaded;
            }
            return (T)loaded;
        }

        // Object.Instantiate: runs a prefab's recipe and puts the result, active, at the scene's root.
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject prefab = original as GameObject;
            if (prefab == null || !prefab.isPrefab)
            {
                throw new NotSupportedException("The stand-in instantiates prefabs from Resources only: " + original);
            }
            GameObject go = prefab.mRecipe();
            go.name = prefab.name + "(Clone)";
            go.transform.SetParent(null, false);
            if (position.HasValue)
            {
                go.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                go.transform.rotation = rotation.Value;
            }
            go.SetActive(true);
            return go;
        }
    }
}
