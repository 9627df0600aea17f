/*
 * Static helpers shared by the UI code: parsing, inclusive random ranges, colours from 0 to 255
 * channels, null-checked delegate calls, prefab loading, activation and destruction, and
 * PlayerPrefs storage as comma-joined strings. The array readers return null for an absent or
 * empty key. GetIntList and GetBoolArr both read through GetIntArr.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public static class Tools
{
    #region Extensions
    public static int ParseInt(string val)
    {
        // Null or empty text gives 0 before the extension parser is reached.
        if (string.IsNullOrEmpty(val))
            return 0;
        return val.ParseInt();
    }

    public static float ParseFloat(string val)
    {
        if (string.IsNullOrEmpty(val))
            return 0;
        return val.ParseFloat();
    }

    public static bool ParseBool(string val)
    {
        // Any non-zero integer counts as true; empty text parses to 0 and so gives false.
        return ParseInt(val) != 0;
    }

    public static int RandomRange(int min, int max)
    {
        if (min == max)
            return min;
        // Unity's integer Range excludes its max, so passing max + 1 makes both ends reachable.
        // For example, RandomRange(1, 3) returns 1, 2 or 3.
        return UnityEngine.Random.Range(min, max + 1);
    }
    public static long GetNowSecond()
    {
        // Gives local wall-clock time as whole seconds counted from DateTime's zero tick. The
        // division drops the sub-second part.
        return System.DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
    }
    public static Color NewColor(int r, int g, int b, int a = 255)
    {
        // Each channel is multiplied by about 1/255, so 255 gives about 1.0 and 128 gives about
        // 0.502. Alpha defaults to opaque.
        return new Color(r * 0.00392157f, g * 0.00392157f, b * 0.00392157f, a * 0.00392157f);
    }
    #endregion

    #region Platform
    #region Action
    public static void ExecuteAction(Action action)
    {
        if (action != null)
            action();
    }

    public static void ExecuteAction<T>(Action<T> action, T t)
    {
        if (action != null)
            action(t);
    }

    public static void ExecuteAction<T, S>(Action<T, S> action, T t, S s)
    {
        if (action != null)
            action(t, s);
    }
    #endregion
    #region Ad
    public static void ShowAD()
    {
    }

    public static void UpdateADTime()
    {
    }
    #endregion
    #region MISC
    public static GameObject InstantiateRes(string path)
    {
        return Instantiate(LoadPrefab(path));
    }

    public static GameObject LoadPrefab(string path)
    {
        return Resources.Load<GameObject>(path);
    }
    #endregion
    #endregion

    #region Config
    #region Bool
    public static void AddKey(string key)
    {
        // Flurry's Once methods test only whether this key exists. GetBool reads the same stored 1
        // as true.
        PlayerPrefs.SetInt(key, 1);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Only a stored 1 counts as true. The default applies only when the key is absent.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool flag)
    {
        PlayerPrefs.SetInt(key, flag ? 1 : 0);
    }
    #endregion

    #region Object
    public static T GetObject<T>(string key)
    {
        return BeanUtils.ToBean<T>(PlayerPrefs.GetString(key).Split(','));
    }

    public static void SetObject<T>(string key, T obj)
    {
        // Writes the value of every public field, in the order GetFields returns them, as one
        // comma-joined string. GetObject hands the split parts to BeanUtils.ToBean.
        FieldInfo []fields = obj.GetType().GetFields();
        int fLength = fields.Length;
        string[] values = new string[fLength];
        for (int i = 0; i < fLength; i++)
        {
            values[i] = Convert.ToString(fields[i].GetValue(obj));
        }
        PlayerPrefs.SetString(key,string.Join(",",values));
    }
    #endregion

    #region List
    public static void SetList<T>(string key, IList<T> list)
    {
        PlayerPrefs.SetString(key, list.Join(","));
    }

    public static int[] GetIntArr(string key)
    {
        // An absent key reads as an empty string, which splits into one empty entry, so the method
        // returns null. A stored "3,5" gives {3, 5}.
        string[] values = PlayerPrefs.GetString(key).Split(',');
        int iLength = values.Length;
        int[] arr = new int[iLength];
        if (string.IsNullOrEmpty(values[0]))
            return null;

        for (int i = 0; i < iLength; i++)
        {
            arr[i] = values[i].ParseInt();
        }
        return arr;
    }

    public static void SetArr<T>(string key, IList<T> arr)
    {
        PlayerPrefs.SetString(key, arr.Join(","));
    }

    public static List<int> GetIntList(string key)
    {
        int[] arr = GetIntArr(key);
        if (arr == null)
            return new List<int>();
        return new List<int>(arr);
    }

    public static void SetBoolArr(string key, bool[] arr)
    {
        // Flags are stored as "1" or "0". GetBoolArr reads them back through GetIntArr and maps
        // any value above 0 to true.
        int aLength = arr.Length;
        string[] values = new string[aLength];
        for (int i = 0; i < aLength; i++)
        {
            values[i] = arr[i]?"1":"0";
        }
        PlayerPrefs.SetString(key, string.Join(",",values));
    }

    public static bool[] GetBoolArr(string key)
    {
        int []arr = GetIntArr(key);
        if (arr == null)
            return null;

        int aLength = arr.Length;
        bool[] arr2 = new bool[aLength];
        for (int i = 0; i < aLength; i++)
        {
            arr2[i] = arr[i] > 0;
        }
        return arr2;
    }
    #endregion
    #endregion

    #region Misc
    public static void Active(GameObject go, bool active)
    {
        // Skips null and calls SetActive only when the state actually changes.
        if (go != null && go.activeSelf != active)
            go.SetActive(active);
    }

    public static GameObject Instantiate(GameObject go, Vector3 position, Quaternion rotation)
    {
        return UnityEngine.Object.Instantiate(go, position, rotation) as GameObject;
    }

    public static GameObject Instantiate(GameObject go)
    {
        return UnityEngine.Object.Instantiate(go) as GameObject;
    }

    public static GameObject DestroyGO(GameObject go, float t = 0)
    {
        if (go != null)
        {
            // Destroy takes effect at the end of the frame, so unparenting first removes the
            // object from its parent's children right away. The method returns null so callers can
            // clear their reference in one assignment.
            go.transform.parent = null;
            UnityEngine.Object.Destroy(go, t);
        }
        return null;
    }

    public static IList<GameObject> DestroyGOs(IList<GameObject> gos, float t = 0)
    {
        if (gos != null)
        {
            // Every entry must be non-null, because each one is dereferenced without a check.
            for (int i = 0; i < gos.Count; i++)
            {
                gos[i].transform.parent = null;
                UnityEngine.Object.Destroy(gos[i], t);
            }
        }
        return null;
    }
    #endregion
}
