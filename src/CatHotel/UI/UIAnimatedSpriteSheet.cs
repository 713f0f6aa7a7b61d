namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A sprite that shows one of several frames (the tutorial finger: 0 up, 1 pressed).
	/// </summary>
	public class UIAnimatedSpriteSheet : CachedMonoBehaviour
	{
		[SerializeField]
		private UISprite sprite;

		[SerializeField]
		private string[] frames = new string[0];

		public int CurrentFrame { get; private set; }

		public void SetFrame(int frame)
		{
			CurrentFrame = frame;
			if (sprite && frame >= 0 && frame < frames.Length)
			{
				sprite.spriteName = frames[frame];
			}
		}
	}
}
