/*
 * Level details popup. Open reads the LevelDef and shows the stars already earned, fills the three
 * goal texts, and locks every goal tab past the next unearned one. It then opens the BaseWindow
 * and starts a coroutine that makes the stars shine at random. Squirrels levels show a single gem
 * tab instead of the three goal tabs. StartLevel records the scene and the chosen run mode in
 * Semaphore before loading the maze, or opens the shop when energy is short. Close, a click on the
 * window, or the registered keyboard handler stop the animators and the coroutine.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelWindow : MonoBehaviour, IEventSystemHandler, IPointerClickHandler
{
    public BaseWindow Win;
    public TextMeshProUGUI Title;

    public Image Star1;
    public Image Star2;
    public Image Star3;
    public TextMeshProUGUI Text1;
    public TextMeshProUGUI Text2;
    public TextMeshProUGUI Text3;
    public Toggle Mode1;
    public Toggle Mode2;
    public Toggle Mode3;

    public GameObject Tabs;

    public GameObject GemTab;
    public Image Gem;

    public Image Lock1;
    public Image Lock2;
    public Image Lock3;
    public Button PlayButton;

    public string SoundTab = "tab";
    public string SoundOpen = "open_folder";

    /// <summary>
    /// Cached in Awake from the star images. They are enabled only while the window is open.
    /// </summary>
    private Animator _ani1, _ani2, _ani3;
    private LevelDef _level;
    /// <summary>
    /// The toggle whose goal text is showing. Open and OnTabChanged set it, and OnTabChanged
    /// compares against it to skip repeat work.
    /// </summary>
    private Toggle _currentTab;
    /// <summary>
    /// Holds the running StarShine coroutine, so Close and OnDestroy can stop it.
    /// </summary>
    private IEnumerator _shine;
    
    /// <summary>
    /// Colour inserted into the best-time goal text.
    /// </summary>
    public const string HIGHLIGHT_COLOR = "#910000";

    private void Awake()
    {
        Win = GetComponent<BaseWindow>();
        _ani1 = Star1.GetComponent<Animator>();
        _ani2 = Star2.GetComponent<Animator>();
        _ani3 = Star3.GetComponent<Animator>();
        // Registered under the object's name and removed again in OnDestroy.
        KeyboardHelper.AddHandler(Handler, $"({name})");
    }

    private void EventEnergyChanged()
    {
        
    }

    private bool Handler()
    {
        // Returns true only when it actually closed an open window.
        if (Win.IsActive)
        {
            Close();
            return true;
        }

        return false;
    }

    [SuppressMessage("ReSharper", "Unity.IncorrectMethodSignature"), UsedImplicitly]
    private void OnDestroy()
    {
        KeyboardHelper.RemoveHandler(Handler);
        // _shine is null before the first Open and after Close.
        if (_shine != null)
        {
            StopCoroutine(_shine);
        }
    }

    public void Open(string level)
    {
        AudioController.Play(SoundOpen);

        _level = Database.GetLevel(level);
        Title.text = Local.T._(_level.Name);
        Text1.text = Local.T._("Find the exit");
        Text2.text = Local.T._("Collect all the coins");
        // The two strings are the singular and plural forms. The floored limit is passed as the
        // count next to the raw limit, so a 45.5 s limit uses the plural form.
        Text3.text = Local.T._n("Find the exit in {0} second", "Find the exit in {0} seconds", Mathf.FloorToInt(_level.TimeLimit), _level.TimeLimit);

        // The stars' scale is reset on every open.
        Star1.rectTransform.localScale = Vector3.one * 1.1f;
        Star2.rectTransform.localScale = Vector3.one * 1.1f;
        Star3.rectTransform.localScale = Vector3.one * 1.1f;
        // Each mode shows the stars already earned, selects the tab of the next unearned goal, and
        // makes tabs interactable up to that goal. For example, Star1 shows star 1, selects tab 2,
        // enables tabs 1 and 2, and locks tab 3. Star3 keeps tab 3 selected because no goal is
        // left.
        switch (_level.Mode)
        {
            case LevelMode.Locked:
                Star1.enabled = false;
                Star2.enabled = false;
                Star3.enabled = false;
                Mode2.isOn = false;
                Mode3.isOn = false;
                Mode1.isOn = true;
                Mode1.interactable = false;
                Mode2.interactable = false;
                Mode3.interactable = false;
                break;

            case LevelMode.Unlocked:
                _currentTab = Mode1;
                Star1.enabled = false;
                Star2.enabled = false;
                Star3.enabled = false;
                Mode2.isOn = false;
                Mode3.isOn = false;
                Mode1.isOn = true;
                Mode1.interactable = true;
                Mode2.interactable = false;
                Mode3.interactable = false;
                break;

            case LevelMode.Star1:
                _currentTab = Mode2;
                Star1.enabled = true;
                Star2.enabled = false;
                Star3.enabled = false;
                Mode1.isOn = false;
                Mode3.isOn = false;
                Mode2.isOn = true;
                Mode1.interactable = true;
                Mode2.interactable = true;
                Mode3.interactable = false;
                break;

            case LevelMode.Star2:
                _currentTab = Mode3;
                Star1.enabled = true;
                Star2.enabled = true;
                Star3.enabled = false;
                Mode1.isOn = false;
                Mode2.isOn = false;
                Mode3.isOn = true;
                Mode1.interactable = true;
                Mode2.interactable = true;
                Mode3.interactable = true;
                break;
            
            case LevelMode.Star3:
                _currentTab = Mode3;
                Star1.enabled = true;
                Star2.enabled = true;
                Star3.enabled = true;
                Mode1.isOn = false;
                Mode2.isOn = false;
                Mode3.isOn = true;
                Mode1.interactable = true;
                Mode2.interactable = true;
                Mode3.interactable = true;
                Text3.text = Local.T._n("Find the exit in less than <color={1}>{0:0.0}</color> second", "Find the exit in less than <color={1}>{0:0.0}</color> seconds", Mathf.FloorToInt(_level.BestTime), _level.BestTime, HIGHLIGHT_COLOR);
                break;
        }

        // Lock icons mirror the tabs that cannot be chosen.
        Lock1.enabled = !Mode1.interactable;
        Lock2.enabled = !Mode2.interactable;
        Lock3.enabled = !Mode3.interactable;

        // Each star mode counts as including the lower ones, so Star2 marks goals 1 and 2 as
        // completed.
        if (_level.Mode >= LevelMode.Star1)
        {
            Text1.text = $"<size=60>{Local.T._("COMPLETED")}</size>";
        }

        if (_level.Mode >= LevelMode.Star2)
        {
            Text2.text = $"<size=60>{Local.T._("COMPLETED")}</size>";
        }

        if (_level.Mode >= LevelMode.Star3)
        {
            Text3.text = $"<size=60>{Local.T._("COMPLETED")}</size>";
        }

        // Squirrels levels replace the goal tabs with one gem tab. Mode1 is forced on, so
        // StartLevel records the Star1 run mode. The gem is hidden while the level is locked.
        if(_level.Type == LevelType.Squirrels)
        {
            UITools.On(GemTab);
            UITools.Off(Tabs);
            UITools.Off(Mode1.gameObject);
            UITools.Off(Mode2.gameObject);
            UITools.Off(Mode3.gameObject);
            Gem.color = _level.Tint;
            if(_level.Mode == LevelMode.Locked)
            {
                UITools.Off(Gem.gameObject);
            }
            _currentTab = Mode1;
            Mode1.isOn = true;
            Mode2.isOn = false;
            Mode3.isOn = false;
            Text1.text = Local.T._("Catch the Cryspets!");
        }
        else
        {
            UITools.On(Tabs);
            UITools.Off(GemTab);
            UITools.On(Mode1.gameObject);
            UITools.On(Mode2.gameObject);
            UITools.On(Mode3.gameObject);
        }

        // The window opens first, then the star animators are enabled. The current goal text is
        // shown before the shine coroutine starts.
        Win.Open();
        _ani1.enabled = true;
        _ani2.enabled = true;
        _ani3.enabled = true;
        _shine = StarShine();
        ShowText(_currentTab);
        StartCoroutine(_shine);
    }

    [UsedImplicitly]
    public void StartLevel()
    {
        // When energy is short, no run is recorded and the shop opens on page 4 instead.
        if (Database.IsEnoughEnergy())
        {
            Semaphore.LastLevelScene = _level.Scene;
            // The checks run in order, so if several toggles were on, the last one (Mode3) would
            // set the run mode.
            if (Mode1.isOn)
            {
                Semaphore.LastRunMode = LevelRunMode.Star1;
            }

            if (Mode2.isOn)
            {
                Semaphore.LastRunMode = LevelRunMode.Star2;
            }

            if (Mode3.isOn)
            {
                Semaphore.LastRunMode = LevelRunMode.Star3;
            }

            // The Semaphore fields must be set before the maze loads.
            Immortal.LoadMaze(_level);
        }
        else
        {
            Shop.OpenShop(Shop.ENERGY_TAB);
        }
    }

    /// <summary>
    /// Any click that reaches this component closes the window.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Close();
    }

    private void Close()
    {
        Win.Close();
        _ani1.enabled = false;
        _ani2.enabled = false;
        _ani3.enabled = false;
        // The coroutine is stopped and cleared, so OnDestroy does not try to stop it again.
        StopCoroutine(_shine);
        _shine = null;
    }

    public void OnTabChanged()
    {
        // Only Tristar levels react to tab changes; Squirrels levels hide their toggles anyway.
        if(_level.Type != LevelType.Tristar)
        {
            return;
        }

        // The sound and the text swap happen only when the toggle that is on differs from
        // _currentTab, so a repeated call for the same tab stays silent.
        if(Mode1.isOn && _currentTab != Mode1)
        {
            AudioController.Play(SoundTab);
            _currentTab = Mode1;
            ShowText(_currentTab);
        }
        if(Mode2.isOn && _currentTab != Mode2)
        {
            AudioController.Play(SoundTab);
            _currentTab = Mode2;
            ShowText(_currentTab);
        }
        if(Mode3.isOn && _currentTab != Mode3)
        {
            AudioController.Play(SoundTab);
            _currentTab = Mode3;
            ShowText(_currentTab);
        }
    }

    private void ShowText(Toggle activeTab)
    {
        // Exactly one goal text is visible at a time. A toggle that matches none of the three
        // leaves the texts as they are.
        if(activeTab == Mode1)
        {
            UITools.On(Text1.gameObject);
            UITools.Off(Text2.gameObject);
            UITools.Off(Text3.gameObject);
        }
        else if(activeTab == Mode2)
        {
            UITools.Off(Text1.gameObject);
            UITools.On(Text2.gameObject);
            UITools.Off(Text3.gameObject);
        }
        else if(activeTab == Mode3)
        {
            UITools.Off(Text1.gameObject);
            UITools.Off(Text2.gameObject);
            UITools.On(Text3.gameObject);
        }
    }

    private IEnumerator StarShine()
    {
        // This loop never ends by itself; only StopCoroutine ends it.
        while (true)
        {
            // Every 4 to 6 seconds, one star chosen at random among indexes 0 to 2 (the integer
            // upper bound is exclusive) gets the Shine trigger.
            yield return new WaitForSeconds(Random.Range(4f, 6f));
            switch (Random.Range(0, 3))
            {
                case 0:
                    Star1.GetComponent<Animator>().SetTrigger("Shine");
                    break;

                case 1:
                    Star2.GetComponent<Animator>().SetTrigger("Shine");
                    break;

                case 2:
                    Star3.GetComponent<Animator>().SetTrigger("Shine");
                    break;
            }
        }
    }
}
