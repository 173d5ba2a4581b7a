// Stand-in for Unity's UI controls: Button, Toggle, ToggleGroup, Slider and InputField keep state and fire their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public Animator animator => GetComponent<Animator>();
		protected bool Usable => interactable && isActiveAndEnabled;
	}

	public class Button : Selectable, IPointerClickHandler {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData) {
			if (Usable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler {
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		private bool _isOn;

		// Turning on switches the rest of the group off first; nothing fires when the value stays.
		public bool isOn {
			get => _isOn;
			set {
				if (_isOn == value) return;
				_isOn = value;
				if (value && group != null) group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		// A click flips it, but the one that is on in a group stays on.
		public void OnPointerClick(PointerEventData eventData) {
			if (Usable && !(isOn && group != null)) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour {
		public void NotifyToggleOn(Toggle toggle) {
			foreach (var t in FindObjectsOfType<Toggle>()) {
				if (t != toggle && t.group == this) t.isOn = false;
			}
		}
	}

	public class Slider : Selectable {
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1f;
		private float _value;

		public float value {
			set {
				value = Mathf.Clamp(value, minValue, maxValue);
				if (_value == value) return;
				_value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable {
		public string text = "";
	}
}
