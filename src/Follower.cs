/*
 * Makes this object trail a point fixed relative to its original parent. Awake records the local
 * offset and the parent, then detaches the object while keeping its world pose. Each Update turns
 * toward the parent's current world position for that offset and moves forward, slowing to a stop
 * as it closes in.
 */
using UnityEngine;

public class Follower : MonoBehaviour
{
    private const float ROTATION = 40;
    private const float SPEED = 0.4f;

    private Transform _parent;
    private Vector3 _local;
    private Vector3 _target;

    private int _id;
	
    private void Awake()
    {
        // The C# remainder keeps the sign, so _id lies in -9..9. It staggers each follower's speed
        // and turn wobble.
        _id = GetInstanceID() % 10;
        _local = transform.localPosition;
        _parent = transform.parent;
        _target = transform.parent.TransformPoint(_local);
        transform.SetParent(null, true);
    }

	private void Update ()
	{
	    _target = _parent.TransformPoint(_local);
	    var vec = _target - transform.position;
        var rot = vec == Vector3.zero ? transform.rotation : Quaternion.LookRotation(vec);
	    // Turn rate is 40 degrees per second times 1 + 0.1·_id·sin(time + _id). For _id 9 that
	    // swings between 0.1 and 1.9 times the base rate.
	    transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, Time.deltaTime * ROTATION * (1 + 0.1f * _id * Mathf.Sin(Time.time + _id)));

	    var distance = Vector3.Distance(transform.position, _target);
	    // InverseLerp clamps, so speed is 0.4 at a distance of 1 or more and falls linearly to 0
	    // at the target. At 0.5 units it is 0.2.
	    var speed = Mathf.InverseLerp(0, 1, distance) * SPEED;
        transform.position += transform.TransformDirection(Vector3.forward) * Time.deltaTime * speed * (1 + 0.1f * _id * Mathf.Sin(Time.time + _id));
	}
}
