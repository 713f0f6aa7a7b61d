// Stand-in for the Unity engine: Camera, perspective and orthographic projection between world, viewport and screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private static readonly List<Camera> all = new List<Camera>();

		private float m_Aspect = -1f;

		public Camera()
		{
			all.Add(this);
			fieldOfView = 60f;
			nearClipPlane = 0.3f;
			farClipPlane = 1000f;
			orthographicSize = 5f;
			cullingMask = -1;
			rect = new Rect(0f, 0f, 1f, 1f);
			clearFlags = CameraClearFlags.Skybox;
			backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
			renderingPath = RenderingPath.UsePlayerSettings;
		}

		// The first enabled, active camera tagged MainCamera, else the first enabled, active camera.
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c == null);
				foreach (Camera c in all) {
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") {
						return c;
					}
				}
				return all.Find(c => c.isActiveAndEnabled);
			}
		}

		// Vertical field of view in degrees.
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public RenderingPath renderingPath { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }
		public RenderTexture targetTexture { get; set; }

		// The part of the screen the camera draws to, in 0..1.
		public Rect rect { get; set; }

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		// Width over height of the drawn area unless set.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) {
					return m_Aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		// Half the view's height and width at one unit in front of the camera (perspective), or
		// the half sizes of the view (orthographic).
		private float HalfHeight(float depthAlong)
		{
			if (orthographic) {
				return orthographicSize;
			}
			return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * depthAlong;
		}

		// x and y in 0..1 across the view, z the distance in front of the camera along its forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfHeight = HalfHeight(local.z);
			float halfWidth = halfHeight * aspect;
			if (halfHeight == 0f) {
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float halfHeight = HalfHeight(position.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return t.position + t.rotation * local;
		}

		// x and y in pixels from the bottom left of the screen, z the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		// A ray from the near plane through the point, away from the camera.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) {
				return new Ray(start, transform.forward);
			}
			return new Ray(start, start - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		// Nothing is drawn here, so there is nothing to capture.
		public bool RenderToCubemap(RenderTexture cubemap)
		{
			return false;
		}
	}
}
