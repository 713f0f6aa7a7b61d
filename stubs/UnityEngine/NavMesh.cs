// Stand-in for the Unity engine: NavMesh, NavMeshHit, NavMeshPathStatus, OffMeshLink and OffMeshLinkData. The whole world counts as walkable.
namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}

	public struct NavMeshHit
	{
		private Vector3 m_Position;
		private Vector3 m_Normal;
		private float m_Distance;
		private int m_Mask;
		private bool m_Hit;

		public Vector3 position { get { return m_Position; } set { m_Position = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public int mask { get { return m_Mask; } set { m_Mask = value; } }
		public bool hit { get { return m_Hit; } set { m_Hit = value; } }
	}

	public sealed class NavMesh
	{
		// The project's navigation areas: the engine's three and the game's rooms and boxes.
		private static readonly string[] areaNames = {
			"Walkable", "Not Walkable", "Jump",
			"Mainroom", "Playroom", "CatBox1", "CatBox2", "CatBox3", "CatBox4", "CatBox5", "CatBox6", "CameraRoom"
		};

		// -1 for a name that is not in the table.
		public static int GetNavMeshLayerFromName(string layerName)
		{
			return System.Array.IndexOf(areaNames, layerName);
		}

		// Every point is on the mesh, so the nearest mesh point is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.normal = Vector3.up;
			hit.distance = 0f;
			hit.mask = areaMask;
			hit.hit = true;
			return true;
		}
	}

	public class OffMeshLink : Component
	{
		public bool activated { get; set; }
		public Transform startTransform { get; set; }
		public Transform endTransform { get; set; }

		public OffMeshLink()
		{
			activated = true;
		}
	}

	public struct OffMeshLinkData
	{
		private Vector3 m_StartPos;
		private Vector3 m_EndPos;
		private OffMeshLink m_Link;
		private bool m_Valid;

		internal OffMeshLinkData(OffMeshLink link, Vector3 start, Vector3 end)
		{
			m_Link = link;
			m_StartPos = start;
			m_EndPos = end;
			m_Valid = true;
		}

		public Vector3 startPos { get { return m_StartPos; } }
		public Vector3 endPos { get { return m_EndPos; } }
		public OffMeshLink offMeshLink { get { return m_Link; } }
		public bool valid { get { return m_Valid; } }
	}
}
