/*
 * Runs the main menu scene: it shows the selected character model, lights alert markers, and
 * offers the rate window. On first launch it also offers a choice of starting character. Each
 * navigation button first awaits the intro comic, which plays only once unless forced, and then
 * loads its target. Other handlers open store, mail, privacy and licence pages, the last two
 * chosen by locale, and expose debug unlocks and resets.
 */
using System;
using System.Collections;
using static Immortal;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so it stays false after the first menu load for the rest of the process.
    /// </summary>
    public static bool IsFirst = true;

    [UsedImplicitly] public Text Version;

    [UsedImplicitly] public Transform CharAnchor;

    [UsedImplicitly] public BaseWindow RateWindow;

    [UsedImplicitly] public GameObject HomeShine;

    [UsedImplicitly] public GameObject CharsShine;

    [UsedImplicitly] public Comics Comics;

    [UsedImplicitly] public BaseWindow FirstCharWin;

    [UsedImplicitly] public TextMeshProUGUI LabelSelectChar;
	[UsedImplicitly] public TextMeshProUGUI LabelMila;
	[UsedImplicitly] public TextMeshProUGUI LabelMax;

	private void Awake()
	{
		Shop.HideBar();

		if (IsFirst)
		{
			IsFirst = false;
		}

		ShowCharacterModel(Database.Data.CharacterId);
		// Resets the shared count of open windows on entering the menu.
		BaseWindow.ActiveCount = 0;

		UITools.Turn(HomeShine, Database.IsAnyAlert());
		UITools.Turn(CharsShine, Database.IsAlertCharacters());

        Achievements.CheckForAchievments();
	}
	public void ShowCharacterModel(Protagonist id)
    {
        // Old children are destroyed first, so only one model sits under the anchor.
        UITools.DestroyChildren(CharAnchor);
        var def = Database.GetCharacter(id);
        var model = LinkManager.GetInstance(def.PrefabKey);
        model.transform.SetParent(CharAnchor);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
    }

    [UsedImplicitly]
    private void Start()
	{
        Version.text = "Build 1.1.1195";
        if (Database.CanBeAskedToRate())
        {
            RateWindow.Open();
        }

        if (Database.FirstLaunch)
        {
            Debug.LogError("FIRST LAUNCH");
            LabelSelectChar.text = string.Format("{0}\n<size=-10>({1})</size>", Local.T._("Select your starting character"), Local.T._("you can change it later"));
            LabelMax.text = Local.T._(Database.GetCharacter(Protagonist.Max).Name);
			LabelMila.text = Local.T._(Database.GetCharacter(Protagonist.Mila).Name);
            FirstCharWin.Open();
            // FirstLaunch is cleared right after the picker opens, so the choice is offered only
            // while that flag is set.
            Database.FirstLaunch = false;
        }
        else
        {
            FirstCharWin.Close();
        }
    }

    /// <summary>
    /// Stores the pick, swaps the shown model, saves, and closes the picker; SelectMax does the
    /// same for the other character.
    /// </summary>
    public void SelectMila()
    {
        Database.Data.CharacterId = Protagonist.Mila;
        ShowCharacterModel(Database.Data.CharacterId);
        Database.Save(false);
        FirstCharWin.Close();
    }

    public void SelectMax()
    {
        Database.Data.CharacterId = Protagonist.Max;
        ShowCharacterModel(Database.Data.CharacterId);
        Database.Save(false);
        FirstCharWin.Close();
    }

    public void ProcessCharClicked()
    {

    }
    
    public void DoPlay()
	{
		StartCoroutine(ComicsAndMap());
	}

	public void DoLoadHome()
	{
		StartCoroutine(ComicsAndLibrary());
	}

	public void DoLoadCards()
	{
		StartCoroutine(ComicsAndCards());
	}

	public void DoLoadCharacter()
	{
		StartCoroutine(ComicsAndChars());
	}

	private IEnumerator ComicsAndMap()
	{
		// ShowComics returns at once when the comic was already seen, so the map loads straight
		// away; the other three loaders work the same way.
		yield return StartCoroutine(Comics.ShowComics());
		LoadMap();
	}

	private IEnumerator ComicsAndLibrary()
	{
		yield return StartCoroutine(Comics.ShowComics());
		LoadHome();
	}

	private IEnumerator ComicsAndCards()
	{
		yield return StartCoroutine(Comics.ShowComics());
		LoadCards();
	}
	
    private IEnumerator ComicsAndChars()
    {
        yield return StartCoroutine(Comics.ShowComics());
        LoadCharacters();
    }

	public void TotalReset()
	{
		Database.HardResetOld();
	}

	public void UnlockAll()
	{
		Database.UnlockAll();
	}

	public void UnlockAll2()
	{
		Database.UnlockAll2();
	}

    public void DoRateNever()
    {
        Database.GameRated();
    }

	public void DoRateGame()
	{
		Application.OpenURL("market://details?id=com.example.game");
		// Opens the store page, then makes the same GameRated call as DoRateNever.
		Database.GameRated();
	}

	public void DoFeedback()
	{
		Application.OpenURL("mailto://feedback@studio.example?Subject=Feedback");
	}

	[UsedImplicitly]
	public void OpenPrivacy()
	{
		// Only ru and es have their own pages, and every other locale gets the default one;
		// OpenLicense follows the same rule.
		switch (Immortal.Settings.Locale)
		{
			case "ru":
				Application.OpenURL("https://studio.example/privacy/privacy-ru/");
				break;
			case "es":
				Application.OpenURL("https://studio.example/privacy/privacy-es/");
				break;
			default:
				Application.OpenURL("https://studio.example/privacy/");
				break;
		}
	}

	[UsedImplicitly]
	public void OpenLicense()
	{
		switch (Immortal.Settings.Locale)
		{
			case "ru":
				Application.OpenURL("https://studio.example/eula/eula-ru/");
				break;
			case "es":
				Application.OpenURL("https://studio.example/eula/eula-es/");
				break;
			default:
				Application.OpenURL("https://studio.example/eula/");
				break;
		}
	}
}
