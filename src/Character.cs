/*
 * Drives a physics-based character: MoveDirection, Jump and Stop only record input, and Update and
 * FixedUpdate apply it to the Rigidbody, the Animator and the facing. CheckFall runs every frame
 * and raycasts for ground, places and scales the blob shadow, and reports landings, which feed the
 * jump delay and step sounds. ForceWalk hands movement to a NavMeshAgent by setting IsForcedWalk
 * through SetNav. Update then runs UpdateForceWalk until IsReachedDestination holds, and EndWalk
 * raises OnEndWalk. Step sounds come from the tile under the character, unless the
 * highest-priority entry in a dictionary of overrides replaces it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using MoreLinq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
	/// <summary>
	/// Seconds that must pass after a landing before a queued jump is applied; FixedUpdate compares
	/// this against _landedTime.
	/// </summary>
	private const float JUMP_DELAY = 0.45f;
	private const string SOUND_JUMP = "jump";

	[UsedImplicitly]
	public Animator Anim;

	public float Speed;

	[UsedImplicitly]
	public float MaxSpeed;

	[UsedImplicitly]
	public float JumpForce;

	[UsedImplicitly]
	public bool MuteSteps;

	[UsedImplicitly]
	public Transform Shadow;

	[UsedImplicitly]
	public Transform BodyTransform;

	[UsedImplicitly]
	public bool Freeze;

	private MeshRenderer _shadow;
	private NavMeshAgent _agent;
	private NavMeshObstacle _obstacle;
	private Rigidbody _rb;
	private Vector3 _moveDirection = Vector3.forward;
	private bool _jump;
	private bool _stop;
	private bool _falling;
	private float _jumpHeight;
	public bool IsOnGround = true;
	private Vector3 _lookDirection;
	private int _layerMask;
	private int _teleport;
	/// <summary>
	/// The boost's charges are read live from Database.Data.Candy each time it asks.
	/// </summary>
	public readonly AbilityTimer SpeedBoost = new AbilityTimer {GetCharges = () => Database.Data.Candy};
	public float Pedometer;
	private Vector3 _prevPos;
	private bool _offMesh;
	private float _landedTime;
	private bool _slowed;
	public static float GIRL_MAX_SPEED = 3f;

	public bool IsForcedWalk;
	private Transform _walkTarget;
	/// <summary>
	/// A negative value means there is no speed limit; ForceWalk defaults it to -1, and EndWalk and
	/// CancelWalk reset it.
	/// </summary>
	private float _speedLimit;
	/// <summary>
	/// Raw input is kept so that Slow and BoostSpeed can recompute Speed against a new maximum.
	/// </summary>
	private Vector3 _dir;
	public readonly EndWalkEvent OnEndWalk = new EndWalkEvent();
	private StepSound _currentStep = StepSound.Sand;
	private StepSound _stepOverride = StepSound.None;
	private float _lastStepTime;
	/// <summary>
	/// Overrides keyed by id, each holding a sound and its priority; Dictionary.Add throws if the
	/// same id is registered twice.
	/// </summary>
	private readonly Dictionary<int, KeyValuePair<StepSound, int>> _overrides = new Dictionary<int, KeyValuePair<StepSound, int>>();
	/// <summary>
	/// True when the winning override has priority zero or below, in which case the tile's own
	/// sound wins unless it is None.
	/// </summary>
	private bool _lowOverride;

	public bool IsMain()
	{
		return Level.Main.Girl == this;
	}

	[UsedImplicitly]
	private void Awake()
	{
		// Area index used later to recognise off-mesh links of the teleport area.
		_teleport = NavMesh.GetAreaFromName("Teleport");
		if (Shadow)
			_shadow = Shadow.GetComponent<MeshRenderer>();

		_agent = GetComponent<NavMeshAgent>();
		// The agent neither rotates the character nor crosses links by itself; UpdateForceWalk
		// does both by hand.
		_agent.updateRotation = false;
		_agent.autoTraverseOffMeshLink = false;
		_obstacle = GetComponent<NavMeshObstacle>();

		_rb = GetComponent<Rigidbody>();
		// Layers that the ground raycast in CheckFall treats as floor.
		_layerMask = (1 << LayerMask.NameToLayer("SolidObject")) |
		             (1 << LayerMask.NameToLayer("Environment")) |
		             (1 << LayerMask.NameToLayer("SolidTransparentObject")) |
		             (1 << LayerMask.NameToLayer("Mob"));

		_prevPos = transform.position;
	}

	[UsedImplicitly]
	private void FixedUpdate()
	{
		// A jump is applied only once the landing delay has passed, and it is dropped if the
		// character is airborne at that moment. For example, a landing at t=10.0 with a jump
		// pressed at 10.2 applies the jump at the first physics step after 10.45.
		if (_jump && Time.time - _landedTime > JUMP_DELAY)
		{
			if (IsOnGround)
			{
				_rb.AddForce(Vector3.up * JumpForce, ForceMode.VelocityChange);
				AudioController.Play(SOUND_JUMP, transform.position);
			}

			_jump = false;
		}

		// Distance moved since the last physics step is added to both pedometers; forced walks are
		// not counted.
		if (!IsForcedWalk && Level.Main!=null)
		{
			var distance = Vector3.Distance(transform.position, _prevPos);
			Pedometer += distance;
			Database.Data.Pedometer += distance;
			_prevPos = transform.position;
			Achievements.AchievRun();
		}
	}

	[UsedImplicitly]
	private void Update()
	{
		CheckFall();
		if (IsForcedWalk)
		{
			UpdateForceWalk();
			return;
		}

		var maxSpeed = GetMaxSpeed();
		// The clamp runs every frame, so a slow or boost that ends takes effect even without new
		// input.
		Speed = Mathf.Clamp(Speed, 0f, maxSpeed);

		Anim.SetFloat("Random", UnityEngine.Random.Range(0f, 1f));
		Anim.SetFloat("Speed", Speed);
		Anim.SetBool("SpeedBoost", maxSpeed>MaxSpeed);
		
		if (_rb)
		{
			// The vertical velocity is kept so that gravity and jump impulses survive the
			// horizontal override.
			var y = _rb.velocity.y;
			var velocity = _moveDirection * Speed;
			_rb.velocity = new Vector3(velocity.x, y, velocity.z);
		}

		// The last non-zero direction is kept so the character keeps its facing when stopped.
		if (_moveDirection != Vector3.zero)
			_lookDirection = _moveDirection;

		var targetRotation = Quaternion.Slerp(transform.localRotation, Quaternion.LookRotation(_lookDirection), Time.deltaTime*6f);

		// Freeze blocks only the turning; the velocity is still applied above.
		if (!Freeze && transform.localRotation.eulerAngles != targetRotation.eulerAngles)
				transform.localRotation = targetRotation;

		// Stop is applied after the velocity assignment and zeroes the horizontal velocity in the
		// same frame.
		if (_stop)
		{
			_moveDirection = Vector3.zero;
			if (_rb)
				_rb.velocity = new Vector3(0f, _rb.velocity.y, 0f);
			Speed = 0f;
			_stop = false;
		}
	}

	private void UpdateForceWalk()
	{
		// Turns toward the agent's desired velocity at angularSpeed degrees per second, because
		// updateRotation is off.
		transform.rotation = Quaternion.RotateTowards(
			transform.rotation,
			Quaternion.LookRotation(_agent.desiredVelocity),
			Time.deltaTime*_agent.angularSpeed
			);

		Debug.DrawLine(transform.position, _walkTarget.position, Color.black);

		// With a limit of 0 or more the lower of the two values wins; for example, MaxSpeed 3 with
		// limit 1.5 gives 1.5, and limit -1 gives 3.
		_agent.speed=_speedLimit>=0?Mathf.Min(GetMaxSpeed(), _speedLimit):GetMaxSpeed();

		Anim.SetFloat("Speed", _agent.desiredVelocity.magnitude);

		// EVENT: OffMesh Delays
		if (!_offMesh)
		{
			if (_agent.isOnOffMeshLink)
			{
				if (_agent.currentOffMeshLinkData.activated)
				{
					_offMesh = true;
				}
			}
		}

		// Teleport links are completed at once, so the agent jumps straight to the far end.
		if (_offMesh && _agent.currentOffMeshLinkData.offMeshLink.area == _teleport)
		{
			_offMesh = false;
			_agent.CompleteOffMeshLink();
			_agent.Resume();
			return;
		}
		else
		if (_offMesh)
		{
			// Other links are walked by hand toward the end point at the agent's desired speed,
			// and are completed once within 0.05 of it.
			var data = _agent.currentOffMeshLinkData;
			var move = Vector3.MoveTowards(
				transform.position,
				data.endPos,
				_agent.desiredVelocity.magnitude*Time.deltaTime
				);

			_agent.Move(move-transform.position);

			if (Vector3.Distance(transform.position, data.endPos)<0.05f)
			{
				_offMesh = false;
				_agent.CompleteOffMeshLink();
				_agent.Resume();
			}
		}
		// END

		if (!IsReachedDestination())
			return;

		Debug.Log("END WALK " + gameObject.name, gameObject);

		EndWalk();
	}

	private void CheckFall()
	{
		// The ray starts 0.05 above the feet, so a hit closer than 0.12 means ground within about
		// 0.07 below them.
		var hitUpPos = transform.position+Vector3.up*0.05f;

		Debug.DrawLine(hitUpPos, hitUpPos + Vector3.down*0.1f, Color.red);

		var prevState = IsOnGround;
		var hitPoint = 0f;
		// Near local height zero the character counts as grounded without a raycast, and the
		// shadow sits at height 0.
		if (transform.localPosition.y < 0.01)
		{
			IsOnGround = true;
		}
		else
		{
			RaycastHit hit;
			if (Physics.Raycast(new Ray(hitUpPos, Vector3.down), out hit, 10f, _layerMask))
			{
				if (hit.distance < 0.12f)
					IsOnGround = true;
				else IsOnGround = false;
				hitPoint = hit.point.y;
			}
			else
			{
				IsOnGround = false;
				hitPoint = 0f;
			}
		}
		if (Shadow)
		{
			// The shadow sits under the body at the hit height, measured relative to the parent
			// and nudged slightly along its own negative forward.
			var constPos = transform.parent ? transform.parent.position : Vector3.zero;
			var pos = BodyTransform.position - constPos;
			pos.y = hitPoint;
			if (_shadow)
				Shadow.position = pos + constPos + Shadow.TransformDirection(Vector3.forward * -0.015f);

			// Shadow scale runs from 1 on the ground to 0.5 at one unit up or higher; at a unit
			// lossy scale, a height of 0.5 gives 0.75.
			var height = transform.localPosition.y + 1f / BodyTransform.lossyScale.x - 1f - hitPoint;
			if (_shadow)
				_shadow.material.SetFloat("_Scale", Mathf.Lerp(1f, 0.5f, Mathf.Clamp01(height/1f)));
		}

		// Landed fires only on the change from airborne to grounded.
		if (IsOnGround != prevState && IsOnGround)
			Landed();

		if (IsOnGround)
		{
			Anim.SetBool("OnGround", true);

			if (_falling)
			{
				_jumpHeight = 0f;
				_falling = false;
			}
		}
		else
		{
			Anim.SetBool("OnGround", false);

			if (!_falling)
			{
				_falling = true;
				// Records the highest y seen when a fall begins; the value is reset on the next
				// landing.
				_jumpHeight = Mathf.Max(_jumpHeight, transform.position.y);
			}
		}
	}

	[UsedImplicitly]
	private void LateUpdate()
	{
		if (!MuteSteps && Level.Main != null)
		{
			_currentStep = Level.Main.GetTileSoundKey(transform.position);
			CheckSteps();
		}
	}

	private void Landed()
	{
		_landedTime = Time.time;
		// A forced step plays a landing sound even when speed is zero.
		CheckSteps(true);
	}

	/// <summary>
	/// Counts a walk as finished when the path is partial, or invalid for any character but the
	/// main one, when the target is within 0.1 (squared 0.01), or when the agent has a path with
	/// under 0.1 left.
	/// </summary>
	private bool IsReachedDestination()
	{
		// EVENT: INVALID PATH

		if (!IsMain())
		{
			if (_agent.pathStatus == NavMeshPathStatus.PathInvalid)
			{
				Debug.LogError("INVALID PATH", gameObject);
				return true;
			}

			if (_agent.pathStatus == NavMeshPathStatus.PathPartial)
			{
				Debug.LogWarning("PARTIAL PATH", gameObject);
				return true;
			}


			if (!_agent.isOnNavMesh)
			{
				Debug.LogError("OFF NAV MESH");
			}
		}
		else
		{
			if (_agent.pathStatus == NavMeshPathStatus.PathInvalid)
			{
				Debug.LogError("GIRL INVALID PATH");
			}

			if (_agent.pathStatus == NavMeshPathStatus.PathPartial)
			{
				Debug.LogError("GIRL PARTIAL PATH");
			}
		}

		if (_agent.pathStatus == NavMeshPathStatus.PathPartial)
		{
			Debug.LogWarning("PARTIAL PATH", gameObject);
			return true;
		}

		// END 

		// EVENT: TOO CLOSE TO TARGET

		if ((transform.position - _walkTarget.position).sqrMagnitude < 0.010000001f)
			return true;

		// END

		return _agent.hasPath && _agent.remainingDistance < 0.1f;
	}

	public float GetMaxSpeed()
	{
		// Slowing takes precedence over the boost, and the boost uses a fixed 4.5 rather than a
		// multiple of MaxSpeed.
		if (_slowed)
		{
			return MaxSpeed * 0.5f;
		}

		if (SpeedBoost.IsActive())
			return 4.5f;

		return MaxSpeed;
	}

	public void Slow(bool v)
	{
		_slowed = v;
		// Reapplies the stored input so that Speed reflects the new maximum straight away.
		MoveDirection(_dir);
	}

	public void Stop()
	{
		_stop = true;
	}

	public void Jump()
	{
		_jump = true;
	}

	public void ForcePosition(Vector3 position)
	{
		// Sets both the rigidbody and the transform so that the next physics step does not pull
		// the character back.
		_rb.position = position;
		transform.position = position;
	}

	public void ForceRotation(Quaternion rot)
	{
		// Sets the move direction as well, so Update's facing follows the new rotation.
		_moveDirection = rot*Vector3.forward;
		_rb.MoveRotation(rot);
	}

	/// <summary>
	/// Disables player control for the main character, stops it and zeroes its velocity, then
	/// enables the agent. The destination is taken from tr's position once, while the arrival check
	/// reads tr's current position.
	/// </summary>
	public void ForceWalk(Transform tr, float speedLimit = -1)
	{
		_speedLimit = speedLimit;

		if (IsMain()) {Level.Main.Ctrl.Off();}

		Stop();
		if (_rb)
			_rb.velocity = Vector3.zero;

		if (IsMain()) {Level.Main.Ctrl.Off();}

		_walkTarget = tr;
		SetNav(true);
		_agent.SetDestination(_walkTarget.position);
	}

	public void EndWalk()
	{
		_speedLimit = -1f;
		if (_agent.hasPath)
			_agent.Stop();
		SetNav(false);
		OnEndWalk.Invoke(this);
		_prevPos = transform.position;
	}

	public void CancelWalk()
	{
		_speedLimit = -1f;
		if (_agent.hasPath)
			_agent.Stop();
		SetNav(false);
		OnEndWalk.Invoke(this);
		// Unlike EndWalk, this snaps the character onto the walk target.
		transform.position = _walkTarget.position;
		_prevPos = transform.position;
	}

	/// <summary>
	/// Turning navigation off disables the agent only for the main character, which also has its
	/// local y snapped to 0; in Squirrels levels it gets its obstacle back. Other characters keep
	/// the agent and only lose their path.
	/// </summary>
	private void SetNav(bool status)
	{
		IsForcedWalk = status;

		if (status)
		{
			if (_obstacle != null)
				_obstacle.enabled = false;

			_agent.enabled = true;
		}
		else
		{
			if (IsMain())
			{
				_agent.enabled = false;

				if (_obstacle != null && Level.Main.LevelTask == LevelType.Squirrels)
					_obstacle.enabled = true;

				var pos = transform.localPosition;
				transform.localPosition = new Vector3(pos.x, 0f, pos.z);
			}
			else
			{
				_agent.ResetPath();
			}
		}
	}

	public void MoveDirection(Vector3 dir)
	{
		_dir = dir;
		var speed = dir.magnitude;

		// Input magnitudes below 0.75 are scaled up and larger ones count as full; for example,
		// 0.3 becomes 0.4 of the maximum speed.
		if (speed > 0f) speed = speed < 0.75f ? speed / 0.75f : 1f;

		Speed = speed * GetMaxSpeed();
		dir = Vector3.Normalize(dir);
		// The 2D input's x and y map to world x and z; a zero input normalises to zero and so
		// gives no direction.
		_moveDirection = new Vector3(dir.x, 0f, dir.y);
	}

	public void BoostSpeed(float boostTime, float boostCooldown)
	{
		SpeedBoost.Start(boostTime, boostCooldown);
		MoveDirection(_dir);
	}

	private float GetSpeed()
	{
		return IsForcedWalk ? _agent.desiredVelocity.magnitude : Speed;
	}

	private void CheckSteps(bool force = false)
	{
		if (MuteSteps)
			return;

		var speed = GetSpeed();
		// No step is played while airborne, or while stationary unless forced.
		if (!IsOnGround || speed <= 0f && !force) return;

		// PLAY STEP SOUNDS

		// Speed = 0->4.5
		// Delay = 0.5->0.2
		var delay = Mathf.Lerp(.5f, .2f, speed / 4.5f);
		// With the interpolation above, a speed of 2.25 gives a 0.35 second gap between steps.
		if (Time.time - _lastStepTime > delay)
		{
			// With no override the tile sound is used; a low override only fills in when the tile
			// has no sound; any other override replaces the tile sound.
			var stepSoundKey = _stepOverride == StepSound.None
				? _currentStep
				: _lowOverride
					? (_currentStep == StepSound.None ? _stepOverride : _currentStep)
					: _stepOverride;

			if (stepSoundKey != StepSound.None)
				AudioController.Play(Tile.SoundKeys[stepSoundKey], transform);

			_lastStepTime = Time.time;
		}
	}

	public void SetStepOverride(StepSound soundKey, int priority, int id)
	{
		_overrides.Add(id, new KeyValuePair<StepSound, int>(soundKey, priority));
		RefreshStepOverride();
	}

	public void EndStepOverride(int id)
	{
		_overrides.Remove(id);
		RefreshStepOverride();
	}

	private void RefreshStepOverride()
	{
		if (_overrides.Count > 0)
		{
			// The override with the highest priority decides both the sound and whether it counts
			// as low.
			var max = _overrides.Values.MaxBy(x => x.Value);

			_stepOverride = max.Key;
			_lowOverride = max.Value <= 0;
		}
		else
		{
			_stepOverride = StepSound.None;
			_lowOverride = false;
		}
	}

	public void TurnOff()
	{
		if (IsForcedWalk)
		{
			// Listeners are removed first so that ending the walk here notifies no one.
			OnEndWalk.RemoveAllListeners();
			EndWalk();
		}

		_agent.enabled = false;
		StopAllCoroutines();
		enabled = false;
	}

	public void TurnOn()
	{
		enabled = true;
	}

	public void FinishLevel()
	{
		SpeedBoost.Cancel();
		MuteSteps = true;
		// Finishing drops the character to y 0, zeroes its input and shows it as grounded.
		_rb.MovePosition(new Vector3(_rb.position.x, 0, _rb.position.z));
		MoveDirection(Vector3.zero);
		Anim.SetBool("OnGround", true);
	}
}
