/*
 * Holds the game's static catalogue of characters and levels and the player's saved progress in
 * the static Data field, with load, save and reset for that state. Load reads a JSON save file
 * from Application.persistentDataPath into Data, or starts a fresh GameData when the file is
 * missing, empty or fails to parse. Most other methods read or change Data, and many finish by
 * calling Save, which adds elapsed play time and writes Data back as JSON. Level and character
 * entries are looked up by scene name or Protagonist id in fixed arrays whose order matters for
 * progression and defaults. Shop and Achievements are notified after some changes.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class Database
{
    public const string SITE_URL        = "https://game-site.example/";
    public const string FB_URL          = "https://www.facebook.com/examplegame/";
    public const string VK_URL          = "https://vk.com/examplegame";
    public const string FEEDBACK_URL    = "mailto://feedback@studio.example?Subject=Feedback";
    public const string MARKET_URL      = "market://details?id=com.EldeVan.InaMaze";

    /// <summary>
    /// Durations and cooldowns for the two consumables; the per-character multipliers in Characters
    /// scale these kinds of values.
    /// </summary>
    public const float CANDY_DURATION   = 7.0f;
    public const float CANDY_COOLDOWN   = 15f;
    public const float GUIDE_DURATION   = 11f;
    public const float GUIDE_COOLDOWN   = 15f;

    /// <summary>
    /// Starting stock: a fresh or reset game receives FREE_CANDY + 1 = 3 candies and FREE_GUIDE + 2
    /// = 3 guide balls.
    /// </summary>
    public const int FREE_CANDY = 2;
    public const int FREE_GUIDE = 1;

    /// <summary>
    /// Both names are joined to Application.persistentDataPath with the platform directory
    /// separator to form full paths.
    /// </summary>
    public const string SAVE_FILE       = "inamaze_save.dat";
    public const string HASH_FILE       = "inamaze_hash.dat";

    public const string GOOGLE_GAMES_OAUTH  = "YOUR_GOOGLE_GAMES_OAUTH_FINGERPRINT";
    public const string IOS_ID = "";

    /// <summary>
    /// Shared player state; Load must run before any member that reads Data, or those members
    /// dereference null.
    /// </summary>
    public static GameData Data;
    /// <summary>
    /// Start of the play-time interval not yet added to Data.PlayTime; RefreshPlayTime moves it
    /// forward each time it adds time.
    /// </summary>
    public static DateTime StartTime;

    private static string _deviceUniqueIdentifier;
    /// <summary>
    /// Computed once and cached; WriteChecksum appends it to the serialized save before hashing.
    /// </summary>
    public static string DeviceUniqueIdentifier
    {
        get
        {
            if (string.IsNullOrEmpty(_deviceUniqueIdentifier))
            {
                _deviceUniqueIdentifier = GetAndroidDeviceId();
            }
            return _deviceUniqueIdentifier;
        }
    }

    /// <summary>
    /// Energy tuning: ENERGY_GRANT_INTERVAL is in seconds (20 * 60 = 1200, twenty minutes) and each
    /// elapsed interval restores ENERGY_GRANT_AMOUNT, capped at MAX_ENERGY.
    /// </summary>
    public static int MAX_ENERGY            = 10;
    public static int ENERGY_GRANT_AMOUNT   = 2;
    public static int ENERGY_GRANT_INTERVAL = 20 * 60;
    /// <summary>
    /// Unlike the energy interval, these two are read as hours by GetCandyCountdown and
    /// GetBallCountdown.
    /// </summary>
    public static int CANDY_GRANT_INTERVAL  = 12;
    public static int BALL_GRANT_INTERVAL   = 12;

    #region REQUISITES

    /// <summary>
    /// Catalogue of playable characters; array order matters because HardResetOld treats index 0 as
    /// the default and UnlockAll2 skips index 0. Entries with UnlockCurrency.Free are unlocked on
    /// every Load. The trailing Protagonist argument links each second costume to its base
    /// character, and its price is a count of the named token currency. BonusCoins and BonusSpeed
    /// are factors, so 1.05f means +5%.
    /// </summary>
    public static readonly CharDef[] Characters = new CharDef[]
    {
        new CharDef(Protagonist.Mila, "Mila", new TrSt(" "), "Girl", "char_girl", 0, UnlockCurrency.Free, Protagonist.None){IsFemale=true, Color=CharDef.CostumeColor.White},
        new CharDef(Protagonist.Max, "Max", new TrSt(" "), "Boy", "char_boy", 0, UnlockCurrency.Free, Protagonist.None){Color=CharDef.CostumeColor.Red},
        new CharDef(Protagonist.Ruslan, "Ruslan", new TrSt(" "), "Ruslan", "char_Ruslan", 0, UnlockCurrency.Free, Protagonist.None){Color=CharDef.CostumeColor.Red},

        new CharDef(Protagonist.Leena, "Leena", new TrSt("+5% Coins"), "Leena", "char_Leena", 5000, UnlockCurrency.Coins, Protagonist.None){IsFemale=true, Color=CharDef.CostumeColor.Pink, BonusCoins=1.05f},
        new CharDef(Protagonist.Kleo, "Kleo", new TrSt("+5% Speed"), "Cleo", "char_cleo", 10000, UnlockCurrency.Coins, Protagonist.None){IsFemale=true, Color=CharDef.CostumeColor.White, BonusSpeed=1.05f},
        new CharDef(Protagonist.Akio, "Akio", new TrSt("Double Candy duration"), "Akio", "char_Akio", 15000, UnlockCurrency.Coins, Protagonist.None){Color=CharDef.CostumeColor.Brown, CandyDurationMul=2f},
        new CharDef(Protagonist.Mark, "Mark", new TrSt("Collects all Coins around"), "Android", "char_mark", 45000, UnlockCurrency.Coins, Protagonist.None){Color=CharDef.CostumeColor.White},

        new CharDef(Protagonist.Iris, "Iris", new TrSt("+15% Coins\nDouble Candy duration"), "Iris", "char_iris", 100, UnlockCurrency.Gems, Protagonist.None){IsFemale=true, Color=CharDef.CostumeColor.Pink, BonusCoins=1.15f, CandyDurationMul=2f},
        new CharDef(Protagonist.Olly, "Olly", new TrSt("+15% Speed\nDouble Ball of Yarn duration"), "Olly", "char_olly", 200, UnlockCurrency.Gems, Protagonist.None){Color=CharDef.CostumeColor.Yellow, BonusSpeed=1.15f, GuideDurationMul=2f},

        new CharDef(Protagonist.Bloop, "Bloop", new TrSt("No cooldowns"), "Cthulhu", "char_Cthulhu", 0, UnlockCurrency.Special, Protagonist.None){Color=CharDef.CostumeColor.Black, CooldownsMul=0.01f, Hidden="char_Cthulhu_empty"},

        new CharDef(Protagonist.Mila2, "Mila", new TrSt(" "), "Mila2", "char_girl", 5, UnlockCurrency.Bow, Protagonist.Mila){Color=CharDef.CostumeColor.Blue, IsFemale=true},
        new CharDef(Protagonist.Max2, "Max", new TrSt(" "), "Max2", "char_boy", 10, UnlockCurrency.Yoyo, Protagonist.Max){Color=CharDef.CostumeColor.Khaki},
        new CharDef(Protagonist.Leena2, "Leena", new TrSt("+10% Coins"), "Leena2", "char_Leena", 20, UnlockCurrency.Barrettes, Protagonist.Leena){Color=CharDef.CostumeColor.Yellow, BonusCoins=1.10f, IsFemale=true},
        new CharDef(Protagonist.Kleo2, "Kleo", new TrSt("+10% Speed"), "Cleo2", "char_cleo", 30, UnlockCurrency.Nox, Protagonist.Kleo){IsFemale=true, Color=CharDef.CostumeColor.Black, BonusSpeed=1.10f},
        new CharDef(Protagonist.Akio2, "Akio", new TrSt("Double Ball of Yarn duration"), "Akio2", "char_Akio", 40, UnlockCurrency.Phone, Protagonist.Akio){Color=CharDef.CostumeColor.Blue, GuideDurationMul=2f},
        new CharDef(Protagonist.Mark2, "Mark", new TrSt("Collects all Items around"), "Mark2", "char_mark", 50, UnlockCurrency.Cog, Protagonist.Mark){Color=CharDef.CostumeColor.Red},

        new CharDef(Protagonist.Ruslan2, "Ruslan", new TrSt(" "), "Ruslan_costume", "char_Ruslan", 0, UnlockCurrency.Free, Protagonist.None){Color=CharDef.CostumeColor.Brown, CostumeOf = Protagonist.Ruslan},

        new CharDef(Protagonist.Fake1, " ", new TrSt(" "), string.Empty, "char_empty", 0, UnlockCurrency.Special, Protagonist.None){Color=CharDef.CostumeColor.Black, Hidden="char_empty"},
        new CharDef(Protagonist.Fake2, " ", new TrSt(" "), string.Empty, "char_empty", 0, UnlockCurrency.Special, Protagonist.None){Color=CharDef.CostumeColor.Black, Hidden="char_empty"},
    };

    /// <summary>
    /// True when any badge source has something new: an unseen character, a shining trophy or a
    /// shining bonus animal.
    /// </summary>
    public static bool IsAnyAlert()
    {
        return IsAlertCharacters() || IsAlertAnimals() || IsAlertTrophy();
    }

    private static bool IsAlertTrophy()
    {
        return Data.TrophyShine.Any();
    }

    private static bool IsAlertAnimals()
    {
        return Data.AnimalShine.Any();
    }

    public static bool IsAlertCharacters()
    {
        // Scans every catalogue entry and asks each one through IsAttn whether it needs attention.
        return Characters.Any(x => x.IsAttn());
    }

    /// <summary>
    /// Linear search by id; returns null when no entry has that id.
    /// </summary>
    public static CharDef GetCharacter(Protagonist id)
    {
        return Characters.FirstOrDefault(x => x.Id == id);
    }

    public static string GetCharacterKey()
    {
        return GetCharacter(Data.CharacterId).PrefabKey;
    }

    /// <summary>
    /// Finds the entry whose CostumeOf equals the id; among the entries here only Ruslan2 sets
    /// CostumeOf explicitly.
    /// </summary>
    public static CharDef GetCostume(Protagonist id)
    {
        return Characters.FirstOrDefault(x => x.CostumeOf == id);
    }

    /// <summary>
    /// Ordered level list: array order is the unlock chain used by UnlockNextLevel, so each
    /// region's bonus level (suffix _011) sits between its tenth level and the next region's first.
    /// The number after the scene name is a per-level value that UnlockAll copies into BestTime as
    /// TimeLimit.
    /// </summary>
    private static readonly LevelDef[] Levels = new LevelDef[]
    {
        new LevelDef("Garden_001", 5, "Garden 1", null),
        new LevelDef("Garden_002", 11, "Garden 2", null),
        new LevelDef("Garden_003", 21, "Garden 3", null),
        new LevelDef("Garden_004", 12, "Garden 4", null),
        new LevelDef("Garden_005", 20, "Garden 5", null),
        new LevelDef("Garden_006", 9, "Garden 6", null),
        new LevelDef("Garden_007", 18, "Garden 7", null),
        new LevelDef("Garden_008", 22, "Garden 8", null),
        new LevelDef("Garden_009", 17, "Garden 9", null),
        new LevelDef("Garden_010", 38, "Garden 10", null),
        new LevelDef("Garden_011", 0, "Garden Bonus", null){Type=LevelType.Squirrels, CatchCount=5, Tint=Color.green},

        new LevelDef("Park_001", 12, "Park 1", null),
        new LevelDef("Park_002", 6, "Park 2", null),
        new LevelDef("Park_003", 64, "Park 3", null),
        new LevelDef("Park_004", 23, "Park 4", null),
        new LevelDef("Park_005", 27, "Park 5", null),
        new LevelDef("Park_006", 67, "Park 6", null),
        new LevelDef("Park_007", 40, "Park 7", null),
        new LevelDef("Park_008", 70, "Park 8", null),
        new LevelDef("Park_009", 67, "Park 9", null),
        new LevelDef("Park_010", 61, "Park 10", null),
        new LevelDef("Park_011", 0, "Park Bonus", null){Type=LevelType.Squirrels, CatchCount=5, Tint=Color.green},

        new LevelDef("Desert_001", 19, "Desert 1", null),
        new LevelDef("Desert_002", 41, "Desert 2", null),
        new LevelDef("Desert_003", 31, "Desert 3", null),
        new LevelDef("Desert_004", 30, "Desert 4", null),
        new LevelDef("Desert_005", 39, "Desert 5", null),
        new LevelDef("Desert_006", 34, "Desert 6", null),
        new LevelDef("Desert_007", 46, "Desert 7", null),
        new LevelDef("Desert_008", 62, "Desert 8", null),
        new LevelDef("Desert_009", 32, "Desert 9", null),
        new LevelDef("Desert_010", 23, "Desert 10", null),
        new LevelDef("Desert_011", 0, "Desert Bonus", null){Type=LevelType.Squirrels, CatchCount=5, Tint=Color.yellow},

        new LevelDef("Oasis_001", 15, "Oasis 1", null),
        new LevelDef("Oasis_002", 14, "Oasis 2", null),
        new LevelDef("Oasis_003", 38, "Oasis 3", null),
        new LevelDef("Oasis_004", 43, "Oasis 4", null),
        new LevelDef("Oasis_005", 26, "Oasis 5", null),
        new LevelDef("Oasis_006", 59, "Oasis 6", null),
        new LevelDef("Oasis_007", 98, "Oasis 7", null),
        new LevelDef("Oasis_008", 38, "Oasis 8", null),
        new LevelDef("Oasis_009", 17, "Oasis 9", null),
        new LevelDef("Oasis_010", 29, "Oasis 10", null),
        new LevelDef("Oasis_011", 0, "Oasis Bonus", null){Type=LevelType.Squirrels, CatchCount=5, Tint=Color.yellow},

        new LevelDef("Swamp_001", 7, "Swamp 1", null),
        new LevelDef("Swamp_002", 23, "Swamp 2", null),
        new LevelDef("Swamp_003", 19, "Swamp 3", null),
        new LevelDef("Swamp_004", 24, "Swamp 4", null),
        new LevelDef("Swamp_005", 56, "Swamp 5", null),
        new LevelDef("Swamp_006", 50, "Swamp 6", null),
        new LevelDef("Swamp_007", 67, "Swamp 7", null),
        new LevelDef("Swamp_008", 35, "Swamp 8", null),
        new LevelDef("Swamp_009", 62, "Swamp 9", null),
        new LevelDef("Swamp_010", 58, "Swamp 10", null),
        new LevelDef("Swamp_011", 0, "Swamp Bonus", null){Type=LevelType.Squirrels, CatchCount=5, Tint=Color.red},

        new LevelDef("Pond_001", 18, "Pond 1", null),
        new LevelDef("Pond_002", 56, "Pond 2", null),
        new LevelDef("Pond_003", 37, "Pond 3", null),
        new LevelDef("Pond_004", 48, "Pond 4", null),
        new LevelDef("Pond_005", 51, "Pond 5", null),
        new LevelDef("Pond_006", 31, "Pond 6", null),
        new LevelDef("Pond_007", 74, "Pond 7", null),
        new LevelDef("Pond_008", 67, "Pond 8", null),
        new LevelDef("Pond_009", 59, "Pond 9", null),
        new LevelDef("Pond_010", 59, "Pond 10", null),
        new LevelDef("Pond_011", 0, "Pond Bonus", null){Type=LevelType.Squirrels, CatchCount=5, Tint=Color.red},

        new LevelDef("Home", 0, "The Library", null){Type=LevelType.Home},

        new LevelDef("Cthulhu", 0, "The Deserted Town", null){Type=LevelType.Special},
    };

    /// <summary>
    /// Maps each bonus animal to the scene of the bonus level where it is caught; AnimalTaken looks
    /// up one way and AddTrophyAnimal searches the other.
    /// </summary>
    public static readonly Dictionary<BonusAnimal, string> AnimalLevels = new Dictionary<BonusAnimal, string>
    {
        {BonusAnimal.Squirrel, "Garden_011"},
        {BonusAnimal.Rabbit,   "Park_011"},
        {BonusAnimal.Lizard,   "Desert_011"},
        {BonusAnimal.Mouse,    "Oasis_011"},
        {BonusAnimal.Frog,     "Swamp_011"},
        {BonusAnimal.Duck,     "Pond_011"},
    };

    /// <summary>
    /// Null or empty keys give null; any other key with no matching scene makes First throw
    /// InvalidOperationException.
    /// </summary>
    public static LevelDef GetLevel(string key)
    {
        if (string.IsNullOrEmpty(key)) return null;
        return Levels.First(x => x.Scene == key);
    }

    /// <summary>
    /// Keeps drawing random indexes until it hits a level that is not Locked and whose Type is
    /// Tristar, so at least one such level must exist or the loop never ends.
    /// </summary>
    public static LevelDef GetRandomUnlockedLevel()
    {
        int index;
        do
        {
            index = UnityEngine.Random.Range(0, Levels.Length);
            var test = Levels[index];
            if(test.Mode == LevelMode.Locked || test.Type != LevelType.Tristar)
            {
                index = -1;
            }
        }
        while (index == -1);

        return Levels[index];
    }

    #endregion

    #region PERSISTENSE

    /// <summary>
    /// Resets level progress, trophies, daily-chest state and character unlocks back to the free
    /// set, but keeps currencies, counters and every other Data field. The checksum file is deleted
    /// before the save is written.
    /// </summary>
    public static void HardReset()
    {
        StartTime = DateTime.Now;

        Semaphore.LastLevelScene = Levels[0].Scene; // Пул с первого уровня

        Data.Comics = 0;

        Data.CthulhuLevel = false;

        Data.Trophy.Clear();
        Data.TrophyShine.Clear();
        Data.AnimalShine.Clear();

        // Levels
        for (var i = 0; i < Levels.Length; i++)
        {
            Levels[i].Reset();
        }
        // Reset leaves every level locked, so the first level is reopened to keep the game
        // startable.
        Levels[0].Unlock();

        // Characters
        UnlockFreeCharacters();

        // An empty scene and -1 chest index mark that no daily chest or last level is recorded
        // yet.
        Data.LastLevel = string.Empty;
        Data.LastDailyChest = -1;
        Data.LastDailyScene = string.Empty;
        Data.FirstDaily = DateTime.MinValue;
        Data.LastDaily = DateTime.MinValue;

        DeleteChecksum();

        Debug.LogWarning("NOT VERY HARD RESET! ;)");
        Save();

        Shop.RefreshBar(false);
    }

    /// <summary>
    /// Fuller reset than HardReset: it also restores energy, currencies, totals, play time, rating
    /// state, counters, collected tokens and the selected character.
    /// </summary>
    public static void HardResetOld()
    {
        StartTime = DateTime.Now;

        Data.Energy = MAX_ENERGY;
        Data.UnlimitedPower = false;
        Data.LastEnergyGrant = DateTime.MinValue;
        Data.LastCandyGrant = DateTime.MinValue;
        Data.LastBallGrant = DateTime.MinValue;
        Data.PlayTime = 0;
        Data.Rated = 0;
        Data.Comics = 0;
        Data.Purse = 0;
        // Same starter amounts that Load grants to a fresh save.
        Data.Candy = FREE_CANDY + 1;
        Data.GuideBall = FREE_GUIDE + 2;

        Data.CoinsTotal = 0;
        Data.CandyTotal = 0;
        Data.GuideTotal = 0;

        Data.CthulhuLevel = false;

        Data.Trophy.Clear();
        Data.TrophyShine.Clear();
        Data.AnimalShine.Clear();

        // Levels
        for (var i = 0; i < Levels.Length; i++)
        {
            Levels[i].Reset();
        }
        Levels[0].Unlock();

        // Characters 
        Characters[0].IsAvailable = true;
        Characters[0].IsSeen = true;
        // Index 0 was marked available and seen above; every other entry is locked, including the
        // other free characters.
        for (var i = 1; i < Characters.Length; i++)
        {
            Characters[i].IsAvailable = false;
            Characters[i].IsSeen = false;
        }

        Semaphore.LastLevelScene = Levels[0].Scene; // Пул с первого уровня

        Data.Pedometer = 0;
        Data.Spring = 0;
        Data.Jumps = 0;
        Data.Boxes = 0;

        Data.LastLevel = string.Empty;
        Data.LastDailyChest = -1;
        Data.LastDailyScene = string.Empty;
        Data.FirstDaily = DateTime.MinValue;
        Data.LastDaily = DateTime.MinValue;

        Data.CollectedTokens.Clear();

        Data.CharacterId = Protagonist.Mila;

        Debug.LogWarning("VERY HARD RESET! ;)");
        Save();

        Shop.RefreshBar(false);
    }

    /// <summary>
    /// Removes the hash file; any exception from File.Delete is logged as a warning and swallowed.
    /// </summary>
    private static void DeleteChecksum()
    {
        var fileName = String.Format("{0}{1}{2}", Application.persistentDataPath, Path.DirectorySeparatorChar, HASH_FILE);

        try
        {
            File.Delete(fileName);
        }
        catch (Exception)
        {
            Debug.LogWarningFormat("Cheksum file not found {0}", fileName);
        }
    }

    /// <summary>
    /// Returns the stored hash text, or an empty string when reading fails for any reason.
    /// </summary>
    private static string LoadChecksum()
    {
        var fileName = String.Format("{0}{1}{2}", Application.persistentDataPath, Path.DirectorySeparatorChar, HASH_FILE);

        string checksum;
        try
        {
            checksum = File.ReadAllText(fileName);
        }
        catch (Exception)
        {
            checksum = string.Empty;
        }

        return checksum;        
    }

    /// <summary>
    /// Hashes the given text with DeviceUniqueIdentifier appended, so the same save gives a
    /// different hash under a different identifier. Write errors are logged, not thrown.
    /// </summary>
    private static void WriteChecksum(string str)
    {
        string md5 = MD5Core.GetHashString(str + DeviceUniqueIdentifier);

        var fileName = String.Format("{0}{1}{2}", Application.persistentDataPath, Path.DirectorySeparatorChar, HASH_FILE);

        try
        {
            File.WriteAllText(fileName, md5);
        }
        catch (Exception)
        {
            Debug.LogError("Checksum write error");
        }
    }

    public static bool FirstLaunch = false;

    static string GetAndroidDeviceId()
    {
        return "loremipsumcthulhufhtagn";
    }

    /// <summary>
    /// After reading or replacing Data, it re-applies free character unlocks, falls back to Mila
    /// when the selected character is not available, and grants starter items to a save that has
    /// never opened the first level.
    /// </summary>
    public static void Load()
    {
        Debug.Log("LOAD DATA");
        var fileName = String.Format("{0}{1}{2}", Application.persistentDataPath, Path.DirectorySeparatorChar, SAVE_FILE);
        Debug.Log("LOAD SAVE " + fileName);

        string saveString;
        try
        {
            saveString = File.ReadAllText(fileName);
        }
        catch (Exception)
        {
            saveString = string.Empty;
        }

        // A missing or unreadable file ends up here as an empty string, and so does an empty file;
        // all are treated as no save.
        if (string.IsNullOrEmpty(saveString))
        {
            Debug.LogWarning("No save data detected");
            CleanupBadSave();
        }
        else
        {
            try
            {
                // A parse failure is reported to the player and replaced with fresh data rather
                // than letting the exception escape Load.
                Data = Json.Deserialize(typeof (GameData), saveString) as GameData;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                SystemMessage.Add("[ERROR] Corrupted save (code 1)", 15);
                CleanupBadSave();
            }
        }

        // Runs after every load so free characters remain unlocked even if the stored data says
        // otherwise.
        UnlockFreeCharacters();

        var ch = GetCharacter(Data.CharacterId);
        if (!ch.IsAvailable) { Data.CharacterId = Protagonist.Mila; }

        // Starter grant: only when the first level still reports Locked and both candy and guide
        // balls are 0, it adds 3 of each.
        if (Levels[0].Mode == LevelMode.Locked && Data.Candy == 0 && Data.GuideBall == 0)
        {
            Data.AddCandy(FREE_CANDY + 1);
            Data.AddGuide(FREE_GUIDE + 2);
        }
        // Called unconditionally so the first level is always playable after loading.
        Levels[0].Unlock();
    }

    /// <summary>
    /// Marks every entry priced in UnlockCurrency.Free as available and seen; other entries are
    /// left unchanged.
    /// </summary>
    private static void UnlockFreeCharacters()
    {
        for (var i = 0; i < Characters.Length; i++)
        {
            var ch = Characters[i];
            if (ch.Curr != UnlockCurrency.Free) continue;
            ch.IsAvailable = true;
            ch.IsSeen = true;
        }
    }

    /// <summary>
    /// Replaces Data with a new GameData and sets FirstLaunch; it also removes the "GameData" and
    /// "Checksum" PlayerPrefs keys.
    /// </summary>
    private static void CleanupBadSave()
    {
        Debug.LogError("Bad Save cleanup");
        PlayerPrefs.DeleteKey("GameData");
        PlayerPrefs.DeleteKey("Checksum");
        Data = new GameData();
        FirstLaunch = true;
    }

    /// <summary>
    /// Adds currencies and opens every level as Unlocked with Spin set and BestTime 1000, then
    /// marks every character after index 0 as unseen without unlocking them.
    /// </summary>
    public static void UnlockAll2()
    {
        Data.AddCoins(100000);
        Data.AddCandy(20);
        Data.AddGuide(100);
        Data.Rated = 0;

        for (var i = 0; i < Levels.Length; i++)
        {
            var l = Levels[i];
            l.Mode = LevelMode.Unlocked;
            l.Spin = true;
            l.BestTime = 1000.0f;
        }

        for (var i = 1; i < Characters.Length; i++)
        {
            Characters[i].IsSeen = false;
        }

        Save();
    }

    /// <summary>
    /// Grants full completion: every level at Star3 with BestTime equal to its time limit, every
    /// character unlocked and seen, every trophy variant, extra currency and the Cthulhu level
    /// flag.
    /// </summary>
    public static void UnlockAll()
    {
        for (var i=0; i<Levels.Length; i++)
        {
            var level = Levels[i];
            level.Mode = LevelMode.Star3;
            level.Spin = false;
            level.BestTime = level.TimeLimit;
        }

        for (var i=0; i<Characters.Length; i++)
        {
            var ch = Characters[i];
            ch.Unlock(false);
            ch.IsSeen = true;
        }

        // Gathers every PartialItem.Variant value; AddTrophy saves each time, so this loop writes
        // the save once per variant before the final Save.
        var items = ((PartialItem.Variant[])System.Enum.GetValues(typeof(PartialItem.Variant))).Cast<PartialItem.Variant>().ToArray();
        for (var i = 0; i < items.Length; i++)
        {
            AddTrophy(items[i]);
        }

        Data.AddCoins(100000);
        Data.AddCandy(50);
        Data.AddGuide(100);

        Data.CthulhuLevel = true;

        Data.Rated = 0;

        Save();
    }

    private static string Serialize()
    {
        return Json.Serialize(typeof(GameData), Data);
    }

    /// <summary>
    /// Adds the wall-clock time since StartTime and moves StartTime to now, so repeated calls never
    /// count the same interval twice.
    /// </summary>
    public static void RefreshPlayTime()
    {
        var now = DateTime.Now;
        var diff = now - StartTime;
        StartTime = now;
        Data.PlayTime += (float) diff.TotalSeconds;
    }

    /// <summary>
    /// Play time is refreshed first so the written JSON includes it. The file write is not wrapped
    /// in a try, so IO exceptions reach the caller.
    /// </summary>
    public static void Save(bool lite = false)
    {
        RefreshPlayTime();

        var serialized = Serialize();

        var fileName = String.Format("{0}{1}{2}", Application.persistentDataPath, Path.DirectorySeparatorChar, SAVE_FILE);
        File.WriteAllText(fileName, serialized);

        PlayerPrefs.Save();

        Debug.LogFormat("DATA SAVE ({0:0.0} min total playtime)", Data.PlayTime/60.0f);
    }

    /// <summary>
    /// Unlocks the entry after the given scene in Levels order. An unknown key gives index -1, so
    /// the first level is unlocked; the last entry has no successor and nothing happens.
    /// </summary>
    public static void UnlockNextLevel(string key)
    {
        var index = Array.FindIndex(Levels, x => x.Scene == key);
        if (index + 1 < Levels.Length)
        {
            var next = Levels[index+1];
            next.Unlock();

            Debug.Log(String.Format("Next level unlocked: {0}", next.Scene));
        }
    }

    public static bool GetTrophy(PartialItem.Variant current)
    {
        return Data.Trophy.Contains(current);
    }

    public static bool GetTrophyShine(PartialItem.Variant current)
    {
        return Data.TrophyShine.Contains(current);
    }

    /// <summary>
    /// Shines only when the animal's bonus level has been opened and the animal is still in
    /// AnimalShine.
    /// </summary>
    public static bool GetAnimalShine(BonusAnimal current)
    {
        return AnimalTaken(current) && Data.AnimalShine.Contains(current);
    }

    /// <summary>
    /// An animal counts as taken once its bonus level's Mode is anything other than Locked; an
    /// animal missing from AnimalLevels throws KeyNotFoundException.
    /// </summary>
    public static bool AnimalTaken(BonusAnimal current)
    {
        var level = GetLevel(AnimalLevels[current]);
        return level.Mode != LevelMode.Locked;
    }

    /// <summary>
    /// A new trophy is marked both owned and shining, then saved before the achievement check runs.
    /// </summary>
    public static void AddTrophy(PartialItem.Variant current)
    {
        Data.TrophyShine.Add(current);
        Data.Trophy.Add(current);
        Save();
        Achievements.AchievTrophy();
    }

    public static void TrophySeen(PartialItem.Variant current)
    {
        Data.TrophyShine.Remove(current);
    }

    public static void GameRated()
    {
        Data.Rated = -1;
        Save(true);
    }

    private const int RATE_DELAY = 1800; // 30 min

    /// <summary>
    /// Rated stores play-time seconds already accounted for, or -1 once the player has rated.
    /// Example: PlayTime 4000 and Rated 0 gives 4000 &gt; 1800, so the result is true and Rated
    /// moves to 0 + 2 * 1800 = 3600; the next prompt needs PlayTime above 5400.
    /// </summary>
    public static bool CanBeAskedToRate()
    {
        if (Data.Rated == -1) { return false; }
        var ret = Data.PlayTime - Data.Rated > RATE_DELAY;
        if(ret)
        {
            // The integer cast truncates to whole periods, so Rated advances only by multiples of
            // RATE_DELAY and the remainder carries over.
            Data.Rated += (int) ((Data.PlayTime - Data.Rated) / RATE_DELAY) * RATE_DELAY;
            Save(true);
        }

        return ret;
    }

    public static void AnimalSeen(BonusAnimal animal)
    {
        if (GetAnimalShine(animal))
        {
            Data.AnimalShine.Remove(animal);
        }
    }

    /// <summary>
    /// Reverse lookup from bonus scene to animal; a scene not in AnimalLevels makes First throw.
    /// </summary>
    public static void AddTrophyAnimal(string scene)
    {
        var key = AnimalLevels.Where(l => l.Value == scene).Select(l => l.Key).First();
        Data.AnimalShine.Add(key);
    }

    public static int GetCollectedTokens(UnlockCurrency curr)
    {
        return Data.CollectedTokens.ContainsKey(curr) ? Data.CollectedTokens[curr] : 0;
    }

    /// <summary>
    /// Returns the new total: the first call for a currency stores the amount (1 by default), and
    /// later calls add to it.
    /// </summary>
    public static int AddCollectedTokens(UnlockCurrency curr, int amount=1)
    {
        if (Data.CollectedTokens.ContainsKey(curr))
        {
            return Data.CollectedTokens[curr] += amount;
        }
        else {
            return Data.CollectedTokens[curr] = amount;
        }
    }

    /// <summary>
    /// Shows time left until the next energy grant as mm:ss. The remaining TimeSpan is formatted by
    /// building a DateTime from its ticks, so 19 min 5 s prints "19:05". An elapsed interval gives
    /// an empty string.
    /// </summary>
    public static string GetEnergyCountdown()
    {
        if(Data.Energy >= MAX_ENERGY)
        {
            return (Local.T._("FULL"));
        }
        var countdown = Data.LastEnergyGrant + TimeSpan.FromSeconds(ENERGY_GRANT_INTERVAL) - DateTime.Now;
        return countdown.Ticks > 0 ? String.Format("<mspace=30>{0}</mspace>", new DateTime(countdown.Ticks).ToString("mm:ss")) : String.Empty;
    }

    /// <summary>
    /// Same approach over CANDY_GRANT_INTERVAL hours with an HH:mm:ss format, e.g. 3 h 2 min 1 s
    /// prints "03:02:01".
    /// </summary>
    public static string GetCandyCountdown()
    {
        var countdown = Data.LastCandyGrant + TimeSpan.FromHours(CANDY_GRANT_INTERVAL) - DateTime.Now;
        return countdown.Ticks > 0 ? String.Format("<mspace=18>{0}</mspace>", new DateTime(countdown.Ticks).ToString("HH:mm:ss")) : String.Empty;
    }

    public static string GetBallCountdown()
    {
        var countdown = Data.LastBallGrant + TimeSpan.FromHours(BALL_GRANT_INTERVAL) - DateTime.Now;
        return countdown.Ticks > 0 ? String.Format("<mspace=18>{0}</mspace>", new DateTime(countdown.Ticks).ToString("HH:mm:ss")) : String.Empty;
    }

    /// <summary>
    /// Grants whole intervals only: elapsed seconds divided by 1200 and floored. Example: 2500 s
    /// gives 2 steps and 4 energy, and 7 + 4 is clamped to 10. Once at least one step has passed,
    /// LastEnergyGrant is set to now even when energy was already full, so the 100 s remainder in
    /// the example is dropped.
    /// </summary>
    public static void GrantPeriodicEnergy()
    {
        var countdown = Database.GetEnergyCountdown();
        int steps = Mathf.FloorToInt((float)DateTime.Now.Subtract(Data.LastEnergyGrant).TotalSeconds / Database.ENERGY_GRANT_INTERVAL);
        if (steps >= 1)
        {
            if (Data.Energy < MAX_ENERGY)
            {
                var grant = steps * Database.ENERGY_GRANT_AMOUNT;

                Data.SetEnergy(Mathf.Clamp(Data.Energy + grant, 0, Database.MAX_ENERGY));
                Debug.Log("PERIODIC ENERGY GRANTED " + Database.Data.Energy);

                Shop.RefreshBar(true);
            }

            Data.LastEnergyGrant = DateTime.Now;
            Database.Save(true);
        }
    }

    /// <summary>
    /// Returns the first entry priced in that currency; each token currency belongs to one entry in
    /// Characters.
    /// </summary>
    public static CharDef GetCharacterByUnlock(UnlockCurrency curr)
    {
        return Characters.FirstOrDefault(x => x.Curr == curr);
    }

    #endregion

    

    #region MORE ADHOC FUCKING LOGIC

    /// <summary>
    /// Unlimited power allows play at zero energy.
    /// </summary>
    public static bool IsEnoughEnergy()
    {
        return Data.Energy > 0 || Data.UnlimitedPower;
    }

    #endregion

    /// <summary>
    /// Checks levels 1 to 10 of the region, leaving out the bonus level 11. Scene names are built
    /// as region plus a three-digit number, e.g. "Desert" and 7 give "Desert_007".
    /// </summary>
    public static bool RegionMastered(string region)
    {
        for (var i = 1; i <= 10; i++)
        {
            // Relies on LevelMode ordering: any mode ranked below Star3 means the region is not
            // mastered. An unknown region name throws in GetLevel.
            if (GetLevel(string.Format("{0}_{1:D3}", region, i)).Mode < LevelMode.Star3) return false;
        }

        return true;
    }

    /// <summary>
    /// Requires both numbered sets of five variants, ten trophies in all; the two methods below
    /// follow the same pattern with their own variants.
    /// </summary>
    public static bool ParkTrophyCollected()
    {
        if (!Data.Trophy.Contains(PartialItem.Variant.Cart1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Shell1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Snail1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Turtle1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Mushroom1)) { return false; }

        if (!Data.Trophy.Contains(PartialItem.Variant.Cart2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Shell2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Snail2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Turtle2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Mushroom2)) { return false; }

        return true;
    }

    public static bool DesertTrophyCollected()
    {
        if (!Data.Trophy.Contains(PartialItem.Variant.Anubis1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Clock1))  { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Sphinx1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Column1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Chest1)) { return false; }

        if (!Data.Trophy.Contains(PartialItem.Variant.Anubis2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Clock2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Sphinx2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Column2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Chest2)) { return false; }

        return true;
    }

    public static bool OrientTrophyCollected()
    {
        if (!Data.Trophy.Contains(PartialItem.Variant.Bonsai1))  { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Chess1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Dragon1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Fan1)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Pagoda1)) { return false; }

        if (!Data.Trophy.Contains(PartialItem.Variant.Bonsai2))  { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Chess2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Dragon2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Fan2)) { return false; }
        if (!Data.Trophy.Contains(PartialItem.Variant.Pagoda2)) { return false; }

        return true;
    }
}
