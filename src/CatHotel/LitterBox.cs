using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// The litter box of a cat box (on the litter box decoration's variation). It shows the clean or
	/// dirty look of its state, and is the drop target of the litter scoop: the drop cleans its cat
	/// box's litter.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/World/Objects/Litter Box")]
	public class LitterBox : CachedMonoBehaviour
	{
		[SerializeField] private GameObject cleanLook;
		[SerializeField] private GameObject dirtyLook;

		private LitterBoxState state;

		public LitterBoxState State
		{
			get { return state; }
			set
			{
				state = value;
				if (cleanLook)
					cleanLook.SetActive(state == LitterBoxState.Clean);
				if (dirtyLook)
					dirtyLook.SetActive(state == LitterBoxState.Dirty);
			}
		}

		/// <summary>
		/// Drop message of the litter scoop (UIDragAndDropItemExtended).
		/// </summary>
		private void CleanLitterBox(GameObject go)
		{
			CatBox catBox = cachedGameObject.GetComponentInParent<CatBox>();
			if (catBox)
			{
				catBox.CleanLitterBox();
			}
		}
	}
}
