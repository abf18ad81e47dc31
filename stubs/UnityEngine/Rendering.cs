// Stand-in for the engine's Renderer and Material: they hold their values and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class Material : Object
	{
	}
}
