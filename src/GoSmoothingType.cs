/// <summary>
/// Used with GoTween.SetOrientToPath to set how the rotation is applied to the Transform
/// </summary>
public enum GoSmoothingType
{
    Lerp,
    /// <summary>
    /// Slerp interpolates a rotation along the sphere, while Lerp interpolates linearly.
    /// </summary>
    Slerp,
}
