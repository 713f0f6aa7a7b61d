// Stand-in for the Unity engine: Engine, the stand-in's own driver (not engine API) that the start program and the
// tests use: frames, scene builders, reset, quit and pause; and the object lifecycle behind it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		internal sealed class Load
		{
			public string name;
			public bool additive;
			public AsyncOperation operation;
		}

		private static readonly List<Object> s_Objects = new List<Object>();
		internal static readonly List<Object> s_PendingDestroy = new List<Object>();
		internal static readonly List<Component> s_Deferred = new List<Component>();
		internal static readonly List<Load> s_PendingLoads = new List<Load>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static int s_Building;
		internal static bool s_InFrame;
		internal static bool s_QuitRequested;

		// The game time one frame takes (scaled by Time.timeScale); 1/30 s by default.
		public static float FrameTime { get; set; } = 1f / 30f;

		// True once the application has quit (Engine.Quit or Application.Quit); frames no longer run.
		public static bool HasQuit { get; private set; }

		// The exceptions thrown by scripts' messages and coroutines since the last Reset (each also logged).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static void Register(Object o)
		{
			lock (s_Objects) {
				s_Objects.Add(o);
			}
		}

		internal static Object[] Snapshot()
		{
			lock (s_Objects) {
				return s_Objects.ToArray();
			}
		}

		internal static void Report(Exception e)
		{
			lock (Exceptions) {
				Exceptions.Add(e);
			}
			Debug.LogException(e);
		}

		// Destroys every object at once without messages and starts the clock, input and caches afresh. Registered
		// scenes stay. Saved data lives in dataPath (default: PersistentData under the working directory).
		public static void Reset(string dataPath = null)
		{
			foreach (Object o in Snapshot()) {
				o.m_Destroyed = true;
			}
			lock (s_Objects) {
				s_Objects.Clear();
			}
			s_PendingDestroy.Clear();
			s_Deferred.Clear();
			s_PendingLoads.Clear();
			Routine.s_All.Clear();
			s_Building = 0;
			s_InFrame = false;
			s_QuitRequested = false;
			HasQuit = false;
			FrameTime = 1f / 30f;
			lock (Exceptions) {
				Exceptions.Clear();
			}
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Physics.Reset();
			Resources.Reset();
			Application.loadedLevelName = "";
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.persistentDataPath = dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
			Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Reload();
		}

		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		// Application.LoadLevel: at once between frames, at the end of the frame during one.
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
		}

		internal static bool HasScene(string name)
		{
			return name != null && s_Scenes.ContainsKey(name);
		}

		// One frame: Start for new scripts, FixedUpdate (and physics) per fixed step, Update, coroutines, LateUpdate,
		// then the end of the frame (WaitForEndOfFrame, destroys, scene loads).
		public static void Step()
		{
			if (HasQuit) {
				return;
			}
			s_InFrame = true;
			try {
				Time.frameCount++;
				float dt = FrameTime * Time.timeScale;
				Time.unscaledDeltaTime = FrameTime;
				Time.s_Unscaled += FrameTime;
				Time.s_Time += dt;
				Time.deltaTime = dt;
				Input.BeginFrame();
				RunStarts();
				float fixedStep = Time.fixedDeltaTime;
				if (fixedStep > 0f) {
					while (Time.s_FixedTime + fixedStep <= Time.s_Time + 1e-6) {
						Time.s_FixedTime += fixedStep;
						double now = Time.s_Time;
						Time.s_Time = Time.s_FixedTime;
						Time.deltaTime = fixedStep;
						SendAll("FixedUpdate");
						Physics.Simulate(fixedStep);
						Time.s_Time = now;
						Time.deltaTime = dt;
					}
				}
				RunStarts();
				SendAll("Update");
				Routine.RunFrame();
				SendAll("LateUpdate");
				Routine.RunEndOfFrame();
				FlushDestroys();
				RunLoads();
				FlushDestroys();
				Input.EndFrame();
				Compact();
			} finally {
				s_InFrame = false;
			}
			if (s_QuitRequested) {
				Quit();
			}
		}

		// Frames until this much game time has passed (real frame time while the game is paused by timeScale 0).
		public static void Run(float seconds)
		{
			double start = Time.s_Time;
			double startUnscaled = Time.s_Unscaled;
			while (!HasQuit) {
				bool done = Time.timeScale > 0f ? Time.s_Time - start >= seconds - 1e-6 : Time.s_Unscaled - startUnscaled >= seconds - 1e-6;
				if (done) {
					break;
				}
				Step();
			}
		}

		// As the OS quits the application: OnApplicationQuit on every script, PlayerPrefs saved, then all destroyed.
		public static void Quit()
		{
			if (HasQuit) {
				return;
			}
			s_QuitRequested = false;
			foreach (Object o in Snapshot()) {
				Component c = o as Component;
				if (Object.IsAlive(c) && c.m_Awoken && c.m_GameObject.activeInHierarchy) {
					Messages.Send(c, "OnApplicationQuit");
				}
			}
			PlayerPrefs.Save();
			foreach (Object o in Snapshot()) {
				GameObject go = o as GameObject;
				if (Object.IsAlive(go) && (object)go.transform.parent == null) {
					DestroyNow(go, true);
				}
			}
			foreach (Object o in Snapshot()) {
				DestroyNow(o, true);
			}
			s_PendingDestroy.Clear();
			Routine.s_All.Clear();
			Compact();
			HasQuit = true;
		}

		// As the OS sends the application to the background (true) and back (false).
		public static void Pause(bool paused)
		{
			if (paused) {
				SendToAwake("OnApplicationFocus", false);
				SendToAwake("OnApplicationPause", true);
				PlayerPrefs.Save();
			} else {
				SendToAwake("OnApplicationPause", false);
				SendToAwake("OnApplicationFocus", true);
			}
		}

		private static void SendToAwake(string message, bool value)
		{
			foreach (Object o in Snapshot()) {
				Component c = o as Component;
				if (Object.IsAlive(c) && c.m_Awoken && c.m_GameObject.activeInHierarchy) {
					Messages.Send(c, message, value, true);
				}
			}
		}

		private static void SendAll(string message)
		{
			foreach (Object o in Snapshot()) {
				Component c = o as Component;
				if (Object.IsAlive(c) && c.m_Started && c.m_EnabledState && c.m_GameObject.activeInHierarchy) {
					Messages.Send(c, message);
				}
			}
		}

		private static void RunStarts()
		{
			foreach (Object o in Snapshot()) {
				Component c = o as Component;
				if (Object.IsAlive(c) && !c.m_Started && c.m_EnabledState && c.m_GameObject.activeInHierarchy) {
					c.m_Started = true;
					Messages.Send(c, "Start");
				}
			}
		}

		private static void Compact()
		{
			lock (s_Objects) {
				s_Objects.RemoveAll(o => o.m_Destroyed);
			}
		}

		// Awake (once) and OnEnable for a component whose object is active.
		internal static void AwakeAndEnable(Component c)
		{
			if (c.m_Deferred || !Object.IsAlive(c) || !c.m_GameObject.activeInHierarchy) {
				return;
			}
			if (!c.m_Awoken) {
				c.m_Awoken = true;
				Messages.Send(c, "Awake");
			}
			if (Object.IsAlive(c) && !c.m_EnabledState && c.IsEnabledSelf && c.m_GameObject.activeInHierarchy) {
				c.m_EnabledState = true;
				Messages.Send(c, "OnEnable");
			}
		}

		// The object has become active in the hierarchy: Awake/OnEnable down its hierarchy.
		internal static void Activate(GameObject go)
		{
			if (!Object.IsAlive(go) || !go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.m_Components.ToArray()) {
				AwakeAndEnable(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				Activate(child.gameObject);
			}
		}

		// The object has become inactive in the hierarchy: OnDisable down its hierarchy; its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			if (!Object.IsAlive(go)) {
				return;
			}
			foreach (Component c in go.m_Components.ToArray()) {
				Disable(c);
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) {
					Routine.StopAll(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) {
				Deactivate(child.gameObject);
			}
		}

		private static void Disable(Component c)
		{
			if (Object.IsAlive(c) && c.m_EnabledState) {
				c.m_EnabledState = false;
				Messages.Send(c, "OnDisable");
			}
		}

		private static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children) {
				CollectTree(child.gameObject, into);
			}
		}

		private static void MarkDestroyed(Component c)
		{
			c.m_Destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) {
				Routine.StopAll(mb);
			}
		}

		// Destroys now: OnDisable, then OnDestroy (for what was awake), then the object (with its hierarchy) is gone.
		internal static void DestroyNow(Object o, bool immediate)
		{
			if (!Object.IsAlive(o)) {
				return;
			}
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if ((object)go != null) {
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree) {
					foreach (Component c in g.m_Components.ToArray()) {
						Disable(c);
					}
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.m_Components.ToArray()) {
						if (Object.IsAlive(c) && c.m_Awoken) {
							c.m_Awoken = false;
							Messages.Send(c, "OnDestroy");
						}
					}
				}
				Transform parent = go.transform.m_Parent;
				if ((object)parent != null) {
					parent.m_Children.Remove(go.transform);
					go.transform.m_Parent = null;
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.m_Components) {
						MarkDestroyed(c);
					}
					g.m_Destroyed = true;
				}
			} else if ((object)comp != null) {
				if (comp is Transform) {
					Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
					return;
				}
				Disable(comp);
				if (comp.m_Awoken) {
					comp.m_Awoken = false;
					Messages.Send(comp, "OnDestroy");
				}
				comp.m_GameObject.m_Components.Remove(comp);
				MarkDestroyed(comp);
			} else {
				if (o is ScriptableObject) {
					Messages.Send(o, "OnDisable");
					Messages.Send(o, "OnDestroy");
				}
				o.m_Destroyed = true;
			}
		}

		private static void FlushDestroys()
		{
			while (s_PendingDestroy.Count > 0) {
				Object[] pending = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in pending) {
					DestroyNow(o, false);
				}
			}
		}

		// Scene loads asked for during the frame. An async load reports progress at its first frame end and loads at its second.
		private static void RunLoads()
		{
			foreach (Load load in s_PendingLoads.ToArray()) {
				AsyncOperation op = load.operation;
				if (op != null && ++op.m_Frames < 2) {
					op.progress = 0.9f;
					continue;
				}
				s_PendingLoads.Remove(load);
				LoadNow(load.name, load.additive);
				if (op != null) {
					op.progress = 1f;
					op.isDone = true;
				}
			}
		}

		// Destroys the roots not kept by DontDestroyOnLoad (unless additive), then runs the scene's builder. Scripts
		// added by the builder get Awake/OnEnable when it is done, as the engine wakes a loaded scene as a whole.
		internal static bool LoadNow(string name, bool additive)
		{
			Action build;
			if (name == null || !s_Scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return false;
			}
			if (!additive) {
				foreach (Object o in Snapshot()) {
					GameObject go = o as GameObject;
					if (Object.IsAlive(go) && (object)go.transform.parent == null && !go.m_DontDestroyOnLoad
						&& (go.hideFlags & HideFlags.DontSaveInBuild) == 0) {
						DestroyNow(go, false);
					}
				}
				Application.loadedLevelName = name;
			}
			s_Building++;
			try {
				build();
			} finally {
				s_Building--;
				if (s_Building == 0) {
					Component[] deferred = s_Deferred.ToArray();
					s_Deferred.Clear();
					foreach (Component c in deferred) {
						c.m_Deferred = false;
					}
					foreach (Component c in deferred) {
						AwakeAndEnable(c);
					}
				}
			}
			return true;
		}
	}
}
