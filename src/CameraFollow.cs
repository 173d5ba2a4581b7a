/*
 * Positions the camera either by following a target or by playing a cinematic blend between two
 * transforms. In follow mode each frame moves the camera toward the target plus Dircection times
 * Distance plus TargetPositionMod, at up to FollowSpeed units per second, and aims at the offset
 * target. StartCinematic switches to the blend, which Update drives from _startTime over
 * _transTime, and EndCinematic returns to following.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform Target;
    public Vector3 Dircection;
    public float Distance = 2f;
    public float FollowSpeed = 20f;
    public Vector3 TargetPositionMod;

    private bool _isFollowing = true;

    private float _startTime;
    private Transform _t1;
    private Transform _t2;
    private float _transTime;
    private AnimationCurve _curve;

    public void ForcePosition(Vector3 pos)
    {
        if (!_isFollowing)
        {
            return;
        }
        // For example, pos (0,0,0), Dircection (0,1,-1), Distance 2 and no offset place the camera
        // at (0,2,-2).
        var targetPos = pos + Dircection*Distance + TargetPositionMod;
        transform.position = targetPos;
        transform.LookAt(pos + TargetPositionMod);
    }

    private void Update()
    {
        if (!Target)
			return;

        if (_isFollowing)
        {
            var targetPos = Target.position + Dircection*Distance + TargetPositionMod;
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime*FollowSpeed);
            transform.LookAt(Target.position + TargetPositionMod);
        }
        else
        {
            // t runs from 0 to 1 over _transTime seconds and then stays at 1, holding the camera
            // on _t2 until EndCinematic is called; the curve shapes only the position, while
            // rotation blends linearly.
            var t = Mathf.Clamp01((Time.time - _startTime)/_transTime);
            transform.position = Vector3.Lerp(_t1.position, _t2.position, _curve.Evaluate(t));
            transform.rotation = Quaternion.Lerp(_t1.rotation, _t2.rotation, t);
        }
    }

    public void StartCinematic(Transform t1, Transform t2, float transTime, AnimationCurve curve)
    {
        // Missing endpoints leave the camera in follow mode instead of starting a blend.
        if (!t1 || !t2)
        {
            _isFollowing = true;
            return;
        }
        _isFollowing = false;

        Debug.Log("START CINEMATIC CAMERA");
        _startTime = Time.time;
        _t1 = t1;
        _t2 = t2;
        _transTime = transTime;
        _curve = curve;

        transform.position = _t1.position;
        transform.rotation = _t1.rotation;
    }

    public void EndCinematic()
    {
        Debug.Log("STOP CINEMATIC CAMERA");
        _isFollowing = true;
    }
}
