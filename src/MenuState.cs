/// <summary>
/// Menu lifecycle states: Deactivated 0, Pending 1, Active 2.
/// </summary>
public enum MenuState
{
    Deactivated,
    Pending,
    Active
}
