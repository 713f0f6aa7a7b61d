/*
 * Drinking bowl kind of Bowl, with a private helper that fills it and logs.
 */
using UnityEngine;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/GameLogic/World/Objects/Drinking Bowl")]
	public class DrinkingBowl : Bowl 
	{

		private void FillDrinkingBowl(GameObject go)
		{
			FillBowl();	
			Debug.Log("drinking bowl filled");
		}
	}
}
