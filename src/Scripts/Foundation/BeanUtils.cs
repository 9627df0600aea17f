/*
 * Creates a T with its parameterless constructor and fills its public instance fields from a row
 * of strings by position. Each value is parsed according to its field's type.
 */
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// A row of strings into an object's public fields, in order
/// </summary>
public static class BeanUtils
{
    public static T ToBean<T>(string[] values)
    {
        object bean = Activator.CreateInstance(typeof(T));
        FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
        // Stops at the shorter of the two: extra values are ignored, and fields without a value
        // keep their defaults.
        for (int i = 0; i < fields.Length && i < values.Length; i++)
        {
            fields[i].SetValue(bean, Parse(fields[i].FieldType, values[i].Trim()));
        }
        return (T)bean;
    }

    /// <summary>
    /// Colours are written as RRGGBB, vectors and arrays as items split by ';'
    /// </summary>
    private static object Parse(Type type, string value)
    {
        if (type == typeof(int))
            return Tools.ParseInt(value);
        if (type == typeof(float))
            return Tools.ParseFloat(value);
        // True for exactly "True"; otherwise Tools.ParseBool decides.
        if (type == typeof(bool))
            return value == bool.TrueString || Tools.ParseBool(value);
        if (type == typeof(Color))
            return Tools.NewColor(Convert.ToInt32(value.Substring(0, 2), 16),
                Convert.ToInt32(value.Substring(2, 2), 16), Convert.ToInt32(value.Substring(4, 2), 16));
        if (type == typeof(Vector3))
        {
            float[] v = (float[])Parse(typeof(float[]), value);
            // Fewer than three items give the zero vector: "1;2.5;3" gives (1, 2.5, 3), while
            // "1;2" gives zero.
            return v.Length < 3 ? Vector3.zero : new Vector3(v[0], v[1], v[2]);
        }
        if (type.IsArray)
        {
            string[] items = string.IsNullOrEmpty(value) ? new string[0] : value.Split(';');
            Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                arr.SetValue(Parse(type.GetElementType(), items[i].Trim()), i);
            }
            return arr;
        }
        // Any other type, string among them, receives the trimmed text as is.
        return value;
    }
}
