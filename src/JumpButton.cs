/*
 * Hold-to-jump button: pointer down plays Pressed and raises JumpOn, and pointer up plays Normal
 * and raises JumpOff, so listeners can track whether it is held.
 */
using UnityEngine;

public class JumpButton : MonoBehaviour, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
	public UnityEngine.Events.UnityEvent JumpOn;
	public UnityEngine.Events.UnityEvent JumpOff;
	private Animator _anim;
	private void Awake()
	{
		_anim = GetComponent<Animator>();
	}

	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		_anim.SetTrigger("Pressed");
		JumpOn.Invoke();
	}

	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
	{
		_anim.SetTrigger("Normal");
		JumpOff.Invoke();
	}
}
