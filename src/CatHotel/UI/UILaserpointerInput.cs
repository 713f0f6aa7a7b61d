namespace CatHotel.UI
{
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// The laser pointer itself: while the laser-pointer menu is up, the finger on the screen
	/// points at the floor the cat stands on, and the cat chases that point. The swipe sound plays
	/// while the finger is down.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/Laserpointer Input")]
	public class UILaserpointerInput : MonoBehaviour
	{
		private void Update()
		{
			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (InputHelper.TouchCount == 0 || cat == null)
			{
				return;
			}

			Touch touch = InputHelper.Touches[0];
			UIMiniGamePlayLaserpointer menu = GetComponent<UIMiniGamePlayLaserpointer>();
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				menu.EnableSwipeSound(false);
				return;
			}

			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			Plane floor = new Plane(Vector3.up, cat.cachedTransform.position);
			float distance;
			if (floor.Raycast(ray, out distance))
			{
				menu.EnableSwipeSound(true);
				MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>().MoveToPoint(ray.GetPoint(distance));
			}
		}
	}
}
