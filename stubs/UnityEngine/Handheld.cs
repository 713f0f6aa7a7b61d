// Stand-in for the Unity engine: Handheld, device feedback; there is no device to vibrate here.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate()
		{
		}
	}
}
