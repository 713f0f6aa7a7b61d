// Stand-in for the Unity engine: Gradient, colour and alpha keys blended over 0..1.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		// A new gradient is plain white, as the engine's is.
		private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			// Any number of keys is kept here, whereas Unity allows at most eight colour keys and
			// eight alpha keys in a gradient.
			set { m_ColorKeys = SortedColors(value); }
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = SortedAlphas(value); }
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = SortedColors(colorKeys);
			m_AlphaKeys = SortedAlphas(alphaKeys);
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (m_ColorKeys.Length > 0) {
				int i = 0;
				while (i < m_ColorKeys.Length && m_ColorKeys[i].time < time) {
					i++;
				}
				if (i == 0) {
					c = m_ColorKeys[0].color;
				} else if (i == m_ColorKeys.Length) {
					c = m_ColorKeys[i - 1].color;
				} else {
					GradientColorKey a = m_ColorKeys[i - 1];
					GradientColorKey b = m_ColorKeys[i];
					// This stub always blends linearly between keys, whereas Unity's Gradient also
					// has a Fixed mode that holds each key's value up to the next key.
					c = Color.Lerp(a.color, b.color, b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f);
				}
			}
			float alpha = 1f;
			if (m_AlphaKeys.Length > 0) {
				int i = 0;
				while (i < m_AlphaKeys.Length && m_AlphaKeys[i].time < time) {
					i++;
				}
				if (i == 0) {
					alpha = m_AlphaKeys[0].alpha;
				} else if (i == m_AlphaKeys.Length) {
					alpha = m_AlphaKeys[i - 1].alpha;
				} else {
					GradientAlphaKey a = m_AlphaKeys[i - 1];
					GradientAlphaKey b = m_AlphaKeys[i];
					alpha = Mathf.Lerp(a.alpha, b.alpha, b.time > a.time ? (time - a.time) / (b.time - a.time) : 1f);
				}
			}
			c.a = alpha;
			return c;
		}

		private static GradientColorKey[] SortedColors(GradientColorKey[] keys)
		{
			GradientColorKey[] copy = keys == null ? new GradientColorKey[0] : (GradientColorKey[])keys.Clone();
			Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
			return copy;
		}

		private static GradientAlphaKey[] SortedAlphas(GradientAlphaKey[] keys)
		{
			GradientAlphaKey[] copy = keys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])keys.Clone();
			Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
			return copy;
		}
	}
}
