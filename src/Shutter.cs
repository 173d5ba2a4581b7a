/*
 * Runs 0.2 second transitions on an Image by driving its material's _Radius value. FadeIn goes
 * from 1 toward 0 and then raises Faded; FadeOut goes from 0 toward 1 with no event. Both use
 * unscaled time, so they keep running while the time scale is zero. A new call first stops the
 * running transition through the shared _fade handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Shutter : MonoBehaviour
{
    Image _shield;
    public UnityEvent Faded;

    void Awake()
    {
        _shield = GetComponent<Image>();
        _shield.fillAmount = 0;
        _shield.enabled = false;
    }

    Coroutine _fade;

    public void FadeIn()
    {
        // Sizing to the larger side keeps the square at least as wide and as tall as the screen.
        int side = Mathf.Max(Screen.width, Screen.height);

        _shield.rectTransform.sizeDelta = new Vector2(side, side);

        if (_fade != null)
        {
            StopCoroutine(_fade);
        }
        _fade = StartCoroutine(FadeIn(Time.unscaledTime, 0.2f));
    } 
    
    public void FadeOut()
    {
        if (_fade != null)
        {
            StopCoroutine(_fade);
        }
        _fade = StartCoroutine(FadeOut(Time.unscaledTime, 0.2f));
    }

    IEnumerator FadeIn(float startTime, float t)
    {
        _shield.enabled = true;
        _shield.fillClockwise = true;
        while (startTime + t > Time.unscaledTime)
        {
            // d runs from 0 up to just under 1; the final value is never written before the loop
            // ends and the image is hidden.
            var d = (Time.unscaledTime - startTime) / t;
            _shield.material.SetFloat("_Radius", 1-d);
            yield return d;
        }
        _shield.enabled = false;
        Faded.Invoke();
    }

    IEnumerator FadeOut(float startTime, float t)
    {
        _shield.enabled = true;
        _shield.fillClockwise = false;
        while (startTime + t > Time.unscaledTime)
        {
            var d = (Time.unscaledTime - startTime) / t;
            _shield.material.SetFloat("_Radius", d);
            yield return d;
        }
        _shield.enabled = false;
    }
}
