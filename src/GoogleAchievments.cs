/*
 * Sets up Google Play Games as Unity's active Social platform before running the inherited sign-in
 * and load, and sends increments straight to Play Games.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GoogleAchievments : AchievmentService
{
    public override void Init()
    {
        PlayGamesClientConfiguration config =
            new PlayGamesClientConfiguration.Builder().Build();

        // Initialize and activate the platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate must run before base.Init, so that the Social.localUser sign-in there goes
        // through Play Games.
        PlayGamesPlatform.Activate();

        base.Init();
    }

    public override void IncrementAchievement(string name, int inc, int total = 100)
    {
        // Passes inc on unchanged, without the IsActive check and without updating the cached
        // percentage used by the base class.
        PlayGamesPlatform.Instance.IncrementAchievement(name, inc, b => { });
    }
}
