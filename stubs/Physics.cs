// Stand-in for the Unity engine: plain physics of axis-aligned boxes, with no physics engine behind it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 Min => transform.position + Vector3.Scale(center, transform.localScale) - 0.5f * Extent;

		internal Vector3 Max => Min + Extent;

		Vector3 Extent
		{
			get
			{
				Vector3 extent = Vector3.Scale(size, transform.localScale);
				return new Vector3(Math.Abs(extent.x), Math.Abs(extent.y), Math.Abs(extent.z));
			}
		}
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
		}
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }, layerName);
		}
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		/// <summary>
		/// Unlike Unity, bodies fall onto a fixed floor at y = 0 and colliders never push or stop
		/// them; overlaps only send the enter, stay and exit messages.
		/// </summary>
		internal static void Simulate()
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				Vector3 position = body.transform.position;
				if (position.y > 0 || body.velocity.y > 0)
				{
					body.velocity.y -= 9.81f * Time.deltaTime;
				}
				position += body.velocity * Time.deltaTime;
				if (position.y <= 0 && body.velocity.y <= 0)
				{
					position.y = 0;
					body.velocity.y = 0;
				}
				body.transform.position = position;
			}
			BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (BoxCollider a in boxes.Where(box => box.GetComponent<Rigidbody>() != null))
			{
				foreach (BoxCollider b in boxes)
				{
					if (b.go != a.go && !now.Contains((b, a)) && Overlap(a, b, out _))
					{
						now.Add((a, b));
					}
				}
			}
			foreach ((BoxCollider a, BoxCollider b) in now)
			{
				bool trigger = a.isTrigger || b.isTrigger;
				if (!touching.Contains((a, b)))
				{
					Tell(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter");
				}
				else if (!trigger)
				{
					Tell(a, b, "OnCollisionStay");
				}
			}
			foreach ((BoxCollider a, BoxCollider b) in touching.Except(now))
			{
				if (!a.isTrigger && !b.isTrigger && boxes.Contains(a) && boxes.Contains(b))
				{
					Tell(a, b, "OnCollisionExit");
				}
			}
			touching = now;
		}

		static bool Overlap(BoxCollider a, BoxCollider b, out Vector3 overlap)
		{
			Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
			overlap = new Vector3(Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x), Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y), Math.Min(aMax.z, bMax.z) - Math.Max(aMin.z, bMin.z));
			return overlap.x > 0 && overlap.y > 0 && overlap.z > 0;
		}

		static void Tell(BoxCollider a, BoxCollider b, string message)
		{
			Send(a, b, message);
			Send(b, a, message);
		}

		static void Send(BoxCollider receiver, BoxCollider other, string message)
		{
			if (receiver.destroyed || other.destroyed)
			{
				return;
			}
			object argument = other;
			if (message != "OnTriggerEnter")
			{
				Overlap(receiver, other, out Vector3 overlap);
				int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
				float side = Math.Sign((receiver.Min + receiver.Max - other.Min - other.Max)[axis]);
				Vector3 normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
				argument = new Collision { collider = other, contacts = new[] { new ContactPoint { normal = normal } } };
			}
			foreach (Behaviour behaviour in receiver.go.components.OfType<Behaviour>().ToArray())
			{
				Host.Send(behaviour, message, argument);
			}
		}

		/// <summary>
		/// Treats the sphere as a box grown by radius on each axis and ignores layerMask, unlike
		/// Unity, which sweeps a true sphere and filters by layer.
		/// </summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 grow = radius * Vector3.one;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(box => !box.isTrigger))
			{
				Vector3 min = box.Min - grow, max = box.Max + grow;
				float enter = 0, exit = maxDistance;
				bool inside = true;
				for (int axis = 0; axis < 3; axis++)
				{
					bool within = origin[axis] > min[axis] && origin[axis] < max[axis];
					inside &= within;
					if (Math.Abs(direction[axis]) < 1e-6f)
					{
						exit = within ? exit : -1;
						continue;
					}
					float near = (min[axis] - origin[axis]) / direction[axis], far = (max[axis] - origin[axis]) / direction[axis];
					enter = Math.Max(enter, Math.Min(near, far));
					exit = Math.Min(exit, Math.Max(near, far));
				}
				if (!inside && enter <= exit && enter < hitInfo.distance)
				{
					hitInfo.distance = enter;
				}
			}
			return hitInfo.distance < float.MaxValue;
		}
	}
}
