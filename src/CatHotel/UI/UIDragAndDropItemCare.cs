namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A care tool in the bottom bar of the care game; it can be dragged while enabled and not
	/// done, and shows a hook once its step is done.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Drag and Drop Item Care")]
	public class UIDragAndDropItemCare : UIDragAndDropItemExtended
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
