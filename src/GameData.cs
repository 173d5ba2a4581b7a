/*
 * Serializable save record for one player. It keeps per-level progress keyed by scene name,
 * per-character flags keyed by Protagonist, currency balances, lifetime totals, grant and daily
 * timestamps, and assorted counters. The Add and Set methods change a balance and then always call
 * Immortal.CurrencyUpdated, so listeners refresh after every change. LevelDef and CharDef read and
 * write the Levels and Chars entries directly.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using JetBrains.Annotations;

[Serializable]
public class GameData
{
    /// <summary>
    /// When true, AddEnergy and SetEnergy leave Energy unchanged, but they still send the currency
    /// notification.
    /// </summary>
    public bool UnlimitedPower;

    [fsProperty("Levels")]
    public Dictionary<string, LevelInfo> Levels = new Dictionary<string, LevelInfo>();

    [fsProperty("Chars")]
    public Dictionary<Protagonist, CharInfo> Chars = new Dictionary<Protagonist, CharInfo>();

    /// <summary>
    /// A new save starts with full energy.
    /// </summary>
    public int Energy = Database.MAX_ENERGY;
    public DateTime LastEnergyGrant;

    public DateTime LastCandyGrant;
    public DateTime LastBallGrant;

    public int Purse;
    public int Gems;
    public int CoinsTotal;
    public int Candy;
    public int CandyTotal;
    public int GuideBall;
    public int GuideTotal;
    
    public Protagonist CharacterId;
    public Dictionary<UnlockCurrency, int> CollectedTokens = new Dictionary<UnlockCurrency, int>(6);
    public HashSet<PartialItem.Variant> Trophy = new HashSet<PartialItem.Variant>();
    public HashSet<PartialItem.Variant> TrophyShine = new HashSet<PartialItem.Variant>();
    public HashSet<BonusAnimal> AnimalShine = new HashSet<BonusAnimal>();
    public Dictionary<string, float> VarFloat = new Dictionary<string, float>();
    public Dictionary<string, int> VarInt = new Dictionary<string, int>();
    public Dictionary<string, string> VarString = new Dictionary<string, string>();
    public string LastLevel;

    public DateTime FirstDaily;
    public DateTime LastDaily;
    public string LastDailyScene;
    public int LastDailyChest;

    public float PlayTime;
    public float Pedometer;
    public int Jumps;
    public int Boxes;
    public bool CthulhuLevel;

    public int Rated;
    public int Comics;

    public float Spring;

    public void AddEnergy(int i)
    {
        // LastEnergyGrant is stamped only when energy drops from full or above to below full. For
        // example, with a maximum of 5, Energy 5 and i = -1, the stamp is set; a second -1 from 4
        // leaves it alone.
        if (Energy >= Database.MAX_ENERGY && Energy + i < Database.MAX_ENERGY)
        {
            LastEnergyGrant = DateTime.Now;
        }

        if (!UnlimitedPower)
        {
            Energy += i;
        }
        
        Immortal.CurrencyUpdated();
    }

    public void SetEnergy(int i)
    {
        if (Energy >= Database.MAX_ENERGY && i < Database.MAX_ENERGY)
        {
            LastEnergyGrant = DateTime.Now;
        }

        if (!UnlimitedPower)
        {
            Energy = i;
        }
        
        Immortal.CurrencyUpdated();
    }

    public void AddGems(int i)
    {
        Gems += i;
        Immortal.CurrencyUpdated();
    }
    
    public void AddCoins(int i)
    {
        Purse += i;
        // CoinsTotal counts only earnings: AddCoins(-30) lowers Purse but leaves CoinsTotal as it
        // was.
        if (i > 0)
        {
            CoinsTotal += i;
        }
        Immortal.CurrencyUpdated();
    }

    public void AddCandy(int i)
    {
        Candy += i;
        // CandyTotal counts consumption, so only negative amounts add to it. AddCandy(-2) raises
        // it by 2 and reports the achievement; AddCandy(3) changes only Candy.
        if (i < 0)
        {
            CandyTotal += -i;
            Achievements.AchievCandyConsumed();
        }
        Immortal.CurrencyUpdated();
    }

    public void AddGuide(int i)
    {
        GuideBall += i;
        // Same rule as candy: GuideTotal grows only by amounts spent.
        if (i < 0)
        {
            GuideTotal += -i;
            Achievements.AchievGuideConsumed();
        }
        Immortal.CurrencyUpdated();
    }
}
