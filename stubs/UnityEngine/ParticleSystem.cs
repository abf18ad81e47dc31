// Stand-in for the engine's ParticleSystem: nothing is drawn; it keeps its start colour. Like a new
// one of the engine's, it loops and plays on awake, so it is always alive.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;

		public bool IsAlive()
		{
			return true;
		}
	}
}
