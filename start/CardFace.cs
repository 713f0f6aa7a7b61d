using CatHotel.UI;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// A shop card's buy button. In the game it lies on the card's face with no collider of its
	/// own, so the card's collider takes its touches; here it has a place of its own on the
	/// screen, takes touches while the card does and hands each click on to the card.
	/// </summary>
	public class CardFace : MonoBehaviour
	{
		private UIShopCard card;
		private Collider face;

		private void Awake()
		{
			card = GetComponentInParent<UIShopCard>();
			face = GetComponent<Collider>();
		}

		private void Update()
		{
			face.enabled = card.collider.enabled;
		}

		private void OnClick()
		{
			card.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
