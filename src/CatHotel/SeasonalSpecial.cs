using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// A seasonal event: its kind, what is to be collected and paid on each of its days, and the
	/// texts and icons of its dialogs.
	/// </summary>
	public class SeasonalSpecial : ScriptableObject
	{
		public SeasonalSpecialType type;
		public SeasonDay[] dailyCollectables;

		[Header("Localization")]
		public string dailyRewardTitle;
		public string dailyRewardMessage;
		public string seasonRewardMessage;
		public string seasonProgressDay;

		[Header("Icons")]
		public SerializedSprite seasonCollectableIcon;
		public SerializedSprite seasonRewardIcon;
		public SerializedSprite progressDialogDecoration;
	}
}
