/*
 * Saved progress for one level: spin flag, best time in milliseconds, and mode, which starts
 * locked.
 */
using FullSerializer;

public class LevelInfo
{
    [fsProperty] public bool Spin;
    [fsProperty("Best")] public int BestTimeMs = 9999000;
    [fsProperty] public LevelMode Mode = LevelMode.Locked;
}
