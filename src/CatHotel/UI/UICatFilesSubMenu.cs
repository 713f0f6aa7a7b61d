namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// The game view's cat files: one entry for each cat box, showing the name of its guest. A tap
	/// on an entry opens that cat's file; entries of empty boxes are hidden.
	/// </summary>
	public class UICatFilesSubMenu : AbstractGameViewSubMenu
	{
		/// <summary>
		/// One label for each cat box, in box id order (the first is box 1).
		/// </summary>
		[SerializeField]
		private UILabel[] catNameLabels;

		protected override void Awake()
		{
			base.Awake();
			for (int i = 0; i < catNameLabels.Length; i++)
			{
				UIEventListener.Get(catNameLabels[i].gameObject).onClick = HandleCatClickedEvent;
			}
		}

		public override void Activate()
		{
			for (int i = 0; i < catNameLabels.Length; i++)
			{
				CatBox catBox = CatBox.FindCatBoxWithId(i + 1);
				bool hasCat = catBox != null && !catBox.IsEmpty;
				NGUITools.SetActive(catNameLabels[i].gameObject, hasCat);
				if (hasCat)
				{
					catNameLabels[i].text = catBox.Cat.Record.GetLocalizedName();
				}
			}
			base.Activate();
		}

		private void HandleCatClickedEvent(GameObject go)
		{
			CatBox catBox = CatBox.FindCatBoxWithId(System.Array.IndexOf(catNameLabels, go.GetComponent<UILabel>()) + 1);
			if (catBox != null && !catBox.IsEmpty)
			{
				MonoBehaviourSingleton<UICatFileDialog>.Instance.Show(catBox.Cat.Record);
			}
		}
	}
}
