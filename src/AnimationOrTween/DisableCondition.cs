namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the target when the Tween finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// -1 and 1 line up with Direction.Reverse and Direction.Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
