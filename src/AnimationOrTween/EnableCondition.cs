namespace AnimationOrTween
{
	/// <summary>
	/// Gets called when the tween's play direction changes, letting you know what
	/// state the target was in before the direction was changed.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, so it is the default.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
