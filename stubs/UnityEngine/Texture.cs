// Stand-in for the Unity engine: Texture, Texture2D and RenderTexture, blank images that only know their size and settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture()
		{
			filterMode = FilterMode.Bilinear;
			anisoLevel = 1;
		}

		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
		public bool isCubemap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public bool useMipMap { get; set; }
		// Nothing is allocated for a texture that is never drawn to.
		public bool Create()
		{
			return true;
		}
	}
}
