/*
 * Drives the options window. Labels are retranslated on every locale change. Sliders are filled
 * from Settings when the window opens and write back to Settings as they move. Save persists those
 * values and Cancel reloads them. A progress reset needs all three confirmation toggles on before
 * it wipes the database and refreshes the menu's model and currency display.
 */
using static Immortal;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsWindow : MonoBehaviour
{
	private BaseWindow _win;

	public Slider SliderSound;
	public Slider SliderMusic;
	public Slider SliderJoystick;

	public TextMeshProUGUI LabelMusic;
	public TextMeshProUGUI LabelSound;
	public TextMeshProUGUI LabelJoystick;

	public TextMeshProUGUI LeftToggleText;
	public TextMeshProUGUI RightToggleText;

	public Toggle Confirm1;
	public Toggle Confirm2;
	public Toggle Confirm3;

    public TextMeshProUGUI About;
    public TextMeshProUGUI Language;
    public TextMeshProUGUI GameReset;
    public TextMeshProUGUI AboutUs;
    public TextMeshProUGUI DeleteProgress;
    public TextMeshProUGUI FeedbackLabel;
    public TextMeshProUGUI RateGameLabel;
    public TextMeshProUGUI EulaLabel;
    public TextMeshProUGUI PrivacyLabel;

	public TextMeshProUGUI ButtonRateNow;
	public TextMeshProUGUI ButtonRateLater;
	public TextMeshProUGUI ButtonRateNever;

	public TextMeshProUGUI RateTitle;
	public TextMeshProUGUI RateText;

	public MainMenu Menu;
	public GameObject DebugRoot;

	private void Awake()
	{
		_win = GetComponent<BaseWindow>();
		// Subscribing and then applying once fills the labels right away; OnDestroy removes the
		// listener so a destroyed window is no longer updated.
		LocaleChanged.AddListener(OnLocaleChanged);
		OnLocaleChanged();
	}

	private void OnDestroy()
	{
		LocaleChanged.RemoveListener(OnLocaleChanged);
	}

	private void OnLocaleChanged()
	{
		Debug.Log("Options - OnLocaleChanged");
        LabelJoystick.text = Local.T._("Joystick");
		LabelMusic.text = Local.T._("Music");
		LabelSound.text = Local.T._("Sound");

		RateGameLabel.text = Local.T._("Rate the Game");
		FeedbackLabel.text = Local.T._("Contact us");
		EulaLabel.text = Local.T._("EULA");
		PrivacyLabel.text = Local.T._("Privacy Policy");

		LeftToggleText.text = Local.T._("Left");
        RightToggleText.text = Local.T._("Right");

    AboutUs.text = Local.T._("InaMaze © 2015");
    About.text = Local.T._("About Us");
    Language.text = Local.T._("Language");
    GameReset.text = Local.T._("Game Reset");

		ButtonRateNow.text = Local.T._("Rate");
		ButtonRateLater.text = Local.T._("Later");
		ButtonRateNever.text = Local.T._("No,\nthanks");

		RateTitle.text = Local.T._("Rate InaMaze");
		RateText.text = Local.T._("If you like our game, please take a moment to rate it. It'll take less than a minute. Thank you!");

		// A locale change also restores the reset prompt and clears all three confirmations,
		// replacing any DONE text.
		ClearReset();
	}

	private void Refresh()
	{
		SliderSound.value = Settings.SoundOn;
		SliderMusic.value = Settings.MusicOn;
		// The joystick slider uses 0 for left and 1 for right, and only the matching side label is
		// shown.
		SliderJoystick.value = Settings.RightJoystick ? 1 : 0;
		
		LeftToggleText.enabled = !Settings.RightJoystick;
		RightToggleText.enabled = Settings.RightJoystick;
	}

	[UsedImplicitly]
	public void ClearReset()
	{
		DeleteProgress.text = Local.T._("To DELETE all your game progress\ntouch three circles above and then click\nthe button below");
		Confirm1.isOn = false;
		Confirm2.isOn = false;
		Confirm3.isOn = false;
	}

	[UsedImplicitly]
	public void EventChangedSound(float val)
	{
		Settings.SoundOn = val;
		// Plays a test sound so the new volume can be heard at once.
		AudioController.Play("sound_test");
	}

	[UsedImplicitly]
	public void EventChangedMusic(float val)
	{
		Settings.MusicOn = val;
	}

	[UsedImplicitly]
	public void EventChangedJoystick(float val)
	{
		// Rounds the slider to a side: 0.6 becomes 1 (right) and 0.4 becomes 0 (left).
		var state = Mathf.RoundToInt(val) == 1;
		Settings.RightJoystick = state;
		LeftToggleText.enabled = !state;
		RightToggleText.enabled = state;
	}

	[UsedImplicitly]
	public void ButtonFb()
	{
		Application.OpenURL("https://www.facebook.com/examplestudio/");
	}

	[UsedImplicitly]
	public void ButtonVk()
	{
		Application.OpenURL("https://vk.com/examplestudio");
	}

	[UsedImplicitly]
	public void ButtonGoogleGames()
	{
		Achievements.Service.ShowList();
	}

	public void OpenOptions()
	{
		// Debug controls are shown only in god mode.
		UITools.Turn(DebugRoot, Immortal.GodMode);
		Refresh();
		_win.Open();
	}

	[UsedImplicitly]
	public void SaveOptions()
	{
		Debug.Log("SAVE OPTIONS");
		Settings.Save();
		_win.Close();
	}

	public void CancelOptions()
	{
		// The slider handlers change Settings immediately, so cancelling relies on Settings.Load
		// to replace those edited values.
		Settings.Load();
		_win.Close();
	}

	[UsedImplicitly]
	public void ResetProgress()
	{
		if (Confirm1.isOn && Confirm2.isOn && Confirm3.isOn)
		{
			// The toggles are cleared before the reset, so another reset needs all three
			// confirmations again.
			Confirm1.isOn = false;
			Confirm2.isOn = false;
			Confirm3.isOn = false;
			Database.HardReset();
			DeleteProgress.text = Local.T._("DONE");
            // Rebuilds the menu model from the character id as it stands after the reset.
            Menu.ShowCharacterModel(Database.Data.CharacterId);
			Immortal.CurrencyUpdated();
		}
	}
}
