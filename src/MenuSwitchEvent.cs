/// <summary>
/// Pooled event that names the previous menu and the new menu; both are cleared when it returns to
/// the pool.
/// </summary>
public class MenuSwitchEvent : GameEvent
{
    public Menu PreviousMenu { get; set; }
    public Menu Menu { get; set;}

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Menu = null;
        PreviousMenu = null;
    }
}
