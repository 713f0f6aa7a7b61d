/// <summary>
/// Item container: lookups by id or item, counted add and remove that return success, clearing, and
/// per-item counts.
/// </summary>
public interface IItemArray
{
    IItem GetItem(int id);

    bool Contains(int id);
    bool Contains(IItem item);

    bool AddItem(IItem item, int count = 1);
    bool RemoveItem(IItem item, int count = 1);

    void Clear();

    int Count(IItem item);
    int Count(int id);
}
