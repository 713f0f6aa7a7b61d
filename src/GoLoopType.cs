/// <summary>
/// GoTween loop types
/// </summary>
public enum GoLoopType
{
    /// <summary>
    /// Loop will continually be from start to end. After each loop the values will be reset to their state before the tween started.
    /// </summary>
    RestartFromBeginning,
    /// <summary>
    /// PingPongs the GoTween. On accessendPingPong loop Tween will now be playing backwards until the middle of the GoTween. Once middle is hit tween will go forwards again
    /// </summary>
    PingPong
}
