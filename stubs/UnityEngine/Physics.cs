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

	// A ray hits nothing here, so it carries nothing.
	public struct Ray
	{
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
