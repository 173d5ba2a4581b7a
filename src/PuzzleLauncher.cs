/*
 * When a Character-tagged collider enters the trigger, opens the blocks puzzle after half a
 * second, hiding ads and pausing game time, and listens for the result. On any result it restores
 * time and ads, closes the minigame and unsubscribes. On success it also opens the handler and
 * stops any further launches.
 */
using System.Collections;
using UnityEngine;

public class PuzzleLauncher : MonoBehaviour {
	public AnimationHandler Handler;
	private bool _solved;
	private int _index = -1;

	private void OnTriggerEnter(Collider col) {
		if (!col.CompareTag("Character")) { return; }
		if (_solved) { return; }
		AudioController.Play("no_key");
		StartCoroutine(LaunchDelayed());
		AdMob.Hide();
	}

	private IEnumerator LaunchDelayed() {
		yield return new WaitForSeconds(0.5f);
		// Passes back the stored index, so a retry after a failure replays the same layout; -1 on
		// the first entry lets the board pick one at random.
		_index = MinigameRoot.Main.Launch(_index);
		MinigameRoot.Main.Board.OnPuzzleResult.AddListener(HandlePuzzleResult);
		Time.timeScale = 0f;
	}

	private void HandlePuzzleResult(bool res, int index) {
		AdMob.Show();
		Time.timeScale = 1f;
		MinigameRoot.Main.Close();
		MinigameRoot.Main.Board.OnPuzzleResult.RemoveListener(HandlePuzzleResult);
		if (res) { Handler.DoOpen(); _solved = true; }
	}
}
