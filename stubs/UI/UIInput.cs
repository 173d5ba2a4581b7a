// Stand-in for the EventSystem's input module: delivers the player's clicks, drags, hovers, slides and toggles to UI
// objects, only to those shown and enabled.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
	public static class UIInput {
		private static GameObject _over;

		// The object itself or its nearest ancestor with an enabled handler of T, as the event system picks it.
		public static GameObject Target<T>(GameObject go) where T : IEventSystemHandler {
			for (var t = go ? go.transform : null; t != null; t = t.parent) {
				if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
			}
			return null;
		}

		public static void Send<T>(GameObject go, Action<T> call) where T : IEventSystemHandler {
			if (go) foreach (var h in Handlers<T>(go)) call(h);
		}

		private static T[] Handlers<T>(GameObject go) {
			if (!go.activeInHierarchy) return new T[0];
			return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
		}

		private static PointerEventData Data(GameObject go) {
			var p = (Vector2)go.transform.position;
			return new PointerEventData(null) { position = p };
		}

		// held runs while the pointer is down (the player's frames), so a press or a drag lasts as long as a finger's.
		public static void Click(GameObject go, Action held = null) {
			var d = Data(go);
			Send<IPointerDownHandler>(Target<IPointerDownHandler>(go), h => h.OnPointerDown(d));
			held?.Invoke();
			Send<IPointerUpHandler>(Target<IPointerUpHandler>(go), h => h.OnPointerUp(d));
			Send<IPointerClickHandler>(Target<IPointerClickHandler>(go), h => h.OnPointerClick(d));
		}

		public static void Drag(GameObject go, Vector2 delta, Action held = null) {
			var d = Data(go);
			var target = Target<IDragHandler>(go);
			Send<IBeginDragHandler>(target, h => h.OnBeginDrag(d));
			d.delta = delta;
			d.position += delta;
			Send<IDragHandler>(target, h => h.OnDrag(d));
			held?.Invoke();
			Send<IEndDragHandler>(target, h => h.OnEndDrag(d));
		}

		// The pointer leaves the object it was over and enters go (none when go is null).
		public static void Hover(GameObject go) {
			if (_over) Send<IPointerExitHandler>(Target<IPointerExitHandler>(_over), h => h.OnPointerExit(Data(_over)));
			_over = go;
			if (go) Send<IPointerEnterHandler>(Target<IPointerEnterHandler>(go), h => h.OnPointerEnter(Data(go)));
		}

		public static void Slide(GameObject go, float value) {
			var s = go.GetComponent<Slider>();
			if (s && s.interactable && s.isActiveAndEnabled) s.value = value;
		}

		public static void Toggle(GameObject go, bool on) {
			var t = go.GetComponent<Toggle>();
			if (t && t.interactable && t.isActiveAndEnabled) t.isOn = on;
		}
	}
}
