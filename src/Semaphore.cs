/// <summary>
/// Holds the last level scene and run mode; LastLevel looks up that scene's definition.
/// </summary>
public static class Semaphore
{
    public static string LastLevelScene;
    public static LevelRunMode LastRunMode;

    public static LevelDef LastLevel()
    {
        return Database.GetLevel(LastLevelScene);
    }
}
