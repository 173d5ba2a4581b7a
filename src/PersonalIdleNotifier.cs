/*
 * Forwards enter and exit of its animator state to the linked PersonalIdleHandler, and does
 * nothing until Handler is set.
 */
using UnityEngine;

public class PersonalIdleNotifier : StateMachineBehaviour
{
	public PersonalIdleHandler Handler;
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (Handler != null)
			Handler.NotifyEnter();
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (Handler != null)
			Handler.NotifyExit();
	}
}
