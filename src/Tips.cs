/*
 * Shows random localized hints in a panel that slides up and down. Start places the panel and
 * starts Scheduler, which repeatedly shows one tip and then waits 35 seconds. ShowTip picks a
 * hint, slides the panel in, holds it for five seconds and slides it out. _pos runs from 0 to 1,
 * and UpdatePos maps it to a vertical offset.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Wraps one hint string; the text passes through Local.T._ only when it is displayed.
/// </summary>
public class TrSt
{
    public string Text;

    public TrSt(string str)
    {
        Text = str;
    }
}

public class Tips : MonoBehaviour
{
    private static readonly TrSt[] AllTips =
    {
        new TrSt("Hint: To enter a Maze you need Energy"),
        new TrSt("Hint: You can jump over Teleports"),
        new TrSt("Hint: Candy can help you to run faster"),
        new TrSt("Hint: You can unlock more characters with Coins and Cards"),
        new TrSt("Hint: Balls of Yarn can help you to find Keys, Coins and Exits"),
        new TrSt("Hint: Use Mirror to change the character"),
        new TrSt("Hint: Test your luck with the Box of Cards"),
        new TrSt("Hint: Use the Globe to enter the Map"),
        new TrSt("Hint: There are Artifacts hidden on game levels"),
        new TrSt("Hint: All Artifacts consist of two parts"),
        new TrSt("Hint: Click on Computer to visit our site"),
        new TrSt("Hint: Earn Candies and Balls of Yarn with the Box of Cards"),
    };

    public TextMeshProUGUI Message;
    public RectTransform Root;
    private float _pos;

    // Use this for initialization
    private void Start()
    {
        UpdatePos();
        StartCoroutine(Scheduler(35f));
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    IEnumerator Scheduler(float delay)
    {
        while (isActiveAndEnabled)
        {
            yield return StartCoroutine(ShowTip());
            yield return new WaitForSeconds(delay);
        }
    }

    IEnumerator MoveTo(float target)
    {
        while (Math.Abs(_pos - target) > 0.001f)
        {
            // _pos changes by at most one unit per second of unscaled time, so a full slide takes
            // about one second regardless of Time.timeScale.
            _pos = Mathf.MoveTowards(_pos, target, Time.unscaledDeltaTime);
            UpdatePos();
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ShowTip()
    {
        // Integer Random.Range excludes its upper bound, so every index from 0 to Length - 1 can
        // be chosen.
        Message.text = Local.T._(AllTips[Random.Range(0, AllTips.Length)].Text);
        yield return StartCoroutine(MoveTo(1f));
        yield return new WaitForSeconds(5f);
        yield return StartCoroutine(MoveTo(0f));
    }

    private void UpdatePos()
    {
        // _pos 0 places the panel at y = 100 and _pos 1 at y = 236 in local space.
        var y = 136f*_pos + 100f;
        Root.transform.localPosition = new Vector3(0f, y, 0f);
    }
}
