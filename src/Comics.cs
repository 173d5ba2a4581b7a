/*
 * Plays an intro comic as a coroutine that the caller waits on. Unless forced, it runs only while
 * the saved Comics counter is below one. It pauses time and audio, then fades out four cover
 * images one after another. A tap or key press sets _cancelFlag, which stops the Wait and Unfade
 * loops. When the sequence ends the flag is set anyway and the exit label appears, so the next tap
 * or key press calls Finish, which restores time scale and audio and hides the root.
 */
using System.Collections;
using static Immortal;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Comics : MonoBehaviour, IPointerClickHandler
{

    public GameObject ComicsRoot;

    public Image Page1;
    public Image Page2;
    public Image Page3;
    public Image Page4;

    public TextMeshProUGUI ExitLabel;

    private bool _cancelFlag;
    private bool _active;

    private readonly PoolableReference<AudioObject> _sound = new PoolableReference<AudioObject>();

    private void Awake()
    {
        UITools.Off(ComicsRoot);
    }

    public IEnumerator ShowComics(bool force = false)
    {
        if (!force)
        {
            // The first non-forced call raises the counter from 0 to 1 and saves it, so later
            // non-forced calls hide the root and return at once.
            if (Database.Data.Comics < 1)
            {
                Database.Data.Comics++;
                Database.Save();
            }
            else
            {
                UITools.Off(ComicsRoot);
                yield break;
            }
        }
        
        KeyboardHelper.AddHandler(Handler, "Comics",30);

        // Time scale stays at zero while the comic is up, which is why Wait and Unfade measure
        // unscaled time.
        Time.timeScale = 0.0f;
        _active = true;
        _cancelFlag = false;
        UITools.SetAlpha(Page1, 1.0f);
        UITools.SetAlpha(Page2, 1.0f);
        UITools.SetAlpha(Page3, 1.0f);
        UITools.SetAlpha(Page4, 1.0f);
        AudioController.PauseMusic();
        AudioController.StopCategory("Environment");
        AudioController.StopCategory("GUI");
        _sound.Set(AudioController.Play("comics"));
        UITools.Off(ExitLabel.gameObject);
        ExitLabel.text = Local.T._("tap to continue");
        UITools.On(ComicsRoot);
        yield return StartCoroutine(Wait(1));
        yield return StartCoroutine(Unfade(Page1, 3));
        yield return StartCoroutine(Unfade(Page2, 3));
        yield return StartCoroutine(Unfade(Page3, 3));
        yield return StartCoroutine(Unfade(Page4, 3));
        yield return StartCoroutine(Wait(1));
        UITools.On(ExitLabel.gameObject);

        // Every cover ends fully transparent here, whether the fades ran to the end or were
        // skipped.
        UITools.SetAlpha(Page1, 0);
        UITools.SetAlpha(Page2, 0);
        UITools.SetAlpha(Page3, 0);
        UITools.SetAlpha(Page4, 0);

        _cancelFlag = true;
    }

    /// <summary>
    /// Key input follows the same two-step rule as a click: the first press skips, the second
    /// finishes. It returns false while the comic is active and true otherwise.
    /// </summary>
    private bool Handler()
    {
        if (_active)
        {
            if (!_cancelFlag)
            {
                _cancelFlag = true;
            }
            else
            {
                Finish();
            }
            return false;
        }
        return true;
    }

    private void Finish()
    {
        KeyboardHelper.RemoveHandler(Handler);
        _active = false;
        Time.timeScale = 1;
        var sound = _sound.Get();
        if (sound != null) sound.Stop(0.5f);
        UITools.Off(ComicsRoot);
        AudioController.UnpauseMusic();
        StopAllCoroutines();
    }

    private IEnumerator Unfade(Image img, float time)
    {
        var st = Time.unscaledTime;

        do
        {
            if (_cancelFlag)
            {
                yield break;
            }
            // Alpha falls from 1 to 0 over the duration; with time 3, after 1.5 seconds
            // InverseLerp gives 0.5, so alpha is 0.5.
            var alpha = 1 - Mathf.InverseLerp(st, st + time, Time.unscaledTime);
            UITools.SetAlpha(img, alpha);

            yield return new WaitForEndOfFrame();
        } while (Time.unscaledTime < st + time || _cancelFlag);
    }

    private IEnumerator Wait(float time)
    {
        var st = Time.unscaledTime;
        do
        {
            if (_cancelFlag)
            {
                yield break;
            }

            yield return new WaitForEndOfFrame();
        } while (Time.unscaledTime < st + time || _cancelFlag);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_cancelFlag)
        {
            Finish();
        }
        else
        {
            _cancelFlag = true;
        }
    }
}
