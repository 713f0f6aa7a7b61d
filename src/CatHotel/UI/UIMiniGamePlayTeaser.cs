namespace CatHotel.UI
{
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// Screen of the teaser game: a trick target for each trick of the round, active while its
	/// trick is asked for and marked with a hook or a fail by the cat's answer; back cancels the
	/// round.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/Play Teaser")]
	public class UIMiniGamePlayTeaser : UIMiniGame<UIMiniGamePlayTeaser>
	{
		[SerializeField]
		private UITeaserTrickTarget[] trickTargets = new UITeaserTrickTarget[0];

		/// <summary>
		/// A new round starts with every trick target reset; the cat file hides and shows the
		/// menu during a round.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			for (int i = 0; i < trickTargets.Length; i++)
			{
				trickTargets[i].DoReset();
			}
		}

		/// <summary>
		/// The round's trick of this number (0 for the first) is asked for.
		/// </summary>
		public void ActivateTrick(int trick)
		{
			trickTargets[trick].Activate(true);
		}

		/// <summary>
		/// The cat did the round's trick of this number, or failed it.
		/// </summary>
		public void AnswerTrick(int trick, bool succeeded)
		{
			if (succeeded)
			{
				trickTargets[trick].Succeed();
			}
			else
			{
				trickTargets[trick].Fail();
			}
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			MiniGameManager.GetMiniGame<MiniGamePlayTeaser>().Cancel();
			base.HandleBackButtonClickEvent(go);
		}
	}
}
