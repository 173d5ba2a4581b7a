/*
 * Level definition whose Mode, Spin and BestTime properties read and write the matching LevelInfo
 * in Database.Data.Levels, keyed by Scene. Any entry that is missing is created the first time it
 * is accessed.
 */
using SimpleJSON;
using UnityEngine;
using DG.Tweening;

public class LevelDef
{
    public string Name;
    public string Bundle;
    public LevelType Type;
    public int CatchCount;
    public Color Tint;
    public string Scene;

    public float TimeLimit;

    public LevelDef(string key, float time, string name, string bundle = null)
    {
        Scene = key;
        Name = name;
        TimeLimit = time;
        Bundle = bundle;
    }

    /// <summary>
    /// A missing or null entry is replaced by a fresh LevelInfo. Because of this, even reading a
    /// property adds the level to the save data.
    /// </summary>
    private LevelInfo GetInfo()
    {
        if (!Database.Data.Levels.ContainsKey(Scene) || Database.Data.Levels[Scene] == null)
        {
            Database.Data.Levels[Scene] = new LevelInfo();
        }

        return Database.Data.Levels[Scene];
    }

    public LevelMode Mode
    {
        get => GetInfo().Mode;
        set => GetInfo().Mode = value;
    }

    public bool Spin
    {
        get => GetInfo().Spin;
        set => GetInfo().Spin = value;
    }

    public float BestTime
    {
        // The value is stored as whole milliseconds. For example, 12.3456 s is saved as 12346 and
        // reads back as 12.346.
        get => GetInfo().BestTimeMs / 1000f;
        set => GetInfo().BestTimeMs = Mathf.RoundToInt(value * 1000f);
    }

    public void Reset()
    {
        Mode = LevelMode.Locked;
        // Resets the best time to 1000 seconds (1000000 ms).
        BestTime = 1000;
        Spin = false;
    }

    public void Unlock()
    {
        // Only a locked level changes. Setting Spin makes its map marker play the unlock animation
        // once.
        if (Mode == LevelMode.Locked)
        {
            Mode = LevelMode.Unlocked;
            Spin = true;
        }
    }
}
