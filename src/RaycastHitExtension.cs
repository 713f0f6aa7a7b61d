using UnityEngine;

public static class RaycastHitExtension
{
	/// <summary>
	/// The hit with the smallest distance (the default hit for an empty array).
	/// </summary>
	public static RaycastHit ClosestHit(this RaycastHit[] hits)
	{
		var closest = default(RaycastHit);
		for (int i = 0; i < hits.Length; i++)
		{
			if (i == 0 || hits[i].distance < closest.distance)
				closest = hits[i];
		}

		return closest;
	}
}
