/*
 * Sends Unity Analytics custom events through static methods for level results, level starts,
 * cancels, character unlocks, one special level and card play counts. Each method builds an event
 * name from its arguments and attaches a small parameter dictionary. Main refers to the live
 * component from Start until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Analytics service is available here.
/// 
/// There are separate methods for different situations,
/// here is a full list:
/// 
/// Level result:
/// {scene}_{mode}_star
/// {scene}_{mode}_nostar
/// 
/// Level start/abort:
/// {scene}_{mode}_{start|cancel}
/// 
/// Character unlocked:
/// CharUnlock_{id}
/// 
/// Cthulhu lvl:
/// CthulhuLvl
/// 
/// Cards played on exit:
/// ExitCardbox
/// 
/// </summary>
public class MyAnalytics : MonoBehaviour
{
    public static MyAnalytics Main;
    
	// Use this for initialization
	void Start ()
    {
        Main = this;
	}

    void OnDestroy()
    {
        Main = null;
    }

    IEnumerator Tick()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(3.0f);
        }
    }
    
    public static void LogScreen(string scr)
    {
    }
    
    public static void LogStar(string scene, int mode, int coins, float elapsedTime, int candy, int guide)
    {
        // For scene "Forest" and mode 2 the event name is "Forest_2_star". Of the arguments, only
        // the save's PlayTime is attached, under the key "played".
        string name = string.Format("{0}_{1}_star", scene, mode);
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
            { "played", Database.Data.PlayTime },
        });
    }

    public static void LogNoStar(string scene, int mode, int coins, float elapsedTime, int candy)
    {
        // The no-star event carries an empty parameter dictionary.
        string name = string.Format("{0}_{1}_nostar", scene, mode);
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
        });
    }

    public static void LogStartLevel(string scene, LevelRunMode mode)
    {
        // LevelRunMode formats as its enum member name, so the event reads
        // {scene}_{MemberName}_start.
        string name = string.Format("{0}_{1}_start", scene, mode);
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
        });
    }

    public static void LogCancelLevel(string scene, LevelRunMode mode, int coins, float elapsedTime, int candy, int guide)
    {
        // Only elapsedTime is sent, under the key "time".
        string name = string.Format("{0}_{1}_cancel", scene, mode);
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
            { "time", elapsedTime},
        });
    }

    public static void LogCharUnlock(Protagonist id)
    {
        // Protagonist formats as its member name. The event carries totals from Database.Data for
        // play time, candy, yarn and money.
        string name = string.Format("CharUnlock_{0}", id);
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
            { "played", Database.Data.PlayTime },
            { "candy_all", Database.Data.CandyTotal },
            { "yarn_all", Database.Data.GuideTotal },
            { "money_all", Database.Data.CoinsTotal }
        });
    }

    public static void LogCthulhuLevel()
    {
        // string.Format with no placeholders returns the text unchanged.
        string name = string.Format("CthulhuLvl");
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
            { "played", Database.Data.PlayTime },
        });
    }

    public static void LogCardsPlayed(int cardsPlayed)
    {
        var name = "ExitCardbox";
        Analytics.CustomEvent(name, new Dictionary<string, object>
        {
            { "cards_played", cardsPlayed }
        });
    }
}
