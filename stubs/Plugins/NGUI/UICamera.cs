// Stand-in for the UI widget library: UICamera, sends the touches as messages to the object under them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every frame the first active UI camera reads the touches from Input. A touch is cast through
/// the event cameras, highest depth first, against the colliders on their event layers; the
/// nearest hit is the object under the touch, or fallThrough when nothing is hit. That object gets
/// OnHover(bool) and OnPress(bool); a release on the object it went down on sends OnClick (and
/// OnDoubleClick for a quick second one). A touch that moves farther than touchDragThreshold
/// becomes a drag: the pressed object gets OnDragStart, OnDrag(delta) and OnDragEnd, the objects
/// it passes get OnDragOver/OnDragOut(dragged), and the one it ends on gets OnDrop(dragged).
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	class TouchState
	{
		public GameObject pressed;
		public GameObject current;
		public Vector2 startPos;
		public Vector2 pos;
		public bool dragStarted;
	}

	/// <summary>
	/// Receives the events of touches that hit no collider.
	/// </summary>
	public static GameObject fallThrough;

	static readonly List<UICamera> list = new List<UICamera>();
	static readonly Dictionary<int, TouchState> touches = new Dictionary<int, TouchState>();
	static GameObject mHover;
	static Vector2 mLastPos;
	static GameObject mLastClick;
	static float mLastClickTime = -1f;

	/// <summary>
	/// Layers whose colliders take events (of those the camera draws).
	/// </summary>
	public LayerMask eventReceiverMask = -1;

	/// <summary>
	/// Pixels a touch has to move before a press becomes a drag and no longer clicks.
	/// </summary>
	public float touchDragThreshold = 40f;

	/// <summary>
	/// Seconds within which a second click on the same object is a double click.
	/// </summary>
	public float doubleClickTime = 0.25f;

	Camera mCam;

	/// <summary>
	/// The object under the touch being handled (fallThrough when nothing is hit); null while no touch is down.
	/// </summary>
	public static GameObject hoveredObject
	{
		get { return mHover; }
	}

	/// <summary>
	/// Screen position of the last touch event.
	/// </summary>
	public static Vector2 lastEventPosition
	{
		get { return mLastPos; }
	}

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
				mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	void Awake()
	{
		if (!list.Contains(this))
			list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>
	/// The UI camera that draws the layer, or null.
	/// </summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		List<UICamera> cams = Sorted();
		for (int i = 0; i < cams.Count; i++)
		{
			Camera cam = cams[i].cachedCamera;
			if (cam != null && (cam.cullingMask & mask) != 0)
				return cams[i];
		}
		return null;
	}

	// Live UI cameras, highest camera depth first (in the order they came for equal depths).
	static List<UICamera> Sorted()
	{
		list.RemoveAll(c => c == null);
		List<UICamera> sorted = new List<UICamera>(list);
		List<int> order = new List<int>();
		for (int i = 0; i < sorted.Count; i++)
			order.Add(i);
		order.Sort((a, b) =>
		{
			float da = sorted[a].cachedCamera != null ? sorted[a].cachedCamera.depth : 0f;
			float db = sorted[b].cachedCamera != null ? sorted[b].cachedCamera.depth : 0f;
			int c = db.CompareTo(da);
			return c != 0 ? c : a.CompareTo(b);
		});
		List<UICamera> result = new List<UICamera>();
		for (int i = 0; i < order.Count; i++)
			result.Add(sorted[order[i]]);
		return result;
	}

	void Update()
	{
		// One camera handles the input for all of them.
		List<UICamera> cams = Sorted();
		for (int i = 0; i < cams.Count; i++)
		{
			if (cams[i].isActiveAndEnabled)
			{
				if (cams[i] == this)
					ProcessTouches();
				return;
			}
		}
	}

	static void ProcessTouches()
	{
		Touch[] now = Input.touches;
		HashSet<int> seen = new HashSet<int>();

		for (int i = 0; i < now.Length; i++)
		{
			Touch touch = now[i];
			seen.Add(touch.fingerId);
			TouchState state;
			touches.TryGetValue(touch.fingerId, out state);

			// A finger that comes down again without having been lifted ends its old touch first.
			if (state != null && touch.phase == TouchPhase.Began)
			{
				Release(state, state.pos, false);
				touches.Remove(touch.fingerId);
				state = null;
			}

			if (state == null)
			{
				if (touch.phase == TouchPhase.Canceled)
					continue;
				state = new TouchState();
				touches[touch.fingerId] = state;
				Press(state, touch.position);
			}
			else
			{
				Move(state, touch.position);
			}

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Release(state, touch.position, touch.phase == TouchPhase.Ended);
				touches.Remove(touch.fingerId);
			}
		}

		// Fingers that are gone without an end are cancelled.
		List<int> gone = new List<int>();
		foreach (KeyValuePair<int, TouchState> pair in touches)
		{
			if (!seen.Contains(pair.Key))
				gone.Add(pair.Key);
		}
		for (int i = 0; i < gone.Count; i++)
		{
			Release(touches[gone[i]], touches[gone[i]].pos, false);
			touches.Remove(gone[i]);
		}
	}

	static void Press(TouchState state, Vector2 pos)
	{
		state.startPos = pos;
		state.pos = pos;
		mLastPos = pos;
		GameObject go = Raycast(pos);
		mHover = go;
		state.pressed = go;
		state.current = go;
		Notify(go, "OnHover", true);
		Notify(go, "OnPress", true);
	}

	static void Move(TouchState state, Vector2 pos)
	{
		Vector2 delta = pos - state.pos;
		state.pos = pos;
		mLastPos = pos;
		GameObject go = Raycast(pos);
		mHover = go;

		if (!state.dragStarted && (pos - state.startPos).magnitude > TouchDragThreshold())
		{
			state.dragStarted = true;
			// The first drag step carries the whole way from where the touch went down.
			delta = pos - state.startPos;
			Notify(state.current, "OnHover", false);
			Notify(state.pressed, "OnDragStart", null);
			// A picked-up item no longer takes the touch, so look again.
			go = Raycast(pos);
			mHover = go;
			state.current = go;
			Notify(go, "OnDragOver", state.pressed);
		}
		else if (go != state.current)
		{
			if (state.dragStarted)
			{
				Notify(state.current, "OnDragOut", state.pressed);
				Notify(go, "OnDragOver", state.pressed);
			}
			else
			{
				Notify(state.current, "OnHover", false);
				Notify(go, "OnHover", true);
			}
			state.current = go;
		}

		if (state.dragStarted && delta.sqrMagnitude > 0f)
			Notify(state.pressed, "OnDrag", delta);
	}

	// Lifts the touch; a cancelled touch neither clicks nor drops.
	static void Release(TouchState state, Vector2 pos, bool completed)
	{
		if (pos != state.pos)
			Move(state, pos);
		mLastPos = pos;
		GameObject go = Raycast(pos);
		mHover = go;
		if (go != state.current)
		{
			if (state.dragStarted)
				Notify(state.current, "OnDragOut", state.pressed);
			else
				Notify(state.current, "OnHover", false);
			state.current = go;
		}

		Notify(state.pressed, "OnPress", false);

		if (state.dragStarted)
		{
			if (completed && go != state.pressed)
				Notify(go, "OnDrop", state.pressed);
			Notify(go, "OnDragOut", state.pressed);
			Notify(state.pressed, "OnDragEnd", null);
		}
		else
		{
			if (completed && go != null && go == state.pressed)
			{
				Notify(go, "OnClick", null);
				float time = Time.unscaledTime;
				if (go == mLastClick && time - mLastClickTime < DoubleClickTime())
				{
					Notify(go, "OnDoubleClick", null);
					mLastClick = null;
				}
				else
				{
					mLastClick = go;
					mLastClickTime = time;
				}
			}
			Notify(go, "OnHover", false);
		}

		mHover = null;
	}

	static float TouchDragThreshold()
	{
		List<UICamera> cams = Sorted();
		return cams.Count > 0 ? cams[0].touchDragThreshold : 40f;
	}

	static float DoubleClickTime()
	{
		List<UICamera> cams = Sorted();
		return cams.Count > 0 ? cams[0].doubleClickTime : 0.25f;
	}

	// The nearest live collider under the screen point on the first event camera that hits one.
	static GameObject Raycast(Vector2 pos)
	{
		List<UICamera> cams = Sorted();
		for (int i = 0; i < cams.Count; i++)
		{
			UICamera uiCam = cams[i];
			Camera cam = uiCam.cachedCamera;
			if (!uiCam.isActiveAndEnabled || cam == null || !cam.isActiveAndEnabled)
				continue;
			Rect r = cam.pixelRect;
			if (pos.x < r.x || pos.y < r.y || pos.x > r.x + r.width || pos.y > r.y + r.height)
				continue;

			Ray ray = cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
			int mask = cam.cullingMask & uiCam.eventReceiverMask;
			RaycastHit[] hits = Physics.RaycastAll(ray, cam.farClipPlane - cam.nearClipPlane, mask);
			for (int h = 0; h < hits.Length; h++)
			{
				Collider c = hits[h].collider;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy)
					return c.gameObject;
			}
		}
		return fallThrough;
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (!go || !go.activeInHierarchy)
			return;
		if (obj == null)
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
