namespace CatHotel.UI
{
	/// <summary>
	/// Marks a child (a scaling animation) that is destroyed once its drag item is picked up.
	/// </summary>
	public class UIDestroyWhenDragged : CachedMonoBehaviour
	{
	}
}
