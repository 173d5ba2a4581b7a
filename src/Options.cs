/*
 * Holds the player's input, locale and audio settings, pushes the audio values to AudioController
 * through RefreshSounds, and persists them in PlayerPrefs. Setting either volume clears the level
 * mute, while muting zeroes every category volume.
 */
using UnityEngine;

public class Options
{
    public bool RightJoystick;
    public string Locale;
    private bool _levelMute;
    private float _soundOn;
    private float _musicOn;

    public void RefreshSounds(bool restartMusic = false)
    {
        // When muted, all four categories go to 0; otherwise Music uses _musicOn and the rest use
        // _soundOn.
        AudioController.SetCategoryVolume("Music", _levelMute ? 0 : _musicOn);
        AudioController.SetCategoryVolume("Character", _levelMute ? 0 : _soundOn);
        AudioController.SetCategoryVolume("GUI", _levelMute ? 0 : _soundOn);
        AudioController.SetCategoryVolume("Environment", _levelMute ? 0 : _soundOn);
        AudioController.MuteSound(_levelMute);
        if (restartMusic)
            ThemeMusic.Restart();
    }

    public bool LevelMute
    {
        get { return _levelMute; }
        set
        {
            _levelMute = value;
            // Only the mute setter restarts the theme music.
            RefreshSounds(true);
        }
    }

    public float SoundOn
    {
        get { return _soundOn; }
        set
        {
            _soundOn = value;
            _levelMute = false;
            RefreshSounds();
        }
    }

    public float MusicOn
    {
        get { return _musicOn; }
        set
        {
            _musicOn = value;
            _levelMute = false;
            RefreshSounds();
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("RightJoystick", RightJoystick ? 1 : 0);
        PlayerPrefs.SetFloat("SoundVol", SoundOn);
        PlayerPrefs.SetFloat("MusicVol", MusicOn);
        PlayerPrefs.SetInt("LevelMute", LevelMute ? 1 : 0);
        PlayerPrefs.SetString("Locale", Locale);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        string defLocale;
        // The default locale comes from the system language: Russian gives "ru", Spanish gives
        // "es", and anything else gives "en".
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                defLocale = "ru";
                break;
            case SystemLanguage.Spanish:
                defLocale = "es";
                break;
            default: defLocale = "en";
                break;
        }

        RightJoystick = PlayerPrefs.GetInt("RightJoystick", 0) == 1;
        // The volume setters clear _levelMute, so LevelMute must be read after them or a saved
        // mute would be lost.
        SoundOn = PlayerPrefs.GetFloat("SoundVol", 1);
        MusicOn = PlayerPrefs.GetFloat("MusicVol", 1);
        LevelMute = PlayerPrefs.GetInt("LevelMute", 0) == 1;
        Locale = PlayerPrefs.GetString("Locale", defLocale);
    }

    public void MuteNonGuiSounds()
    {
        // Music and GUI keep their volumes. RestoreNonGuiSounds recomputes every category from the
        // stored settings, so it also respects the mute.
        AudioController.SetCategoryVolume("Environment", 0);
        AudioController.SetCategoryVolume("Character", 0);
    }

    public void RestoreNonGuiSounds()
    {
        RefreshSounds();
    }

}
