/*
 * Loads four tables from CSV text assets into static lists, one typed row per non-blank line after
 * the header. Init must run before any list is read. Each row goes through BeanUtils.ToBean, which
 * assigns the split values to the type's public fields by position, so a class's field order must
 * match its file's column order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's tables, read from the CSV files under Resources/CSV
/// </summary>
public static class Data {
    public static List<Fruit> FruitList;
    public static List<JuiceMilestone> JuiceList;
    public static List<LevelSet> LevelSetList;
    public static List<Level> LevelList;

    public static void Init() {
        FruitList = Load<Fruit>("Fruit");
        JuiceList = Load<JuiceMilestone>("Juice");
        LevelSetList = Load<LevelSet>("LevelSet");
        LevelList = Load<Level>("Level");
    }

    static List<T> Load<T>(string name) {
        List<T> list = new List<T>();
        // The text is split on newlines only; the Trim below also strips the carriage return that
        // CRLF files leave.
        string[] lines = Resources.Load<TextAsset>(ResPath.CSV + name).text.Split('\n');
        // the first line names the columns
        for (int i = 1; i < lines.Length; i++) {
            string line = lines[i].Trim();
            if (line.Length > 0) {
                list.Add(BeanUtils.ToBean<T>(line.Split(',')));
            }
        }
        return list;
    }
}

public class Fruit {
    public string name;
    public string uiName;
    public Color uiColor;
    public Color paintColor;
    public Color trailColor;
}

public class JuiceMilestone {
    public int amount;
}

public class LevelSet {
    public int id;
    public int type;
    public int award;
    public int level_01;
    public int level_02;
    public int level_03;
    public int level_04;
    public float[] rotates;

    /// <summary>
    /// This is a property, not a field, so ToBean never fills it. It builds a new array on each
    /// read and drops ids not above zero: 5,6,0,0 gives {5,6} and a levelCount of 2.
    /// </summary>
    public int[] levels {
        get { return System.Array.FindAll(new int[] { level_01, level_02, level_03, level_04 }, l => l > 0); }
    }

    public int levelCount {
        get { return levels.Length; }
    }
}

public class Level {
    public int id;
    public Vector3 cameraPos;
}
