/*
 * Supplies a do-nothing achievement backend. It reports itself active and keeps a dictionary of
 * achievements keyed by id for subclasses to fill. Its Unlock and progress methods only run guard
 * checks, while ShowList opens Unity's Social achievements UI; subclasses override these members
 * to report to a real platform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class BaseAchievments
{
    protected readonly Dictionary<string, IAchievement> Achievements = new Dictionary<string, IAchievement>();
    
    public virtual bool IsActive()
    {
        return true;
    }

    protected bool IsCompleted(string name)
    {
        // Unknown names count as not completed, so callers go on to report them.
        return Achievements.ContainsKey(name) && Achievements[name].completed;
    }

    public virtual void Init()
    {
    }

    public virtual void Unlock(string name, bool check = false)
    {
        if (!IsActive())
        {
            return;
        }
    }

    public virtual void IncrementAchievement(string name, int inc, int total = 100)
    {
        if (!IsActive())
        {
            return;
        }
        if (Achievements == null)
        {
            return;
        }
    }

    public virtual void SetAchievementProgress(string name, float percent)
    {
        if (!IsActive())
        {
            return;
        }
        if (Achievements == null)
        {
            return;
        }
    }

    public virtual void ShowList()
    {
        if (!IsActive())
        {
            return;
        }
        Social.ShowAchievementsUI();
    }
}
