/*
 * Launches the level named in this object's InputField. It records the level and the Star1 run
 * mode in Semaphore, then asks Immortal.Main to load it.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class TestLaunchLevel : MonoBehaviour
{
    public void Launch()
    {
        Semaphore.LastLevelScene = GetComponent<InputField>().text;
        Semaphore.LastRunMode = LevelRunMode.Star1;
        Immortal.Main.LoadLevel(Semaphore.LastLevelScene, "LOADING LEVEL DEBUG", GameScreens.Level, null);
    }
}
