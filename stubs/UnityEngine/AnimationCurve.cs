// Stand-in for the Unity engine: AnimationCurve and Keyframe, a curve of keys with Hermite segments.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0f;
			m_OutTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		private Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = Sorted(keys ?? new Keyframe[0]);
		}

		public AnimationCurve()
		{
			m_Keys = new Keyframe[0];
		}

		/// <summary>
		/// Equal times still give two keys here, unlike Unity, which returns a curve of a single
		/// key.
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		// A copy: edits to the returned array only take effect when it is assigned back.
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set { m_Keys = Sorted(value ?? new Keyframe[0]); }
		}

		public int length { get { return m_Keys.Length; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		/// <summary>
		/// Tangents stay zero here, unlike Unity, which computes smooth tangents for a key added
		/// this way.
		/// </summary>
		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		/// <summary>
		/// A key at a time already in the curve is still added here, unlike Unity, which adds
		/// nothing and returns -1.
		/// </summary>
		public int AddKey(Keyframe key)
		{
			Keyframe[] newKeys = new Keyframe[m_Keys.Length + 1];
			Array.Copy(m_Keys, newKeys, m_Keys.Length);
			newKeys[m_Keys.Length] = key;
			m_Keys = Sorted(newKeys);
			return Array.IndexOf(m_Keys, key);
		}

		// Clamped before the first key and after the last one; Hermite spline between keys.
		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) {
				return 0f;
			}
			if (time <= m_Keys[0].time) {
				return m_Keys[0].value;
			}
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time) {
				return last.value;
			}
			int i = 1;
			while (m_Keys[i].time < time) {
				i++;
			}
			Keyframe k0 = m_Keys[i - 1];
			Keyframe k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) {
				return k1.value;
			}
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) {
				return k0.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		private static Keyframe[] Sorted(Keyframe[] keys)
		{
			Keyframe[] copy = (Keyframe[])keys.Clone();
			Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
			return copy;
		}
	}
}
