/*
 * Scrolls the map by moving the main camera sideways, with drag and inertia. Drag events store a
 * touch speed in pixels per second. Update eases the camera speed toward that value in world units
 * (144 pixels per unit), moves the camera within MinX to MaxX, and then slows both speeds so a
 * flick glides to a stop. Awake starts the view at the last played level's marker.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MapGround : MonoBehaviour, IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler
{
    public const int UNIT_PIXELS = 144;

    public TextMeshPro Label1;

    public float MinX = 2.8f;
    public float MaxX = 11f;
    public float Deceleration = 0.5f;

    private Transform _cam;
    private bool _drag;

    public static MapGround Main;

    private void Awake()
    {
        Main = this;

        Label1.text = Local.T._("Coming soon");

        _cam = Camera.main.transform;
        if (Semaphore.LastLevel() != null)
        {
            // If no marker matches Database.Data.LastLevel, the view starts at MinX.
            var l = FindObjectsOfType<LevelMarker>().FirstOrDefault(x => x.LevelName == Database.Data.LastLevel);
            SetPosition(l ? l.transform.position.x : MinX);
        }
        else
        {
            SetPosition(MinX);
        }
    }

    private void OnDestroy()
    {
        Main = null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _drag = true;
        _newTouchSpeed = 0;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The last drag delta is applied before the drag ends, so releasing keeps the flick speed.
        OnDrag(eventData);
        _drag = false;
        _newTouchSpeed = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        _drag = true;
        // The sign is flipped so that dragging left moves the camera right. For example, a delta
        // of -20 px in 1/60 s gives 20 × 60 × 0.5 = 600 px/s, which Update turns into about 4.17
        // units/s.
        _newTouchSpeed = -1f * eventData.delta.x / Time.unscaledDeltaTime * 0.5f;
    }

    private float _target, _newTouchSpeed, _camSpeed;
    private void Update()
    {
        var dt = Time.unscaledDeltaTime;

        if (_drag)
        {
            // While dragging, the camera speed moves toward the touch speed by at most 500 units/s
            // per second.
            _camSpeed = Mathf.MoveTowards(_camSpeed, _newTouchSpeed / UNIT_PIXELS, dt * 500);
        }

        var x = _cam.position.x + _camSpeed * dt;
        // Clamping keeps the camera inside the map even at high speed.
        x = Mathf.Clamp(x, MinX, MaxX);
        SetPosition(x);

        // The camera speed loses 10 units/s each second, so 4.17 units/s stops in about 0.42 s.
        // The touch speed fades at 2000 px/s per second, so a finger that is held still slows the
        // camera down.
        _camSpeed = Mathf.MoveTowards(_camSpeed, 0, dt * 10);
        _newTouchSpeed = Mathf.MoveTowards(_newTouchSpeed, 0, dt * 2000);
    }

    private void SetPosition(float x)
    {
        // The camera keeps y at 0 and z at -1; only x changes.
        _cam.position = new Vector3(x, 0, -1);
    }
}
