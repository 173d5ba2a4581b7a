/*
 * Scene-wide entry point for the blocks minigame, published through Main from Awake until the
 * object is destroyed. Launch shows a curtain and the root, then initializes the board; Close
 * hides both again.
 */
using UnityEngine;

public class MinigameRoot : MonoBehaviour {
	public BlocksBoard Board;
	public GameObject Root;

	public static MinigameRoot Main;

	private void Awake() {
		Main = this;
		UITools.Off(Root);
	}

	private void OnDestroy() {
		Main = null;
	}

	public int Launch(int i) {
		Curtain.Show();
		UITools.On(Root);
		return Board.Init(i);
	}

	public void Close() {
		UITools.Off(Root);
		Curtain.Hide(-1f);
	}
}
