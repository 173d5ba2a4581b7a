/*
 * Slides the Win panel vertically over a darkening Shield, driven by drags, clicks and a keyboard
 * handler. _pos is the shared state, running from 0 for closed to 1 for open, and SetPos01 maps it
 * to the panel offset and the shield alpha. Drags set _pos directly and snap open or closed on
 * release. Clicks and the keyboard start Open or Close coroutines, which animate _pos and set
 * _active when they finish.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpDownDragTrigger : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler
{
    [UsedImplicitly]
    public RectTransform Win;

    [UsedImplicitly]
    public Image Shield;

    /// <summary>
    /// _active is true once the panel is fully open. _changing is true while a coroutine animates,
    /// and clearing it makes that coroutine stop at its next frame.
    /// </summary>
    private bool _active = false;
    private bool _changing = false;

    private float _pos = 0f;

    private string SoundDaily = "step_wood";

    [UsedImplicitly]
    private void Awake()
    {
        // Returning from a daily run opens the panel at once. The run mode is reset, so this
        // happens only on the first load after that run.
        if (Semaphore.LastRunMode == LevelRunMode.Daily)
        {
            Semaphore.LastRunMode = LevelRunMode.Unknown;

            _active = true;
            SetPos01(1f);
        }
        else
        {
            SetPos01(0f);
        }

        KeyboardHelper.AddHandler(Handler, "UpDown Daily", 100);
    }

    private bool Handler()
    {
        // When the panel is open, a key press closes it and the handler returns false. When it is
        // closed, the handler does nothing and returns true.
        if (_active)
        {
            DoClose();
            return false;
        }

        return true;
    }

    private void OnDestroy()
    {
        KeyboardHelper.RemoveHandler(Handler);
    }

    void SetAlpha(float a)
    {
        // Shield alpha follows the position up to 0.8. The image is switched off below 0.01, so a
        // closed panel's shield draws nothing.
        Shield.color = new Color(Shield.color.r, Shield.color.g, Shield.color.b, Mathf.Lerp(0f, 0.8f, a)); // 204
        Shield.enabled = a > 0.01f;
    }

    IEnumerator Open()
    {
        _changing = true;
                
        while (_pos < 1f)
        {
            // Opening runs at 2 per second, half a second from fully closed. Close runs at 3,
            // about a third of a second.
            SetPos01(Mathf.MoveTowards(_pos, 1f, Time.deltaTime * 2f));
            yield return new WaitForEndOfFrame();

            // A drag clears _changing, so the animation gives way to the finger.
            if (!_changing)
                yield break;
        }

        _changing = false;
        _active = true;
        
        AudioController.Play(SoundDaily);
    }

    IEnumerator Close()
    {
        _changing = true;
                
        while (_pos > 0f)
        {
            SetPos01(Mathf.MoveTowards(_pos, 0f, Time.deltaTime * 3f));
            yield return new WaitForEndOfFrame();

            if (!_changing)
                yield break;
        }

        _changing = false;
        _active = false;

        AudioController.Play(SoundDaily);
    }

    private void SetPos01(float pos01)
    {
        _pos = Mathf.Clamp01(pos01);

        // At 0 the panel is offset by its whole height, and at 1 it sits at its anchor. A value of
        // 0.25 leaves three quarters of the height as offset.
        Win.anchoredPosition = new Vector2(0f, Win.rect.height * (1 - _pos));
        
        SetAlpha(_pos);
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        // The drag is measured in panel heights. Dragging up 100 px on a 400 px panel lowers _pos
        // by 0.25, toward closed.
        var perc = eventData.delta.y / Win.rect.height;
        
        SetPos01(_pos - perc);

        _changing = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _changing = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // On release the panel snaps to the nearer end, and exactly halfway counts as open.
        if (_pos < 0.5f)
        {
            DoClose();
        }
        else
        {
            DoOpen();
        }
    }

    private void DoOpen()
    {
        // Stopping any running coroutine first keeps an Open and a Close from animating at the
        // same time.
        StopAllCoroutines();
        StartCoroutine(Open());
    }

    private void DoClose()
    {
        StopAllCoroutines();
        StartCoroutine(Close());
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_active)
        {
            DoClose();
        }
        else
        {
            DoOpen();
        }
    }
}
