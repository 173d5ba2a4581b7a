/*
 * Shows a quit confirmation window and keeps its texts in the current locale. Awake registers a
 * locale listener and a keyboard handler with priority 20, and OnDestroy unregisters both.
 */
using JetBrains.Annotations;
using Local;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class QuitWindow : MonoBehaviour {
	private BaseWindow _win;

	public TextMeshProUGUI Message;
	public TextMeshProUGUI MsgYes;
	public TextMeshProUGUI MsgNo;

	private void Awake() {
		_win = GetComponent<BaseWindow> ();
		Immortal.LocaleChanged.AddListener(OnLocaleChanged);
		// Called once directly so the texts are set before any locale change.
		OnLocaleChanged();

		KeyboardHelper.AddHandler(Handler, "QUIT GAME", 20);
	}

	private bool Handler() {
		// Opens only when this window is closed and no other window is open, returning false only
		// in that case.
		if (!_win.IsActive && BaseWindow.ActiveCount == 0) {
			_win.Open();

			return false;
		}

		return true;
	}

	private void OnDestroy() {
		KeyboardHelper.RemoveHandler(Handler);
		Immortal.LocaleChanged.RemoveListener(OnLocaleChanged);
	}

	private void OnLocaleChanged() {
		Debug.Log("Quit Window - OnLocaleChanged");
		Message.text = T._("Do you want\nto quit?");
		MsgYes.text  = T._("Yes");
		MsgNo.text   = T._("No");
	}

	public void QuitGame() {
		Application.Quit();
	}

    public void CancelQuit() {
		_win.Close();
	}
}
