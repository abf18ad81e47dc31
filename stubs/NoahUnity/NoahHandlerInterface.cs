// Stands in for the ad/reward SDK's handler interface (NoahUnity.NoahHandlerInterface): the mark
// of the object that takes the SDK's result callbacks. The stand-in SDK sends none, so the
// interface asks for nothing.
namespace NoahUnity
{
	public interface NoahHandlerInterface
	{
	}
}
