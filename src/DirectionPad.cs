/*
 * Virtual joystick: a drag moves the arrow to the pointer, and Process, polled each frame, turns
 * the arrow's offset into a direction no longer than one. Ending a drag or a focus change
 * recentres it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DirectionPad : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
	public bool Active;
	public Image Arrow;
	public float Radius;
	private Vector2 _zero;
	public Vector2 Direction;

	private void Awake()
	{
		_zero = Vector2.zero;
	}

	private void Start()
	{
		ResetJoystick();
	}

	public Vector2 Process()
	{
		float r = Radius;
		// Example with Radius 100: an arrow at (150, 0) gives (1.5, 0), which is clamped to (1,
		// 0), and the arrow is moved back to (100, 0); at (30, 40) it returns (0.3, 0.4).
		Vector2 axis = (Arrow.rectTransform.anchoredPosition - _zero) / r;
		if (axis.sqrMagnitude > 1)
		{
			Direction = Vector3.ClampMagnitude(axis, 1);
			Arrow.rectTransform.anchoredPosition = Vector2.zero + Direction * r;
		}
		else
		{
			Direction = axis;
		}

		return Direction;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (Active)
		{
			Arrow.rectTransform.position = eventData.position;
		}
	}

	private void ResetJoystick()
	{
		Active = false;
		Direction = Vector3.zero;
		Arrow.rectTransform.anchoredPosition = _zero;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		ResetJoystick();
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		ResetJoystick();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		Active = true;
	}
}
