/*
 * A camera-facing spinning burst built on Effect. Init gives it a random start angle and spin, and
 * each Tick grows its shader scale and lowers its alpha over Lifetime. SetRotation turns it to
 * face along the camera's line of sight and then applies the spin as roll.
 */
using JetBrains.Annotations;
using UnityEngine;

public class Starburst : Effect
{
    /// <summary>
    /// This is the roll in degrees, accumulated by SetRotation.
    /// </summary>
    private float _angle;

    [UsedImplicitly]
    public Renderer Rend;

    private Camera _cam;
    /// <summary>
    /// This is the spin direction: -1, 0 or 1, because the int form of Random.Range excludes 2.
    /// </summary>
    private float _rot;

    [UsedImplicitly]
    public Camera Cam
    {
        get { return _cam; }
        // Assigning a camera recomputes the shader values at once.
        set
        {
            _cam = value;
            Calc();
        }
    }

#pragma warning disable
    void Start()
    {
    }
#pragma warning restore

    protected override void Init()
    {
        RotateRandom();

        Cam = Camera.main;

        base.Init();
    }

    protected override void Tick()
    {
        base.Tick();

        Calc();
    }
    
    public void RotateRandom()
    {
        _angle = Random.Range(0f, 360f);
        _rot = Random.Range(-1, 2);
    }
    
    protected override void SetRotation(bool b = false)
    {
        base.SetRotation(false);

        // The spin runs at 100 degrees per second in the chosen direction, or not at all when _rot
        // is 0.
        _angle += Time.deltaTime * _rot * 100f;

        // Forward points from the camera to the effect. The roll from that rotation is then
        // replaced by the accumulated angle.
        transform.rotation = Quaternion.LookRotation(transform.position - Cam.transform.position);

        var lr = transform.localRotation.eulerAngles;
        
        transform.localRotation = Quaternion.Euler(lr.x, lr.y, _angle);
    }

    private void Calc()
    {
        // This is the progress through Lifetime, clamped to the range 0 to 1. At half the
        // lifetime, _Scale is 0.5 and _Alpha is 0.95.
        var perc = Mathf.Clamp01((Time.time - StartTime) / Lifetime);

        Rend.material.SetFloat("_Scale", Mathf.Lerp(0f, 1f, perc));
        Rend.material.SetFloat("_Alpha", Mathf.Lerp(1f, 0.9f, perc));
    }
}
