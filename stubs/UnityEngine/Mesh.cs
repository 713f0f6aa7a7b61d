// Stand-in for the Unity engine: Mesh (arrays of vertex data) and MeshFilter, which holds one.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];

		public Mesh()
		{
			Clear();
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }
		public int[] triangles { get; set; }

		// The box around the vertices.
		public Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0) {
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
				foreach (Vector3 v in m_Vertices) {
					b.Encapsulate(v);
				}
				return b;
			}
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			// Hands back sharedMesh itself; Unity's getter first copies a shared mesh into one
			// this filter owns.
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}
