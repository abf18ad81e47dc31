// Stand-in for the engine's Animator: the game only turns it on and off; it animates nothing.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
	}
}
