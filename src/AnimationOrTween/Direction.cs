namespace AnimationOrTween
{
	/// <summary>
	/// Play direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values act as signs, -1, 0 and 1, matching DisableCondition's numbering.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
