namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A medical tool in the bottom bar of the medical game; it can be dragged while enabled and not
	/// done, and shows a hook once its treatment is done, as a care tool does.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Drag and Drop Item Medical")]
	public class UIDragAndDropItemMedical : UIDragAndDropItemCare
	{
	}
}
