/*
 * Extension helpers for floats, ints, strings and lists. They cover clamping, rounding, parsing
 * that ignores the device's culture, summing, two-digit formatting and name lookups over lists of
 * Unity objects. Each helper stands alone and none of them keeps any state.
 */
using System.Collections.Generic;
using System.Globalization;

public static class DataExtension
{
    public static float Clamp(this float value, float min, float max)
    {
        // NaN fails both comparisons and comes back unchanged. When min is above max, a value
        // below min gives min and any other value gives max: with min 5 and max 1, 3 gives 5 and 7
        // gives 1.
        return value < min ? min : value > max ? max : value;
    }

    public static float Clamp01(this float value)
    {
        return Clamp(value, 0, 1);
    }

    public static int RoundToInt(this float value)
    {
        // Math.Round sends halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
        return UnityEngine.Mathf.RoundToInt(value);
    }

    public static int ParseInt(this string value)
    {
        int result;
        // TryParse sets result to 0 on failure, so null, "" and "1.5" all give 0, the same as a
        // real "0".
        int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        return result;
    }

    public static float ParseFloat(this string value)
    {
        float result;
        // With the invariant culture the decimal mark is always '.', so "1,5" fails and gives 0
        // whatever the device's locale.
        float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        return result;
    }

    public static bool IsBetween(this int value, int min, int max)
    {
        // Both ends are included: 3.IsBetween(1, 3) is true.
        return value >= min && value <= max;
    }

    public static int Sum(this int[] values)
    {
        int sum = 0;
        // A null array throws. In the default unchecked context, a total past int.MaxValue wraps
        // around to a negative number.
        for (int i = 0; i < values.Length; i++)
            sum += values[i];
        return sum;
    }

    public static float Sum(this float[] values)
    {
        float sum = 0;
        for (int i = 0; i < values.Length; i++)
            sum += values[i];
        return sum;
    }

    public static string ToD2(this int value)
    {
        // D2 pads to at least two digits: 5 gives "05", 123 stays "123", and -5 gives "-05".
        return value.ToString("D2");
    }

    public static string Join<T>(this IList<T> list, string separator)
    {
        return string.Join(separator, list);
    }

    public static bool HasElement<T>(this IList<T> list, T element)
    {
        return list.Contains(element);
    }

    public static T FindElement<T>(this IList<T> list, string name) where T : UnityEngine.Object
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The constraint makes != use UnityEngine.Object's operator, so destroyed objects are
            // skipped as well. Names match exactly and case-sensitively, and the first match wins.
            if (list[i] != null && list[i].name == name)
                return list[i];
        }
        return null;
    }

    public static List<T> FindElements<T>(this IList<T> list, string prefix) where T : UnityEngine.Object
    {
        List<T> found = new List<T>();
        for (int i = 0; i < list.Count; i++)
        {
            // An empty prefix matches every non-null element. StartsWith with one string argument
            // compares using the current culture.
            if (list[i] != null && list[i].name.StartsWith(prefix))
                found.Add(list[i]);
        }
        return found;
    }
}
