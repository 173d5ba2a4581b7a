/*
 * Shows Part while the character's Animator is in a state carrying PersonalIdleNotifier, and hides
 * it otherwise. Start hides Part and links itself to that notifier, which then calls NotifyEnter
 * and NotifyExit.
 */
using JetBrains.Annotations;
using UnityEngine;

public class PersonalIdleHandler : MonoBehaviour
{
	[UsedImplicitly]
	public GameObject Part;

	private PersonalIdleNotifier _notifier;

	private void Start()
	{
		if (Part != null)
		{
			UITools.Off(Part);
		}
		else
		{
			Debug.LogError("PersonalIdleHandler: NO TARGET");
		}

		var character = GetComponent<Character>();

		// GetBehaviour returns the first PersonalIdleNotifier instance on this Animator.
		_notifier = character.Anim.GetBehaviour<PersonalIdleNotifier>();
		_notifier.Handler = this;
	}

	public void NotifyEnter()
	{
		if (Part == null)
			return;
		UITools.On(Part);
	}

	public void NotifyExit()
	{
		if (Part == null)
			return;
		UITools.Off(Part);
	}
}
