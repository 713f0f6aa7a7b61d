// Stand-in for the UI widget library: UIRoot, the top of the UI with the height the layout is made for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Height in UI pixels that the screen is laid out for.
	/// </summary>
	public int manualHeight = 720;

	public int activeHeight
	{
		get { return manualHeight; }
	}
}
