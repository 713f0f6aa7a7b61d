/// <summary>
/// Marks an object whose transitions are played together through ITransitionContainerExtension
/// (menus and dialogs).
/// </summary>
public interface ITransitionContainer
{
}
