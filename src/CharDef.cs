/*
 * Character or costume definition. Its IsSeen and IsAvailable flags are stored in a CharInfo in
 * Database.Data.Chars, keyed by Id and created on first access. Unlock charges the price, then
 * marks the character available, saves and sends notifications. IsAttn and See drive the "new"
 * attention marker: a character that is available or affordable needs attention until it is seen.
 * Costumes link to their owner through CostumeOf.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;
using DG.Tweening;

public class CharDef
{
    public Protagonist Id;
    /// <summary>
    /// Protagonist.None means this entry is not a costume.
    /// </summary>
    public Protagonist CostumeOf;
    public string Name;
    public string Ability;
    public string PrefabKey, Portrait;
    public int Cost;
    public UnlockCurrency Curr;
    public bool IsFemale;
    public string Hidden = "char_none";
    public float BonusCoins = 1f;
    public float BonusSpeed = 1;
    public float CandyDurationMul = 1f;
    public float GuideDurationMul = 1f;
    public float CooldownsMul = 1;
    public CostumeColor Color;

    public enum CostumeColor
    {
        White,
        Blue,
        Yellow,
        Khaki,
        Red,
        Black,
        Brown,
        Pink
    }

    public CharDef(
        Protagonist id,
        string name,
        TrSt ability,
        string key,
        string portrait,
        int cost,
        UnlockCurrency curr = UnlockCurrency.Coins,
        Protagonist costumeOf = Protagonist.None
    )
    {
        this.Id = id;
        this.Name = name;
        // Only the ability's Text is kept, not the TrSt itself.
        this.Ability = ability.Text;
        this.PrefabKey = key;
        this.Portrait = portrait;
        this.Cost = cost;
        this.Curr = curr;
        this.CostumeOf = costumeOf;
    }

    /// <summary>
    /// For example, an unseen coin character costing 100 with 150 in Purse is true. Once seen, it
    /// is false even if still affordable.
    /// </summary>
    public bool IsAttn() => (this.IsAvailable || this.IsUnlockable()) && !this.IsSeen;

    public bool IsSeen
    {
        get { return GetInfo().IsSeen; }
        set { GetInfo().IsSeen = value; }
    }

    public bool IsAvailable
    {
        get { return GetInfo().IsAvailable; }
        set { GetInfo().IsAvailable = value; }
    }

    /// <summary>
    /// Same lazy creation as in LevelDef: reading a flag adds the character to the save data.
    /// </summary>
    private CharInfo GetInfo()
    {
        if (!Database.Data.Chars.ContainsKey(this.Id) || Database.Data.Chars[this.Id] == null)
        {
            Database.Data.Chars[this.Id] = new CharInfo();
        }

        return Database.Data.Chars[this.Id];
    }

    public bool Unlock(bool sound = true)
    {
        // An owned character returns false and nothing is charged.
        if (this.IsAvailable)
        {
            return false;
        }

        switch (this.Curr)
        {
            case UnlockCurrency.Coins:
                // The price may equal the whole purse, leaving 0. Spending through AddCoins does
                // not raise CoinsTotal.
                if (this.Cost <= Database.Data.Purse)
                {
                    Database.Data.AddCoins(-this.Cost);
                }
                else
                {
                    return false;
                }
                break;

            case UnlockCurrency.Gems:
                if (this.Cost <= Database.Data.Gems)
                {
                    Database.Data.AddGems(-this.Cost);
                }
                else
                {
                    return false;
                }
                break;

            // Token-priced and Special characters unlock without any charge, and CollectedTokens
            // is not consulted here.
            case UnlockCurrency.Cog:
            case UnlockCurrency.Bow:
            case UnlockCurrency.Nox:
            case UnlockCurrency.Phone:
            case UnlockCurrency.Barrettes:
            case UnlockCurrency.Yoyo:
                break;
            case UnlockCurrency.Special:
                break;

            default:
                return false;
        }

        if (sound)
        {
            AudioController.Play("unlock_char");
        }
        
        // These steps run only after payment succeeds. The save is forced before the unlock is
        // announced.
        this.IsAvailable = true;
        Database.Save(true);
        Immortal.OnCharUnlocked.Invoke(this.Id);
        MyAnalytics.LogCharUnlock(this.Id);
        Achievements.AchievNewCharacter();
        return true;
    }

    public bool IsUnlockable()
    {
        if (this.IsAvailable)
        {
            return false;
        }

        // Only coin-priced characters can report themselves unlockable. Gem, token and Special
        // prices always give false here.
        switch (this.Curr)
        {
            case UnlockCurrency.Coins:
                return Database.Data.Purse >= Cost;
        }
        return false;
    }

    public bool IsCostume() => this.CostumeOf != Protagonist.None;

    /// <summary>
    /// The flag flips only while IsAttn is true, and the save happens only when it does. A
    /// character that is neither owned nor affordable stays unseen, so it can still draw attention
    /// once it becomes affordable.
    /// </summary>
    public void See()
    {
        var info = GetInfo();
        if (!info.IsSeen && IsAttn())
        {
            info.IsSeen = true;
            Database.Save(true);
        }
    }

    /// <summary>
    /// Asks Database.GetCostume for this character's Id and returns None when no costume is found.
    /// </summary>
    public Protagonist GetCostume(int n = 1)
    {
        var c = Database.GetCostume(this.Id);
        return c?.Id ?? Protagonist.None;
    }

    /// <summary>
    /// Finds the character whose Id equals CostumeOf. It returns None if there is no match.
    /// </summary>
    public Protagonist GetCostumeOwner()
    {
        var c = Database.Characters.FirstOrDefault(x => x.Id == this.CostumeOf);
        return c?.Id ?? Protagonist.None;
    }

    /// <summary>
    /// True for a costume, and for a character that has a costume.
    /// </summary>
    public bool HasOrIsCostume()
    {
        var isCostume = this.CostumeOf != Protagonist.None;
        var hasCostume = this.GetCostume() != Protagonist.None;
        return isCostume || hasCostume;
    }
}
