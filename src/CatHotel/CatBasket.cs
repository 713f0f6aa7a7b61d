/*
 * Holds scene objects set in the inspector that mark a cat's sleep position, its entry point and
 * an obstacle.
 */
using UnityEngine;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/GameLogic/World/Objects/Cat Basket")]
	public class CatBasket : InteractibleWorldObject {

		[SerializeField]
		public GameObject sleepPosition;
		[SerializeField]
		public GameObject enterPosition;
		[SerializeField]
		public GameObject obstacle;

	}
}
