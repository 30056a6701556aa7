// Stand-in for the Unity engine's physics (UnityEngine): box and sphere colliders as plain
// geometry, ray, sphere and capsule casts against the live scene, and rigidbody motion.
using System;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		/// <summary>Distance along the ray where a sphere of the given radius first touches this collider.</summary>
		internal abstract float Cast(Vector3 origin, Vector3 direction, float radius);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override float Cast(Vector3 origin, Vector3 direction, float radius)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Quaternion q = transform.rotation;
			Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
			// The rotated box is taken as its axis-aligned bounds, widened by the cast's radius.
			float[] half = {
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x) + radius,
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y) + radius,
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z) + radius };
			float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { direction.x, direction.y, direction.z };
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (Math.Abs(o[i]) > half[i]) return -1;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter <= exit ? enter : -1;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override float Cast(Vector3 origin, Vector3 direction, float castRadius)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) + castRadius;
			Vector3 m = origin - transform.TransformPoint(center);
			float b = Vector3.Dot(m, direction), c = Vector3.Dot(m, m) - r * r;
			float disc = b * b - c;
			return disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, 0, maxDistance, layerMask, out hitInfo);

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, out hitInfo);

		/// <summary>The capsule is swept as spheres at its two ends and its middle.</summary>
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			bool found = false;
			foreach (Vector3 p in new[] { point1, (point1 + point2) * 0.5f, point2 })
				if (Cast(p, direction.normalized, radius, maxDistance, layerMask, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			return found;
		}

		/// <summary>Nearest collider of the masked layers; colliders that hold the start are passed over.</summary>
		static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = default;
			float best = float.PositiveInfinity;
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				foreach (Collider col in go.components.OfType<Collider>())
				{
					if (!col.enabled || col.destroyed) continue;
					float t = col.Cast(origin, direction, radius);
					if (t >= 0 && t <= maxDistance && t < best)
					{
						best = t;
						hitInfo = new RaycastHit { point = origin + direction * t, distance = t, collider = col };
					}
				}
			}
			return best < float.PositiveInfinity;
		}

		/// <summary>
		/// Bodies move only by their velocity and gravity and pass straight through colliders,
		/// unlike Unity's physics, which resolves contacts. Mass is never read.
		/// </summary>
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic) continue;
				if (body.useGravity) body.velocity = body.velocity + gravity * dt;
				go.transform.position = go.transform.position + body.velocity * dt;
			}
		}
	}
}
