// Stand-in for the Unity engine: LayerMask, a bit set of layers, and the project's layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// The layer table of the project: the engine's built-in layers and the game's own.
		private static readonly string[] layerNames = BuildLayerNames();

		private static string[] BuildLayerNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "NGUI3D";
			names[10] = "Cat";
			names[11] = "LaserpointerObject";
			return names;
		}

		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		// -1 for a name that is not in the table.
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < layerNames.Length; i++) {
				if (layerNames[i] != null && layerNames[i] == layerName) {
					return i;
				}
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= layerNames.Length) {
				return "";
			}
			return layerNames[layer] ?? "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames) {
				int layer = NameToLayer(name);
				if (layer != -1) {
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
