using UnityEngine;

/// <summary>
/// Small base for UI helper scripts; gives them the scene's UI root.
/// </summary>
public class UIBase : CachedMonoBehaviour
{
	private static UIRoot root;

	/// <summary>
	/// The UI root of the scene, looked up once (again after it was destroyed).
	/// </summary>
	public static UIRoot Root
	{
		get
		{
			if (!root)
			{
				root = Object.FindObjectOfType<UIRoot>();
			}
			return root;
		}
	}
}
