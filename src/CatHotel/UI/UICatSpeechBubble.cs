/*
 * Shows an emoticon bubble over a cat agent and scales it in and out with Go tweens. UpdateData
 * stores the target and picks the sprite for an emotion. DropIn and DropOut animate the root's
 * scale between the size recorded in Awake and near-zero. UpdateAnchor keeps the bubble at the
 * anchor target's position plus rootOffset. OnReturnedToPool clears the target and restores the
 * recorded scale.
 */
using UnityEngine;
using System;
using CatHotel;

namespace CatHotel.UI {
	public class UICatSpeechBubble : AnchorTransform {
	
		[SerializeField]
		private Transform root;
		[SerializeField]
		private Vector3 rootOffset;
		[SerializeField]
		private UISprite image;
		[Header("Emoticons")]
		[SerializeField]
		private SerializedSprite tiredImage;
		[SerializeField]
		private SerializedSprite hungryImage;
        [SerializeField]
        private SerializedSprite dirtyImage;
        [SerializeField]
		private SerializedSprite happyImage;
		[SerializeField]
		private SerializedSprite sadImage;
		[SerializeField]
		private SerializedSprite whatImage;
		private Vector3? initialScale;
		
		private CatAgent currentTarget;
		
		protected override void Awake () {
			base.Awake ();
			// Falls back to this object's own transform, so the scale tweens always have a root to
			// act on.
			if (!root) root = cachedTransform;
			// The scale is captured before any tween runs. DropIn and OnReturnedToPool restore
			// this value.
			initialScale = root.localScale;
		}

		#region Public Functions
		
		public void UpdateData (CatAgent target, CatEmotion emotion) {
			
			currentTarget = target;

			// An emotion with no case here leaves whatever sprite was shown before.
			switch(emotion) {
				case CatEmotion.Dirty:
                    image.ApplySerializedSprite(dirtyImage);
                    break;
                case CatEmotion.Happy:
					image.ApplySerializedSprite (happyImage);
					break;
				case CatEmotion.Hungry:
					image.ApplySerializedSprite (hungryImage);
					break;
				case CatEmotion.Sad:
					image.ApplySerializedSprite (sadImage);
					break;
				case CatEmotion.Tired:
					image.ApplySerializedSprite (tiredImage);
					break;
				case CatEmotion.What:
					image.ApplySerializedSprite (whatImage);
					break;
			}
		}
		
		/// <summary>
		/// Resets root's recorded scale, then grows root from near-zero to that scale over 0.5s
		/// with an overshoot ease.
		/// </summary>
		public void DropIn (Action onCompleted) {
            if (!initialScale.HasValue)
                initialScale = root.localScale;
            // Go.from tweens from the configured value back to the current one. Setting the full
            // scale first keeps a bubble left tiny by DropOut from animating tiny to tiny.
            root.localScale = initialScale.Value;
            Go.from(root, 0.5f, new GoTweenConfig()
			    .scale(Vector3.one * 0.0001f)
			    .setEaseType(GoEaseType.BackOut)
				.onComplete(t => {
                    if (onCompleted != null)
                        onCompleted();
                }));
		}
		
		/// <summary>
		/// Shrinks root to near-zero over 0.5s; the scale stays tiny until restored.
		/// </summary>
		public void DropOut (Action onCompleted) {
            Go.to(root, 0.5f, new GoTweenConfig()
                .scale(Vector3.one * 0.0001f)
                .setEaseType(GoEaseType.BackIn)
                .onComplete(t => {
                    if (onCompleted != null)
                        onCompleted();
                }));
		}
		
		#endregion
		
        protected override void UpdateAnchor () {
            // The position is only followed when the Position flag is set in linkType. rootOffset
            // is a world-space offset added to the target's position.
            if (target && (linkType & AnchorType.Position) == AnchorType.Position)
                transform.position = target.position + rootOffset;
        }

        private void OnReturnedToPool () {
            currentTarget = null;
            // Undoes the near-zero scale that DropOut leaves behind, so the object comes back at
            // full size.
            root.localScale = initialScale.Value;
        }
	}

}
