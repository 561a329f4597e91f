// Stand-in for the Unity engine's 2D physics, plain: bodies with gravity and forces, colliders as
// axis-aligned boxes scaled by the local scales up the hierarchy, trigger and collision messages, and
// line and point queries.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Mass 1. rotation is its own signed angle, written to the transform's z angle.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float angularVelocity;

		private float angle;
		private Vector2 force;

		public float rotation
		{
			get { return angle; }
			set
			{
				angle = value;
				Vector3 angles = transform.eulerAngles;
				transform.eulerAngles = new Vector3(angles.x, angles.y, value);
			}
		}

		/// <summary>Applied at the next fixed step.</summary>
		public void AddForce(Vector2 added)
		{
			force = force + added;
		}

		internal void Integrate(float step)
		{
			velocity = velocity + (force + Vector2.up * (Physics2D.gravity * gravityScale)) * step;
			force = Vector2.zero;
			transform.position = transform.position + (Vector3)(velocity * step);
			if (angularVelocity != 0f)
			{
				rotation += angularVelocity * step;
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Vector2 size = Vector2.one;

		public bool OverlapPoint(Vector2 point)
		{
			Vector2 min, max;
			Bounds(out min, out max);
			return enabled && gameObject.activeInHierarchy && point.x > min.x && point.x < max.x && point.y > min.y && point.y < max.y;
		}

		internal void Bounds(out Vector2 min, out Vector2 max)
		{
			Vector2 scale = transform.lossyScale;
			Vector2 centre = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
			Vector2 half = new Vector2(Mathf.Abs(size.x * scale.x) / 2f, Mathf.Abs(size.y * scale.y) / 2f);
			min = centre - half;
			max = centre + half;
		}

		internal Rigidbody2D body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D found = t.GetComponent<Rigidbody2D>();
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
	}

	/// <summary>Treated as a box of size and offset.</summary>
	public class PolygonCollider2D : Collider2D
	{
	}

	/// <summary>
	/// Carries nothing in this stub, unlike Unity's, which gives the other collider, the bodies and
	/// the contact points.
	/// </summary>
	public class Collision2D
	{
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	public static class LayerMask
	{
		/// <summary>The layer names, set by the host as a project's settings would.</summary>
		public static readonly string[] layerNames = new string[32];

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(layerNames, layerName);
		}
	}

	public static class Physics2D
	{
		internal const float gravity = -9.81f;

		private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>The nearest collider of the mask that the segment crosses.</summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			foreach (Collider2D collider in Live())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
				{
					continue;
				}
				Vector2 min, max;
				collider.Bounds(out min, out max);
				float enter = 0f, exit = 1f;
				if (Slab(start.x, end.x - start.x, min.x, max.x, ref enter, ref exit)
					&& Slab(start.y, end.y - start.y, min.y, max.y, ref enter, ref exit) && enter < nearest)
				{
					nearest = enter;
					hit.collider = collider;
					hit.point = start + (end - start) * enter;
				}
			}
			return hit;
		}

		private static bool Slab(float from, float along, float min, float max, ref float enter, ref float exit)
		{
			if (Mathf.Abs(along) < 1e-6f)
			{
				return from >= min && from <= max;
			}
			float a = (min - from) / along, b = (max - from) / along;
			enter = Mathf.Max(enter, Mathf.Min(a, b));
			exit = Mathf.Min(exit, Mathf.Max(a, b));
			return enter <= exit;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			return Live().FindAll(collider => collider.OverlapPoint(point)).ToArray();
		}

		private static List<Collider2D> Live()
		{
			List<Collider2D> live = new List<Collider2D>();
			foreach (GameObject gameObject in GameObject.all)
			{
				if (gameObject.activeInHierarchy)
				{
					foreach (Component component in gameObject.components)
					{
						if (component is Collider2D collider && collider.enabled)
						{
							live.Add(collider);
						}
					}
				}
			}
			return live;
		}

		/// <summary>
		/// One fixed step: moves the bodies, sends OnTriggerEnter2D to both sides of a pair with a
		/// trigger that starts to overlap, and OnCollisionEnter2D / OnCollisionExit2D for solid pairs; a
		/// body that steps into a solid collider goes back to where it was and stops.
		/// </summary>
		internal static void Simulate(float step)
		{
			Dictionary<Rigidbody2D, Vector3> before = new Dictionary<Rigidbody2D, Vector3>();
			foreach (GameObject gameObject in new List<GameObject>(GameObject.all))
			{
				Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
				if (body != null && gameObject.activeInHierarchy)
				{
					before[body] = body.transform.position;
					body.Integrate(step);
				}
			}
			List<Collider2D> live = Live();
			live.Sort((a, b) => a.id.CompareTo(b.id));
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D bodyA = a.body, bodyB = b.body;
					if ((bodyA == null && bodyB == null) || bodyA == bodyB || !Overlap(a, b))
					{
						continue;
					}
					touching.Add((a, b));
					if (!a.isTrigger && !b.isTrigger)
					{
						StepBack(bodyA, before);
						StepBack(bodyB, before);
					}
				}
			}
			foreach ((Collider2D a, Collider2D b) in touching)
			{
				if (!contacts.Contains((a, b)))
				{
					bool trigger = a.isTrigger || b.isTrigger;
					Engine.Send(a, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)b : new Collision2D());
					Engine.Send(b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)a : new Collision2D());
				}
			}
			// Trigger pairs that stop overlapping send nothing, and no Stay messages are ever
			// sent, unlike Unity, which sends OnTriggerExit2D, OnTriggerStay2D and
			// OnCollisionStay2D.
			foreach ((Collider2D a, Collider2D b) in contacts)
			{
				if (!touching.Contains((a, b)) && !a.isTrigger && !b.isTrigger)
				{
					Engine.Send(a, "OnCollisionExit2D", new Collision2D());
					Engine.Send(b, "OnCollisionExit2D", new Collision2D());
				}
			}
			contacts = touching;
		}

		private static void StepBack(Rigidbody2D body, Dictionary<Rigidbody2D, Vector3> before)
		{
			if (body != null && before.ContainsKey(body))
			{
				body.transform.position = before[body];
				body.velocity = Vector2.zero;
			}
		}

		private static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 minA, maxA, minB, maxB;
			a.Bounds(out minA, out maxA);
			b.Bounds(out minB, out maxB);
			return minA.x < maxA.x && minA.y < maxA.y && minB.x < maxB.x && minB.y < maxB.y
				&& minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y;
		}

		internal static void Reset()
		{
			contacts.Clear();
		}
	}
}
