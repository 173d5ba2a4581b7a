/*
 * Turns player input into character movement and spends the consumable abilities during a maze
 * run. Init picks the left- or right-handed interface group from settings. It hides the unused
 * group and the buttons the level forbids, and listens for currency changes. OnCharacterInit then
 * routes the events of the character's speed-boost timer and the local guide-ball timer to that
 * group. Each frame after On, Update ticks the allowed timers, reads WASD or else the on-screen
 * pad, and jumps on Space or a held jump button. RefreshCandy and RefreshGuide spend one charge,
 * or pause the level and open the shop when none are left.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
	[UsedImplicitly]
	public InterfaceGroup Left;

	[UsedImplicitly]
	public InterfaceGroup Right;

	[UsedImplicitly]
	public GameObject GuideBallPrefab;

	[UsedImplicitly]
	public string SoundCandy = "use_candy";


	private InterfaceGroup _interface;
	private bool _jump;
	/// <summary>
	/// The guide-ball timer lives here, unlike the speed boost, which belongs to the character. Its
	/// charges are read from the saved count through the delegate each time the timer asks.
	/// </summary>
	private readonly AbilityTimer _guideBall = new AbilityTimer
		{
			GetCharges = delegate { return Database.Data.GuideBall; }
		};

	/// <summary>
	/// Starts false, so Update only keeps the character stopped until On is called.
	/// </summary>
	private bool _enabled;

	public void Init()
	{
		// Only the chosen group stays active, and every later call goes through _interface, so
		// Init must run before OnCharacterInit, the refresh methods and On.
		if (Immortal.Settings.RightJoystick)
		{
			_interface = Right;
			Left.Disable();
		}
		else
		{
			_interface = Left;
			Right.Disable();
		}

		if (!Level.Main.EnableCandy)
		{
			_interface.DisableCandy();
		}

		if (!Level.Main.EnableGuide)
		{
			_interface.DisableBall();
		}


		// Passing false only redraws the indicators and spends nothing.
		RefreshGuide(false);
		RefreshCandy(false);

		SetUseState(false);

		Immortal.Main.OnCurrency.AddListener(RefreshIndicators);
	}

	private void OnDestroy()
	{
		// Immortal.Main may already be gone when this object is destroyed, so the listener added
		// in Init is removed only if it still exists.
		if (Immortal.Main != null)
		{
			Immortal.Main.OnCurrency.RemoveListener(RefreshIndicators);
		}
	}

	private void RefreshIndicators()
	{
		_interface.RefreshGuide();
		_interface.RefreshCandy();
	}

	public void OnCharacterInit()
	{
		// Every listener targets the group chosen in Init; calling this twice would add each
		// listener twice.
		AbilityTimer speedBoost = Level.Main.Girl.SpeedBoost;
		speedBoost.AbilityStartedEvent.AddListener(_interface.BoostStarted);
		speedBoost.AbilityEndedEvent.AddListener(_interface.BoostEnded);
		speedBoost.AbilityUpdatedEvent.AddListener(_interface.BoostUpdated);
		speedBoost.AbilityCooldownUpdatedEvent.AddListener(_interface.BoostCooldownUpdated);
		speedBoost.AbilityReady.AddListener(_interface.BoostReady);

		_guideBall.AbilityStartedEvent.AddListener(_interface.GuideStarted);
		_guideBall.AbilityEndedEvent.AddListener(_interface.GuideEnded);
		_guideBall.AbilityUpdatedEvent.AddListener(_interface.GuideUpdated);
		_guideBall.AbilityCooldownUpdatedEvent.AddListener(_interface.GuideCooldownUpdated);
		_guideBall.AbilityReady.AddListener(_interface.GuideReady);
	}

	#region Unity methods
	[UsedImplicitly]
	public void OnJumpOn()
	{
		_jump = true;
		// Counted once per press; holding keeps _jump true, so Update calls Jump every frame until
		// OnJumpOff.
		Database.Data.Jumps++;
		Achievements.AchievJump();
	}

	[UsedImplicitly]
	public void OnJumpOff()
	{
		_jump = false;
	}

	[UsedImplicitly]
	private void Update()
	{
		Character ch = Level.Main.Girl;
		if (!_enabled)
		{
			if (ch)
			{
				ch.Stop();
			}
			return;
		}

		if (Level.Main.EnableCandy)
		{
			ch.SpeedBoost.UpdateState();
		}

		if (Level.Main.EnableGuide)
		{
			_guideBall.UpdateState();
		}

		bool up = Input.GetKey(KeyCode.W);
		bool left = Input.GetKey(KeyCode.A);
		bool down = Input.GetKey(KeyCode.S);
		bool right = Input.GetKey(KeyCode.D);
		bool space = Input.GetKey(KeyCode.Space);
		// The keyboard takes precedence over the pad. Example: W and D give (1, 1), while A and D
		// together cancel to x = 0.
		if (left || right || up || down)
		{
			int x = (right ? 1 : 0) + (left ? -1 : 0);
			int y = (up ? 1 : 0) + (down ? -1 : 0);
			ch.MoveDirection(new Vector2(x, y));
		}
		else
		{
			Vector2 axis = _interface.Pad.Process();
			if (axis == Vector2.zero)
			{
				ch.Stop();
			}
			else
			{
				ch.MoveDirection(axis);
			}
		}

		if (space || _jump)
		{
			ch.Jump();
		}
	}

	public void Off()
	{
		Debug.Log("CONTROLS OFF");
		_enabled = false;
	}

	public void On()
	{
		Debug.Log("CONTROLS ON");
		_enabled = true;
	}
	#endregion

	[UsedImplicitly]
	public void RefreshCandy(bool use)
	{
		if (use)
		{
			if (Database.Data.Candy > 0)
			{
				Database.Data.AddCandy(-1);
				Level.Main.CandyUsed++;

				CharDef data = Database.GetCharacter(Database.Data.CharacterId);
				// Both values scale with the current character: multipliers 1.5 and 0.8 give 10.5
				// and 12.
				Level.Main.Girl.BoostSpeed(Database.CANDY_DURATION * data.CandyDurationMul, Database.CANDY_COOLDOWN * data.CooldownsMul);

				Shop.RefreshBar(true);
				AudioController.Play(SoundCandy);
				Database.Save(true);
			}
			else
			{
				// With no candy left the level pauses and the shop opens; the tab picks what
				// Shop.OpenShop shows (candy here, balls for the guide).
				PauseAndOpenShop(Shop.CANDY_TAB);
			}
		}

		_interface.RefreshCandy();
	}

	[UsedImplicitly]
	public void RefreshGuide(bool use)
	{
		if (use)
		{
			if (Database.Data.GuideBall > 0)
			{
				Database.Data.AddGuide(-1);
				Level.Main.GuideUsed++;
				Shop.RefreshBar(true);
				SpawnGuide();
				Database.Save(true);
			}
			else
			{
				PauseAndOpenShop(Shop.BALL_TAB);
			}
		}

		_interface.RefreshGuide();
	}

	private void PauseAndOpenShop(int n)
	{
		Level.Main.ToggleMenu(true);
		Shop.OpenShop(n);
	}

	private void SpawnGuide()
	{
		CharDef character = Database.GetCharacter(Database.Data.CharacterId);
		// The same GUIDE_DURATION * GuideDurationMul goes to the timer and to the ball, so the
		// indicator and the ball run for the same time.
		_guideBall.Start(Database.GUIDE_DURATION * character.GuideDurationMul, Database.GUIDE_COOLDOWN * character.CooldownsMul);

		GameObject go = ObjectPoolController.Instantiate(GuideBallPrefab);
		go.GetComponent<MagicBall>().Init(Level.Main.Girl.transform.position, Database.GUIDE_DURATION * character.GuideDurationMul);
	}

	public void StopGuide()
	{
		_guideBall.Cancel();
	}

	public void EnableUse(UnityAction handler)
	{
		UITools.On(_interface.UseButton.gameObject);
		_interface.UseButton.onClick.AddListener(handler);
	}

	public void DisableUse(UnityAction handler)
	{
		// Only removes the listener and leaves the button visible; the handler must be the same
		// delegate instance given to EnableUse.
		_interface.UseButton.onClick.RemoveListener(handler);
	}

	public void SetUseState(bool usable)
	{
		// Each property is written only when it differs from the wanted state.
		if (_interface.UseButton.interactable != usable)
		{
			_interface.UseButton.interactable = usable;
		}

		if (_interface.UseImage.enabled != usable)
		{
			_interface.UseImage.enabled = usable;
		}
	}
}
