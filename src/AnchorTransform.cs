using System;
using UnityEngine;

/// <summary>
/// Keeps a UI element attached to a world transform: after every frame's movement UpdateAnchor
/// copies what linkType names (position, rotation, scale) from target.
/// </summary>
public abstract class AnchorTransform : CachedMonoBehaviour
{
	[Flags]
	public enum AnchorType
	{
		Position = 1 << 0,
		Rotation = 1 << 1,
		Scale = 1 << 2,
	}

	public Transform target;

	public AnchorType linkType = AnchorType.Position;

	protected virtual void LateUpdate()
	{
		UpdateAnchor();
	}

	protected virtual void UpdateAnchor()
	{
		if (!target)
		{
			return;
		}
		if ((linkType & AnchorType.Position) == AnchorType.Position)
		{
			cachedTransform.position = target.position;
		}
		if ((linkType & AnchorType.Rotation) == AnchorType.Rotation)
		{
			cachedTransform.rotation = target.rotation;
		}
		if ((linkType & AnchorType.Scale) == AnchorType.Scale)
		{
			cachedTransform.localScale = target.lossyScale;
		}
	}
}
