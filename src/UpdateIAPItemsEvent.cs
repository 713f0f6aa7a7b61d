/// <summary>
/// Event with no fields of its own; its constructor just calls the GameEvent base.
/// </summary>
public class UpdateIAPItemsEvent : GameEvent {
    public UpdateIAPItemsEvent() : base() {}
}
