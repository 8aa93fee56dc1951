// Stand-in for the Unity engine (UnityEngine): rigidbodies, collisions and line casts.
// No physics engine runs here: forces change a rigidbody's velocities, and line casts test sphere colliders.
namespace UnityEngine
{
	public enum ForceMode
	{
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
		public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;
	}

	public class Collision
	{
		public readonly GameObject gameObject;
		public Transform transform => gameObject.transform;

		public Collision(GameObject other)
		{
			gameObject = other;
		}
	}

	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public static class Physics
	{
		// True where the segment from start to end passes through a sphere collider on a layer in the mask.
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			foreach (GameObject o in GameObject.All)
			{
				SphereCollider sphere = (SphereCollider)o.GetComponent(typeof(SphereCollider));
				if (sphere && (layerMask & (1 << o.layer)) != 0)
				{
					Vector3 line = end - start;
					float along = Mathf.Clamp01(Vector3.Dot(sphere.transform.position - start, line) / System.MathF.Max(Vector3.Dot(line, line), 1e-12f));
					if (Vector3.Distance(start + line * along, sphere.transform.position) <= sphere.radius)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
