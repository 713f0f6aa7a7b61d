/// <summary>
/// Item record: id, name, description and whether it stacks.
/// </summary>
public interface IItem
{
    int Id { get; set; }
    string Name { get; set; }
    string Description { get; set; }
    bool Stackable { get; set; }
}
