/*
 * Shows a full-screen failure notice over the curtain and sends the player to the home scene when
 * it is tapped. Awake registers the instance in the static Main, so Show works only after Awake
 * has run.
 */
using System.Collections;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class FailNotice : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public static FailNotice Main;

	public GameObject Root;

	public TextMeshProUGUI Message;

	public TextMeshProUGUI Continue;

	private static bool _show;

	[UsedImplicitly]
	private void Awake()
	{
		_show = false;
		Main = this;
		if (Root == null)
		{
			Root = base.gameObject;
		}
		Message.text = Local.T._("YOU'VE GONE ASTRAY");
		Continue.text = Local.T._("tap to continue");
		UITools.Off(Root);
	}

	private IEnumerator ExitToLibrary()
	{
		yield return new WaitForSeconds(4f);
		ToLibrary();
	}

	[UsedImplicitly]
	private void OnDestroy()
	{
		Main = null;
	}

	/// <summary>
	/// A null or empty msg keeps the current text, which is the localized default unless an earlier
	/// call replaced it.
	/// </summary>
	public static void Show(string msg = null)
	{
		if (!string.IsNullOrEmpty(msg))
		{
			Main.Message.text = msg;
		}
		Curtain.Show();
		UITools.On(Main.Root);
		_show = true;
	}

	[UsedImplicitly]
	public void ToLibrary()
	{
		Immortal.LoadHome();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ToLibrary();
	}
}
