/*
 * Feeding bowl kind of Bowl: it ignores drag-and-drop release and has a helper that fills it and
 * logs.
 */
using UnityEngine;

namespace CatHotel {
	[AddComponentMenu("CatHotel/GameLogic/World/Objects/Feeding Bowl")]
	public class FeedingBowl : Bowl 
	{
		protected override void OnDragDropRelease(GameObject go) {
		}

		private void FillFeedingBowl(GameObject go)
		{
			FillBowl();
			Debug.Log("feeding bowl filled");
		}

	}
}
