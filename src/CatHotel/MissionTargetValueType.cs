namespace CatHotel
{
    /// <summary>
    /// Random is 0, so an unset value means a random target within the valid range.
    /// </summary>
    public enum MissionTargetValueType
    {
        /// <summary>
        /// Default.
        /// Choose a value within the valid range.
        /// </summary>
        Random,

        /// <summary>
        /// Explicit chosen.
        /// </summary>
        Explicit,

        /// <summary>
        /// Replaced for some global, and already defined target.
        /// </summary>
        Automatic,
    }
}
