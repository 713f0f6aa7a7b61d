/*
 * Full-screen dialog shown between days. Showing it starts the night audio, and hiding it stops
 * that audio, returns it to the pool and plays a day-start cue. Blocker clicks are ignored, so
 * only code can close it.
 */
using System;
using UnityEngine;
using CatHotel;

namespace CatHotel.UI
{	
	public class UINightScreenDialog : AbstractDialog<UINightScreenDialog>
	{
		#region Unity Setup

		/// <summary>
		/// The blocker starts fully opaque, so the world is hidden at once.
		/// </summary>
		protected override float BlockerStartAlpha { get { return 1; } }

		[SerializeField, Header("Audio")] AudioObject nightAudio;
		[SerializeField] AudioObject dayStartAudio;

		AudioObjectComponent nightAudioInstance;

		#region Show
		public override void Show(Action onHide = null, Action onCompleted = null)
		{
			base.Show(onHide, () => { if (onCompleted != null) onCompleted(); });

			this.nightAudioInstance = AudioManager.Play(this.nightAudio, null);
		}
		#endregion Show

		#region Hide
		private bool hideCurrent = true;

		public override void Hide(Action onComplete = null)
		{
			if (this.nightAudioInstance)
			{
				// The component is captured locally because the field is cleared before Stop's
				// callback runs.
				var comp = this.nightAudioInstance;
				comp.Stop(false, () => { GameObjectPool.ReturnToPool(comp.cachedGameObject); });
				this.nightAudioInstance = null;
			}

			AudioManager.Play(this.dayStartAudio, null);

			base.Hide(onComplete);
		}
		#endregion Hide
		#endregion

		public override void UpdateData() 
		{ 
		}

		/// <summary>
		/// Don't close.
		/// </summary>
		protected override void HandleBlockerClickedEvent(GameObject go) {}
	}
}
