/*
 * A full-screen fading overlay reached statically through Main, the last instance to wake. Show
 * and Hide stop any running fade and start a coroutine that moves _pos toward 1 or 0; SetPos01
 * clamps it and writes it as the CanvasGroup alpha. Unscaled time keeps fades running while the
 * game is paused, and when BlockClicks is set the overlay swallows input whenever it is visible.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class Curtain : MonoBehaviour
{
	[UsedImplicitly]
	public Image Shield;

	public static Curtain Main;
	public float ShowSpeed = 2f;
	public float HideSpeed = 3f;
	public float MaxAlpha = 0.8f;
	public bool ShowOnAwake;
	public bool BlockClicks = true;
	private bool _active;
	private bool _changing;
	private float _pos;
	private CanvasGroup _group;

	[UsedImplicitly]
	private void Awake()
	{
		Main = this;
		_group = GetComponent<CanvasGroup>();
		if (Shield == null)
			Shield = GetComponent<Image>();
		if (ShowOnAwake)
			Show();
		else
			HideInstant();
	}

	[UsedImplicitly]
	private void OnDestroy()
	{
		Main = null;
	}

	private IEnumerator Open()
	{
		_changing = true;
		while (_pos < 1f)
		{
			// Uses unscaled time; with ShowSpeed 2 a full fade-in takes half a second.
			SetPos01(Mathf.MoveTowards(_pos, 1f, Time.unscaledDeltaTime * ShowSpeed));
			yield return new WaitForEndOfFrame();
			if (!_changing)
				yield break;
		}

		_changing = false;
		_active = true;
	}

	private IEnumerator Close(float speed = -1)
	{
		_changing = true;
		while (_pos > 0f)
		{
			// A speed of -1 falls back to HideSpeed.
			SetPos01(Mathf.MoveTowards(_pos, 0f, Time.unscaledDeltaTime*(speed==-1f?HideSpeed:speed)));
			yield return new WaitForEndOfFrame();
			if (!_changing)
				yield break;
		}

		_changing = false;
		_active = false;
	}

	private void SetPos01(float pos01)
	{
		if (Main == null)
			return;
		_pos = Mathf.Clamp01(pos01);
		SetAlpha(_pos);
	}

	public static void Show()
	{
		if (Main == null)
			return;

		Main.StopAllCoroutines();
		Main.StartCoroutine(Main.Open());
	}

	public static void Hide(float speed = -1)
	{
		if (Main == null)
			return;
		Main.StopAllCoroutines();
		Main.StartCoroutine(Main.Close(speed));
	}

	public static void ShowInstant()
	{
		if (Main == null)
			return;
		Main.SetPos01(1f);
	}

	private void HideInstant()
	{
		if (Main == null)
			return;
		SetPos01(0f);
	}

	private void SetAlpha(float a)
	{
		_group.alpha = a;

		// Raycasts are blocked once alpha rises above 0.01.
		if (BlockClicks)
			_group.blocksRaycasts = a > 0.01f;
	}
}
