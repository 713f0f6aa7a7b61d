namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// Screen of a play sub game (laser pointer, smasher) that starts with a countdown: the
	/// remaining whole seconds pop up in countdownLabel, and OnCountdownComplete runs once the
	/// countdown has run out.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class UISubMiniGame<T> : UIMiniGame<T> where T : Menu
	{
		[SerializeField]
		[Header("Countdown")]
		protected UILabel countdownLabel;

		protected Vector3 countdownInitialScale = Vector3.one;

		private int shownSecond = -1;

		protected override void Awake()
		{
			base.Awake();
			if (countdownLabel)
			{
				countdownInitialScale = countdownLabel.cachedTransform.localScale;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			shownSecond = -1;
			if (countdownLabel)
			{
				NGUITools.SetActive(countdownLabel.cachedGameObject, false);
			}
		}

		protected void HandleCountdownEvent(float countdown)
		{
			if (!countdownLabel)
			{
				if (countdown < 0f)
				{
					OnCountdownComplete();
				}
				return;
			}
			if (countdown < 0f)
			{
				OnCountdownComplete();
				return;
			}

			int second = Mathf.CeilToInt(countdown);
			if (second != shownSecond)
			{
				shownSecond = second;
				NGUITools.SetActive(countdownLabel.cachedGameObject, true);
				countdownLabel.text = second.ToString();
				countdownLabel.cachedTransform.localScale = countdownInitialScale * 1.5f;
				Go.to(countdownLabel.cachedTransform, 0.3f, new GoTweenConfig().scale(countdownInitialScale).setEaseType(GoEaseType.BackOut));
			}
		}

		protected virtual void OnCountdownComplete()
		{
			shownSecond = -1;
			if (countdownLabel)
			{
				NGUITools.SetActive(countdownLabel.cachedGameObject, false);
			}
		}
	}
}
