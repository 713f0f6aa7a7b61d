namespace CatHotel.UI
{
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// The play room screen: the toys to drag onto the cat. The toy selection shows only while
	/// the play game waits for a choice; back leaves the play room.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/Play")]
	public class UIMiniGamePlay : UIMiniGame<UIMiniGamePlay>
	{
		[SerializeField]
		private GameObject selectionRoot;

		public void OnMiniGamePlayStateChanged(MiniGamePlayState playState)
		{
			bool selecting = playState == MiniGamePlayState.Selection;
			if (selectionRoot)
			{
				NGUITools.SetActive(selectionRoot, selecting);
			}
			SetBackButtonEnabled(selecting, false);
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			base.HandleBackButtonClickEvent(go);

			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (!cat)
			{
				return;
			}
			if (cat.IsInsideCatBox)
			{
				MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), cat.CatBox, null);
			}
			else
			{
				MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), cat, null);
			}
		}
	}
}
