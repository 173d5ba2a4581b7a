/*
 * Base for pooled visual effects placed on or attached to a target. AttachTo and PlaceAt set the
 * target, then Init records the start time, snaps position and rotation and plays the optional
 * sound. Each frame Update removes the effect once Lifetime has passed (zero or less means it
 * stays until removed elsewhere), otherwise it re-places and re-rotates the effect and calls the
 * Tick hook for subclasses.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
	public Transform Target;
	public Vector3 TargetMod;
	public bool FollowPos = true;
	public bool LookAt = false;
	public string Sound;
	protected float StartTime;
	public float Lifetime = -1f;
	private Vector3 _targetPos;

	protected virtual void Init()
	{
		StartTime = Time.time;
		SetPosition(true);
		SetRotation(true);
		if (!string.IsNullOrEmpty(Sound))
		{
			AudioController.Play(Sound);
		}
	}

	public virtual void AttachTo(Transform target)
	{
		Target = target;
		Init();
	}

	public virtual void PlaceAt(Vector3 target)
	{
		Target = null;
		_targetPos = target;
		Init();
	}

	protected virtual void Tick()
	{
	}

	protected virtual void SetPosition(bool init = false)
	{
		if (Target)
		{
			// While a target exists its current position replaces the stored one, so PlaceAt's
			// position is used only when there is no target.
			_targetPos = Target.transform.position;
		}

		// Init always places the effect; later frames move it only when FollowPos is set.
		if (init || FollowPos)
		{
			transform.position = _targetPos + TargetMod;
		}
	}

	protected virtual void SetRotation(bool init = false)
	{
		if (LookAt)
		{
			transform.LookAt(Target);
		}
		else
		{
			if (init)
				transform.rotation = Quaternion.identity;
		}
	}

	private void Update()
	{
		if (Lifetime > 0f && Time.time - StartTime >= Lifetime)
		{
			Kill();
			return;
		}

		SetPosition();
		SetRotation();
		Tick();
	}

	private void Kill()
	{
		// Goes back through the object pool rather than a plain Destroy.
		ObjectPoolController.Destroy(gameObject);
	}
}
