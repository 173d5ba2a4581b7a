/*
 * Plays the SoundKey sound at this object's transform. It either plays once at start with chance
 * Probability, or repeatedly every Delay seconds while the component is enabled, with the same
 * chance each time.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class SoundSource : MonoBehaviour {
	public string SoundKey;
	public bool StartLoop;
	[Range(0f, 1f)]
	public float Volume = 1f;
	[Range(0f, 1f)]
	public float Probability = 1f;
	public float Delay = 10f;

	private void Start() {
		if (!StartLoop) {
			if (Random.Range(0f, 1f) >= Probability) { return; }
			if (!string.IsNullOrEmpty(SoundKey)) {
				AudioController.Play(SoundKey, transform, Volume, 0f, 0f);
			}
		}
		else {
			StartCoroutine(Tick());
		}
	}

	private IEnumerator Tick() {
		// Disabling the component ends the loop at its next check, after the current wait.
		while (enabled) {
			if (Random.Range(0f, 1f) <= Probability) { AudioController.Play(SoundKey, transform); }
			yield return new WaitForSeconds(Delay);
		}
	}
}
