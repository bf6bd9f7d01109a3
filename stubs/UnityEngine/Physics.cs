// Stand-in for the Unity engine, written for this project: box colliders, rigidbodies, contacts
// between overlapping colliders, ray casts and layers. No solver: bodies only move as told.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>Axis aligned, from the transform's position and scale; rotation is left out.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity = Vector3.zero;

		/// <summary>
		/// Sets the position at once, where Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		/// <summary>
		/// Mass is not taken into account: velocity grows by force times the frame time, where
		/// Unity divides the change by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		internal static readonly string[] names = new string[32];
		public int value;

		static LayerMask() { names[0] = "Default"; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Live()
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody body = t.GetComponent<Rigidbody>();
				if (body != null) return body;
			}
			return null;
		}

		/// <summary>Moves free bodies by their velocity, then sends contact messages for pairs of
		/// overlapping colliders of which one has a rigidbody.</summary>
		internal static void Step()
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (!body.isKinematic && body.velocity != Vector3.zero) body.transform.position += body.velocity * Time.deltaTime;

			List<Collider> colliders = Live();
			List<Rigidbody> bodies = colliders.Select(Body).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (ra == rb || (trigger ? ra == null && rb == null : !Moves(ra) && !Moves(rb))) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					// Only the first step of an overlap sends a message, unlike Unity, which also
					// sends OnCollisionStay and OnTriggerStay on each later step.
					if (touching.Contains((a, b))) continue;
					if (trigger) { Notify(a, b, "OnTriggerEnter", b); Notify(b, a, "OnTriggerEnter", a); }
					else { Notify(a, b, "OnCollisionEnter", new Collision { collider = b }); Notify(b, a, "OnCollisionEnter", new Collision { collider = a }); }
				}
			}
			foreach ((Collider a, Collider b) in touching)
			{
				// Pairs with a trigger never get an exit message in this stub, unlike Unity, which
				// sends OnTriggerExit when they stop overlapping.
				if (now.Contains((a, b)) || a.isTrigger || b.isTrigger) continue;
				if (a) Notify(a, b, "OnCollisionExit", new Collision { collider = b });
				if (b) Notify(b, a, "OnCollisionExit", new Collision { collider = a });
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static bool Moves(Rigidbody body) { return body != null && !body.isKinematic; }

		static void Notify(Collider self, Collider other, string message, object arg)
		{
			if (!self || !other || !self.gameObject.activeInHierarchy) return;
			EngineHost.SendToObject(self.gameObject, message, arg);
			Rigidbody body = Body(self);
			if (body != null && body.gameObject != self.gameObject) EngineHost.SendToObject(body.gameObject, message, arg);
		}

		/// <summary>The nearest collider along the ray within the distance, leaving out colliders that
		/// hold the ray's start.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider c in Live())
			{
				Bounds box = c.bounds;
				if (box.Contains(origin)) continue;
				float near = 0f, far = maxDistance;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = origin[axis], dir = d[axis], min = box.min[axis], max = box.max[axis];
					if (Mathf.Abs(dir) < 1e-8f) { miss = o < min || o > max; continue; }
					float t1 = (min - o) / dir, t2 = (max - o) / dir;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
					miss = near > far;
				}
				if (miss || near >= best) continue;
				best = near;
				hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
			}
			return best != float.MaxValue;
		}
	}
}
