using UnityEngine;

/// <summary>
/// On-screen joystick: a touch that starts on the stick drags it up to radius pixels from its
/// rest position; Value is the offset scaled to -1..1. The stick is shown opaque while held.
/// </summary>
public abstract class VirtualThumbstick : MonoBehaviour
{
	public float radius = 50f;

	[Range(0f, 1f)]
	public float idleAlpha = 0.5f;

	private bool held;
	private Vector2 restPosition;

	public Vector2 Value { get; private set; }

	protected abstract void SetStickAlpha(float alpha);

	protected abstract Vector3 GetStickPosition();

	protected abstract void SetStickPosition(Vector2 position);

	protected abstract Rect GetStickRect();

	protected virtual void Update()
	{
		bool touching = InputHelper.IsInputAvailable();
		Vector2 position = InputHelper.GetInputScreenPosition();

		if (!held)
		{
			if (touching && GetStickRect().Contains(position))
			{
				held = true;
				restPosition = GetStickPosition();
				SetStickAlpha(1f);
			}
			return;
		}

		if (touching)
		{
			Vector2 offset = Vector2.ClampMagnitude(position - restPosition, radius);
			Value = offset / radius;
			SetStickPosition(restPosition + offset);
		}
		else
		{
			held = false;
			Value = Vector2.zero;
			SetStickPosition(restPosition);
			SetStickAlpha(idleAlpha);
		}
	}
}
