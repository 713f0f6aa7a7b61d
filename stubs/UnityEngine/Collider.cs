// Stand-in for the Unity engine: Collider, a box of one unit around its transform (scaled and turned with it), hit by the physics queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		// Every collider ever made; the queries skip destroyed, disabled and inactive ones.
		private static readonly List<Collider> all = new List<Collider>();

		private bool m_Enabled = true;

		public Collider()
		{
			all.Add(this);
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		// The world box that holds the collider.
		public Bounds bounds
		{
			get
			{
				Vector3 half = LocalExtents;
				Vector3 centre = LocalCenter;
				Bounds b = new Bounds(transform.TransformPoint(centre), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
					b.Encapsulate(transform.TransformPoint(centre + corner));
				}
				return b;
			}
		}

		// The collider's box in its own transform's space.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalExtents { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		internal bool IsLive
		{
			get { return this != null && m_Enabled && gameObject.activeInHierarchy; }
		}

		internal static List<Collider> Live()
		{
			all.RemoveAll(c => c == null);
			List<Collider> live = new List<Collider>();
			foreach (Collider c in all) {
				if (c.IsLive) {
					live.Add(c);
				}
			}
			return live;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!IsLive) {
				return false;
			}
			return Cast(ray, 0f, maxDistance, out hitInfo);
		}

		// Ray (swept by a sphere of the given radius) against the turned box, worked out in the
		// transform's space and measured in world units. A ray that starts inside does not hit.
		internal virtual bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Transform t = transform;
			Vector3 localOrigin = t.InverseTransformPoint(ray.origin);
			Vector3 localAlong = t.InverseTransformPoint(ray.origin + ray.direction) - localOrigin;
			float localLength = localAlong.magnitude;
			if (localLength < 1e-12f) {
				return false;
			}
			Vector3 grow = Vector3.zero;
			if (radius > 0f) {
				grow = new Vector3(radius / AxisScale(t, Vector3.right), radius / AxisScale(t, Vector3.up), radius / AxisScale(t, Vector3.forward));
			}
			Bounds box = new Bounds(LocalCenter, (LocalExtents + grow) * 2f);
			float localDistance;
			Vector3 localNormal;
			if (!box.IntersectRay(new Ray(localOrigin, localAlong), out localDistance, out localNormal) || localDistance < 0f) {
				return false;
			}
			// One world unit along the ray is localLength units in the transform's space.
			float distance = localDistance / localLength;
			if (distance > maxDistance) {
				return false;
			}
			Vector3 localPoint = localOrigin + localAlong.normalized * localDistance - Vector3.Scale(localNormal, grow);
			hitInfo.m_Point = t.TransformPoint(localPoint);
			hitInfo.m_Normal = (t.TransformPoint(localPoint + localNormal) - hitInfo.m_Point).normalized;
			hitInfo.m_Distance = distance;
			hitInfo.m_Collider = this;
			return true;
		}

		// True when the world sphere touches the turned box.
		internal virtual bool OverlapsSphere(Vector3 centre, float radius)
		{
			Transform t = transform;
			Vector3 local = t.InverseTransformPoint(centre);
			Bounds box = new Bounds(LocalCenter, LocalExtents * 2f);
			Vector3 closest = t.TransformPoint(box.ClosestPoint(local));
			return (closest - centre).sqrMagnitude <= radius * radius;
		}

		// World length of one unit along a local axis.
		internal static float AxisScale(Transform t, Vector3 axis)
		{
			float s = (t.TransformPoint(axis) - t.TransformPoint(Vector3.zero)).magnitude;
			return s < 1e-12f ? 1e-12f : s;
		}
	}
}
