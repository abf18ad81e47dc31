// Stand-in for the engine's colliders and physics: colliders keep their values and have a box in the
// world (a BoxCollider its centre and size in its object's space, placed by the transform; another
// a point at its object), and a ray hits the nearest box of an enabled collider on an active object,
// as the engine's does; nothing moves or collides by itself.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		// The box in the world, along its axes, that holds the collider.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public Vector3 size = new Vector3(1f, 1f, 1f);

		// The box's eight corners as the transform places them, and the world box around them.
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
				}
				return b;
			}
		}
	}

	// A box along the world's axes, by its lowest and highest corners.
	public struct Bounds
	{
		public Vector3 min;
		public Vector3 max;

		public Bounds(Vector3 center, Vector3 size)
		{
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}

		public void Encapsulate(Vector3 point)
		{
			min = new Vector3(System.Math.Min(min.x, point.x), System.Math.Min(min.y, point.y), System.Math.Min(min.z, point.z));
			max = new Vector3(System.Math.Max(max.x, point.x), System.Math.Max(max.y, point.y), System.Math.Max(max.z, point.z));
		}
	}

	// A ray: where it starts and its direction, of length 1.
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			float length = Mathf.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			this.origin = origin;
			this.direction = length > 0f ? direction * (1f / length) : direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		// The nearest box that the ray enters at or after its start; as in the engine, a box that
		// the ray starts inside is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				float distance;
				if (c.enabled && Enters(ray, c.bounds, out distance) && (hitInfo.collider == null || distance < hitInfo.distance)) {
					hitInfo.collider = c;
					hitInfo.distance = distance;
				}
			}
			return hitInfo.collider != null;
		}

		// Where the ray enters the box: the last of the three pairs of planes that it crosses in. A
		// flat box (an interface's, without depth) is hit on its face; one squashed to a line or a
		// point (its object scaled to nothing) has no face to hit.
		static bool Enters(Ray ray, Bounds box, out float distance)
		{
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { box.min.x, box.min.y, box.min.z };
			float[] max = { box.max.x, box.max.y, box.max.z };
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			distance = 0f;
			int flat = 0;
			for (int i = 0; i < 3; i++) {
				if (min[i] == max[i]) flat++;
			}
			if (flat > 1) return false;
			for (int i = 0; i < 3; i++) {
				if (direction[i] == 0f) {
					// Along the planes: within them, or never in.
					if (origin[i] < min[i] || origin[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
				enter = System.Math.Max(enter, System.Math.Min(a, b));
				leave = System.Math.Min(leave, System.Math.Max(a, b));
			}
			distance = enter;
			return enter >= 0f && enter <= leave;
		}
	}
}
