// Stand-in for the Unity engine: NavMeshAgent, which walks its transform in a straight line to its destination at its speed.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		private Vector3 m_Destination;
		private bool m_HasPath;
		private bool m_Stopped;
		private bool m_StopUpdates;
		private Vector3 m_Velocity;

		public NavMeshAgent()
		{
			speed = 3.5f;
			angularSpeed = 120f;
			acceleration = 8f;
			radius = 0.5f;
			autoBraking = true;
			autoTraverseOffMeshLink = true;
			updatePosition = true;
			updateRotation = true;
			walkableMask = -1;
		}

		public float speed { get; set; }
		public float angularSpeed { get; set; }
		public float acceleration { get; set; }
		public float stoppingDistance { get; set; }
		public float radius { get; set; }
		public bool autoBraking { get; set; }
		public bool autoTraverseOffMeshLink { get; set; }
		public bool updatePosition { get; set; }
		public bool updateRotation { get; set; }
		public int walkableMask { get; set; }

		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : transform.position; }
			set { SetDestination(value); }
		}

		public bool hasPath { get { return m_HasPath; } }
		public bool pathPending { get { return false; } }
		public bool isPathStale { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

		// Straight-line distance left to the destination; 0 without a path, or once Update has stopped at it.
		public float remainingDistance
		{
			get
			{
				Vector3 delta = m_Destination - transform.position;
				return m_HasPath && delta.sqrMagnitude >= 1e-10f ? delta.magnitude : 0f;
			}
		}

		// The velocity the agent wants: its speed towards the destination until it is within stopping distance.
		public Vector3 desiredVelocity
		{
			get
			{
				if (!m_HasPath || m_Stopped) {
					return Vector3.zero;
				}
				Vector3 delta = m_Destination - transform.position;
				if (delta.magnitude <= stoppingDistance || delta.sqrMagnitude < 1e-10f) {
					return Vector3.zero;
				}
				return delta.normalized * speed;
			}
		}

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		// No links are laid between the areas here, so the agent is never on one.
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }

		public void ActivateCurrentOffMeshLink(bool activated)
		{
		}

		public void CompleteOffMeshLink()
		{
		}

		// A new destination also takes a stopped agent on again, as in the engine's 4.x line.
		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			m_Stopped = false;
			m_StopUpdates = false;
			return true;
		}

		public void Stop()
		{
			Stop(false);
		}

		public void Stop(bool stopUpdates)
		{
			m_Stopped = true;
			m_StopUpdates = stopUpdates;
			m_Velocity = Vector3.zero;
		}

		public void Resume()
		{
			m_Stopped = false;
			m_StopUpdates = false;
		}

		// Puts the agent at the position at once and drops its path.
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			m_HasPath = false;
			m_Velocity = Vector3.zero;
			return true;
		}

		private void Update()
		{
			if (!m_HasPath || m_Stopped || m_StopUpdates) {
				m_Velocity = Vector3.zero;
				return;
			}
			Vector3 position = transform.position;
			Vector3 delta = m_Destination - position;
			if (delta.magnitude <= stoppingDistance || delta.sqrMagnitude < 1e-10f) {
				m_Velocity = Vector3.zero;
				return;
			}
			float dt = Time.deltaTime;
			Vector3 next = Vector3.MoveTowards(position, m_Destination, speed * dt);
			m_Velocity = dt > 0f ? (next - position) / dt : Vector3.zero;
			if (updatePosition) {
				transform.position = next;
			}
			Vector3 flat = new Vector3(delta.x, 0f, delta.z);
			if (updateRotation && flat.sqrMagnitude > 1e-10f) {
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
			}
		}
	}
}
