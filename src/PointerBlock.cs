/*
 * Handles pointer clicks with an empty method, so the click stops here and does nothing more.
 */
using UnityEngine.EventSystems;

public class PointerBlock : UnityEngine.MonoBehaviour, IPointerClickHandler {
	public void OnPointerClick(PointerEventData eventData) { }
}
