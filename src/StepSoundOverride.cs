/*
 * While a Character-tagged collider that has a Character component is inside this trigger,
 * replaces that character's step sound with OvrSound at the given Priority. The override is keyed
 * by this object's instance ID, so the matching exit ends only this override.
 */
using JetBrains.Annotations;
using UnityEngine;

public class StepSoundOverride : MonoBehaviour {
	[UsedImplicitly]
	public StepSound OvrSound;
	[UsedImplicitly]
	public int Priority = 2;

	[UsedImplicitly]
	private void OnTriggerEnter(Collider col) {
		if (!col.CompareTag("Character")) { return; }
		var ch = col.GetComponent<Character>();
		if (ch) {
			ch.SetStepOverride(OvrSound, Priority, gameObject.GetInstanceID());
		}
	}

	[UsedImplicitly]
	private void OnTriggerExit(Collider col) {
		if (!col.CompareTag("Character")) { return; }
		var ch = col.GetComponent<Character>();
		if (ch) {
			ch.EndStepOverride(gameObject.GetInstanceID());
		}
	}
}
