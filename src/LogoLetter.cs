/*
 * While hovered, tilts a logo letter with pointer movement within 20 degrees of rest. Once the
 * pointer leaves, it eases back to rest. Entering plays a sound and logs State.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoLetter : MonoBehaviour, IDragHandler, IPointerExitHandler, IPointerEnterHandler
{
	[UsedImplicitly] public string State;

	[UsedImplicitly] public string SoundRotate = "cube_small";

	private Vector3 _pos;
	private bool _over;

	[UsedImplicitly]
	private void Update()
	{
		if (!_over)
		{
			transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, Time.deltaTime * 2);
		}
		else
		{
			var delta = Input.mousePosition - _pos;
			// Each pixel of mouse motion turns half a degree, so a move of (4, 2) gives Euler(-1,
			// -2, 0). The new rotation is kept only if it stays under 20 degrees from rest.
			var nq = transform.localRotation * Quaternion.Euler(-delta.y * 0.5f, -delta.x * 0.5f, 0);

			if (Quaternion.Angle(nq, Quaternion.identity) < 20)
			{
				transform.localRotation = nq;
			}

			_pos = Input.mousePosition;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!_over)
		{
			return;
		}
		var bef = transform.localRotation;
		// Dragging adds rotation only while the letter is within 15 degrees of rest.
		if (Quaternion.Angle(bef, Quaternion.identity) < 15.0f)
		{
			transform.Rotate(Vector3.down, eventData.delta.x * 0.5f, Space.Self);
			transform.Rotate(Vector3.left, eventData.delta.y * 0.5f, Space.Self);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		_over = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		_over = true;
		AudioController.Play(SoundRotate);
		_pos = Input.mousePosition;
		StateMachine.LogState(State);
	}
}
