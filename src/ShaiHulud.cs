/*
 * Starts its animator on one of two triggers at random. The int form of Random.Range excludes 2,
 * so each trigger has an even chance.
 */
using JetBrains.Annotations;
using UnityEngine;

public class ShaiHulud : MonoBehaviour
{
    [UsedImplicitly]
    public Animator Anim;

	// Use this for initialization
#pragma warning disable
	void Start ()
	{
        Anim.SetTrigger(Random.Range(0, 2) == 0 ? "Anim1" : "Anim2");
	}
#pragma warning restore
}
