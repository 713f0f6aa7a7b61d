/*
 * Holds inspector-assigned references for one global quest target row: text and progress labels,
 * done and in-progress containers, and a disease group with three hooks. It has no behaviour of
 * its own.
 */
using CatHotel.UI;
using UnityEngine;

using System;

namespace CatHotel.UI
{
	[Serializable]
	public class UIGlobalQuestTargetContainer : CachedMonoBehaviour
	{

		/// <summary>
		/// Set from outside; nothing in this class reads it.
		/// </summary>
		public GlobalQuestTargetType TargetType { get; set; }

		[SerializeField] public UILabel targetTextLabel;
		[SerializeField] public UILabel targetProgressLabel;

		[SerializeField] public GameObject doneContainer;
		[SerializeField] public GameObject progressContainer;

		[Header("Cure Diseases")]
		[SerializeField] public GameObject diseaseContainer;
		[SerializeField] public GameObject vaccinationHook;
		[SerializeField] public GameObject wormAttackHook;
		[SerializeField] public GameObject earMitesHook;
	}
}
