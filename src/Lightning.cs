/*
 * Flashes a material's brightness like lightning, in a loop. After a random 6.5 to 16 second pause
 * it ramps _Brightness through a short flicker and then a main flash. After another 0.5 to 1.2
 * seconds it plays the thunder sound at the girl's transform.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

public class Lightning : MonoBehaviour
{
    private const float TIME_ON = 0.2f;

    private const float TIME_OFF = 0.05f;

    private const float BRIGHT_LOW = 1f;

    private const float BRIGHT_HIGH = 20f;

    private const float DELAY_MIN = 6.5f;

    private const float DELAY_MAX = 16f;

    private const float DELAY_THUNDER_MIN = 0.5f;

    private const float DELAY_THUNDER_MAX = 1.2f;

    private const float PROBABILITY = 0.25f;

    [UsedImplicitlyAttribute]
    public SimpleEffect Effect;

    private void Start()
    {
        StartCoroutine(LightningFlash());
    }

    IEnumerator LightningFlash()
    {
        // The loop condition is checked only between cycles, so a cycle already under way runs to
        // completion.
        while (isActiveAndEnabled)
        {
            yield return new WaitForSeconds(Random.Range(DELAY_MIN, DELAY_MAX));
            yield return StartCoroutine(FromTo(BRIGHT_LOW, 10f, 0.1f));
            yield return StartCoroutine(FromTo(10f, BRIGHT_LOW, 0.025f));
            yield return StartCoroutine(FromTo(BRIGHT_LOW, BRIGHT_HIGH, TIME_ON));
            yield return StartCoroutine(FromTo(BRIGHT_HIGH, BRIGHT_LOW, TIME_OFF));
            yield return new WaitForSeconds(Random.Range(DELAY_THUNDER_MIN, DELAY_THUNDER_MAX));
            AudioController.Play("thunder", Level.Main.Girl.transform);
        }
    }

    IEnumerator FromTo(float b1, float b2, float t)
    {
        var t0 = Time.unscaledTime;
        var b = b1;
        // Lerp clamps its fraction to 1, so once t seconds have passed b equals b2 exactly and the
        // loop ends; for t = 0.2 at 60 frames per second that is about 12 frames. Unscaled time
        // keeps the ramp speed independent of Time.timeScale.
        while (b != b2)
        {
            b = Mathf.Lerp(b1, b2, (Time.unscaledTime - t0)/t);
            Effect.Mat.SetFloat("_Brightness", b);
            yield return new WaitForEndOfFrame();
        }
    }
}
