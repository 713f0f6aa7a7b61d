/// <summary>
/// Indicates the way GoTween should handle a tween of the same type and target
/// </summary>
public enum GoDuplicatePropertyRuleType
{
    /// <summary>
    /// None is 0 and so the default rule.
    /// </summary>
    None,
    RemoveRunningProperty,
    DontAddCurrentProperty
}
