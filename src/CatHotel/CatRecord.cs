/*
 * Holds one guest cat's saved state. The five property setters clamp each value to
 * 0..MaxCatPropertyValue and then raise their change event. Setting Health to the maximum also
 * clears the illness and reports the cure to GlobalQuestManager. Initialize fills a new record
 * without raising events. IncreaseDay moves to the next day, regenerates energy and resets the
 * daily flags. MissionProgress and HasCompletedMission read the mission record. Variation is
 * rebuilt from variationId on demand, because the object reference itself is not saved.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Saved state of one guest cat: who it is, its stay (mission record), its five properties and
	/// the day's flags. Kept in PlayerRecord.ActiveCats, so every field survives the binary and
	/// data-contract serializers; the agent and the change events are not saved.
	/// </summary>
	[Serializable]
	[DataContract]
	public class CatRecord
	{
		/// <summary>
		/// GetLocalizedName passes this value to Localizer.Get, so it is used as a localization
		/// key.
		/// </summary>
		[SerializeField][DataMember] private string name;
		[SerializeField][DataMember] public Gender gender = Gender.Female;
		[SerializeField][DataMember] private CatType type;
		[SerializeField][DataMember] public int variationId;
		/// <summary>
		/// Set to 0 when Initialize gets no box.
		/// </summary>
		[SerializeField][DataMember] public int catBoxId;
		[SerializeField][DataMember] private MissionRecord missionRecord;

		[SerializeField][DataMember] private CatToyType favoriteToy;
		[SerializeField][DataMember] private CatHealthType healthStatus;

		[SerializeField][DataMember] private int wellBeing;
		[SerializeField][DataMember] private int hygiene;
		[SerializeField][DataMember] private int fun;
		[SerializeField][DataMember] private int health;
		[SerializeField][DataMember] private int energy;

		/// <summary>
		/// Day 1 is the first day of the stay; Initialize sets it back to 1.
		/// </summary>
		[SerializeField][DataMember] private int currentDay = 1;
		/// <summary>
		/// The two bonus flags add energy in IncreaseDay and are then cleared.
		/// </summary>
		[SerializeField][DataMember] private bool energyBonusFeeding;
		[SerializeField][DataMember] private bool energyBonusDrinking;
		[SerializeField][DataMember] private bool hasCleanedLitter;
		[SerializeField][DataMember] private bool checkInComplete;
		/// <summary>
		/// Recomputed from healthStatus in Initialize and in IncreaseDay; the Health setter does
		/// not change it.
		/// </summary>
		[SerializeField][DataMember] private bool medicalTreatmentAvailable;

		// Values the cat file last showed, so it animates only what changed since.
		[SerializeField][DataMember] private int lastShownWellBeing;
		[SerializeField][DataMember] private int lastShownHygiene;
		[SerializeField][DataMember] private int lastShownFun;
		[SerializeField][DataMember] private int lastShownHealth;
		[SerializeField][DataMember] private int lastShownEnergy;
		[SerializeField][DataMember] private int lastShownMissionProgress;
		[SerializeField][DataMember] private CatHealthType lastShownHealthStatus;

		/// <summary>
		/// Neither reference is saved. After loading, variation is rebuilt from variationId by the
		/// Variation getter, and catAgent stays null until something assigns it.
		/// </summary>
		[NonSerialized][IgnoreDataMember] private CatAgent catAgent;
		[NonSerialized][IgnoreDataMember] private CatVariation variation;

		/// <summary>
		/// The attribute applies to the event's delegate field, so subscribers are not written into
		/// binary saves and a loaded record starts with no subscribers.
		/// </summary>
		[field: NonSerialized] public event Action OnWellBeingChanged;
		[field: NonSerialized] public event Action OnHygieneChanged;
		[field: NonSerialized] public event Action OnFunChanged;
		[field: NonSerialized] public event Action OnHealthChanged;
		[field: NonSerialized] public event Action OnEnergyChanged;

		#region Properties
		[IgnoreDataMember] public CatAgent CatAgent { get { return catAgent; } set { catAgent = value; } }
		[IgnoreDataMember] public string Name { get { return name; } }
		[IgnoreDataMember] public CatType Type { get { return type; } }
		[IgnoreDataMember] public MissionRecord MissionRecord { get { return missionRecord; } }
		[IgnoreDataMember] public OwnerRecord Owner { get { return missionRecord.owner; } }
		[IgnoreDataMember] public CatToyType FavoriteToy { get { return favoriteToy; } }
		[IgnoreDataMember] public CatHealthType HealthStatus { get { return healthStatus; } }
		[IgnoreDataMember] public int CurrentDay { get { return currentDay; } }

		[IgnoreDataMember]
		public CatVariation Variation
		{
			get
			{
				// A record that was never set up, or one just loaded, resolves its variation here.
				// If GetVariation finds nothing, the lookup is repeated on every get.
				if (!variation)
				{
					variation = CatVariation.GetVariation(variationId);
				}
				return variation;
			}
		}

		[IgnoreDataMember]
		public int WellBeing
		{
			get { return wellBeing; }
			// The event fires after clamping, and it fires even when the stored value did not
			// change.
			set { wellBeing = ClampProperty(value); if (OnWellBeingChanged != null) OnWellBeingChanged(); }
		}

		[IgnoreDataMember]
		public int Hygiene
		{
			get { return hygiene; }
			set { hygiene = ClampProperty(value); if (OnHygieneChanged != null) OnHygieneChanged(); }
		}

		[IgnoreDataMember]
		public int Fun
		{
			get { return fun; }
			set { fun = ClampProperty(value); if (OnFunChanged != null) OnFunChanged(); }
		}

		/// <summary>
		/// A cat whose health is brought to the maximum is cured of its illness, which the global
		/// quests count.
		/// </summary>
		[IgnoreDataMember]
		public int Health
		{
			get { return health; }
			set
			{
				health = ClampProperty(value);
				// For example, with a sick cat, setting Health to MaxCatPropertyValue + 10 clamps
				// to the maximum, sets the status to None and reports once. Later sets at the
				// maximum find None and report nothing.
				if (health >= GameConfiguration.MaxCatPropertyValue && healthStatus != CatHealthType.None)
				{
					// The status is kept in a local before it is cleared, so both quest reports
					// receive the illness that was cured.
					CatHealthType cured = healthStatus;
					healthStatus = CatHealthType.None;
					GlobalQuestManager quests = MonoBehaviourSingleton<GlobalQuestManager>.Instance;
					quests.ProcessValueChange(GlobalQuestTargetType.CatsCured, 1, (int)cured, cured.ToString());
					quests.ProcessValueChange(GlobalQuestTargetType.CureAllDiseases, 1, (int)cured, cured.ToString());
				}
				if (OnHealthChanged != null) OnHealthChanged();
			}
		}

		[IgnoreDataMember]
		public int Energy
		{
			get { return energy; }
			set { energy = ClampProperty(value); if (OnEnergyChanged != null) OnEnergyChanged(); }
		}

		/// <summary>
		/// How far the stay's targets are met, 0 to 100: the mean over the targets of the property
		/// value against its target value. A stay without targets counts as met.
		/// </summary>
		[IgnoreDataMember]
		public int MissionProgress
		{
			get
			{
				if (missionRecord == null || missionRecord.missionTargetValues == null || missionRecord.missionTargetValues.Count == 0)
				{
					// No targets, or no mission record, counts as fully met.
					return GameConfiguration.MaxCatPropertyValue;
				}
				float sum = 0f;
				int count = missionRecord.missionTargetValues.Count;
				for (int i = 0; i < count; ++i)
				{
					MissionTargetMapping mapping = missionRecord.missionTargetValues[i];
					float value = GetPropertyValue(mapping.target);
					// Example: target Fun 80 with fun 40 gives 0.5, and target Hygiene 50 with
					// hygiene 70 is capped at 1. The mean is 0.75, which gives 75. A target value
					// of 0 or below counts as met and avoids dividing by zero.
					sum += mapping.value > 0 ? Mathf.Min(1f, value / mapping.value) : 1f;
				}
				return Mathf.RoundToInt(sum / count * 100f);
			}
		}

		[IgnoreDataMember] public bool EnergyBonusFeeding { get { return energyBonusFeeding; } set { energyBonusFeeding = value; } }
		[IgnoreDataMember] public bool EnergyBonusDrinking { get { return energyBonusDrinking; } set { energyBonusDrinking = value; } }
		[IgnoreDataMember] public bool HasCleanedLitter { get { return hasCleanedLitter; } set { hasCleanedLitter = value; } }
		[IgnoreDataMember] public bool CheckInComplete { get { return checkInComplete; } set { checkInComplete = value; } }
		[IgnoreDataMember] public bool MedicalTreatmentAvailable { get { return medicalTreatmentAvailable; } set { medicalTreatmentAvailable = value; } }

		[IgnoreDataMember] public int LastShownWellBeing { get { return lastShownWellBeing; } set { lastShownWellBeing = value; } }
		[IgnoreDataMember] public int LastShownHygiene { get { return lastShownHygiene; } set { lastShownHygiene = value; } }
		[IgnoreDataMember] public int LastShownFun { get { return lastShownFun; } set { lastShownFun = value; } }
		[IgnoreDataMember] public int LastShownHealth { get { return lastShownHealth; } set { lastShownHealth = value; } }
		[IgnoreDataMember] public int LastShownEnergy { get { return lastShownEnergy; } set { lastShownEnergy = value; } }
		[IgnoreDataMember] public int LastShownMissionProgress { get { return lastShownMissionProgress; } set { lastShownMissionProgress = value; } }
		[IgnoreDataMember] public CatHealthType LastShownHealthStatus { get { return lastShownHealthStatus; } set { lastShownHealthStatus = value; } }
		#endregion

		/// <summary>
		/// Fills a new guest from the mission's rolls: name, gender and look, its box, the stay and
		/// the start properties. The cat file starts from these values.
		/// </summary>
		public void Initialize(string name, Gender gender, CatVariation variation, CatBox catBox, MissionRecord missionRecord, CatProperties properties)
		{
			this.name = name;
			this.gender = gender;
			this.variation = variation;
			// With no variation, the id becomes 0 and the type becomes CatType.None.
			this.variationId = variation ? variation.Id : 0;
			this.type = variation ? variation.CatType : CatType.None;
			this.catBoxId = catBox ? catBox.Id : 0;
			this.missionRecord = missionRecord;

			this.favoriteToy = properties.favoriteToy;
			this.healthStatus = properties.healthStatus;
			// The values are written to the fields directly, so no change event fires while the
			// record is being set up.
			this.wellBeing = ClampProperty(properties.wellBeing);
			this.hygiene = ClampProperty(properties.hygiene);
			this.fun = ClampProperty(properties.fun);
			this.health = ClampProperty(properties.health);
			this.energy = ClampProperty(properties.energy);

			this.currentDay = 1;
			this.checkInComplete = false;
			// A cat that arrives sick can be treated from its first day.
			this.medicalTreatmentAvailable = healthStatus != CatHealthType.None;

			// Each last-shown value starts equal to the current one, so nothing counts as changed
			// the first time the cat is shown.
			this.lastShownWellBeing = wellBeing;
			this.lastShownHygiene = hygiene;
			this.lastShownFun = fun;
			this.lastShownHealth = health;
			this.lastShownEnergy = energy;
			// Must run after the properties above are set, because MissionProgress reads them.
			this.lastShownMissionProgress = MissionProgress;
			this.lastShownHealthStatus = healthStatus;
		}

		/// <summary>
		/// Next day of the stay: the night restores energy (more when the cat ate and drank), the
		/// day's flags are cleared and a sick cat can be treated again.
		/// </summary>
		public void IncreaseDay()
		{
			currentDay++;

			// Example: with both bonus flags set, regeneration is EnergyRegeneration + 2 ×
			// EnergyBonus; with neither set, it is EnergyRegeneration alone.
			int regeneration = GameConfiguration.EnergyRegeneration;
			if (energyBonusFeeding)
			{
				regeneration += GameConfiguration.EnergyBonus;
			}
			if (energyBonusDrinking)
			{
				regeneration += GameConfiguration.EnergyBonus;
			}
			energyBonusFeeding = false;
			energyBonusDrinking = false;
			hasCleanedLitter = false;
			medicalTreatmentAvailable = healthStatus != CatHealthType.None;

			// Goes through the Energy setter, so the value is clamped and OnEnergyChanged fires.
			// This runs last, so listeners see the day's flags already reset.
			Energy += regeneration;
		}

		/// <summary>
		/// The stay is over once the cat has been here for all of the mission's days.
		/// </summary>
		public bool HasCompletedMission()
		{
			// With missionDays 3, the stay is complete after two IncreaseDay calls (day 3). A
			// record with no mission is never complete.
			return missionRecord != null && currentDay >= missionRecord.missionDays;
		}

		private int GetPropertyValue(CatPropertyType property)
		{
			switch (property)
			{
				case CatPropertyType.WellBeing:
					return wellBeing;
				case CatPropertyType.Hygiene:
					return hygiene;
				case CatPropertyType.Fun:
					return fun;
				case CatPropertyType.Health:
					return health;
				case CatPropertyType.Energy:
					return energy;
			}
			// An unhandled property type reads as 0. In MissionProgress, such a target adds 0
			// unless its target value is 0 or below.
			return 0;
		}

		public string GetLocalizedName()
		{
			return Localizer.Get(name);
		}

		public string GetLocalizedMissionType()
		{
			return Mission.GetLocalizedType(missionRecord.missionType);
		}

		public string GetLocalizedMissionBriefing()
		{
			Mission mission = MonoBehaviourSingleton<MissionManager>.Instance.GetMission(missionRecord.missionId);
			// The briefing is empty when no mission matches the id. Either way it is passed to
			// Substitute with the {CATNAME} token and the localized name.
			string briefing = mission ? Localizer.Get(mission.Briefing) : string.Empty;
			return briefing.Substitute("{CATNAME}", GetLocalizedName());
		}

		public static string GetLocalizedType(CatType type)
		{
			// The key is built from the enum member's name, so renaming a CatType member changes
			// which text is shown.
			return Localizer.Get("Cat.Type." + type.ToString());
		}

		public static string GetLocalizedType(CatHealthType type)
		{
			return Localizer.Get("Cat.Health." + type.ToString());
		}

		private static int ClampProperty(int value)
		{
			return Mathf.Clamp(value, 0, GameConfiguration.MaxCatPropertyValue);
		}
	}
}
