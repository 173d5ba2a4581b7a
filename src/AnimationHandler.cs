/*
 * Drives a door. An opening request checks for a key and may spend it, then plays a sound and
 * starts two independent delayed coroutines. One enables the Animator and sets IsOpened; the other
 * disables the blocking collider and marks the door open. Closing reverses this with its own
 * delays. The _opening and _open flags together stop an opening from starting twice, and Refresh
 * keeps the off-mesh link's activation in step with _open and asks the level to update navigation.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class AnimationHandler : MonoBehaviour
{
    public Animator Anim;
    public bool KeyRequired;
    public Collider DoorCollider;
    public float DoorColliderDelay;
    public string SoundOpen;
    public string SoundClose;
    public float SoundOpenDelay;
    public float SoundCloseDelay;
    public float AnimOpenDelay;
    public float AnimCloseDelay;
    public OffMeshLink NavLink;

    private bool _open;
    private bool _opening;

    private void Awake()
    {
        if (Anim == null)
        {
            Anim = GetComponent<Animator>();
        }
        // The Animator stays off until the first opening, so the door holds its initial pose until
        // then.
        Anim.enabled = false;
        Refresh();
    }

    private void Refresh()
    {
        if (NavLink != null)
        {
            NavLink.activated = _open;
        }
        if (Level.Main != null)
        {
            Level.Main.UpdateNavigation();
        }
    }

    #region OPENING
    public void DoOpen()
    {
        if (_open)
        {
            return;
        }
        if (_opening)
        {
            return;
        }
        if (KeyRequired && !Level.Main.HasKey)
        {
            Debug.LogError("KEY WARNING");
            Level.Main.TriggerKeyWarning();
            return;
        }
        // In the Star3 run mode a held key opens the door without being consumed.
        if (KeyRequired && Level.Main.HasKey && Semaphore.LastRunMode != LevelRunMode.Star3)
        {
            Level.Main.ConsumeKey();
        }
        _opening = true;
        AudioController.Play(SoundOpen, transform, 1f, SoundOpenDelay, 0f);
        StartCoroutine(StartOpenAnim(AnimOpenDelay));
        // The door counts as open only once this coroutine finishes; until then DoClose ignores
        // calls because _open is still false.
        StartCoroutine(OpenMembrane(DoorColliderDelay));
    }

    public void DoClose()
    {
        if (!_open)
        {
            return;
        }
        AudioController.Play(SoundClose, transform, 1f, SoundCloseDelay, 0f);
        StartCoroutine(StartCloseAnim(AnimCloseDelay));
        // The flags reset at once, while the animation and collider follow after AnimCloseDelay,
        // so a new DoOpen can start before the closing animation has played.
        _opening = false;
        _open = false;
        Refresh();
    }

    private IEnumerator StartOpenAnim(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        Anim.enabled = true;
        Anim.SetBool("IsOpened", true);
    }

    private IEnumerator StartCloseAnim(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        Anim.SetBool("IsOpened", false);
        if (DoorCollider != null)
        {
            DoorCollider.enabled = true;
        }
    }

    private IEnumerator OpenMembrane(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (DoorCollider != null)
        {
            DoorCollider.enabled = false;
        }
        _open = true;
        Refresh();
    }
    #endregion
}
