/*
 * Counts down from TimeLimit once StartTimer is called, rewriting the mm:ss text only when a shown
 * digit changes and feeding the seconds left to the Animator. Below ten seconds it starts a
 * countdown sound once. At zero it hides the clock, shows the timeout text, stops the countdown
 * sound and plays the timeout sound once. Update stops the timer whenever the level reaches its
 * outro or finished state, and StopTimer also silences the countdown sound.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public string SoundTimeout = "timeout";
    public string SoundTimeoutSoon = "timeout_soon";

    public TextMeshProUGUI TimerText;
    /// <summary>
    /// Starting at minus one forces the first update to write the text.
    /// </summary>
    private int _m = -1;
    private int _s = -1;

    private Animator _anim;
    public Image Clock;

    private bool _timeout;
    private bool _timeout10;
    private float _startTime;
    private bool _running;

    public float ElapsedTime;
    public float TimeLimit;

    private readonly PoolableReference<AudioObject> _soundCountdown = new PoolableReference<AudioObject>();

    private void Awake()
    {
        _anim = GetComponent<Animator>();
        _anim.SetFloat("TimeLeft", 100f);
    }

    public void Update()
    {
        if (Level.Main.State == LevelState.Outro || Level.Main.State == LevelState.Finished)
        {
            StopTimer();
        }
        if (_running)
        {
            // ElapsedTime keeps counting past the limit while the timer runs; t becomes the time
            // remaining. For example, TimeLimit 90 and 15.5 seconds elapsed give t = 74.5, shown
            // as 01:14.
            var t = Time.time - _startTime;
            ElapsedTime = t;
            t -= TimeLimit;
            if (t < 0f)
            {
                t = -t;
                var m = Mathf.FloorToInt(t/60f);
                var s = Mathf.FloorToInt(t - m*60);
                if (s != _s || m != _m)
                {
                    _m = m;
                    _s = s;
                    TimerText.text = string.Format("{0:00}:{1:00}", _m, _s);
                }
                if (t < 10f && !_timeout10)
                {
                    _soundCountdown.Set(AudioController.Play(SoundTimeoutSoon));
                    _timeout10 = true;
                }
                _anim.SetFloat("TimeLeft", t);
            }
            else if (!_timeout)
            {
                t = 0f;
                Clock.gameObject.Off();
                TimerText.text = Local.T._("Timeout!");
                var s = _soundCountdown.Get();
                if (s)
                {
                    s.Stop();
                }
                AudioController.Play(SoundTimeout);
                _timeout = true;
                _anim.SetFloat("TimeLeft", 0f);
            }
        }
    }

    public void StartTimer()
    {
        _startTime = Time.time;
        _running = true;
    }

    public void StopTimer()
    {
        var s = _soundCountdown.Get();
        if (s != null)
        {
            s.Stop();
        }
        _running = false;
    }
}
