// Stand-in for the Unity engine: Application, scene loading through the scenes the start registers, paths and platform facts.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
		public static string loadedLevelName { get; internal set; } = "";

		// Settable by the start program or a test (the stand-in's network switch).
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Loads the scene at the end of this frame (at once between frames): every root not kept by
		// DontDestroyOnLoad is destroyed, then the scene's builder runs.
		public static void LoadLevel(string name)
		{
			if (Engine.s_InFrame) {
				Engine.s_PendingLoads.Add(new Engine.Load { name = name });
			} else {
				Engine.LoadNow(name, false);
			}
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return LoadAsync(levelName, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return LoadAsync(levelName, true);
		}

		private static AsyncOperation LoadAsync(string name, bool additive)
		{
			if (!Engine.HasScene(name)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			Engine.s_PendingLoads.Add(new Engine.Load { name = name, additive = additive, operation = op });
			return op;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		// Quits at the end of this frame (at once between frames): OnApplicationQuit, then everything is destroyed.
		public static void Quit()
		{
			if (Engine.s_InFrame) {
				Engine.s_QuitRequested = true;
			} else {
				Engine.Quit();
			}
		}
	}
}
