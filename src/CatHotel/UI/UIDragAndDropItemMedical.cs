namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A medical tool in the bottom bar of the medical game; it can be dragged while enabled and not
	/// done, and shows a hook once its treatment is done.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Drag and Drop Item Medical")]
	public class UIDragAndDropItemMedical : UIDragAndDropItemExtended
	{
		[SerializeField]
		private GameObject doneMarker;

		[SerializeField]
		private float disabledAlpha = 0.5f;

		public void UpdateData(bool enabled, bool done)
		{
			this.enabled = enabled && !done;
			if (doneMarker)
			{
				NGUITools.SetActive(doneMarker, done);
			}
			if (image)
			{
				image.alpha = enabled ? 1f : disabledAlpha;
			}
		}

		public void ApplyItemSprite(SerializedSprite icon)
		{
			if (image)
			{
				image.ApplySerializedSprite(icon);
			}
		}
	}
}
