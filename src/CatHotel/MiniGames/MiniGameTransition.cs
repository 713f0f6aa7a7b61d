/*
 * Moves from one mini-game to another. Transit passes From, To and the target to the onTransiting
 * callback. When that callback reports back with a target, From exits, and To receives the target,
 * enters, and starts once entry completes. If To is null, global quest progress is checked
 * instead. Without a callback, Transit does nothing.
 */
using CatHotel.UI;

namespace CatHotel.MiniGames
{
	public class MiniGameTransition
	{
		private System.Action<IMiniGame, IMiniGame, IMiniGameTarget, System.Action<IMiniGameTarget>> onTransiting;

		public MiniGameTransition(IMiniGame from, IMiniGame to, System.Action<IMiniGame, IMiniGame, IMiniGameTarget, System.Action<IMiniGameTarget>> onTransiting)
		{
			From = from;
			To = to;
			this.onTransiting = onTransiting;
		}

		public IMiniGame From { get; private set; }

		public IMiniGame To { get; private set; }

		public void Transit(IMiniGameTarget target, object context = null)
		{
			if (onTransiting != null)
			{
				onTransiting(From, To, target, (miniGameTarget) =>
				{
					if (From != null)
						From.OnExit(To);

					if (To != null)
					{
						To.SetTarget(miniGameTarget);

						To.OnEnter(context, () =>
						{
							To.Start();
						});
					}
					else
					{
						MonoBehaviourSingleton<GlobalQuestManager>.Instance.CheckGlobalQuestProgress();
					}
				});
			}
		}
	}
}
