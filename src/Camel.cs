/*
 * Every half second, gives the child Animator's "Random" parameter a new value from 0 to 1, which
 * its transitions can use to vary idle animations.
 */
using System.Collections;
using UnityEngine;

public class Camel : MonoBehaviour
{
    private Animator _anim;

    void Awake()
    {
        _anim = GetComponentInChildren<Animator>();
        StartCoroutine(UpdateRandom());
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    private IEnumerator UpdateRandom()
    {
        while (true)
        {
            _anim.SetFloat("Random", Random.Range(0f, 1f));
            yield return new WaitForSeconds(0.5f);
        }
    }
}
