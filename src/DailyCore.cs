/*
 * Drives the daily-challenge screen. A coroutine started in Awake waits for time sync, then once a
 * second updates the button, message, countdown, shine and chests from TrueTime. If time is not
 * synced, it shows an error and stops. Starting picks a stored or random unlocked level, records
 * it for restart, and loads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyCore : MonoBehaviour
{
    public TMPro.TextMeshProUGUI Message;
    public TMPro.TextMeshProUGUI Countdown;
    public Button StartButton;
    public GameObject Shine;

    public DailyChestView[] Chests;

    private void Awake()
    {
        Message.text = Local.T._("Please wait...");
        StartCoroutine(Ticker());

        Shine.Off();
    }

    private void Start()
    {
        RefreshChests();
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    private void RefreshChests()
    {
        int day = TrueTime.GetDayNum();

        for (int i = 0; i < Chests.Length; i++)
        {
            Chests[i].Refresh(day);
        }
    }

    private IEnumerator Ticker()
    {
        // Polls every 0.1 seconds until the sync finishes, so IsSync below reflects its result.
        while (TrueTime.SyncInProgress)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The enabled check runs after each one-second wait, so disabling the component ends the
        // loop.
        while (enabled)
        {
            if (TrueTime.IsSync())
            {
                if (TrueTime.IsDailyAvailable())
                {
                    StartButton.interactable = true;
                    // When TrueTime reports failure, FirstDaily is reset to the current server
                    // time before the start prompt shows.
                    if (TrueTime.IsFailed())
                    {
                        ResetDaily();
                    }
                    Message.text = Local.T._("Daily challenge is available");
                    Countdown.text = Local.T._("START");

                    Shine.On();
                }
                else
                {
                    Shine.Off();

                    StartButton.interactable = false;
                    Message.text = Local.T._("Daily challenge available in");
                    Countdown.text = TrueTime.Format(TrueTime.GetDailyCountdown());
                }

                RefreshChests();

                yield return new WaitForSeconds(1f);
            }
            else
            {
                StartButton.interactable = false;
                Message.text = Local.T._("Error: No connection to the Time server");
                Countdown.text = Local.T._("---");
                // Break ends the coroutine, so the error stays on screen and this coroutine does
                // not retry.
                break;
            }
        }
    }

    private void ResetDaily()
    {
        Database.Data.FirstDaily = TrueTime.GetTrueTime();
    }

    public void StartChallenge()
    {
        // Disabled first, so repeated taps cannot start the level twice.
        StartButton.interactable = false;

        LevelDef level;

        // The first start stores a random unlocked level's scene, so later starts reuse that
        // level; only the reuse branch saves the database.
        if (string.IsNullOrEmpty(Database.Data.LastDailyScene))
        {
            level = Database.GetRandomUnlockedLevel();
            Database.Data.LastDailyScene = level.Scene;
        }
        else
        {
            level = Database.GetLevel(Database.Data.LastDailyScene);
            Database.Save(true);
        }

        // Setting this in order to enable the Restart button.
        Semaphore.LastLevelScene = level.Scene;
        Semaphore.LastRunMode = LevelRunMode.Daily;

        Immortal.LoadMaze(level);
    }
}
