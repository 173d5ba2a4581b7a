/*
 * Plays a named sound at the animator's transform, after an optional delay, whenever this animator
 * state is entered; an empty name plays nothing.
 */
using UnityEngine;

public class AnimatorSounds : StateMachineBehaviour
{
    public string SoundEnter;
    public float  SoundEnterDelay;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!string.IsNullOrEmpty(SoundEnter))
            AudioController.Play(SoundEnter, animator.transform, 1, SoundEnterDelay, 0);
    }
}
