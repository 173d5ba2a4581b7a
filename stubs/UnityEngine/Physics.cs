// Stand-in for Unity's physics and navigation, plain: a rigidbody moves by its velocity (gravity down to the ground at y = 0),
// colliders have box bounds, overlapping a trigger sends OnTriggerEnter/Stay/Exit to both objects, rays hit collider bounds,
// and a NavMeshAgent walks straight to its destination at its speed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { FreezeRotation = 112 }

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size)));
		protected static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider {
		public float radius = 0.5f;
		/// <summary>
		/// Each axis scales the diameter on its own, giving box-shaped bounds for a non-uniform
		/// scale; Unity scales the radius by the largest axis, giving a cube.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(transform.lossyScale) * radius * 2);
	}
	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds { get { var s = Abs(transform.lossyScale); return new Bounds(transform.TransformPoint(center), new Vector3(s.x * radius * 2, s.y * height, s.z * radius * 2)); } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1f, angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
		/// <summary>
		/// Velocity changes at once here; Unity applies added forces at the next physics step.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => velocity += Scaled(f, mode);
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => angularVelocity += Scaled(t, mode);
		Vector3 Scaled(Vector3 f, ForceMode mode) => mode == ForceMode.VelocityChange ? f : mode == ForceMode.Impulse ? f / mass
			: mode == ForceMode.Acceleration ? f * Time.deltaTime : f * Time.deltaTime / mass;
		internal void Move(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			var p = transform.position + velocity * dt;
			// Unlike Unity, which has no built-in floor, a body with gravity here stops at y = 0
			// without any collider beneath it.
			if (useGravity && p.y < 0) { p.y = 0; if (velocity.y < 0) velocity.y = 0; }
			transform.position = p;
			if (angularDrag > 0) angularVelocity *= Math.Max(0, 1 - angularDrag * dt);
			var w = angularVelocity.magnitude;
			// Move ignores constraints, so FreezeRotation does not stop this spin as it would in
			// Unity.
			if (w > 1e-5f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask {
		static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public static int NameToLayer(string name) {
			// Unknown names get a new layer number appended here; Unity returns -1 for them.
			if (!_names.Contains(name)) _names.Add(name);
			return _names.IndexOf(name);
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		public static bool queriesHitTriggers = true;
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt, List<Component> live) {
			// Solid (non-trigger) colliders without a rigidbody stop a rigidbody's own solid colliders from moving into them.
			var solid = live.OfType<Collider>().Where(c => c.enabled && !c.isTrigger && c.attachedRigidbody == null).ToList();
			foreach (var rb in live.OfType<Rigidbody>()) {
				var own = rb.GetComponentsInChildren<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
				bool Blocked() => own.Any(o => solid.Any(s => o.bounds.Intersects(s.bounds)));
				var from = rb.transform.position; var was = Blocked();
				rb.Move(dt);
				if (!was && Blocked()) rb.transform.position = new Vector3(from.x, rb.transform.position.y, from.z);
			}
			var cols = live.OfType<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in cols) {
				var ra = a.attachedRigidbody;
				if (ra == null) continue;
				foreach (var b in cols)
					if (a != b && (a.isTrigger || b.isTrigger) && b.attachedRigidbody != ra && a.bounds.Intersects(b.bounds)) {
						var key = a.GetInstanceID() < b.GetInstanceID() || b.attachedRigidbody == null ? (a, b) : (b, a);
						now.Add(key);
					}
			}
			foreach (var p in now) Send(p, _touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in _touching.Where(p => !now.Contains(p)).ToList()) if (p.Item1 && p.Item2) Send(p, "OnTriggerExit");
			_touching = now;
		}
		static void Send((Collider a, Collider b) p, string message) {
			Deliver(p.a, p.b, message);
			if (p.a && p.b) Deliver(p.b, p.a, message);
		}
		static void Deliver(Collider self, Collider other, string message) {
			var targets = new List<GameObject> { self.gameObject };
			var rb = self.attachedRigidbody;
			if (rb && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			// Disabled scripts get no trigger message here, while Unity sends trigger messages to
			// disabled MonoBehaviours too.
			foreach (var go in targets)
				foreach (var m in go.GetComponents<MonoBehaviour>())
					if (m && m.isActiveAndEnabled && other) Host.Call(m, message, other);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			var hits = new List<RaycastHit>();
			foreach (var c in Object.FindObjectsOfType<Collider>()) {
				if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0 || c.isTrigger && !queriesHitTriggers) continue;
				// Rays hit axis-aligned bounds, not shapes, and a ray starting inside one hits at
				// distance 0; Unity tests the real shapes and skips colliders the ray starts
				// inside.
				if (Slab(ray, c.bounds, out var d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, dir), maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			var all = RaycastAll(ray, maxDistance, layerMask);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}
		static bool Slab(Ray r, Bounds b, out float dist) {
			float lo = 0, hi = float.PositiveInfinity;
			for (var i = 0; i < 3; i++) {
				if (Math.Abs(r.direction[i]) < 1e-8f) { if (r.origin[i] < b.min[i] || r.origin[i] > b.max[i]) { dist = 0; return false; } continue; }
				var t1 = (b.min[i] - r.origin[i]) / r.direction[i]; var t2 = (b.max[i] - r.origin[i]) / r.direction[i];
				lo = Math.Max(lo, Math.Min(t1, t2)); hi = Math.Min(hi, Math.Max(t1, t2));
			}
			dist = lo;
			return lo <= hi;
		}
	}

	// Navigation: no mesh; every point is on it, every path is straight and complete.
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public struct NavMeshHit { public Vector3 position; }
	public class OffMeshLink : Component { public int area; public bool activated = true; public Transform endTransform; }
	public struct OffMeshLinkData { public bool activated; public Vector3 endPos; public OffMeshLink offMeshLink; }
	public class NavMeshObstacle : Behaviour { }
	public static class NavMesh {
		public static int GetAreaFromName(string name) => name == "Walkable" ? 0 : name == "Not Walkable" ? 1 : name == "Jump" ? 2 : 3;
		public static bool SamplePosition(Vector3 p, out NavMeshHit hit, float maxDistance, int mask) {
			hit = new NavMeshHit { position = new Vector3(p.x, 0, p.z) };
			return true;
		}
	}
	public class NavMeshAgent : Behaviour, ITick {
		public float speed = 3.5f, angularSpeed = 120f, stoppingDistance;
		public bool updateRotation = true, updatePosition = true, autoTraverseOffMeshLink = true;
		public bool isStopped;
		Vector3? _dest;
		public Vector3 destination => _dest ?? transform.position;
		public bool hasPath => _dest.HasValue;
		public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
		public bool isOnOffMeshLink => false;
		public OffMeshLinkData currentOffMeshLinkData => new OffMeshLinkData();
		public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
		public float remainingDistance => _dest.HasValue ? Vector3.Distance(Flat(transform.position), Flat(_dest.Value)) : 0f;
		public Vector3 desiredVelocity => !_dest.HasValue || isStopped || remainingDistance <= Math.Max(stoppingDistance, 1e-3f) ? Vector3.zero : (Flat(_dest.Value) - Flat(transform.position)).normalized * speed;
		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
		public bool SetDestination(Vector3 p) { if (!isOnNavMesh) return false; _dest = p; return true; }
		public void ResetPath() { _dest = null; isStopped = false; } // the stop belongs to the cleared path
		public void Stop() => isStopped = true;
		public void Resume() => isStopped = false;
		public void Move(Vector3 offset) => transform.position += offset;
		public void CompleteOffMeshLink() { }
		public bool FindClosestEdge(out NavMeshHit hit) { hit = new NavMeshHit { position = transform.position }; return true; }
		void ITick.Tick(float dt) {
			if (!enabled) { isStopped = false; _dest = null; } // a disabled agent leaves the navigation: no path, no stop
			if (!enabled || !updatePosition) return;
			var v = desiredVelocity;
			if (v == Vector3.zero) return;
			var target = new Vector3(_dest.Value.x, transform.position.y, _dest.Value.z);
			transform.position = Vector3.MoveTowards(transform.position, target, speed * dt);
			// The agent faces its velocity at once; Unity turns it at no more than angularSpeed
			// degrees per second.
			if (updateRotation) transform.rotation = Quaternion.LookRotation(v);
		}
	}
}
