/*
 * Builds a text snapshot of the screen, one entry per line. It lists the current menu, then each
 * active UI object that shows a label, a sprite, a button or a drag item. After that it gives what
 * the tutorial finger points at and what the main camera looks at. Walk descends through active UI
 * roots depth first, and Shown decides what text an object produces. FingerTarget and CameraTarget
 * use raycasts to turn screen points into object paths.
 */
using System.Collections.Generic;
using System.Text;
using CatHotel;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// What the screen shows, as text: the menu and dialogs up, each active UI object with its
	/// label text, sprite or button, and what the camera looks at.
	/// </summary>
	public static class ScreenText
	{
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			MenuManager menus = MenuManager.Instance;
			// Prints "(none)" when there is no menu manager or no current menu.
			sb.Append("menu: ").Append(menus && menus.currentMenu ? menus.currentMenu.name : "(none)").Append('\n');
			foreach (GameObject root in SceneKit.Roots())
			{
				// Only active roots on the UI layer are walked; world objects appear only through
				// the finger and camera lines.
				if (root.layer == SceneKit.UILayer && root.activeInHierarchy)
				{
					Walk(root.transform, sb);
				}
			}
			string pointed = FingerTarget();
			if (pointed != null)
			{
				sb.Append("finger: points at ").Append(pointed).Append('\n');
			}
			sb.Append("camera: ").Append(CameraTarget()).Append('\n');
			return sb.ToString();
		}

		// The tutorial's hand, when shown: what lies under it, a widget or a world object.
		private static string FingerTarget()
		{
			GameObject finger = SceneKit.Find("UI Root/TutorialFinger/finger");
			if (!finger || !finger.activeInHierarchy)
			{
				return null;
			}
			UICamera ui = UICamera.FindCameraForLayer(finger.layer);
			if (ui == null)
			{
				return null;
			}
			Vector3 screen = ui.cachedCamera.WorldToScreenPoint(finger.transform.position);
			RaycastHit hit;
			Camera uiCam = ui.cachedCamera;
			// Takes the first hit in the order RaycastAll returns, skipping colliders named
			// WorldInput.
			foreach (RaycastHit h in Physics.RaycastAll(uiCam.ScreenPointToRay(screen), uiCam.farClipPlane, 1 << SceneKit.UILayer))
			{
				if (h.collider.name != "WorldInput")
				{
					return SceneKit.PathOf(h.collider.transform);
				}
			}
			// When no UI widget is under the finger, a world object under the same screen point is
			// tried next.
			Camera cam = Camera.main;
			if (cam && Physics.Raycast(cam.ScreenPointToRay(screen), out hit, cam.farClipPlane, cam.cullingMask))
			{
				return SceneKit.PathOf(hit.collider.transform);
			}
			// Falls back to rounded pixel coordinates when nothing is hit.
			return "(" + Mathf.RoundToInt(screen.x) + ", " + Mathf.RoundToInt(screen.y) + ") on the screen";
		}

		private static void Walk(Transform t, StringBuilder sb)
		{
			// An inactive object ends the walk for its whole subtree.
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			string shown = Shown(t.gameObject);
			if (shown != null)
			{
				sb.Append("  ").Append(SceneKit.PathOf(t)).Append(shown).Append('\n');
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Walk(t.GetChild(i), sb);
			}
		}

		// A label's text, a sprite's name, or [button] / [drag] for what a finger can use.
		private static string Shown(GameObject go)
		{
			List<string> parts = new List<string>();
			UILabel label = go.GetComponent<UILabel>();
			if (label && label.enabled && !string.IsNullOrEmpty(label.text))
			{
				// Newlines are escaped so each entry stays on one line.
				parts.Add("\"" + label.text.Replace("\n", "\\n") + "\"");
			}
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
			{
				parts.Add("sprite " + sprite.spriteName);
			}
			Collider c = go.GetComponent<Collider>();
			bool usable = c && c.enabled;
			UIEventListener listener = go.GetComponent<UIEventListener>();
			// Counts as a button only when the collider is enabled and onClick has a handler.
			if (usable && listener && listener.onClick != null)
			{
				parts.Add("[button]");
			}
			if (usable && go.GetComponent<UIDragDropItem>())
			{
				parts.Add("[drag]");
			}
			if (parts.Count == 0)
			{
				return null;
			}
			return ": " + string.Join(" ", parts.ToArray());
		}

		// The world object in the middle of the main camera's view, and the camera's follow target.
		private static string CameraTarget()
		{
			Camera cam = Camera.main;
			if (!cam)
			{
				return "(no camera)";
			}
			string seen = "nothing";
			RaycastHit hit;
			Ray ray = cam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			if (Physics.Raycast(ray, out hit, cam.farClipPlane, cam.cullingMask))
			{
				seen = SceneKit.PathOf(hit.collider.transform);
			}
			else
			{
				// When no collider is hit, the ray is tested against the horizontal plane at
				// height 0.
				Plane ground = new Plane(Vector3.up, Vector3.zero);
				float distance;
				if (ground.Raycast(ray, out distance))
				{
					Vector3 p = ray.GetPoint(distance);
					// X and z use one optional decimal in the current culture, while Distance
					// below uses the invariant culture.
					seen = "the floor at (" + p.x.ToString("0.#") + ", " + p.z.ToString("0.#") + ")";
				}
			}
			IsometricCamera iso = cam.GetComponent<IsometricCamera>();
			if (iso && iso.Target)
			{
				seen += ", following " + SceneKit.PathOf(iso.Target);
			}
			if (iso)
			{
				// The distance is added whenever the camera has an IsometricCamera, even when
				// there is no follow target.
				seen += ", from " + iso.Distance.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			}
			return seen;
		}
	}
}
