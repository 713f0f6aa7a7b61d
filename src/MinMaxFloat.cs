/*
 * Float range that serializes under both Unity and data contracts. RandomRange draws a value
 * between the bounds, and Lerp maps t from min to max.
 */
using UnityEngine;

[System.Serializable]
[System.Runtime.Serialization.DataContractAttribute()]
public struct MinMaxFloat
{
	[UnityEngine.SerializeField]
	[System.Runtime.Serialization.DataMemberAttribute()]
	public float min;
	[System.Runtime.Serialization.DataMemberAttribute()]
    [UnityEngine.SerializeField]
    public float max;

	public MinMaxFloat(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float RandomRange()
	{
		return Random.Range(min, max);
	}

	public float Lerp(float t)
	{
		// Mathf.Lerp clamps t to 0..1. For example, min 2, max 6 and t 0.5 give 4.
		return Mathf.Lerp(min, max, t);
	}
}
