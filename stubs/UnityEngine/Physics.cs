// Plain stand-in for the Unity engine (not Unity's code): rigidbodies, colliders, raycasts and the
// top-down orthographic camera. Not a physics engine: spheres roll, bounce off each other and off
// boxes, and touch triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse
	}

	/// <summary>
	/// No gravity acts on bodies here; Unity pulls non-kinematic bodies down by default.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		internal bool asleep;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + force / mass;
			asleep = false;
		}

		/// <summary>Stops the body until the next force.</summary>
		public void Sleep()
		{
			velocity = new Vector3(0, 0, 0);
			asleep = true;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;

		/// <summary>Distance along the ray to the surface, or -1 on a miss or when the ray starts inside.</summary>
		internal abstract float Cast(Vector3 origin, Vector3 direction);

		/// <summary>The point of the collider nearest to p (p itself when inside).</summary>
		internal abstract Vector3 Closest(Vector3 p);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float Cast(Vector3 origin, Vector3 direction)
		{
			Vector3 oc = origin - transform.position;
			float b = Vector3.Dot(oc, direction);
			float c = Vector3.Dot(oc, oc) - radius * radius;
			float disc = b * b - c;
			if (c <= 0 || disc < 0 || b > 0)
				return -1;
			return -b - (float)Math.Sqrt(disc);
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return d.magnitude <= radius ? p : transform.position + d.normalized * radius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal override float Cast(Vector3 origin, Vector3 direction)
		{
			Vector3 min = transform.position - size / 2, max = transform.position + size / 2;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			float near = float.MinValue, far = float.MaxValue;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				inside &= o[i] > lo[i] && o[i] < hi[i];
				if (Math.Abs(d[i]) < 1e-9)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return inside || near > far || near < 0 ? -1 : near;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 min = transform.position - size / 2, max = transform.position + size / 2;
			return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public static float bounceThreshold = 2;
		public static float sleepThreshold = 0.005f;
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders()
		{
			return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().ToList();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			return Raycast(ray.origin, ray.direction, out hit);
		}

		/// <summary>The nearest active collider along the ray, triggers included, skipping those it starts inside.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			direction = direction.normalized;
			if (direction.magnitude == 0)
				return false;
			foreach (Collider c in Colliders())
			{
				float d = c.Cast(origin, direction);
				if (d >= 0 && d < hit.distance)
					hit = new RaycastHit { point = origin + direction * d, distance = d, collider = c };
			}
			return hit.collider != null;
		}

		/// <summary>One fixed step: move, bounce spheres off each other and off boxes, then tell triggers.</summary>
		internal static void Simulate(float dt)
		{
			List<Collider> colliders = Colliders();
			List<SphereCollider> spheres = colliders.OfType<SphereCollider>().Where(s => !s.isTrigger && s.GetComponent<Rigidbody>() != null && !s.GetComponent<Rigidbody>().isKinematic).ToList();
			foreach (SphereCollider s in spheres)
			{
				Rigidbody rb = s.GetComponent<Rigidbody>();
				if (rb.asleep)
					continue;
				s.transform.position = s.transform.position + rb.velocity * dt;
				rb.velocity = rb.velocity * Math.Max(0, 1 - rb.drag * dt);
			}
			for (int i = 0; i < spheres.Count; i++)
			{
				for (int j = i + 1; j < spheres.Count; j++)
				{
					Rigidbody a = spheres[i].GetComponent<Rigidbody>(), b = spheres[j].GetComponent<Rigidbody>();
					Vector3 n = spheres[j].transform.position - spheres[i].transform.position;
					float closing = Vector3.Dot(b.velocity - a.velocity, n.normalized);
					if (n.magnitude >= spheres[i].radius + spheres[j].radius || closing >= 0)
						continue;
					// Contacts here are fully elastic and frictionless; Unity uses the colliders'
					// physic materials, whose default bounciness is 0.
					float impulse = -2 * closing / (1 / a.mass + 1 / b.mass);
					a.velocity = a.velocity - n.normalized * (impulse / a.mass);
					b.velocity = b.velocity + n.normalized * (impulse / b.mass);
					a.asleep = b.asleep = false;
				}
			}
			foreach (SphereCollider s in spheres)
			{
				Rigidbody rb = s.GetComponent<Rigidbody>();
				foreach (BoxCollider box in colliders.OfType<BoxCollider>().Where(c => !c.isTrigger))
				{
					Vector3 n = s.transform.position - box.Closest(s.transform.position);
					float closing = Vector3.Dot(rb.velocity, n.normalized);
					if (n.magnitude < s.radius && closing < 0)
						rb.velocity = rb.velocity - n.normalized * (2 * closing);
				}
				// Only OnTriggerEnter is sent, and only to the trigger's object. Unity also sends
				// OnTriggerStay and OnTriggerExit, and sends to the other body as well.
				foreach (Collider trigger in colliders.Where(c => c.isTrigger))
				{
					bool overlaps = (s.transform.position - trigger.Closest(s.transform.position)).magnitude < s.radius;
					if (!overlaps)
						touching.Remove((s, trigger));
					else if (touching.Add((s, trigger)))
						Engine.SendAll(trigger.gameObject, "OnTriggerEnter", s);
				}
			}
		}
	}

	/// <summary>Orthographic, looking straight down the Y axis; screen x follows world x and screen y world z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			// The MainCamera tag is not checked here. Unity's Camera.main returns the first
			// enabled camera with that tag.
			get { return Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y, c.z + (p.y - Screen.height / 2f) * UnitsPerPixel), new Vector3(0, -1, 0));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.z - c.z) / UnitsPerPixel + Screen.height / 2f, c.y - w.y);
		}
	}
}
