// Stand-in for the audio toolkit (AudioController, AudioObject, ObjectPoolController, PoolableReference<T>): plain,
// nothing sounds; category volumes, the mute flag and the current music are kept. Pause calls change nothing.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController {
	private static readonly Dictionary<string, float> Volumes = new Dictionary<string, float>();
	private static AudioObject _music;
	private static bool _soundMuted;

	/// <summary>
	/// Any audioID, known or not, gets a new AudioObject here, and that object counts as playing
	/// until Stop is called, because no clip ever ends.
	/// </summary>
	public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f) { return new AudioObject(audioID); }

	public static AudioObject Play(string audioID, Transform parentObj, float volume = 1f, float delay = 0f, float startTime = 0f) { return new AudioObject(audioID); }

	public static AudioObject Play(string audioID, Vector3 worldPosition) { return new AudioObject(audioID); }

	public static AudioObject PlayMusic(string audioID) {
		StopMusic();
		return _music = new AudioObject(audioID);
	}

	/// <summary>
	/// fadeOut is ignored, so the music stops at once.
	/// </summary>
	public static void StopMusic(float fadeOut = 0f) {
		if (_music != null) {
			_music.Stop();
			_music = null;
		}
	}

	public static AudioObject GetCurrentMusic() { return _music; }

	public static void StopAll() { StopMusic(); }

	public static void PauseMusic(float fadeOut = 0f) {}

	public static void UnpauseMusic(float fadeIn = 0f) {}

	public static void PauseAll(float fadeOut = 0f) {}

	public static void UnpauseAll(float fadeIn = 0f) {}

	public static void PauseCategory(string categoryName, float fadeOut = 0f) {}

	public static void UnpauseCategory(string categoryName, float fadeIn = 0f) {}

	public static void StopCategory(string categoryName) {}

	public static void SetCategoryVolume(string name, float volume) { Volumes[name] = volume; }

	public static float GetCategoryVolume(string name) {
		float v;
		return Volumes.TryGetValue(name, out v) ? v : 1f;
	}

	public static void MuteSound(bool mute) { _soundMuted = mute; }

	public static bool IsSoundMuted() { return _soundMuted; }
}

public class AudioObject {
	private bool _playing = true;

	public string audioID { get; private set; }

	public AudioObject(string audioID) { this.audioID = audioID; }

	public void Stop(float fadeOut = 0f) { _playing = false; }

	// Like a pooled object: false once stopped.
	public static implicit operator bool(AudioObject o) { return o != null && o._playing; }
}

public class PoolableReference<T> where T : class {
	private T _ref;

	public void Set(T reference) { _ref = reference; }

	public T Get() { return _ref; }
}

public static class ObjectPoolController {
	public static GameObject Instantiate(GameObject prefab) { return Object.Instantiate(prefab); }

	public static void Destroy(GameObject obj) { Object.Destroy(obj); }
}
