/*
 * Shows and hides a window's WindowRoot, keeps a static count of active windows shared by every
 * instance, and orders the window among its siblings so that the last child counts as the top.
 * Open cancels any pending animated close, activates the root through Refresh and brings the
 * window to the top. Close either fires the animator's Close trigger and runs DoClose after a
 * short delay, or calls DoClose at once. Start registers Handler with KeyboardHelper when
 * CloseOnEsc is set, and OnDestroy removes it. The window can also be dragged, and a left click
 * raises it.
 */
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseWindow : MonoBehaviour, IDragHandler, IPointerClickHandler
{
	[UsedImplicitly]
	public bool CloseOnEsc = true;
	[UsedImplicitly]
	public bool IsHierarchical = true;
	[UsedImplicitly]
	public bool DragEnabled = true;
	/// <summary>
	/// Goes up when a root is turned on and down when it is turned off, across all windows.
	/// </summary>
	public static int ActiveCount;
	[UsedImplicitly]
	public bool CloseOnStart = true;
	[UsedImplicitly]
	public GameObject WindowRoot;
	[UsedImplicitly]
	public Animator Anim;
	[UsedImplicitly]
	public bool FadeRoot;
	[HideInInspector]
	public bool IsActive;

	Coroutine _fade;
	Coroutine _closing;

	void Start()
	{
		// Seeds IsActive from the scene state so that Refresh's counting stays balanced when
		// CloseOnStart later closes the window.
		IsActive = WindowRoot.activeSelf;
		if (IsActive)
			ActiveCount++;

		_transform = GetComponent<RectTransform>();

		if (CloseOnStart)
			DoClose();

		if (CloseOnEsc)
			KeyboardHelper.AddHandler(Handler, '(' + name + ')');
	}

	bool Handler()
	{
		if (!IsActive)
			return true;

		if (!CloseOnEsc)
			return true;

		// Non-hierarchical windows close on Esc at any time. Hierarchical windows close only when
		// they are the last sibling. Handler returns false only after closing.
		if (!IsHierarchical || IsHierarchical && IsTop())
		{
			Close();
			return false;
		}

		return true;
	}

	void OnDestroy()
	{
		if (CloseOnEsc)
			KeyboardHelper.RemoveHandler(Handler);
	}

	public void Open()
	{
		// A reopen during the delayed close stops that close and marks the window inactive, so the
		// code below reopens it instead of returning early.
		if (_closing != null)
		{
			StopCoroutine(_closing);
			_closing = null;
			IsActive = false;
		}

		if (IsActive)
			return;

		IsActive = true;
		Refresh();
		SetAsTop();

		if (Anim)
			Anim.SetTrigger("Open");

		if (FadeRoot)
		{
			if (_fade != null)
				StopCoroutine(_fade);
			// Fades the black root from alpha 0.1 to 0.9 over 0.8 s. Stopping the old fade keeps
			// two coroutines from writing the colour at once.
			_fade = StartCoroutine(FadeColor(new Color(0.0f, 0.0f, 0.0f, 0.1f), new Color(0.0f, 0.0f, 0.0f, 0.9f), 0.8f));
		}
	}

	System.Collections.IEnumerator FadeColor(Color c1, Color c2, float span)
	{
		var startTime = Time.unscaledTime;
		var image = WindowRoot.GetComponent<Image>();

		while (startTime + span > Time.unscaledTime)
		{
			// For example, 0.4 s into a 0.8 s span gives d = 0.5 and an alpha halfway between the
			// two colours. Unscaled time keeps the fade running even when the game is paused.
			var d = (Time.unscaledTime - startTime) / span;
			image.color = Color.Lerp(c1, c2, d);
			yield return d;
		}
	}

	public void Close()
	{
		if (Anim)
		{
			Anim.SetTrigger("Close");
			// The handle is stored so that Open can cancel the pending DoClose.
			_closing = StartCoroutine(CloseWithAnim());

			if (FadeRoot)
			{
				if (_fade != null)
					StopCoroutine(_fade);
				_fade = StartCoroutine(FadeColor(new Color(0.0f, 0.0f, 0.0f, 0.9f), new Color(0.0f, 0.0f, 0.0f, 0.1f), 0.2f));
			}
		}
		else DoClose();
	}

	System.Collections.IEnumerator CloseWithAnim()
	{
		yield return new WaitForSeconds(0.1f);
		DoClose();
	}

	void DoClose()
	{
		IsActive = false;
		Refresh();
		SetAsBottom();
	}

	public void Toggle()
	{
		if (IsActive)
			Close();
		else
			Open();
	}

	RectTransform _transform;

	/// <summary>
	/// Acts only when activeSelf differs from IsActive, so repeated calls never count a window
	/// twice.
	/// </summary>
	void Refresh()
	{
		if (IsActive)
		{
			if (!WindowRoot.activeSelf)
			{
				UITools.On(WindowRoot);
				ActiveCount++;
			}
		}
		else
		{
			if (WindowRoot.activeSelf)
			{
				UITools.Off(WindowRoot);
				ActiveCount--;
			}
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!DragEnabled)
			return;

		_transform.position += new Vector3(eventData.delta.x, eventData.delta.y);
	}

	/// <summary>
	/// Returns true only when it actually moved the window to the end of the sibling list.
	/// </summary>
	bool SetAsTop()
	{
		if (!IsHierarchical || !IsActive)
			return false;

		if (IsTop())
			return false;

		transform.SetAsLastSibling();

		return true;
	}

	void SetAsBottom()
	{
		if (!IsHierarchical)
			return;
		transform.SetAsFirstSibling();
	}

	public bool IsTop()
	{
		// For example, with 3 children, index 2 is the top.
		return transform.GetSiblingIndex() == transform.parent.childCount - 1;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Left)
			SetAsTop();
	}
}
