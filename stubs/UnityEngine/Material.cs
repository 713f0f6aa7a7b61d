// Stand-in for the Unity engine: Material, a named set of shader properties kept in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		// A material for the named shader, with white as its main colour.
		public Material(string contents)
		{
			shaderName = contents;
			// Every shader name gets a white _Color here, whereas in Unity a material's properties
			// and their defaults come from its shader.
			colors["_Color"] = Color.white;
		}

		// A copy of source with all its properties.
		public Material(Material source)
		{
			name = source.name;
			shaderName = source.shaderName;
			foreach (KeyValuePair<string, Color> p in source.colors) {
				colors[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, float> p in source.floats) {
				floats[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, Texture> p in source.textures) {
				textures[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, Vector2> p in source.offsets) {
				offsets[p.Key] = p.Value;
			}
			foreach (KeyValuePair<string, Vector2> p in source.scales) {
				scales[p.Key] = p.Value;
			}
		}

		/// <summary>
		/// Unity's Material holds a Shader object in its shader property, whereas this stub keeps
		/// only a name string.
		/// </summary>
		public string shaderName { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}
	}
}
