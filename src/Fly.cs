/*
 * Flies a single animated model between random points in a box fixed at its start pose, steering
 * rather than sliding. Awake applies AnimSpeed to every clip, freezes the world matrix and box
 * corners, picks a random material and starts the first target pick. Each Update turns the heading
 * toward _target at up to Rotation degrees per second and then advances along the model's own
 * forward axis, so paths curve. On arrival, SelectNewTarget pauses the flight with _hover set and
 * then draws a new point within AngleLimit of horizontal. Setting Move to false freezes rotation
 * and translation, while arrival checks continue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DigitalRuby;

public class Fly : MonoBehaviour
{
    [Range(1.0f, 90.0f)]
    public float AngleLimit = 30;
    
    public float SizeX = 0.5f;
    public float SizeY = 0.5f;
    public float SizeZ = 0.5f;

    public float Speed = 1.0f;
    /// <summary>
    /// Turn rate in degrees per second for Quaternion.RotateTowards. Values above 999 make the
    /// heading snap straight to the target instead.
    /// </summary>
    public float Rotation = 1.0f;
    public bool Move = true;
    public float AnimSpeed = 1;
    public float Tolerance = 0.01f;
    
    [Range(0.0f, 1.0f)]
    public float DelayProbability = 1.0f;
    public float WaypointDelayMin = 0.01f;
    public float WaypointDelayMax = 1.5f;
    
    private Vector3 _target;

    private Vector3 _a0;
    private Vector3 _a1;
    private Vector3 _a2;
    private Vector3 _a3;
    
    private Vector3 _b0;
    private Vector3 _b1;
    private Vector3 _b2;
    private Vector3 _b3;

    private Matrix4x4 _mx;
    
    public Material[] Mats;
    public SkinnedMeshRenderer Rend;
    public Animation Anim;

    private void Awake()
    {
        // Anim is optional. Iterating an Animation yields each of its clip states, and every one
        // is set to play at AnimSpeed.
        if (Anim)
        {
            foreach (AnimationState state in Anim)
            {
                state.speed = AnimSpeed;
            }
        }

        _mx = transform.localToWorldMatrix;
        
        _a0 = _mx.MultiplyPoint(new Vector3(-SizeX, -SizeY, +SizeZ));
        _a1 = _mx.MultiplyPoint(new Vector3(+SizeX, -SizeY, +SizeZ));
        _a2 = _mx.MultiplyPoint(new Vector3(-SizeX, -SizeY, -SizeZ));
        _a3 = _mx.MultiplyPoint(new Vector3(+SizeX, -SizeY, -SizeZ));
        
        _b0 = _mx.MultiplyPoint(new Vector3(-SizeX, +SizeY, +SizeZ));
        _b1 = _mx.MultiplyPoint(new Vector3(+SizeX, +SizeY, +SizeZ));
        _b2 = _mx.MultiplyPoint(new Vector3(-SizeX, +SizeY, -SizeZ));
        _b3 = _mx.MultiplyPoint(new Vector3(+SizeX, +SizeY, -SizeZ));

        // Rend and Mats must be assigned. The integer Range excludes Mats.Length, so any entry of
        // Mats can be picked.
        Rend.material = Mats[UnityEngine.Random.Range(0, Mats.Length)];
        
        StartCoroutine(SelectNewTarget());
    }

    private void Update()
    {
        // Holds position and heading during the waypoint pause. It also keeps Update from starting
        // a second SelectNewTarget while one is waiting.
        if (_hover) { return; }

        if (Move)
        {
            var qTo = Quaternion.LookRotation(_target - transform.position);

            if (qTo != transform.rotation)
            {
                if (Rotation > 999)
                {
                    transform.rotation = qTo;
                }
                else
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, qTo, Time.deltaTime * Rotation);
                }
            }
        }
        
        // Change Directions
        if ((transform.position - _target).sqrMagnitude < Tolerance)
        {
            // Arrival is checked before this frame's forward step. With Tolerance 0.01, the fly
            // must pass within 0.1 units of the target.
            StartCoroutine(SelectNewTarget());
        }

        // Move
        if (Move)
        {
            // Translates along local forward, so the path follows the fly's current rotation
            // rather than the straight line to _target.
            transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
        }
    }

    private bool _hover;
    private IEnumerator SelectNewTarget()
    {
        // Same pause rule as in Fish: with probability DelayProbability a random wait between the
        // min and max, otherwise a fixed 0.01 s.
        var delay = UnityEngine.Random.Range(0.0f, 1.0f) < DelayProbability ? UnityEngine.Random.Range(WaypointDelayMin, WaypointDelayMax) : 0.0f;
        _hover = true;
        
        if (delay > 0.01f)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return new WaitForSeconds(0.01f);
        }
        _hover = false;
        
        var angle = 180.0f;
        var v1 = Vector3.zero;
        var v2 = Vector3.zero;
        // Redraws random points in the box until the vector to one makes at most AngleLimit
        // degrees with its projection onto the horizontal plane, which keeps climbs and dives
        // shallow.
        while (angle > AngleLimit)
        {
            _target = _mx.MultiplyPoint(new Vector3(UnityEngine.Random.Range(-SizeX, SizeX), UnityEngine.Random.Range(-SizeY, SizeY), UnityEngine.Random.Range(-SizeZ, SizeZ)));
            v1 = _target - transform.position;
            v2 = Math3d.ProjectVectorOnPlane(Vector3.up, v1);
            angle = Vector3.Angle(v1, v2);
        }
    }

    private Vector3 InsideOut(Vector3 v)
    {
        return transform.TransformPoint(v);
    }

    private void OnBecameVisible()
    {
        enabled = true;
    }

    private void OnBecameInvisible()
    {
        enabled = false;
    }

    /// <summary>
    /// Same editor outline as in Fish: red bottom, blue top, yellow verticals and a cyan line to
    /// the target, with the gizmo color restored afterwards.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        var cachedColor = Gizmos.color;
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position, _target);
        
        Gizmos.color = Color.red;
        Gizmos.DrawLine(_a0, _a1);
        Gizmos.DrawLine(_a2, _a3);
        Gizmos.DrawLine(_a0, _a2);
        Gizmos.DrawLine(_a1, _a3);
        
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(_b0, _b1);
        Gizmos.DrawLine(_b2, _b3);
        Gizmos.DrawLine(_b0, _b2);
        Gizmos.DrawLine(_b1, _b3);
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(_a0, _b0);
        Gizmos.DrawLine(_a1, _b1);
        Gizmos.DrawLine(_a2, _b2);
        Gizmos.DrawLine(_a3, _b3);
        
        Gizmos.color = cachedColor;
    }
}
