/// <summary>
/// defines the state that the gesture is in. Most recognizers never use Possible or FailedOrEnded with a discrete gesture
/// (double tap, swipe, etc). FailedOrEnded will occur if a recognizer was tracking but canceled due to the touch
/// moving too far or for other reasons.
/// </summary>
public enum TKGestureRecognizerState
{
    /// <summary>
    /// The default state of the gesture
    /// </summary>
    Possible,

    /// <summary>
    /// Feedback was recognized, prior to RecognizedAndStillRecognizing
    /// </summary>
    Began,

    /// <summary>
    /// The gesture failed or completed
    /// </summary>
    FailedOrEnded,

    /// <summary>
    /// Feedback was recognized
    /// </summary>
    RecognizedAndStillRecognizing,

    /// <summary>
    /// Feedback was recognized. A recognizer will continue to read even if it is recognized and will fallback to the
    /// Possible state when the gesture is complete
    /// </summary>
    Recognized
}
