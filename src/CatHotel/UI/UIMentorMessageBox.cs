using UnityEngine;
using System;
using System.Collections;

namespace CatHotel.UI
{
	[AddComponentMenu("CatHotel/UI/Dialogs/MentorMessageBox")]
	public class UIMentorMessageBox : AbstractDialog<UIMentorMessageBox>
	{
		[SerializeField]
		[Header("Dynamic Data")]
		private UILabel textLabel = null;

		[SerializeField]
		[Header("Mentor")]
		private GameObject mentorPose1 = null;

		[SerializeField]
		private GameObject mentorPose2 = null;

		private string currentText;
		private Action onAccept;
		private bool isTweening = false;

		private int currentMentorPose = 1;
		private bool hideMenu = true;
		public override bool HideCurrentMenu
		{
			get { return hideMenu; }
			set { hideMenu = value; }
		}

		public void Show(string text, int mentorPose = 1, bool hideMenu = false, Action onHide = null, Action onCompleted = null, Action onAccept = null)
		{
			this.hideMenu = hideMenu;
			this.currentText = text;
			currentMentorPose = mentorPose;
			this.onAccept = onAccept;
			base.Show(onHide, onCompleted);
		}

		/// <summary>
		/// The box has one mentor layout, so iconIsRight changes nothing here; onHide runs when
		/// the message is closed.
		/// </summary>
		public void Show(string text, int mentorPose, bool iconIsRight, Action onHide)
		{
			Show(text, mentorPose, false, onHide, null, null);
		}

		/// <summary>
		/// onEnterClickCallback runs once the player has closed the message; the box has no
		/// icon variants and always opens with its tween.
		/// </summary>
		public void Show(string text, bool animate, MessageBoxIconType iconType, Action onEnterClickCallback)
		{
			Show(text, 1, false, onEnterClickCallback, null, null);
		}

		public override void UpdateData()
		{
			if (textLabel)
				textLabel.text = currentText;

			// Any pose value other than 2 shows pose 1.
			if (mentorPose1)
				NGUITools.SetActive(mentorPose1, currentMentorPose != 2);

			if (mentorPose2)
				NGUITools.SetActive(mentorPose2, currentMentorPose == 2);
		}

		/// <summary>
		/// Unlike Show, this swaps text and pose on an open dialog with a fade and also replaces
		/// onHide; onCompleted runs once the new text has faded in.
		/// </summary>
		public void ShowNewMessage(string text, int mentorPose = 1, bool hideMenu = false, Action onHide = null, Action onCompleted = null, Action onAccept = null)
		{
			this.hideMenu = hideMenu;
			this.currentText = text;
			currentMentorPose = mentorPose;
			this.onAccept = onAccept;
			this.onHide = onHide;
			Coroutine.Create(ShowNewMessageInternal(onCompleted));
		}

		/// <summary>
		/// Fades the label out over 0.5 s, swaps text and pose while hidden, waits a frame, then
		/// fades back in over 0.5 s. isTweening covers the whole 1 s.
		/// </summary>
		private IEnumerator ShowNewMessageInternal(Action onCompleted)
		{
			isTweening = true;
			Go.to(textLabel, 0.5f, new GoTweenConfig().setEaseType(GoEaseType.Linear).colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f), false));
			yield return new WaitForSeconds(0.5f);
			UpdateData();
			yield return null;
			Go.to(textLabel, 0.5f, new GoTweenConfig().setEaseType(GoEaseType.Linear).colorProp("color", new Color(1.0f, 1.0f, 1.0f, 1.0f), false));
			yield return new WaitForSeconds(0.5f);
			isTweening = false;
			if (onCompleted != null)
				onCompleted();
		}

		/// <summary>
		/// Input is ignored during the fade, so a tap cannot accept a message before its text has
		/// appeared. A set onAccept takes the place of the default action.
		/// </summary>
		protected override void PerformDefaultAction()
		{
			if (!isTweening)
			{
				if (onAccept != null)
					onAccept();
				else
					base.PerformDefaultAction();
			}
		}
	}
}
