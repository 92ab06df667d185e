// Stand-in for the Unity engine: box colliders, raycasts, rigidbodies (no motion) and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		/// <summary>
		/// Only the collider's own GameObject is searched here. Unity returns the Rigidbody the
		/// collider is attached to, which may sit on a parent object.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return go.rigidbody; } }
		internal override void CopyFrom(Component src, Cloner c) { Collider s = (Collider)src; enabled = s.enabled; isTrigger = s.isTrigger; }

		// World box: centre and three half-extent vectors.
		internal void WorldBox(out Vector3 c, out Vector3[] axes)
		{
			Transform t = transform;
			Vector3 h = LocalSize * 0.5f;
			c = t.TransformPoint(LocalCenter);
			axes = new[] { t.TransformVector(new Vector3(h.x, 0, 0)), t.TransformVector(new Vector3(0, h.y, 0)), t.TransformVector(new Vector3(0, 0, h.z)) };
		}
		internal bool Live { get { return !destroyed && enabled && go.inScene && go.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
		internal override void CopyFrom(Component src, Cloner c) { base.CopyFrom(src, c); BoxCollider s = (BoxCollider)src; center = s.center; size = s.size; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider?.go; } }
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1;
		/// <summary>
		/// This method and AddExplosionForce have empty bodies here, so velocity never changes. In
		/// Unity both push a non-kinematic body.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
		/// <summary>
		/// No fields are copied here, so a clone keeps the default mass, velocity and flags.
		/// Unity's Instantiate copies the source body's settings.
		/// </summary>
		internal override void CopyFrom(Component src, Cloner c)
		{
			Rigidbody s = (Rigidbody)src;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = ~0;

		// The project's layer collision matrix: pairs of layers whose colliders don't touch
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			var key = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
			if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1)); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out RaycastHit h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out RaycastHit h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, out RaycastHit h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(origin, direction, out RaycastHit h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
			return all.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0) return hits.ToArray();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.go.layer)) == 0) continue;
				if (Hit(c, origin, d, maxDistance, out RaycastHit h)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Host.scene)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is Collider col && col.Live) list.Add(col);
			return list;
		}

		static bool Hit(Collider c, Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Transform t = c.transform;
			Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformVector(dir);
			Vector3 size = c.LocalSize, ctr = c.LocalCenter;
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			int axis = -1;
			float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				double h = Math.Abs(size[i]) / 2, lo = ctr[i] - h, hi = ctr[i] + h;
				if (Math.Abs(d[i]) < 1e-12)
				{
					if (o[i] <= lo || o[i] >= hi) return false;
					continue;
				}
				double t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				float s = -1;
				if (t1 > t2) { double x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
			}
			if (axis < 0 || tmin > tmax || tmin < 0 || tmin > maxDistance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			hit.distance = (float)tmin;
			hit.point = origin + dir * (float)tmin;
			hit.normal = (t.rotation * n).normalized;
			hit.collider = c;
			return true;
		}

		internal static bool Overlap(Collider a, Collider b)
		{
			a.WorldBox(out Vector3 ca, out Vector3[] aa);
			b.WorldBox(out Vector3 cb, out Vector3[] ab);
			Vector3 d = cb - ca;
			List<Vector3> axes = new List<Vector3>();
			axes.AddRange(aa);
			axes.AddRange(ab);
			foreach (Vector3 x in aa) foreach (Vector3 y in ab) axes.Add(Vector3.Cross(x, y));
			foreach (Vector3 ax in axes)
			{
				float m = ax.magnitude;
				if (m < 1e-6f) continue;
				Vector3 n = ax / m;
				float ra = aa.Sum(v => Math.Abs(Vector3.Dot(v, n))), rb = ab.Sum(v => Math.Abs(Vector3.Dot(v, n)));
				if (Math.Abs(Vector3.Dot(d, n)) >= ra + rb - 1e-4f) return false;
			}
			return true;
		}

		internal static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		internal static void Contacts()
		{
			List<Collider> cols = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider, bool)> events = new List<(Collider, Collider, bool)>();
			foreach (Collider a in cols)
			{
				// A pair is tested whenever either object carries a Rigidbody, kinematic or not.
				// Unity sends collision messages, as distinct from trigger messages, only when at
				// least one of the two bodies is non-kinematic.
				if (a.go.GetComponent<Rigidbody>() is null) continue;
				foreach (Collider b in cols)
				{
					if (ReferenceEquals(a.go, b.go) || GetIgnoreLayerCollision(a.go.layer, b.go.layer)) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					if (now.Contains(key) || !Overlap(a, b)) continue;
					now.Add(key);
				}
			}
			foreach (var key in contacts.Keys.ToList())
			{
				if (now.Contains(key)) continue;
				bool trig = contacts[key];
				contacts.Remove(key);
				// Only collision pairs get an exit message here. Unity also sends OnTriggerExit
				// when trigger contact ends.
				if (!trig) Both(key.Item1, key.Item2, "OnCollisionExit", false);
			}
			foreach (var key in now)
			{
				if (contacts.TryGetValue(key, out bool trig))
				{
					// Ongoing trigger contact sends nothing here, while Unity sends OnTriggerStay
					// on each physics step.
					if (!trig) Both(key.Item1, key.Item2, "OnCollisionStay", false);
					continue;
				}
				trig = key.Item1.isTrigger || key.Item2.isTrigger;
				contacts[key] = trig;
				Both(key.Item1, key.Item2, trig ? "OnTriggerEnter" : "OnCollisionEnter", trig);
			}
		}

		static void Both(Collider a, Collider b, string message, bool trigger)
		{
			// relativeVelocity stays zero here. Unity fills it from the motion of the two bodies.
			Host.SendToObject(a.go, message, trigger ? (object)b : new Collision { collider = b });
			Host.SendToObject(b.go, message, trigger ? (object)a : new Collision { collider = a });
		}
	}
}
