/*
 * Runs the results screen shown when a maze is finished. Refresh is the entry point. It pauses
 * character sounds, starts the confetti and the star-shine loop, then takes one of two paths.
 * Squirrels levels get the gem view. Other levels check whether the goal of the run mode just
 * played earns the next star, store the new mode, credit the multiplied coins, take one energy and
 * save. DrawSummary then reveals the coin sum step by step; a key press or a tab change sets
 * _cancelFlag, which shortens every pending wait. The buttons clean up and load the next scene.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndLevelWindow : MonoBehaviour
{
	[UsedImplicitly]
	public TextMeshProUGUI LevelName;

	public GameObject Tabs;
	public GameObject GemTab;
	public UnityEngine.UI.Image Gem;
	public Toggle Tab1;
	public Toggle Tab2;
	public Toggle Tab3;
	public Image Star1;
	public Image Star2;
	public Image Star3;
	public Image Lock1;
	public Image Lock2;
	public Image Lock3;
	public GameObject Shine1;
	public GameObject Shine2;
	public GameObject Shine3;
	public TextMeshProUGUI X5;
	public TextMeshProUGUI X10;
	public TextMeshProUGUI X20;
	public TextMeshProUGUI Goal;
	public Button PlayButton;
	public Button RePlayButton;
	public GameObject MessageRoot;
	public TextMeshProUGUI Message;
	public GameObject InterfaceRoot;
	public GameObject Curtain;
	public ParticleSystem[] Confetti;
	public GameObject Line2;
	public TextMeshProUGUI CandyBonus;

	private BaseWindow _win;
	private Animator _anim;
	private Animator _s1;
	private Animator _s2;
	private Animator _s3;
	private int _coins;
	private int _gold;
	/// <summary>
	/// Coin multiplier for this run: 1 without a new star, otherwise 2, 10 or 50 for the first,
	/// second or third star.
	/// </summary>
	private int _mul = 1;
	[UsedImplicitly]
	public string SoundCoins = "coins_count";

	public string SoundTab = "tab";
	public string SoundUnlock = "unlock";
	public string SoundStar = "star";
	public string SoundConfetti = "confetti";

	private Toggle _currentTab;
	/// <summary>
	/// Set by the keyboard handler or a tab change; Wait returns at its next step, so the summary
	/// jumps to its end.
	/// </summary>
	private bool _cancelFlag;

	private void Awake()
	{
		_win = GetComponent<BaseWindow>();
		_anim = GetComponent<Animator>();
		// Kept off until Refresh reaches the star path, so the Squirrels path never runs its
		// triggers.
		_anim.enabled = false;
		UITools.Off(Goal.gameObject);

		_s1 = Star1.GetComponent<Animator>();
		_s2 = Star2.GetComponent<Animator>();
		_s3 = Star3.GetComponent<Animator>();
		UITools.Off(Line2);
	}

	private void EventEnergyChanged()
	{
	}

	private void StartConfetti()
	{
		foreach (ParticleSystem ps in Confetti)
		{
			ps.Play(true);
		}

		AudioController.Play(SoundConfetti);
	}

	private void StopConfetti()
	{
		foreach (ParticleSystem ps in Confetti)
		{
			UITools.Off(ps.gameObject);
		}
	}

	[UsedImplicitly]
	private void OnDestroy()
	{
		// Undoes Freeze so character sounds do not stay paused if the window is destroyed before a
		// button is pressed.
		UnFreeze();
	}

	private void Freeze()
	{
		AudioController.PauseCategory("Character", 1f);
	}

	private void UnFreeze()
	{
		AudioController.UnpauseCategory("Character", 1f);
	}

	public void Refresh(LevelDef level, LevelRunMode lastMode, bool allCoins, int coins, float elapsedTime)
	{
		KeyboardHelper.AddHandler(Handler, "EndLevelWindow", 100);
		Freeze();
		Shop.ShowBar();
		Shop.RefreshBar(false);
		// Mode values are compared by order, Unlocked below Star1 below Star2 below Star3; each lock
		// shows while the mode is still below what its tab needs.
		Lock1.enabled = level.Mode < LevelMode.Unlocked;
		Lock2.enabled = level.Mode < LevelMode.Star1;
		Lock3.enabled = level.Mode < LevelMode.Star2;
		UITools.Off(InterfaceRoot);
		UITools.On(Curtain);
		StartConfetti();
		Immortal.Settings.MuteNonGuiSounds();
		StartCoroutine(StarShine());
		_win.Open();
		LevelName.text = Local.T._("Level completed!");

		if (level.Type == LevelType.Squirrels)
		{
			AudioController.StopMusic(1);
			UITools.On(GemTab);
			UITools.Off(Tabs);
			Gem.color = level.Tint;

			Goal.text = Local.T._("You caught all Cryspets!");
			UITools.Off(MessageRoot);
			UITools.On(Goal.gameObject);
			Shop.HideBar();

			// Squirrels levels count as done with one star, credit no coins, cost no energy and
			// skip the tabs; 5 is the star value logged for them.
			level.Mode = LevelMode.Star1;
			Database.AddTrophyAnimal(level.Scene);
			Database.UnlockNextLevel(level.Scene);
			Database.Save(false);

			MyAnalytics.LogStar(level.Scene, 5, -1, elapsedTime, Level.Main.CandyUsed, Level.Main.GuideUsed);

			return;
		}

		UITools.Off(GemTab);
		UITools.On(Tabs);

		_coins = coins;
		_anim.enabled = true;
		_mul = 1;
		switch (lastMode)
		{
			case LevelRunMode.Star1:
				_currentTab = Tab1;
				Tab1.isOn = true;

				// A star is granted only when this run's goal is the next one missing: Star1 needs
				// Unlocked, Star2 needs Star1 and all coins, Star3 needs Star2 and a time under the
				// limit. Replaying an earned goal logs a no-star result.
				if (level.Mode == LevelMode.Unlocked)
				{
					AudioController.Play(SoundStar, 1f, 1f, 0f);
					_anim.SetTrigger("Star1");
					level.Mode = LevelMode.Star1;
					RemoveLock(Lock2);
					Database.UnlockNextLevel(level.Scene);
					_mul = 2;

					UITools.On(Shine1);

					MyAnalytics.LogStar(level.Scene, 1, coins, elapsedTime, Level.Main.CandyUsed, Level.Main.GuideUsed);

					// The first star also gives one candy, shown on Line2.
					int candy = 1;
					UITools.On(Line2);
					CandyBonus.text = candy.ToString();

					Database.Data.AddCandy(candy);
				}
				else
				{
					_anim.SetTrigger("NoStar");

					MyAnalytics.LogNoStar(level.Scene, 1, coins, elapsedTime, Level.Main.CandyUsed);
				}

				break;
			case LevelRunMode.Star2:
				_currentTab = Tab2;
				Tab2.isOn = true;

				if (level.Mode == LevelMode.Star1 && allCoins)
				{
					AudioController.Play(SoundStar, 1f, 1f, 0f);
					_anim.SetTrigger("Star2");
					level.Mode = LevelMode.Star2;
					RemoveLock(Lock3);
					_mul = 10;
					UITools.On(Shine2);

					MyAnalytics.LogStar(level.Scene, 2, coins, elapsedTime, Level.Main.CandyUsed, Level.Main.GuideUsed);
				}
				else
				{
					_anim.SetTrigger("NoStar");
					MyAnalytics.LogNoStar(level.Scene, 2, coins, elapsedTime, Level.Main.CandyUsed);
				}

				break;
			case LevelRunMode.Star3:
				_currentTab = Tab3;
				Tab3.isOn = true;
				if (elapsedTime < level.TimeLimit)
				{
					if (level.Mode == LevelMode.Star2)
					{
						_mul = 50;
						AudioController.Play(SoundStar, 1f, 1f, 0f);
						_anim.SetTrigger("Star3");
						level.Mode = LevelMode.Star3;
						UITools.On(Shine3);
						level.BestTime = elapsedTime;

						MyAnalytics.LogStar(level.Scene, 3, coins, elapsedTime, Level.Main.CandyUsed, Level.Main.GuideUsed);
						Debug.LogError("STAR 3 GOT STAR!");
					}
					else
					{
						// Without a new star, a faster time still updates BestTime, logged as 4,
						// and _mul stays 1.
						if (level.BestTime > elapsedTime)
						{
							level.BestTime = elapsedTime;
							MyAnalytics.LogStar(level.Scene, 4, coins, elapsedTime, Level.Main.CandyUsed, Level.Main.GuideUsed);
							Debug.LogError("STAR 3 IMPR");
							_anim.SetTrigger("NoStar");
						}
						else
						{
							Debug.LogError("STAR 3 NO IMPR");
							_anim.SetTrigger("NoStar");

							MyAnalytics.LogNoStar(level.Scene, 3, coins, elapsedTime, Level.Main.CandyUsed);
						}
					}
				}
				else
				{
					Debug.LogError("NO STAR 3");
					_anim.SetTrigger("NoStar");
					MyAnalytics.LogNoStar(level.Scene, 3, coins, elapsedTime, Level.Main.CandyUsed);
				}

				break;
		}

		// Stars and tabs reflect the mode after any upgrade above.
		Star1.gameObject.SetActive(level.Mode >= LevelMode.Star1);
		Star2.gameObject.SetActive(level.Mode >= LevelMode.Star2);
		Star3.gameObject.SetActive(level.Mode >= LevelMode.Star3);
		Tab1.interactable = level.Mode >= LevelMode.Unlocked;
		Tab2.interactable = level.Mode >= LevelMode.Star1;
		Tab3.interactable = level.Mode >= LevelMode.Star2;
		// OnTabsChanged sets _cancelFlag, so the flag must be cleared after this call or the
		// summary would skip all its waits.
		OnTabsChanged();

		_cancelFlag = false;
		_gold = Database.Data.Purse;

		CharDef character = Database.GetCharacter(Database.Data.CharacterId);
		// Example: 12 coins, _mul 10 and BonusCoins 1.25 credit ceil(150) = 150 coins.
		Database.Data.AddCoins(Mathf.CeilToInt(_coins * _mul * character.BonusCoins));

		// One energy is taken for every finished run that reaches this point.
		Database.Data.AddEnergy(-1);

		Achievements.EndLevelAchievments();
		Database.Save(false);

		// Shows the raw count first; DrawSummary replaces it.
		Message.text = $"{_coins}";
		StartCoroutine(DrawSummary());
	}

	private void RemoveLock(Image img)
	{
		Animation a = img.GetComponent<Animation>();
		a.Play("Remove Lock");
	}

	private IEnumerator DrawSummary()
	{
		yield return StartCoroutine(Wait(1f));
		// The multiplier steps only play when a star was earned. With the example above, the text
		// ends as "12 x 10 = 120 + 30", the green part being the character bonus 150 - 120.
		if (_mul > 1 && !_cancelFlag)
		{
			yield return StartCoroutine(Wait(2.5f));
			if (!_cancelFlag)
			{
				Message.text = $"{_coins} x {_mul}";
			}

			yield return StartCoroutine(Wait(1f));
			if (!_cancelFlag)
			{
				CharDef character = Database.GetCharacter(Database.Data.CharacterId);
				if (character.BonusCoins > 1)
				{
					int multipliedCoins = _coins * _mul;
					int characterBonus = Mathf.CeilToInt(multipliedCoins * character.BonusCoins) - multipliedCoins;


					Message.text = $"{_coins} x {_mul} = {_coins * _mul} <color=green>+ {characterBonus}</color>";
				}
				else
				{
					Message.text = $"{_coins} x {_mul} = {_coins * _mul}";
				}
			}
		}

		Shop.RefreshBar(true);

		yield return StartCoroutine(Wait(4f));
		// After the summary the message gives way to the goal text, and the keyboard handler is
		// released.
		UITools.Off(MessageRoot);
		UITools.Off(Line2);
		yield return StartCoroutine(Wait(0.2f));
		UITools.On(Goal.gameObject);
		X5.enabled = false;
		X10.enabled = false;
		X20.enabled = false;
		KeyboardHelper.RemoveHandler(Handler);
	}

	[UsedImplicitly]
	private IEnumerator OnStarPulseEnd()
	{
		yield return new WaitForEndOfFrame();
	}

	private IEnumerator Wait(float t)
	{
		// Waits in 0.1 s steps so a cancel is noticed within one step; Wait(2.5f) takes about 25
		// steps.
		float i = 0;
		while (i < t)
		{
			if (_cancelFlag)
			{
				break;
			}

			yield return new WaitForSeconds(0.1f);
			i += 0.1f;
		}
	}

	private bool Handler()
	{
		// Registered in Refresh; a key press cuts the remaining summary waits short.
		_cancelFlag = true;
		return false;
	}

	private void Cleanup()
	{
		StopConfetti();
		KeyboardHelper.RemoveHandler(Handler);
		Shop.RefreshBar(true);

		Level.UnPauseExit();
	}

	[UsedImplicitly]
	public void ButtonRestart()
	{
		// Replaying needs energy; without it the shop opens and the window stays open.
		if (Database.IsEnoughEnergy())
		{
			Cleanup();
			// The next run mode follows the selected tab; if more than one were on, the later
			// check would win.
			if (Tab1.isOn)
			{
				Semaphore.LastRunMode = LevelRunMode.Star1;
			}

			if (Tab2.isOn)
			{
				Semaphore.LastRunMode = LevelRunMode.Star2;
			}

			if (Tab3.isOn)
			{
				Semaphore.LastRunMode = LevelRunMode.Star3;
			}

			Immortal.LoadMaze(Semaphore.LastLevel());
		}
		else
		{
			Shop.OpenShop(Shop.ENERGY_TAB);
		}
	}

	[UsedImplicitly]
	public void ButtonExit()
	{
		Cleanup();
		Immortal.LoadMap();
	}

	[UsedImplicitly]
	public void ButtonToMenu()
	{
		Cleanup();
		Immortal.LoadMainMenu();
	}

	[UsedImplicitly]
	public void OnTabsChanged()
	{
		// Any tab change also cuts the summary animation short.
		_cancelFlag = true;
		LevelMode mode = Semaphore.LastLevel().Mode;
		if (Tab1.isOn)
		{
			if (mode < LevelMode.Star1)
			{
				Goal.text = Local.T._("Find the exit");
			}
			else
			{
				Goal.text = $"<size=60>{Local.T._("COMPLETED")}</size>";
			}

			// Play shows while this tab's star is still missing, Replay once it is earned.
			PlayButton.gameObject.SetActive(mode < LevelMode.Star1);
			RePlayButton.gameObject.SetActive(mode >= LevelMode.Star1);

			// Refresh sets _currentTab before calling this, so the tab sound plays only when the
			// player switches tabs.
			if (_currentTab != Tab1)
			{
				_currentTab = Tab1;
				AudioController.Play(SoundTab);
			}
		}
		else if (Tab2.isOn)
		{
			if (mode < LevelMode.Star2)
			{
				Goal.text = Local.T._("Collect all the coins");
			}
			else
			{
				Goal.text = $"<size=60>{Local.T._("COMPLETED")}</size>";
			}

			PlayButton.gameObject.SetActive(mode < LevelMode.Star2);
			RePlayButton.gameObject.SetActive(mode >= LevelMode.Star2);

			if (_currentTab != Tab2)
			{
				_currentTab = Tab2;
				AudioController.Play(SoundTab);
			}
		}
		else if (Tab3.isOn)
		{
			if (mode < LevelMode.Star3)
			{
				// The floored time limit selects the singular or plural text; the other arguments
				// fill the placeholders.
				Goal.text = Local.T._n("Find the exit in <color={1}>{0}</color> second", "Find the exit in <color={1}>{0}</color> seconds", Mathf.FloorToInt(Semaphore.LastLevel().TimeLimit), Semaphore.LastLevel().TimeLimit
					, "#6a430a");
			}
			else
			{
				Goal.text = $"<size=60>{Local.T._("COMPLETED")}</size>";
			}

			PlayButton.gameObject.SetActive(mode < LevelMode.Star3);
			RePlayButton.gameObject.SetActive(mode >= LevelMode.Star3);

			if (_currentTab != Tab3)
			{
				_currentTab = Tab3;
				AudioController.Play(SoundTab);
			}
		}
	}

	private IEnumerator StarShine()
	{
		_s1.Rebind();
		_s2.Rebind();
		_s3.Rebind();
		// Loops while the window is active and every 4 to 6 seconds triggers Shine on one of the
		// three stars; the integer Range excludes 3.
		while (isActiveAndEnabled)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(4f, 6f));
			switch (UnityEngine.Random.Range(0, 3))
			{
				case 0:
					_s1.SetTrigger("Shine");
					break;
				case 1:
					_s2.SetTrigger("Shine");
					break;
				case 2:
					_s3.SetTrigger("Shine");
					break;
			}
		}
	}
}
