// Stand-in for UnityEngine's physics, plain: rigidbodies fall to the ground plane y = 0 and stop on static colliders, colliders are world boxes
// compared each fixed step for trigger/collision messages, raycasts test those boxes; joints hold positions only
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		internal Vector3 _velocity, _angularVelocity;
		[NonSerialized] internal int rest;
		[NonSerialized] internal Vector3 stepVelocity;

		public Vector3 velocity { get { return _velocity; } set { _velocity = value; rest = 0; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; rest = 0; } }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode); }
		// the inertia of the plain body is its mass
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * (Engine.dt / mass);
				case ForceMode.Acceleration: return f * Engine.dt;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		// resting: kinetic energy per mass under Unity's sleep threshold for two steps
		public bool IsSleeping() { return rest >= 2; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.p)
				{
					var r = t.go.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		public virtual Bounds bounds { get { return default(Bounds); } }

		// world AABB of a local box through the transform (rotation and scale)
		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Quaternion r = transform.rotation;
			Vector3 h = Vector3.Scale(transform.lossyScale, size * 0.5f);
			Vector3 x = r * new Vector3(h.x, 0f, 0f), y = r * new Vector3(0f, h.y, 0f), z = r * new Vector3(0f, 0f, h.z);
			Vector3 e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
			return new Bounds(transform.TransformPoint(center), e * 2f);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return Box(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Max(Math.Abs(s.x), Math.Abs(s.y)), Math.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * (2f * radius);
				size[direction] = Mathf.Max(height, 2f * radius);
				return Box(center, size);
			}
		}
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
		public GameObject gameObject { get { return transform.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { var r = rigidbody; return r != null ? r.transform : collider.transform; } }
	}

	public struct SoftJointLimit
	{
		public float limit { get; set; }
	}

	// keeps its anchor (in its own space) at the point of the connected body where it was when connected (Physics.Step)
	public class Joint : Component
	{
		Rigidbody _connectedBody;
		internal Vector3 connectedPoint;
		public Rigidbody connectedBody
		{
			get { return _connectedBody; }
			set
			{
				_connectedBody = value;
				if (value != null) connectedPoint = value.transform.InverseTransformPoint(transform.TransformPoint(anchor));
			}
		}
		public Vector3 axis { get; set; } = Vector3.right;
		public Vector3 anchor { get; set; }
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis { get; set; } = Vector3.up;
		public SoftJointLimit lowTwistLimit { get; set; } = new SoftJointLimit { limit = -20f };
		public SoftJointLimit highTwistLimit { get; set; } = new SoftJointLimit { limit = 70f };
		public SoftJointLimit swing1Limit { get; set; } = new SoftJointLimit { limit = 40f };
		public SoftJointLimit swing2Limit { get; set; } = new SoftJointLimit { limit = 40f };
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;
		const float gravity = -9.81f;
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		internal static void Clear()
		{
			ignored.Clear();
			contacts.Clear();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}

		static int Depth(Transform t) { int d = 0; for (; t.p != null; t = t.p) d++; return d; }

		internal static void Step()
		{
			float dt = Engine.dt;
			var colliders = Engine.Live<Collider>().FindAll(c => c.enabled);
			var attached = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			// parents first: a child body's world pose is set after its parent moved
			var bodies = Engine.Live<Rigidbody>().OrderBy(b => Depth(b.transform)).ToList();
			var start = bodies.ConvertAll(b => (b.transform.position, b.transform.rotation));
			var own = colliders.Where(c => !c.isTrigger && attached[c] != null).GroupBy(c => attached[c]).ToDictionary(g => g.Key, g => g.ToList());
			var statics = colliders.FindAll(c => !c.isTrigger && attached[c] == null).ConvertAll(c => c.bounds);
			for (int i = 0; i < bodies.Count; i++)
			{
				var b = bodies[i];
				Vector3 v = b.velocity, w = b.angularVelocity;
				if (b.isKinematic)
				{
					b.stepVelocity = v;
					b.rest = 0.5f * (v.sqrMagnitude + w.sqrMagnitude) < 0.005f ? b.rest + 1 : 0;
					continue;
				}
				if (b.useGravity) v.y += gravity * dt;
				b.transform.position = start[i].position + v * dt;
				float speed = w.magnitude;
				b.transform.rotation = speed > 0f ? Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * start[i].rotation : start[i].rotation;
				b.stepVelocity = v;
				float low = b.transform.position.y;
				if (own.TryGetValue(b, out var mine))
				{
					float t = Sweep(mine, v * dt, statics);
					if (t < 1f)
					{
						b.transform.position = start[i].position + v * (dt * t);
						v = w = Vector3.zero;
					}
					low = mine.Min(c => c.bounds.min.y);
				}
				if (low < 0f)
				{
					b.transform.position += new Vector3(0f, -low, 0f);
					v = w = Vector3.zero;
				}
				b._velocity = v;
				b._angularVelocity = w;
				b.rest = 0.5f * (v.sqrMagnitude + w.sqrMagnitude) < 0.005f ? b.rest + 1 : 0;
			}
			Joints(bodies, start);
			Contacts(colliders, attached);
		}

		// a few passes move each joint's moving side(s) (half each when both move) so that its anchor is back at its connected
		// point: the stand-in turns no body by a joint, so the connected body counts as turning freely about its centre and the
		// anchor keeps the point's distance from it; kinematic bodies stay where they were put; the velocities take the correction
		static void Joints(List<Rigidbody> bodies, List<(Vector3 position, Quaternion rotation)> start)
		{
			var joints = Engine.Live<Joint>().FindAll(j => j.connectedBody && j.GetComponent<Rigidbody>());
			if (joints.Count == 0) return;
			var pos = new Dictionary<Rigidbody, Vector3>();
			var links = joints.ConvertAll(j =>
			{
				Rigidbody a = j.GetComponent<Rigidbody>(), c = j.connectedBody;
				foreach (var b in new[] { a, c }) pos[b] = b.isKinematic ? start[bodies.IndexOf(b)].position : b.transform.position;
				return (a, c, j.transform.TransformPoint(j.anchor) - a.transform.position, (c.transform.TransformPoint(j.connectedPoint) - c.transform.position).magnitude);
			});
			for (int pass = 0; pass < 20; pass++)
				foreach (var (a, c, offA, reach) in links)
				{
					float wa = a.isKinematic ? 0f : 1f, wc = c.isKinematic ? 0f : 1f;
					Vector3 r = pos[a] + offA - pos[c];
					float len = r.magnitude;
					if (wa + wc == 0f || len == 0f) continue;
					Vector3 d = r * ((reach - len) / len);
					pos[a] += d * (wa / (wa + wc));
					pos[c] -= d * (wc / (wa + wc));
				}
			foreach (var b in pos.Keys) if (!b.isKinematic) b._velocity += (pos[b] - b.transform.position) / Engine.dt;
			// parents first, so that a child is put after its parent dragged it
			foreach (var b in bodies)
			{
				if (!pos.TryGetValue(b, out Vector3 p)) continue;
				b.transform.position = p;
				if (b.isKinematic) b.transform.rotation = start[bodies.IndexOf(b)].rotation;
			}
		}

		// the part of a step's move before a body's collider would enter a static one (no rigidbody, no trigger), a contact
		// offset short of it: the body stops there as on the ground; one that starts inside is let out, not further in
		static float Sweep(List<Collider> mine, Vector3 move, List<Bounds> statics)
		{
			float len = move.magnitude, t = 1f;
			if (len == 0f) return t;
			foreach (var c in mine)
			{
				Bounds b = c.bounds;
				var ray = new Ray(b.center - move, move);
				foreach (var s in statics)
				{
					var e = new Bounds(s.center, s.size + b.size);
					if (e.Contains(ray.origin)) { if (Depth(e, b.center) > Depth(e, ray.origin)) t = 0f; }
					else if (e.IntersectRay(ray, out float d) && d < len) t = Mathf.Min(t, Mathf.Max(0f, d - 0.001f) / len);
				}
			}
			return t;
		}

		// how far a point inside a box is from its nearest face
		static float Depth(Bounds e, Vector3 p)
		{
			Vector3 lo = p - e.min, hi = e.max - p;
			return Mathf.Min(Mathf.Min(Mathf.Min(lo.x, hi.x), Mathf.Min(lo.y, hi.y)), Mathf.Min(lo.z, hi.z));
		}

		// pairs with a rigidbody on at least one side (a moving one for collisions), not on the same body, not ignored
		static void Contacts(List<Collider> cs, Dictionary<Collider, Rigidbody> attached)
		{
			// grown by Unity's default contact offset (0.01) so resting contacts count
			var boxes = cs.ConvertAll(c => { Bounds b = c.bounds; return new Bounds(b.center, b.size + Vector3.one * 0.02f); });
			// sweep along x: only boxes that overlap in x are compared
			var order = Enumerable.Range(0, cs.Count).OrderBy(i => boxes[i].min.x).ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int oi = 0; oi < order.Length; oi++)
				for (int oj = oi + 1; oj < order.Length && boxes[order[oj]].min.x <= boxes[order[oi]].max.x; oj++)
				{
					int i = Math.Min(order[oi], order[oj]), j = Math.Max(order[oi], order[oj]);
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = attached[a], rb = attached[b];
					if (ReferenceEquals(ra, rb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (!boxes[i].Intersects(boxes[j]) || ignored.Contains((a, b))) continue;
					now[(a, b)] = trigger;
				}
			var before = contacts;
			contacts = now;
			foreach (var kv in now) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (var kv in before)
				if (!now.ContainsKey(kv.Key) && Alive(kv.Key.Item1) && Alive(kv.Key.Item2)) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
		}

		static bool Alive(Collider c) { return c && c.enabled && c.go.live; }

		static void Send(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger) { string m = string.Intern("OnTrigger" + phase); Notify(a, m, b); Notify(b, m, a); }
			else { string m = string.Intern("OnCollision" + phase); Notify(a, m, Hit(a, b)); Notify(b, m, Hit(b, a)); }
		}

		static Collision Hit(Collider self, Collider other)
		{
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			return new Collision
			{
				collider = other,
				rigidbody = ro,
				relativeVelocity = (ro != null ? ro.stepVelocity : Vector3.zero) - (rs != null ? rs.stepVelocity : Vector3.zero),
			};
		}

		// to the collider's object and to its rigidbody's object
		static void Notify(Collider c, string message, object arg)
		{
			var r = c.attachedRigidbody;
			Deliver(c.go, message, arg);
			if (r != null && r.go != c.go) Deliver(r.go, message, arg);
		}

		static void Deliver(GameObject g, string message, object arg)
		{
			if (!g.live) return;
			foreach (var comp in g.components.ToArray())
				if (comp is MonoBehaviour mb) Engine.Message(mb, message, arg, true);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Engine.Live<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.go.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (!b.IntersectRay(ray, out float d) || d < 0f || d > maxDistance) continue;
				hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
			}
			return hits.ToArray();
		}
	}
}
