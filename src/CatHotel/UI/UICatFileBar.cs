namespace CatHotel.UI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// A labelled stat bar of the cat file. The fill shows a stat (0..100) normalized; the
	/// mission target stat is marked.
	/// </summary>
	public class UICatFileBar : CachedMonoBehaviour
	{
		[SerializeField]
		private UISprite fillBar;

		[SerializeField]
		private UILabel nameLabel;

		[SerializeField]
		private GameObject barIcon;

		[SerializeField]
		private GameObject fillBarIcon;

		[SerializeField]
		private GameObject missionTargetMarker;

		private GoTween fillTween;

		public GameObject BarIcon
		{
			get { return barIcon; }
		}

		public GameObject FillBarIcon
		{
			get { return fillBarIcon; }
		}

		public float FillAmount
		{
			set { fillBar.fillAmount = value; }
		}

		public bool IsMissionTarget
		{
			set
			{
				if (missionTargetMarker)
				{
					NGUITools.SetActive(missionTargetMarker, value);
				}
			}
		}

		public string LocalizedName
		{
			set
			{
				if (nameLabel)
				{
					nameLabel.text = value;
				}
			}
		}

		/// <summary>
		/// Tweens the fill to the stat value (0..100) in time seconds, then calls onComplete.
		/// </summary>
		public void AnimateFillAmount(float value, float time, GoEaseType ease, Action onComplete)
		{
			if (fillTween != null)
			{
				fillTween.destroy();
			}
			fillTween = Go.to(fillBar, time, new GoTweenConfig()
				.floatProp("fillAmount", GameConfiguration.GetNormalizedCatPropertyValue(value))
				.setEaseType(ease)
				.onComplete(t =>
				{
					fillTween = null;
					if (onComplete != null)
					{
						onComplete();
					}
				}));
		}
	}
}
