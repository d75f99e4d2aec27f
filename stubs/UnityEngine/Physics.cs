// Stand-in for the Unity engine (UnityEngine): colliders, bodies, ray casts, the contact messages
// and the NavMesh. No dynamics and no gravity: things move only when a script moves them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or its nearest parent.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = (Rigidbody)t.gameObject.GetComponent(typeof(Rigidbody));
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>The world box round the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Contains(Vector3 p) { return false; }
		internal virtual Vector3 ClosestPoint(Vector3 p) { return transform.position; }
		/// <summary>The distance along a unit direction at which the ray enters, or -1.</summary>
		internal virtual float Intersect(Vector3 origin, Vector3 dir) { return -1; }
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1, 1, 1);

		private Vector3 Local(Vector3 p) { return transform.InverseTransformPoint(p) - center; }

		public override Bounds bounds { get { return WorldBox(transform, center, size); } }

		/// <summary>The world box round a box given in a transform's frame.</summary>
		internal static Bounds WorldBox(Transform transform, Vector3 center, Vector3 size) {
			Vector3 h = size * 0.5f, min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		internal override bool Contains(Vector3 p) {
			Vector3 l = Local(p), h = size * 0.5f;
			return Math.Abs(l.x) < h.x && Math.Abs(l.y) < h.y && Math.Abs(l.z) < h.z;
		}

		internal override Vector3 ClosestPoint(Vector3 p) {
			Vector3 l = Local(p), h = size * 0.5f;
			l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return transform.TransformPoint(l + center);
		}

		internal override float Intersect(Vector3 origin, Vector3 dir) {
			Vector3 o = Local(origin), d = transform.InverseTransformDirection(dir), h = size * 0.5f;
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return -1; continue; }
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		public override Bounds bounds { get { return new Bounds(WorldCenter, new Vector3(2, 2, 2) * radius); } }

		/// <summary>
		/// The radius is used as written and is never scaled by the transform, whereas Unity scales
		/// a sphere collider's radius by the largest component of the object's scale.
		/// </summary>
		internal override bool Contains(Vector3 p) { return (p - WorldCenter).magnitude < radius; }

		internal override Vector3 ClosestPoint(Vector3 p) {
			Vector3 c = WorldCenter;
			return Contains(p) ? p : c + (p - c).normalized * radius;
		}

		internal override float Intersect(Vector3 origin, Vector3 dir) {
			Vector3 oc = origin - WorldCenter;
			float b = Vector3.Dot(oc, dir), disc = b * b - (oc.sqrMagnitude - radius * radius);
			if (disc < 0) return -1;
			float t = -b - Mathf.Sqrt(disc);
			return t >= 0 ? t : -1;
		}
	}

	/// <summary>A wheel: it takes part in no contact; it only tells whether ground lies under it.</summary>
	public class WheelCollider : Collider {
		public float radius = 1;
		public Vector3 center = Vector3.zero;
		public float brakeTorque;

		/// <summary>A collider of another body lies within radius (and a small margin) below the wheel's centre.</summary>
		public bool isGrounded {
			get {
				Rigidbody own = attachedRigidbody;
				RaycastHit hit;
				return Physics.Cast(transform.TransformPoint(center), -Vector3.up, out hit, radius + 0.05f,
					c => c.isTrigger || (own != null && ReferenceEquals(c.attachedRigidbody, own)));
			}
		}
	}

	public class Rigidbody : Component {
		public float mass = 1;
		public float drag;
		public Vector3 centerOfMass = Vector3.zero;
		public Vector3 velocity = Vector3.zero;
		/// <summary>
		/// Counts the steps in a row whose velocity is exactly zero and drops to 0 on any other
		/// velocity, while Unity puts a body to sleep once its energy stays below a sleep
		/// threshold.
		/// </summary>
		internal int stepsAtRest;

		/// <summary>True once the body has been through one physics step without velocity.</summary>
		public bool IsSleeping() { return stepsAtRest > 0; }
	}

	public struct ContactPoint {
		public Vector3 point;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>What a collision message tells one side about the other.</summary>
	public class Collision {
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];

		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
		/// <summary>The body's transform when the collider has a body, else the collider's.</summary>
		public Transform transform;
	}

	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Cast(origin, direction, out hitInfo, maxDistance, c => c.gameObject.layer == 2);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity);
		}

		/// <summary>The nearest collider on the ray, skipping those that hold its origin and those that skip says.</summary>
		internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, Func<Collider, bool> skip) {
			Vector3 dir = direction.normalized;
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders()) {
				if (skip(c) || c.Contains(origin)) continue;
				float t = c.Intersect(origin, dir);
				if (t < 0 || t > best) continue;
				best = t;
				found = true;
				Rigidbody rb = c.attachedRigidbody;
				hitInfo = new RaycastHit { point = origin + dir * t, distance = t, collider = c, transform = rb != null ? rb.transform : c.transform };
			}
			return found;
		}

		/// <summary>The enabled colliders of active objects that take part in contacts and casts.</summary>
		internal static List<Collider> Colliders() {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Scene.Active())
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col != null && col.enabled && !(col is WheelCollider) && !col.destroyed) list.Add(col);
				}
			return list;
		}

		private static HashSet<(Collider, Collider)> lastTriggers = new HashSet<(Collider, Collider)>();
		private static Dictionary<(Object, Object), List<(Collider, Collider)>> lastContacts = new Dictionary<(Object, Object), List<(Collider, Collider)>>();

		internal static void Reset() { lastTriggers.Clear(); lastContacts.Clear(); }

		private static bool Overlap(Collider a, Collider b) {
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) return (sa.WorldCenter - sb.WorldCenter).magnitude <= sa.radius + sb.radius;
			if (sa != null) return (b.ClosestPoint(sa.WorldCenter) - sa.WorldCenter).magnitude <= sa.radius;
			if (sb != null) return (a.ClosestPoint(sb.WorldCenter) - sb.WorldCenter).magnitude <= sb.radius;
			return BoxesOverlap((BoxCollider)a, (BoxCollider)b);
		}

		/// <summary>Two turned boxes meet unless one of the 15 separating axes parts them.</summary>
		private static bool BoxesOverlap(BoxCollider a, BoxCollider b) {
			Vector3[] ea = { a.transform.right, a.transform.up, a.transform.forward }, eb = { b.transform.right, b.transform.up, b.transform.forward };
			Vector3 ha = a.size * 0.5f, hb = b.size * 0.5f;
			Vector3 d = b.transform.TransformPoint(b.center) - a.transform.TransformPoint(a.center);
			List<Vector3> axes = new List<Vector3>(ea);
			axes.AddRange(eb);
			foreach (Vector3 u in ea) foreach (Vector3 v in eb) axes.Add(Vector3.Cross(u, v));
			foreach (Vector3 n in axes) {
				if (n.sqrMagnitude < 1e-6f) continue;
				float ra = Math.Abs(Vector3.Dot(ea[0], n)) * ha.x + Math.Abs(Vector3.Dot(ea[1], n)) * ha.y + Math.Abs(Vector3.Dot(ea[2], n)) * ha.z;
				float rb = Math.Abs(Vector3.Dot(eb[0], n)) * hb.x + Math.Abs(Vector3.Dot(eb[1], n)) * hb.y + Math.Abs(Vector3.Dot(eb[2], n)) * hb.z;
				if (Math.Abs(Vector3.Dot(d, n)) > ra + rb + 1e-4f) return false;
			}
			return true;
		}

		/// <summary>One step after FixedUpdate: overlap tests, then the trigger and collision messages.</summary>
		internal static void Step() {
			foreach (GameObject go in Scene.Active())
				foreach (Component c in go.components) {
					Rigidbody rb = c as Rigidbody;
					if (rb != null) rb.stepsAtRest = rb.velocity == Vector3.zero ? rb.stepsAtRest + 1 : 0;
				}
			List<Collider> cols = Colliders();
			Rigidbody[] bodies = cols.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
			Dictionary<(Object, Object), List<(Collider, Collider)>> contacts = new Dictionary<(Object, Object), List<(Collider, Collider)>>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					if (!Overlap(cols[i], cols[j])) continue;
					if (cols[i].isTrigger || cols[j].isTrigger) { triggers.Add((cols[i], cols[j])); continue; }
					(Object, Object) key = ((Object)bodies[i] ?? cols[i], (Object)bodies[j] ?? cols[j]);
					List<(Collider, Collider)> pairs;
					if (!contacts.TryGetValue(key, out pairs)) contacts[key] = pairs = new List<(Collider, Collider)>();
					pairs.Add((cols[i], cols[j]));
				}
			// Triggers get only Enter and Exit messages here, while Unity also sends OnTriggerStay
			// in every physics step for as long as the pair overlaps.
			foreach ((Collider, Collider) p in triggers)
				if (!lastTriggers.Contains(p)) SendTrigger("OnTriggerEnter", p.Item1, p.Item2);
			foreach ((Collider, Collider) p in lastTriggers)
				if (!triggers.Contains(p)) SendTrigger("OnTriggerExit", p.Item1, p.Item2);
			foreach (KeyValuePair<(Object, Object), List<(Collider, Collider)>> kv in contacts)
				SendCollision(lastContacts.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter", kv.Value);
			foreach (KeyValuePair<(Object, Object), List<(Collider, Collider)>> kv in lastContacts)
				if (!contacts.ContainsKey(kv.Key)) SendCollision("OnCollisionExit", kv.Value);
			lastTriggers = triggers;
			lastContacts = contacts;
		}

		private static void SendTrigger(string message, Collider a, Collider b) {
			if (a.Gone || b.Gone) return;
			Deliver(message, new List<Collider> { a }, b);
			Deliver(message, new List<Collider> { b }, a);
		}

		private static void SendCollision(string message, List<(Collider, Collider)> pairs) {
			pairs = pairs.FindAll(p => !p.Item1.Gone && !p.Item2.Gone);
			if (pairs.Count == 0) return;
			Deliver(message, pairs.ConvertAll(p => p.Item1), MakeCollision(pairs, false));
			Deliver(message, pairs.ConvertAll(p => p.Item2), MakeCollision(pairs, true));
		}

		/// <summary>The collision as side A (or B, when flipped) sees it.</summary>
		private static Collision MakeCollision(List<(Collider, Collider)> pairs, bool flipped) {
			Collider other = flipped ? pairs[0].Item1 : pairs[0].Item2;
			Rigidbody otherBody = other.attachedRigidbody;
			Collision c = new Collision { gameObject = otherBody != null ? otherBody.gameObject : other.gameObject, collider = other };
			c.contacts = pairs.ConvertAll(p => {
				Collider mine = flipped ? p.Item2 : p.Item1, theirs = flipped ? p.Item1 : p.Item2;
				// There is one contact for each overlapping collider pair, placed at the other
				// collider's closest point to this collider's box centre, with no normal or
				// separation, unlike the solver contacts that Unity reports.
				return new ContactPoint { point = theirs.ClosestPoint(mine.bounds.center), thisCollider = mine, otherCollider = theirs };
			}).ToArray();
			return c;
		}

		/// <summary>A side's message goes to the scripts on its colliders' objects and on its body's object.</summary>
		private static void Deliver(string message, List<Collider> side, object arg) {
			List<GameObject> targets = new List<GameObject>();
			foreach (Collider c in side) {
				if (!targets.Contains(c.gameObject)) targets.Add(c.gameObject);
				Rigidbody rb = c.attachedRigidbody;
				if (rb != null && !targets.Contains(rb.gameObject)) targets.Add(rb.gameObject);
			}
			foreach (GameObject go in targets)
				if (go.Active)
					foreach (Component c in go.components.ToArray()) Scene.Send(c, message, arg);
		}
	}

	public class NavMeshPath {
		public Vector3[] corners = new Vector3[0];
	}

	/// <summary>The scenes here are open flat ground, so every path is the straight line.</summary>
	public static class NavMesh {
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path) {
			// passableMask is ignored and the call never fails, while Unity searches the baked
			// NavMesh, can return false and gives corners that follow the mesh.
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}
}
