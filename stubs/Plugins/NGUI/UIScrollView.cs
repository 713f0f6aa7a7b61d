// Stand-in for the UI widget library: UIScrollView, the moving frame of a scrolled list.
using UnityEngine;

/// <summary>
/// Content is scrolled by moving this transform; where it started is the view's centre in its
/// parent's space.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;

	bool mStarted = false;
	Vector3 mStartPosition;

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartPosition = transform.localPosition;
		}
	}

	/// <summary>
	/// The point in the parent's space that the view is centred on.
	/// </summary>
	internal Vector3 viewCenter
	{
		get
		{
			Remember();
			return mStartPosition;
		}
	}

	/// <summary>
	/// Scrolls back to the start.
	/// </summary>
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPosition;
	}

	/// <summary>
	/// Moves the content by a step in the parent's space, along the scroll direction only.
	/// </summary>
	internal void MoveRelative(Vector3 offset)
	{
		if (movement == Movement.Horizontal)
			offset.y = 0f;
		else if (movement == Movement.Vertical)
			offset.x = 0f;
		offset.z = 0f;
		transform.localPosition = transform.localPosition + offset;
	}

	/// <summary>
	/// Stops the easing movement; here every scroll lands at once, so nothing is left moving.
	/// </summary>
	public void DisableSpring()
	{
	}
}
