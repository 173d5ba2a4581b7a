/*
 * Spins a logo cube through its Rigidbody in response to drags. For each 45 degrees turned it
 * plays a sound and counts progress. Once it has nearly stopped, it eases toward the closest of
 * six face-up orientations.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

public class CubeLogo : MonoBehaviour, IDragHandler
{
    public string SoundRotate = "cube_big";

    private Rigidbody _rb;
    private bool _flag;
    private Quaternion _prevQ;
    private float _rotatedAngle;

    private static Quaternion[] _sides = new[]{Quaternion.identity,
        Quaternion.Euler(0, 0, 180),
        Quaternion.Euler(0, 270, 270),
        Quaternion.Euler(0, 0, 90),
        Quaternion.Euler(0, 90, 270),
        Quaternion.Euler(0, 0, 270) };

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        _prevQ = transform.localRotation;
    }

    private void Update()
    {
        // Adds up the frame-to-frame rotation; the modulo keeps the remainder, so 50 degrees plays
        // one sound and leaves 5.
        _rotatedAngle += Quaternion.Angle(transform.localRotation, _prevQ);
        
        if (_rotatedAngle > 45 )
        {
            AudioController.Play(SoundRotate);
            _rotatedAngle = _rotatedAngle%45;
            
            Database.Data.Spring++;
            Achievements.AchievLogoClicked();
        }

        _prevQ = transform.localRotation;
        if (_rb.angularVelocity.magnitude < 0.1f)
        {
            _rb.angularVelocity = Vector3.zero;
            var min = 360f;
            // Quaternion.Angle never exceeds 180, which is below the initial min of 360, so some
            // side is always chosen.
            var nearest = -1;
            for (var i = 0; i < _sides.Length; i++)
            {
                var q = _sides[i];
                var dist = Quaternion.Angle(q, transform.localRotation);
                if (dist < min)
                {
                    min = dist;
                    nearest = i;
                }
            }
            transform.localRotation = Quaternion.Slerp(transform.localRotation, _sides[nearest], Time.deltaTime * 1);
        }    
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!eventData.IsPointerMoving())
        {
           return; 
        }
        // The axes are swapped: a horizontal drag of (10, 0) gives torque (0, -1, 0) after the 0.1
        // scale, spinning the cube around Y.
        var dir = new Vector3(-eventData.delta.y, -eventData.delta.x, 0);

        _rb.AddTorque(dir * 0.1f, ForceMode.Force);
    }
}
