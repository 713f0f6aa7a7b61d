// Stand-in for the Unity engine: the small namespaces UnityEngine.SceneManagement and UnityEngine.SocialPlatforms.
namespace UnityEngine.SceneManagement
{
	// The loaded scene's name (loading itself goes through Application.LoadLevel*).
	public struct Scene
	{
		public string name { get { return Application.loadedLevelName; } }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}
}
