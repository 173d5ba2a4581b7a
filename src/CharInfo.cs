/*
 * Saved flags for one character: whether it is available and whether it has been seen.
 */
using FullSerializer;

public class CharInfo
{
    [fsProperty("Avail")] public bool IsAvailable;
    [fsProperty("Seen")] public bool IsSeen;
}
