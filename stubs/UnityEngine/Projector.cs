// Stand-in for the Unity engine: Projector, which projects nothing.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
	}
}
