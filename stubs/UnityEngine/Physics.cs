// Stand-in for the engine's physics: sphere and axis-aligned box colliders, rays, triggers and plain rigid bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionY = 4 }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider == null ? null : collider.rigidbody; } }
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider.transform; } }
	}

	public abstract class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		internal readonly HashSet<Collider> touching = new HashSet<Collider>();
		/// <summary>
		/// The world centre adds center to the position without the transform's rotation or scale,
		/// and BoxCollider keeps its box aligned with the world axes, unlike Unity, where both
		/// colliders turn and scale with their transform.
		/// </summary>
		internal Vector3 worldCenter { get { return transform.position + center; } }
		internal abstract bool Raycast(Vector3 origin, Vector3 dir, out float distance);
		internal abstract Vector3 ClosestPoint(Vector3 p);
		internal bool Contains(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude < 1e-8f; }
		internal bool Overlaps(Vector3 p, float radius) { return (ClosestPoint(p) - p).sqrMagnitude <= radius * radius; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			Vector3 m = origin - worldCenter;
			float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
			distance = disc < 0 ? 0 : -b - (float)Math.Sqrt(disc);
			return disc >= 0 && distance >= 0;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 d = p - worldCenter;
			return d.magnitude <= radius ? p : worldCenter + d.normalized * radius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			Vector3 min = worldCenter - size / 2, max = worldCenter + size / 2;
			float near = float.MinValue, far = float.MaxValue;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 min = worldCenter - size / 2, max = worldCenter + size / 2;
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MoveRotation(Quaternion rot) { transform.rotation = Engine.Normalize(rot); }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			velocity += (mode == ForceMode.Force ? force / mass : force) * Time.fixedDeltaTime;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }

		/// <summary>Pushes away from the point, fading linearly to nothing at the radius.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			Vector3 d = transform.position - position;
			if (d.magnitude >= radius) return;
			AddForce(d.normalized * force * (1 - d.magnitude / radius));
		}

		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
			velocity = velocity * Mathf.Clamp01(1 - drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			// Movement is plain integration: bodies pass through colliders, with no collision
			// response and no OnCollision messages such as Unity gives.
			transform.position += velocity * dt;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit hit; return Raycast(origin, direction, out hit, distance, layerMask); }

		/// <summary>The nearest hit; a collider that holds the ray's origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			Vector3 dir = direction.normalized;
			foreach (Collider c in Colliders(layerMask))
			{
				float d;
				if (!c.Contains(origin) && c.Raycast(origin, dir, out d) && d <= distance && d < hit.distance)
					hit = new RaycastHit { point = origin + dir * d, distance = d, collider = c };
			}
			return hit.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Engine.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().ToArray()) r.Step(dt);
			Collider[] all = Colliders(-1).ToArray();
			foreach (Collider trigger in all.Where(c => c.isTrigger))
				foreach (Collider other in all)
				{
					if (other == trigger || other.transform.root == trigger.transform.root) continue;
					bool overlaps = Overlap(trigger, other);
					// Only OnTriggerEnter is sent, and only to the trigger's own object; Unity
					// also sends it to the other collider's object and sends OnTriggerStay and
					// OnTriggerExit, none of which happen here.
					if (overlaps && trigger.touching.Add(other)) trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
					else if (!overlaps) trigger.touching.Remove(other);
				}
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider s = a as SphereCollider ?? b as SphereCollider;
			Collider other = s == a ? b : a;
			if (s != null) return other.Overlaps(s.worldCenter, s.radius);
			BoxCollider p = (BoxCollider)a, q = (BoxCollider)b;
			Vector3 d = p.worldCenter - q.worldCenter, e = (p.size + q.size) / 2;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
		}
	}
}
