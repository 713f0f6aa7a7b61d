using System;
using System.Collections;
using UnityEngine;
using CatHotel.MiniGames;
using CatHotel.UI;

namespace CatHotel
{
	/// <summary>
	/// The cat's UI in the world: an emotion bubble above its head and floating value changes
	/// (e.g. "+20" with the fun icon) after a mini game.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/Cat/Cat UI")]
	public class CatUI : AbstractCatComponent
	{
		[SerializeField]
		private UICatSpeechBubble speechBubblePrefab;

		[SerializeField]
		private UICatMessage messagePrefab;

		[SerializeField]
		private Transform uiParent;

		[SerializeField]
		private float emotionDuration = 2.0f;

		private UICatSpeechBubble currentBubble;

		/// <summary>
		/// Drops a bubble with the emotion's icon in above the cat and takes it away after a while;
		/// a newer emotion replaces the one shown.
		/// </summary>
		public void ShowEmotion(CatEmotion emotion)
		{
			if (!speechBubblePrefab)
				return;

			HideBubble();

			UICatSpeechBubble bubble = GameObjectPool.Instantiate(speechBubblePrefab.gameObject, uiParent).GetComponent<UICatSpeechBubble>();
			bubble.target = cachedTransform;
			bubble.UpdateData(Cat, emotion);
			currentBubble = bubble;
			bubble.DropIn(null);
			StartCoroutine(CallDelayed(emotionDuration, () => {
				if (currentBubble == bubble)
				{
					HideBubble();
				}
			}));
		}

		/// <summary>
		/// Shows one floating message per changed value and calls onCompleted after duration.
		/// </summary>
		public void ShowProperties(float duration, bool favorite, Action onCompleted, MiniGameCatPropertiesChange.Data[] changes)
		{
			if (messagePrefab)
			{
				for (int i = 0; i < changes.Length; ++i)
				{
					MiniGameCatPropertiesChange.Data change = changes[i];
					UICatMessage message = GameObjectPool.Instantiate(messagePrefab.gameObject, uiParent).GetComponent<UICatMessage>();
					message.target = cachedTransform;
					string changeText = (change.value > 0 ? "+" : string.Empty) + change.value;
					message.UpdateData(changeText, UIResourceManager.Instance ? UIResourceManager.Instance.GetCatPropertyTypeIcon(change.target) : null);
					message.Bounce(duration);
				}
			}

			StartCoroutine(CallDelayed(duration, onCompleted));
		}

		private void HideBubble()
		{
			if (currentBubble)
			{
				UICatSpeechBubble bubble = currentBubble;
				currentBubble = null;
				bubble.DropOut(() => {
					GameObjectPool.ReturnToPool(bubble.cachedGameObject);
				});
			}
		}

		private IEnumerator CallDelayed(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			if (action != null)
			{
				action();
			}
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			HideBubble();
		}
	}
}
