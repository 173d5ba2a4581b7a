/*
 * On start, plays Music unless that track is already playing, or stops the music when the playing
 * track's ID is "NONE". The last started instance is stored so that Restart can replay its track.
 */
using UnityEngine;

public class ThemeMusic : MonoBehaviour {
	public string Music;

	private static ThemeMusic _main;

	// Use this for initialization
	private void Start() {
		_main = this;
		var nowPlaying = AudioController.GetCurrentMusic();
		// With nothing playing, the ID is empty, so Music is started.
		string id = nowPlaying == null ? string.Empty : nowPlaying.audioID;
		if (id == "NONE") {
			AudioController.StopMusic();
		} else if (id != Music) {
			AudioController.PlayMusic(Music);
		}
	}

	private void OnDestroy() {
		_main = null;
	}

	public static void Restart() {
		if (_main) {
			AudioController.PlayMusic(_main.Music);
		}
	}
}
