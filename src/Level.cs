/*
 * Runs one maze level scene as a singleton reached through Main. Awake reads the last chosen level
 * and run mode from Semaphore, sets the timer and toggles HUD parts per mode; in Daily mode it
 * swaps the collectables for one chest. Start hides the HUD, indexes floor tiles and registers the
 * Escape handler. Play then moves through State: Intro until BeginLevel, Active, Outro after
 * FinishLevel, and Finished after ShowEndLevel, which makes Escape exit instead of pausing.
 * Pausing is static and works through Time.timeScale, and the exit, restart and menu paths here
 * each clear it before loading another scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Level : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; StartPoint, SquirrelCounter and the ButtonExit
    /// analytics call reach the level through it.
    /// </summary>
    public static Level Main;

    public GameObject InterfaceRoot;

    [HideInInspector]
    public Character Girl;
    [HideInInspector]
    public Controller Ctrl;

    public BaseWindow PauseMenu;
    public GameObject KeyIcon;
    public EndLevelWindow EndLevel;
    public Timer Timer;
    public CoinCounter Coins;
    /// <summary>
    /// Set by AddKey and cleared by ConsumeKey; each change is mirrored to KeyIcon by
    /// RefreshKeyIcon.
    /// </summary>
    public bool HasKey;
    public FadeText KeyWarning;
    public Toggle LevelMute;

    public TMPro.TextMeshProUGUI NoKeyWarning;
    public TMPro.TextMeshProUGUI PauseLabel;
    public TMPro.TextMeshProUGUI LevelName;
    public TMPro.TextMeshProUGUI GameTip;

    public GameObject DailyChestPrefab;
    public GameObject ChestOff;
    public GameObject ChestOn;
    public Button PauseButton;

    public bool HideShopAtStart = true;
    public bool EnablePause = true;
    public bool EnableCandy = true;
    public bool EnableGuide = true;

    [HideInInspector]
    public LevelState State;
    [HideInInspector]
    public LevelType LevelTask;

    /// <summary>
    /// Sent with the cancel event in ButtonExit together with GuideUsed.
    /// </summary>
    public int CandyUsed;
    public int GuideUsed;

    [UsedImplicitly]
    [Header("Sound Keys")]
    public string SoundNoKey = "no_key";
    [UsedImplicitly]
    public string SoundOutro = "outro";

    [UsedImplicitly]
    public bool CurtainOnStart;
    [UsedImplicitly]
    public GameObject ClickSkipShield;
    [UsedImplicitly]
    public TMPro.TextMeshProUGUI ClickSkipText;

    public readonly UnityEvent OnLevelStarted = new UnityEvent();
    public readonly UnityEvent OnLevelFinished = new UnityEvent();

    public AnimationHandler ExitGate;

    [HideInInspector]
    public UnityEvent OnNavigationUpdated = new UnityEvent();

    /// <summary>
    /// Fractional x/z offset of the tile grid, computed in InitFloors and subtracted before hashing
    /// a position so tile positions land on whole numbers.
    /// </summary>
    private Vector3 _floorMod;
    /// <summary>
    /// Floor tiles keyed by Pos.GetHash of their offset-corrected position; the first tile found
    /// for a cell is kept.
    /// </summary>
    private readonly Dictionary<int, Tile> _tiles = new Dictionary<int, Tile>();

    /// <summary>
    /// Action run when Escape reaches Handler: ToggleMenu normally, ButtonExit in Home run mode.
    /// </summary>
    private Action _escHandler;
    /// <summary>
    /// True while the pause menu is open; guards ShowMenu and picks the branch ToggleMenu takes.
    /// </summary>
    private bool _menuActive;

    [UsedImplicitly]
    public void SetLevelMute(bool val) {
        // The toggle shows sound on while the setting stores mute, so the value is inverted here
        // and again in Awake.
        Immortal.Settings.LevelMute = !val;
    }

    [UsedImplicitly]
    private void Awake() {

        // With no gate assigned in the inspector, falls back to the first AnimationHandler in the
        // scene that needs a key, or null if there is none.
        if (!ExitGate) {
            ExitGate = FindExitGate();
        }

        // The window counter is static, so it is reset at each level load rather than carrying
        // over from the previous scene.
        BaseWindow.ActiveCount = 0;

        UITools.Turn(PauseButton.gameObject, EnablePause);

        State = LevelState.Intro;
        if (LevelMute) {
            LevelMute.isOn = !Immortal.Settings.LevelMute;
        }

        var levelDef = Semaphore.LastLevel();

        // Without a level definition LevelTask keeps its default value and the timer falls back to
        // 15.
        if (Semaphore.LastLevel() != null) {
            LevelTask = levelDef.Type;
            Timer.TimeLimit = levelDef.TimeLimit;
        }
        else {
            Timer.TimeLimit = 15;
        }

        Main = this;
        Ctrl = GetComponent<Controller>();

        if (EnablePause) {
            PauseLabel.text = Local.T._("Pause");
        }
        if (NoKeyWarning) {
            NoKeyWarning.text = Local.T._("Find the Key to open this Door");
        }
        if (LevelName && levelDef != null) {
            LevelName.text = Local.T._(Semaphore.LastLevel().Name);
        }

        UITools.Off(ChestOn);
        UITools.Off(ChestOff);

        if (HideShopAtStart) {
            Shop.HideBar();
        }

        _escHandler = ToggleMenu;

        // Each run mode decides which HUD parts stay visible: Star1 and Star2 hide only the timer,
        // Star3 keeps both timer and coin counter.
        switch (Semaphore.LastRunMode) {
            case LevelRunMode.Star1:
                UITools.Off(Timer.gameObject);
                break;
            case LevelRunMode.Star2:
                UITools.Off(Timer.gameObject);
                break;
            case LevelRunMode.Star3:
                break;
            case LevelRunMode.Daily:
                UITools.On(ChestOff);
                UITools.Off(Coins.gameObject);
                UITools.Off(Timer.gameObject);
                PartialItem[] pis = FindObjectsOfType<PartialItem>();
                for (int i = 0; i < pis.Length; i++) {
                    DestroyObject(pis[i].gameObject);
                }
                Collectable[] cs = FindObjectsOfType<Collectable>();
                // -1 means no chest spot has been picked yet. The index is drawn once and saved,
                // so while LastDailyChest keeps it the chest reappears at the same collectable;
                // with 6 collectables Random.Range(0, 6) yields 0 to 5.
                if (Database.Data.LastDailyChest == -1) {
                    Database.Data.LastDailyChest = UnityEngine.Random.Range(0, cs.Length);
                    Database.Save(true);
                }
                // The chosen collectable's position is read before all collectables, that one
                // included, are destroyed below.
                Vector3 position = cs[Database.Data.LastDailyChest].transform.position;
                // place chest
                Instantiate(DailyChestPrefab, position, Quaternion.identity);
                // destroy old chests
                for (int i = 0; i < cs.Length; i++) {
                    DestroyObject(cs[i].gameObject);
                }
                LevelName.text = Local.T._("Daily Challenge");
                break;
            case LevelRunMode.Special:
                UITools.Off(Coins.gameObject);
                UITools.Off(Timer.gameObject);
                break;
            case LevelRunMode.Home:
                UITools.Off(Coins.gameObject);
                UITools.Off(Timer.gameObject);
                // In Home mode Escape leaves the level instead of opening the pause menu.
                _escHandler = ButtonExit;
                break;
        }

        RefreshKeyIcon();

        Ctrl.Init();

        // Ads are shown for every level type except Home.
        if (LevelTask != LevelType.Home) {
            AdMob.Show();
        }

    }
    /// <summary>
    /// Find first Exit Gate
    /// </summary>
    /// <returns></returns>
    private AnimationHandler FindExitGate() {
        // FirstOrDefault yields null when no handler has KeyRequired set, which is why AddKey
        // checks ExitGate before opening it.
        return FindObjectsOfType<AnimationHandler>().FirstOrDefault(x => x.KeyRequired);
    }

    [UsedImplicitly]
    private void Start() {

        // The screen starts covered and the curtain lifts over 0.3 seconds.
        if (CurtainOnStart) {
            Curtain.ShowInstant();
            Curtain.Hide(0.3f);
        }

        // The HUD stays hidden through the intro walk until BeginLevel shows it.
        HideInterface();
        // Tiles are indexed here; until this runs every GetTileSoundKey lookup returns
        // StepSound.None.
        InitFloors();
        Coins.Init();

        KeyboardHelper.AddHandler(Handler, "LEVEL!");

    }

    /// <summary>
    /// Outside Home-type levels it runs the current Escape action and returns false; in Home-type
    /// levels it runs nothing and returns true.
    /// </summary>
    private bool Handler() {
        if (LevelTask != LevelType.Home) {
            _escHandler();
            return false;
        }
        return true;
    }

    [UsedImplicitly]
    private void OnDestroy() {
        MagicBall.Cleanup();
        KeyboardHelper.RemoveHandler(Handler);
        OnLevelStarted.RemoveAllListeners();
        OnLevelFinished.RemoveAllListeners();
        _escHandler = null;
        Main = null;
    }

    private void RefreshKeyIcon() {
        if (HasKey) {
            UITools.On(KeyIcon);
        }
        else {
            UITools.Off(KeyIcon);
        }
    }

    [UsedImplicitly]
    public void ShowMenu() {
        // Opens the menu only when it is closed. Unlike ToggleMenu it never closes it, plays no
        // sound and leaves the shop bar alone; OnApplicationFocus uses it.
        if(!PauseMenu)
            return;
        if (!_menuActive) {
            _menuActive = true;
            if (PauseMenu) {
                PauseMenu.Open();
            }
            Pause();
        }
    }

    public void ToggleMenu() {
        ToggleMenu(false);
    }

    public void ToggleMenu(bool silent) {
        // Once the end window is up, Escape and Resume leave the level instead of pausing.
        if (State == LevelState.Finished) {
            ButtonExit();
        }
        else {
            if (!EnablePause) {
                return;
            }

            // Closing resumes time and sound first, then hides the shop bar again when the level
            // keeps it hidden during play.
            if (_menuActive) {
                UnPause();
                _menuActive = false;
                if (HideShopAtStart) {
                    Shop.HideBar();
                }
                PauseMenu.Close();
            }
            else {
                if (!silent) {
                    AudioController.Play("open_folder");
                }
                // Opening shows the shop bar while paused, for levels that hide it during play.
                _menuActive = true;
                if (HideShopAtStart) {
                    Shop.ShowBar();
                }
                PauseMenu.Open();
                Pause();
            }
        }
    }
    /// <summary>
    /// Static and shared by all callers; Pause and UnPause return early when it already matches, so
    /// repeated calls do not stack.
    /// </summary>
    public static bool IsPaused { get; private set; }

    public static void Pause() {
        if (IsPaused) return;

        IsPaused = true;
        // A time scale of 0 also halts WaitForSeconds coroutines, such as the AddChest delay and
        // mob spawn timers, until UnPause.
        Time.timeScale = 0;
        AudioController.PauseMusic(1);
        Immortal.Settings.MuteNonGuiSounds();
    }

    public static void UnPause() {
        if (!IsPaused) return;

        IsPaused = false;
        Time.timeScale = 1;
        AudioController.UnpauseMusic(1);
        Immortal.Settings.RestoreNonGuiSounds();
    }

    /// <summary>
    /// Restores only the flag and time scale; unlike UnPause it leaves music paused and non-GUI
    /// sounds muted.
    /// </summary>
    public static void UnPauseExit() {
        if (!IsPaused) return;
        IsPaused = false;
        Time.timeScale = 1;
    }

    public void ButtonResume() {
        ToggleMenu();
    }

    public void AddCoin() {
        AudioController.Play("pickup_coin");
        Coins.AddCoin();
    }

    /// <summary>
    /// Daily chest pickup: lights the chest icon, grants the reward and leaves for the main menu 4
    /// seconds later.
    /// </summary>
    public void AddChest() {
        UITools.On(ChestOn);
        AudioController.Play("coins_done");
        MedalController.Show(BonusAnimal.Chest);
        TrueTime.GrantReward();
        StartCoroutine(ReturnToMainMenu(4f));
    }

    public void AddKey() {
        HasKey = true;
        AudioController.Play("pickup_key");
        MedalController.Show(BonusAnimal.Key);
        RefreshKeyIcon();
        // Only Star3 runs open the exit gate here, as soon as the key is picked up.
        if (Semaphore.LastRunMode == LevelRunMode.Star3) {
            if (ExitGate) {
                ExitGate.DoOpen();
            }
        }
    }
    /// <summary>
    /// Removes key from player
    /// </summary>
    public void ConsumeKey() {
        HasKey = false;
        RefreshKeyIcon();
    }

    public void TriggerKeyWarning() {

        // skip key warning in daily mode
        if (Semaphore.LastRunMode == LevelRunMode.Daily) return;

        AudioController.Play(SoundNoKey, transform.position);
        KeyWarning.Show();
    }

    public void ShowEndLevel() {

        // Finished makes ToggleMenu route to ButtonExit, and disabling the controller stops player
        // input.
        State = LevelState.Finished;
        Ctrl.enabled = false;
        EndLevel.Refresh(Semaphore.LastLevel(),
            Semaphore.LastRunMode,
            Coins.IsAllGathered(), Coins.Current, Timer.ElapsedTime);

    }

    public void BeginLevel() {
        Ctrl.On();
        if (GameTip) {
            UITools.Off(GameTip.transform.parent.gameObject);
        }
        State = LevelState.Active;
        Timer.StartTimer();
        ShowInterface();
        Girl.Stop();
        OnLevelStarted.Invoke();

        if (Semaphore.LastRunMode == LevelRunMode.Daily) {
            // Daily mode reuses the key-warning label to tell the player to look for the chest.
            NoKeyWarning.text = Local.T._("Find the Treasure Chest!");
            KeyWarning.Show();
        }
    }

    public void FinishLevel() {

        Timer.StopTimer();
        // Outro lasts until ShowEndLevel; SkipWalk can cancel the outro walk while in this state.
        State = LevelState.Outro;
        Ctrl.enabled = false;
        Girl.FinishLevel();
        HideInterface();
        AudioController.StopMusic(1);
        // The outro sound plays only for Tristar levels and only when a sound key is set.
        if (!string.IsNullOrEmpty(SoundOutro) && LevelTask == LevelType.Tristar) {
            AudioController.Play(SoundOutro);
        }
        OnLevelFinished.Invoke();
    }

    public void ShowInterface() {
        UITools.On(InterfaceRoot);
    }

    public void HideInterface() {
        UITools.Off(InterfaceRoot);
    }

    public void ButtonRestart() {
        AudioController.StopAll();
        Debug.Log("LEVEL RESTART REQUESTED (same mode): " + Semaphore.LastLevelScene);
        // Time is resumed first so the reloaded scene does not start with a time scale of 0.
        UnPause();
        if (Immortal.CurrScreen == GameScreens.Cthulhu)
            Immortal.LoadCthulhu();
        else
            Immortal.LoadMaze(Semaphore.LastLevel());
    }

    [UsedImplicitly]
    public void ButtonExit() {
        UnPauseExit();
        // A level left before its end window is logged as cancelled with the current coins,
        // elapsed time and candy and guide use.
        if (State != LevelState.Finished) {
            MyAnalytics.LogCancelLevel(Semaphore.LastLevelScene,
                Semaphore.LastRunMode,
                Coins.Current,
                Timer.ElapsedTime,
                Main.CandyUsed,
                Main.GuideUsed);
        }
        Immortal.LoadPrevious();
    }

    public void ButtonToMenu() {
        StartCoroutine(ReturnToMainMenu(0));
    }

    /// <summary>
    /// A zero delay still waits until the end of the frame; a positive delay runs on scaled time,
    /// so it does not advance while the game is paused.
    /// </summary>
    private IEnumerator ReturnToMainMenu(float delay) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        } else {
            yield return new WaitForEndOfFrame();
        }
        UnPause();
        Immortal.LoadMainMenu();
    }

    private void OnApplicationFocus(bool focusStatus) {
        // Only an active level reacts; when focus returns and pausing is allowed, the pause menu
        // opens.
        if (State != LevelState.Active)
            return;

        if (focusStatus && EnablePause) {
            ShowMenu();
        }
    }

    private void InitFloors() {

        Tile[] tiles = FindObjectsOfType<Tile>();
        if (tiles.Length == 0) {
            Debug.Log("NO TILES FOUND");
            return;
        }

        // The first tile's parent is used for every tile; the world origin expressed in that
        // parent's space gives the grid offset.
        Transform parent = tiles[0].transform.parent;
        Vector3 childPos = parent.InverseTransformPoint(Vector3.zero);

        // % keeps the sign: a local origin at x = -3.25 gives an offset of -0.25, and a tile at
        // world x = 1.75 is then hashed at 1.75 + 0.25 = 2.
        _floorMod = new Vector3(childPos.x % 1, 0, childPos.z % 1);

        for (int i = 0; i < tiles.Length; i++) {

            Tile tile = tiles[i];
            Vector3 tilePos = tile.transform.position;
            // Pos.GetHash rounds and packs the cell as x * 1000 + z, so a corrected position (2,
            // 7) becomes 2007.
            int hash = Pos.GetHash(tilePos.x - _floorMod.x, tilePos.z - _floorMod.z);
            
            if (!_tiles.ContainsKey(hash)) {
                _tiles[hash] = tile;
            }
            else {
                // Duplicates are only logged; the tile registered first stays in the dictionary.
                Debug.LogError("Duplicate floor tile, please remove: " + tile.name, tile.gameObject);
                Debug.LogError("ORIGINAL...", _tiles[hash].gameObject);
            }
        }

    }

    public StepSound GetTileSoundKey(Vector3 position) {
        // Uses the same offset and hash as InitFloors; a position with no tile gives
        // StepSound.None.
        int hash = Pos.GetHash(position.x - _floorMod.x, position.z - _floorMod.z);
       return _tiles.ContainsKey(hash) ? _tiles[hash].ForceSound : StepSound.None;
    }


    public void SetGirl(Character girl, Vector3 respPos, Quaternion respRot) {

        Girl = girl;

        var chDef = Database.GetCharacter(Database.Data.CharacterId);

        // The selected character's bonus scales the base speed; a BonusSpeed of 1.2 gives 20%
        // above GIRL_MAX_SPEED.
        Girl.MaxSpeed = Character.GIRL_MAX_SPEED * chDef.BonusSpeed;
        
        // Set to respawn point
        Girl.ForcePosition(respPos);
        Girl.ForceRotation(respRot);

        // Do not add level navigation link for Home level
        if (Semaphore.LastRunMode == LevelRunMode.Home) return;

        Ctrl.OnCharacterInit();

    }

    public void Teleport(Vector3 pos) {
        // Moves only the camera, not the character.
        CameraFollow cf = Camera.main.GetComponent<CameraFollow>();
        cf.ForcePosition(pos);
    }

    public void UpdateNavigation() {
        OnNavigationUpdated.Invoke();
    }

    public void DisableSkipWalk() {
        UITools.Off(ClickSkipShield);
    }

    public void EnableSkipWalk() {
        ClickSkipText.text = Local.T._("Tap to skip");
        UITools.On(ClickSkipShield);
    }

    [UsedImplicitly]
    public void SkipWalk() {

        DisableSkipWalk();

        // The skip shield is removed first, even when no forced walk is running.
        if (!Girl.IsForcedWalk) return;

        CameraFollow cf = Camera.main.GetComponent<CameraFollow>();
        cf.EndCinematic();

        // Intro and Outro cancel the walk the same way; a forced walk in any other state is only
        // logged.
        if (State == LevelState.Intro) {
            Girl.CancelWalk();
        }
        else if (State == LevelState.Outro) {
            Girl.CancelWalk();
        }
        else {
            Debug.LogError("Wrong state to cancel: " + State);
        }
    }
}
