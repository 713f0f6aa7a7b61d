/// <summary>
/// Two grid paging directions: Previous is 0, Next is 1.
/// </summary>
public enum GridNavigationType
{
    Previous,
    Next
}
