using UnityEngine;

/// <summary>
/// This script, when attached to a game object, will make it the root of all drop events.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag and Drop Root")]
public class UIDragDropRoot : MonoBehaviour
{
	static public Transform root;

	void OnEnable () { root = transform; }
	/// <summary>
	/// Clear only when this is still the root, so disabling an older root keeps a newer one.
	/// </summary>
	void OnDisable () { if (root == transform) root = null; }
}
