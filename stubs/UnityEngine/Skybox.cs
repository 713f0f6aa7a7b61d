// Stand-in for the Unity engine: Skybox, which holds the material a camera would clear with.
namespace UnityEngine
{
	public class Skybox : Behaviour
	{
		public Material material { get; set; }
	}
}
