/*
 * A Tutorial holds an ordered list of TutorialMessage entries, an optional condition that decides
 * whether it may be shown, and a handler that is told whether it ended by completion or
 * cancellation. Each message stores its display count in player prefs, under a key built from its
 * localization id. A message can show while that count is below its maximum. The tutorial counts
 * as completed once no message can show. IsRunning is only set from outside, and WaitForCompletion
 * polls it once per frame.
 */
namespace CatHotel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class Tutorial
	{
		List<TutorialMessage> messageList = new List<TutorialMessage>();
		Func<bool> condition;
		Action<bool> completeHandler;
		bool sound, highlights;

		public Tutorial(string id, Func<bool> condition, Action<bool> completeHandler, bool sound, bool highlights, IEnumerable<TutorialMessage> messages)
		{
			this.id = id;
			this.condition = condition;
			this.completeHandler = completeHandler;

			messageList.AddRange(messages);

			this.sound = sound;
			this.highlights = highlights;
		}

		public bool ShowConditionMet
		{
			// A null condition means the tutorial may always be shown.
			get { return condition == null || condition(); }
		}

		public bool IsCompleted
		{
			// TrueForAll returns true for an empty list, so a tutorial with no messages counts as
			// completed at once.
			get { return messageList.TrueForAll(m => !m.CanDisplay); }
		}

		public bool IsRunning { get; set; }

		public bool ShouldPlaySound { get { return sound; } }

		public bool ShouldDisplayHighlights
		{
			get { return highlights; }
		}

		public List<TutorialMessage> Messages { get { return messageList; } }

		/// <summary>
		/// Waits until the tutorial is no longer running.
		/// </summary>
		/// <returns>Object to wait for.</returns>
		public IEnumerator WaitForCompletion()
		{
			// Nothing in this class clears IsRunning, so the caller that set it must reset it or
			// this loop never ends.
			while (IsRunning)
				yield return null;
		}

		/// <summary>
		/// Manually mark this tutorial as completed.
		/// </summary>
		public void WasCompleted()
		{
			// The handler's flag means cancelled: false here, true in WasCancelled.
			if (completeHandler != null)
				completeHandler(false);
		}

		/// <summary>
		/// Indicates, that this tutorial is cancelled, therefore one or all messages are skipped.
		/// </summary>
		public void WasCancelled()
		{
			if (completeHandler != null)
				completeHandler(true);
		}

		public string Id { get { return id; } }
		string id;
	}

	[Serializable]
	public class TutorialMessage
	{
		const string KEY_PREFIX = "TutorialMessage.DisplayCount.";

		[SerializeField]
		LocalizationSelector message = new LocalizationSelector("Tutorial");
		[SerializeField]
		int maxDisplayCount = 1;
		[SerializeField]
		GameObject[] highlights;

		public TutorialMessage(string id, int maxDisplayCount = 1, params GameObject[] highlights)
		{
			message = new LocalizationSelector(id);
			this.maxDisplayCount = maxDisplayCount;
			this.highlights = highlights;
		}

		public string Id { get { return message.LocaID; } }

		public int DisplayCount
		{
			get
			{
				// The counter is keyed by localization id, so two messages with the same id share
				// one persisted count.
				return PlayerPrefsManager.GetInt(KEY_PREFIX + message.LocaID, 0, null);
			}
			set
			{
				PlayerPrefsManager.SetInt(KEY_PREFIX + message.LocaID, value, null);
			}
		}

		/// <summary>
		/// With the default maximum of 1, the first OnDisplayed raises the count from 0 to 1 and
		/// CanDisplay turns false.
		/// </summary>
		public bool CanDisplay { get { return DisplayCount < maxDisplayCount; } }

		public GameObject[] Highlights { get { return highlights; } }

		public void OnDisplayed()
		{
			DisplayCount++;
		}

		public void DisableTutorial()
		{
			// Setting the count to the maximum makes CanDisplay false; DoReset sets it back to 0
			// so the message can show again.
			DisplayCount = maxDisplayCount;
		}

		public string GetLocalizedMessage()
		{
			return Localizer.Get(message.LocaID);
		}

		public void DoReset()
		{
			DisplayCount = 0;
		}
	}
}
