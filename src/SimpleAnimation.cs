/*
 * Plays the Animation on this object: Loop mode starts it once in Start, Click mode plays SoundKey
 * and the animation on each pointer click, and None does neither.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using JetBrains.Annotations;

public enum SimplePlayMode {
	Click, Loop, None
}

[UsedImplicitly]
public class SimpleAnimation : MonoBehaviour, IPointerClickHandler {
	private Animation _anim;

	public string SoundKey;
	public SimplePlayMode Mode = SimplePlayMode.Click;

	private void Start() {
		_anim = GetComponent<Animation> ();
		if (Mode == SimplePlayMode.Loop) {
			_anim.Play ();
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (Mode == SimplePlayMode.Click) {
			AudioController.Play(SoundKey);
			_anim.Play();
		}
	}
}
