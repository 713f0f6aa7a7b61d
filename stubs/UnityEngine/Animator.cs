// Stand-in for the Unity engine: Animator, which keeps its parameters and reports the object's own movement as root motion; it plays no animation.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		private readonly Dictionary<int, float> floatSpeeds = new Dictionary<int, float>();
		private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		private readonly HashSet<int> triggers = new HashSet<int>();

		private bool hasLastPosition;
		private Vector3 lastPosition;

		public Animator()
		{
			speed = 1f;
		}

		public bool applyRootMotion { get; set; }
		public float speed { get; set; }

		// How far the object moved since the animator's last frame.
		public Vector3 deltaPosition { get; private set; }

		public Quaternion rootRotation
		{
			get { return transform.rotation; }
		}

		// The same name always gives the same id (FNV-1a over the characters).
		public static int StringToHash(string name)
		{
			unchecked {
				uint hash = 2166136261;
				foreach (char c in name) {
					hash = (hash ^ c) * 16777619;
				}
				return (int)hash;
			}
		}

		public float GetFloat(int id)
		{
			float value;
			return floats.TryGetValue(id, out value) ? value : 0f;
		}

		public float GetFloat(string name)
		{
			return GetFloat(StringToHash(name));
		}

		public void SetFloat(int id, float value)
		{
			floats[id] = value;
			floatSpeeds[id] = 0f;
		}

		public void SetFloat(string name, float value)
		{
			SetFloat(StringToHash(name), value);
		}

		// Moves the parameter towards value, smoothed over dampTime, by one step of deltaTime.
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			if (dampTime <= 0f) {
				SetFloat(id, value);
				return;
			}
			float velocity;
			floatSpeeds.TryGetValue(id, out velocity);
			floats[id] = Mathf.SmoothDamp(GetFloat(id), value, ref velocity, dampTime, Mathf.Infinity, deltaTime);
			floatSpeeds[id] = velocity;
		}

		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			SetFloat(StringToHash(name), value, dampTime, deltaTime);
		}

		public bool GetBool(int id)
		{
			bool value;
			return bools.TryGetValue(id, out value) && value;
		}

		public bool GetBool(string name)
		{
			return GetBool(StringToHash(name));
		}

		public void SetBool(int id, bool value)
		{
			bools[id] = value;
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public int GetInteger(int id)
		{
			int value;
			return ints.TryGetValue(id, out value) ? value : 0;
		}

		public int GetInteger(string name)
		{
			return GetInteger(StringToHash(name));
		}

		public void SetInteger(int id, int value)
		{
			ints[id] = value;
		}

		public void SetInteger(string name, int value)
		{
			SetInteger(StringToHash(name), value);
		}

		// A trigger stays set until the animator consumes it at its next frame, or until reset.
		public void SetTrigger(int id)
		{
			triggers.Add(id);
		}

		public void SetTrigger(string name)
		{
			SetTrigger(StringToHash(name));
		}

		public void ResetTrigger(int id)
		{
			triggers.Remove(id);
		}

		public void ResetTrigger(string name)
		{
			ResetTrigger(StringToHash(name));
		}

		private void Update()
		{
			triggers.Clear();
			Vector3 position = transform.position;
			deltaPosition = hasLastPosition ? position - lastPosition : Vector3.zero;
			hasLastPosition = true;
			if (applyRootMotion && Time.deltaTime > 0f) {
				SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver);
			}
			lastPosition = transform.position;
		}
	}
}
