// Stand-in for the Unity engine: SystemInfo, the device description of a machine without graphics hardware.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return System.Environment.OSVersion.VersionString; }
		}

		// Megabytes of video memory; the stand-in has a modest fixed amount.
		public static int graphicsMemorySize
		{
			get { return 512; }
		}

		// Nothing is rendered here, so render targets are not supported.
		public static bool supportsRenderTextures
		{
			get { return false; }
		}
	}
}
