// Stand-in for the Unity engine: Renderer, MeshRenderer and SkinnedMeshRenderer, which keep their settings and draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_SharedMaterial;
		private Material m_Instance;

		public Renderer()
		{
			enabled = true;
			castShadows = true;
			receiveShadows = true;
			useLightProbes = true;
		}

		public bool enabled { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public bool useLightProbes { get; set; }
		public Transform lightProbeAnchor { get; set; }
		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set
			{
				m_SharedMaterial = value;
				m_Instance = null;
			}
		}

		// This renderer's own copy of its material, made at the first use, so changes to it reach no other renderer.
		public Material material
		{
			get
			{
				if (m_Instance == null && m_SharedMaterial != null) {
					m_Instance = new Material(m_SharedMaterial);
					m_Instance.name = m_SharedMaterial.name + " (Instance)";
					m_SharedMaterial = m_Instance;
				}
				return m_Instance;
			}
			set
			{
				m_SharedMaterial = value;
				m_Instance = value;
			}
		}

		public Material[] materials
		{
			get
			{
				Material m = material;
				return m != null ? new Material[] { m } : new Material[0];
			}
			set { material = value != null && value.Length > 0 ? value[0] : null; }
		}

		// The world box around the object's mesh (from its MeshFilter), or around a unit cube at the object.
		public Bounds bounds
		{
			get
			{
				Bounds local = new Bounds(Vector3.zero, Vector3.one);
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0) {
					local = filter.sharedMesh.bounds;
				}
				Transform t = transform;
				Vector3 c = local.center;
				Vector3 e = local.extents;
				Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				}
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}
}
