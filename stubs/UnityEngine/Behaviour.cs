// Stand-in for the Unity engine: Behaviour, a component that can be switched on and off (OnEnable/OnDisable).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) {
					return;
				}
				m_Enabled = value;
				if (!m_Awoken || m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy) {
					return;
				}
				if (value && !m_EnabledState) {
					m_EnabledState = true;
					Messages.Send(this, "OnEnable");
				} else if (!value && m_EnabledState) {
					m_EnabledState = false;
					Messages.Send(this, "OnDisable");
				}
			}
		}

		internal override bool IsEnabledSelf { get { return m_Enabled; } }

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}
}
