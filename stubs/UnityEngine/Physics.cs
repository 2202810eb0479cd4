// Stand-in for the Unity engine's physics, kept plain: every collider is an axis-aligned box; raycasts hit
// non-trigger colliders that the ray does not start inside; colliders that begin to overlap after Update, one of them
// with a Rigidbody, get OnCollisionEnter or OnTriggerEnter. Rigidbody only holds its fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 angularVelocity;
		public void WakeUp() { }
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		internal abstract Vector3 Extents();

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center), e = Extents(), s = transform.lossyScale;
			e = new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z));
			min = c - e;
			max = c + e;
		}

		internal bool HasBody()
		{
			for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents() { return size * 0.5f; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 Extents() { return new Vector3(radius, radius, radius); }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 d = direction.normalized;
			// Triggers are always skipped in this stub, while Unity's Raycast hits triggers by
			// default.
			foreach (Collider c in Host.Components<Collider>().Where(c => !c.isTrigger))
			{
				c.Bounds(out Vector3 min, out Vector3 max);
				float near = 0, far = maxDistance;
				bool inside = true, hit = true;
				for (int axis = 0; axis < 3 && hit; axis++)
				{
					float o = Get(origin, axis), v = Get(d, axis), lo = Get(min, axis), hi = Get(max, axis);
					inside &= o > lo && o < hi;
					if (Math.Abs(v) < 1e-7f) { hit = o >= lo && o <= hi; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					hit = near <= far;
				}
				if (hit && !inside) return true;
			}
			return false;
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		// The enter messages of the colliders that began to overlap since the last frame.
		internal static void Contacts()
		{
			List<Collider> colliders = Host.Components<Collider>().ToList();
			bool[] body = colliders.Select(c => c.HasBody()).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			var events = new List<Action>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Kinematic bodies count here like any other, while Unity sends collision
					// messages only when one side has a non-kinematic Rigidbody.
					if (!body[i] && !body[j]) continue;
					a.Bounds(out Vector3 amin, out Vector3 amax);
					b.Bounds(out Vector3 bmin, out Vector3 bmax);
					int axis = 0;
					float least = float.MaxValue;
					for (int k = 0; k < 3; k++)
					{
						float overlap = Math.Min(Get(amax, k), Get(bmax, k)) - Math.Max(Get(amin, k), Get(bmin, k));
						if (overlap <= 0) { least = -1; break; }
						if (overlap < least) { least = overlap; axis = k; }
					}
					if (least < 0) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger)
					{
						events.Add(() => Host.SendToObject(a.gameObject, "OnTriggerEnter", b));
						events.Add(() => Host.SendToObject(b.gameObject, "OnTriggerEnter", a));
						continue;
					}
					Vector3 point = (Max(amin, bmin) + Min(amax, bmax)) * 0.5f;
					float side = Get((amin + amax) - (bmin + bmax), axis) >= 0 ? 1 : -1;
					Vector3 normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
					events.Add(() => Host.SendToObject(a.gameObject, "OnCollisionEnter", Hit(b, point, normal)));
					events.Add(() => Host.SendToObject(b.gameObject, "OnCollisionEnter", Hit(a, point, -normal)));
				}
			// Only enter messages are made in this stub: a pair that stays or stops touching gets
			// no Stay or Exit message, unlike Unity.
			touching = now;
			foreach (Action e in events) e();
		}

		static Collision Hit(Collider other, Vector3 point, Vector3 normal)
		{
			return new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
		}

		static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
	}
}
