/// <summary>
/// used with GoTween.SetOrientToPath to choose a lookAt type
/// </summary>
public enum GoLookAtType
{
    /// <summary>
    /// None is 0, so the default is no look-at.
    /// </summary>
    None,
    NextPathNode,
    TargetTransform
}
