/*
 * Connects achievements to Unity's Social API: Init authenticates the local user and, on success,
 * loads the user's achievements into the inherited dictionary keyed by id. Unlock,
 * SetAchievementProgress, IncrementAchievement and ShowList here all return early until the user
 * is authenticated. Unlock and IncrementAchievement read the cached dictionary, so they depend on
 * the load having finished.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievmentService : BaseAchievments
{
    public override void Init()
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                Debug.Log("Social auth done");
                // Achievements are loaded only after a successful sign-in; on failure the cache
                // stays empty.
                LoadAchievements();
            }
            else
            {
                Debug.LogError("Social auth failed");
            }
        });
    }

    protected void LoadAchievements()
    {
        Social.LoadAchievements(AchievementsLoaded);
    }

    void AchievementsLoaded(IAchievement[] achievements)
    {
        Debug.Log("Achievments updated");

        foreach (var achievement in achievements)
        {
            // Indexer assignment overwrites an entry with the same id and keeps entries that are
            // absent from this result.
            Achievements[achievement.id] = achievement;

        }
    }

    public override bool IsActive()
    {
        return Social.localUser.authenticated;
    }

    public override void Unlock(string name, bool check = false)
    {
        if (!IsActive())
        {
            return;
        }

        if (IsCompleted(name))
        {
            return;
        }
        
        // Reports 100 percent, but this method does not mark the cached entry as complete.
        Social.Active.ReportProgress(name, 100,b=> { });
    }

    public override void SetAchievementProgress(string name, float percent)
    {
        if (!IsActive())
        {
            return;
        }

        Social.Active.ReportProgress(name, percent, b => { });
    }

    public override void IncrementAchievement(string name, int inc, int total = 100)
    {
        if (!IsActive())
        {
            return;
        }
        if (Achievements == null)
        {
            return;
        }

        if (Achievements.ContainsKey(name))
        {
            // Converts the step count to a percent of total before adding it: inc 1 with total 20
            // adds 5 to percentCompleted. Names not in the loaded cache are ignored.
            Achievements[name].percentCompleted += inc*100f/total;
            Social.Active.ReportProgress(name, Achievements[name].percentCompleted, b => { });
        }
    }

    public override void ShowList()
    {
        if (!IsActive())
        {
            return;
        }
        Social.ShowAchievementsUI();
    }
}
