// Stand-in for the engine's colliders and physics: colliders keep their values, and a ray hits
// nothing, since nothing here has a shape in the world (taps reach the UI as clicks instead).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	public struct Ray
	{
		Vector3 dir;

		public Vector3 origin;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			dir = new Vector3(0f, 0f, 0f);
			this.direction = direction;
		}

		// Kept at length 1.
		public Vector3 direction
		{
			get { return dir; }
			set
			{
				float len = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z);
				dir = len > 0f ? new Vector3(value.x / len, value.y / len, value.z / len) : value;
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
