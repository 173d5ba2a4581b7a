/*
 * Exposes the most recently awakened instance, with its paused and unpaused mixer snapshots, as
 * Main; destroying any instance clears Main.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioEffects : MonoBehaviour
{
    public static AudioEffects Main;
    public AudioMixerSnapshot Paused;
    public AudioMixerSnapshot UnPaused;

    void Awake()
    {
        Main = this;
    }

    void OnDestroy()
    {
        Main = null;
    }

    public static void Pause()
    {
    }

    public static void UnPause()
    {
    }

}
