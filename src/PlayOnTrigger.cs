/*
 * Plays the assigned Animation when a collider enters this object's trigger.
 */
using UnityEngine;

public class PlayOnTrigger : MonoBehaviour
{
    public Animation Ani;

    void OnTriggerEnter()
    {
        Ani.Play(string.Empty);
    }
}
