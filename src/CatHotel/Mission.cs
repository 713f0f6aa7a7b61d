using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// A guest template: the kind of stay, who may be offered it, and the rolls that make a new
	/// guest from it (breed, gender, name, look, owner, start properties and target values).
	/// </summary>
	public class Mission : ScriptableObject
	{
		public const int InvalidMissionId = -1;

		[SerializeField]
		private int id = InvalidMissionId;
		[SerializeField]
		private MissionType type = MissionType.Wellbeing;
		[SerializeField]
		private HotelStars difficulty;
		[SerializeField]
		private bool isUnique;
		[SerializeField]
		private bool canBeSkipped = true;
		[SerializeField]
		private MissionMiniGames allowedMiniGames = MissionMiniGames.Care | MissionMiniGames.Medical | MissionMiniGames.Play;

		[Header("Guest")]
		[SerializeField]
		private CatType catType;
		[SerializeField]
		private Gender gender = Gender.Male | Gender.Female;
		[SerializeField]
		private string[] maleNames;
		[SerializeField]
		private string[] femaleNames;
		[SerializeField]
		private CatVariation[] variations;
		[SerializeField]
		private Owner[] owners;
		[SerializeField]
		private CatHealthType diseases;

		[Header("Stay")]
		[SerializeField]
		private string briefing;
		[SerializeField]
		private int days = 5;
		[SerializeField]
		private CatPropertyType targets;
		[SerializeField]
		private List<MissionTargetMapping> targetValues;
		[SerializeField]
		private int minTargetValue = 70;
		[SerializeField]
		private int maxTargetValue = 90;
		[SerializeField]
		private int rewardXP;
		[SerializeField]
		private int rewardCredits;

		public int Id { get { return id; } }
		public MissionType Type { get { return type; } }
		public HotelStars Difficulty { get { return difficulty; } }
		public bool IsUnique { get { return isUnique; } }
		public bool CanBeSkipped { get { return canBeSkipped; } }
		/// <summary>The breeds this mission accepts, as a mask.</summary>
		public CatType CatType { get { return catType; } }
		/// <summary>Localization key of the briefing on the mission start dialog.</summary>
		public string Briefing { get { return briefing; } }

		public static string GetLocalizedType(MissionType type)
		{
			return Localizer.Get("Mission.Type." + type.ToString());
		}

		public bool IsMiniGameAllowed(MissionMiniGames miniGame)
		{
			return (allowedMiniGames & miniGame) == miniGame;
		}

		/// <summary>
		/// A fresh record of the stay: owner, targets with their values, days and rewards.
		/// Targets without an explicit value get one rolled between the minimum and maximum.
		/// </summary>
		public MissionRecord GetMissionRecord()
		{
			MissionRecord record = new MissionRecord();
			record.missionId = id;
			record.missionType = type;
			record.difficulty = difficulty;
			record.missionDays = days;
			record.missionTarget = targets;
			record.rewardXP = rewardXP;
			record.rewardCredits = rewardCredits;

			if (owners.Length > 0)
			{
				Owner owner = owners[Random.Range(0, owners.Length)];
				record.owner = new OwnerRecord(owner.Id, owner.Name);
			}
			else
			{
				record.owner = new OwnerRecord();
			}

			record.missionTargetValues = new List<MissionTargetMapping>();
			foreach (CatPropertyType target in GetFlags((int)targets))
			{
				MissionTargetMapping mapping = new MissionTargetMapping();
				mapping.target = target;
				mapping.value = Random.Range(minTargetValue, maxTargetValue + 1);
				for (int i = 0; i < targetValues.Count; ++i)
				{
					if (targetValues[i].target == target)
					{
						mapping.value = targetValues[i].value;
					}
				}
				record.missionTargetValues.Add(mapping);
			}
			return record;
		}

		/// <summary>
		/// One breed out of those this mission accepts that the player has unlocked; a mission that
		/// names none takes any unlocked breed.
		/// </summary>
		public CatType GetCatType(CatType unlockedMask)
		{
			CatType accepted = catType == CatType.None ? unlockedMask : catType & unlockedMask;
			if (accepted == CatType.None)
			{
				accepted = catType;
			}
			List<CatType> breeds = GetFlags<CatType>((int)accepted);
			return breeds.Count > 0 ? breeds[Random.Range(0, breeds.Count)] : CatType.None;
		}

		public Gender GetGender()
		{
			List<Gender> genders = GetFlags<Gender>((int)gender);
			return genders.Count > 0 ? genders[Random.Range(0, genders.Count)] : Gender.Female;
		}

		/// <summary>
		/// A name (localization key) for a cat of this gender.
		/// </summary>
		public string GetCatName(Gender catGender)
		{
			string[] names = catGender == Gender.Male ? maleNames : femaleNames;
			return names.Length > 0 ? names[Random.Range(0, names.Length)] : string.Empty;
		}

		/// <summary>
		/// One of the mission's looks for this breed, or null when it has none.
		/// </summary>
		public CatVariation GetVariation(CatType breed)
		{
			List<CatVariation> matching = new List<CatVariation>();
			for (int i = 0; i < variations.Length; ++i)
			{
				if (variations[i] && variations[i].CatType == breed)
				{
					matching.Add(variations[i]);
				}
			}
			return matching.Count > 0 ? matching[Random.Range(0, matching.Count)] : null;
		}

		/// <summary>
		/// Start values of a new guest. Properties that are targets of the stay start low (lower
		/// with each star of difficulty), the others start fair; a sick cat starts with low
		/// health. The favourite toy and the illness (out of the mission's diseases) are rolled.
		/// </summary>
		public CatProperties GetCatProperties(HotelStars missionDifficulty, CatPropertyType missionTargets)
		{
			CatProperties properties = new CatProperties();
			List<CatToyType> toys = new List<CatToyType> { CatToyType.Teaser, CatToyType.Laserpointer, CatToyType.Smasher };
			properties.favoriteToy = toys[Random.Range(0, toys.Count)];

			List<CatHealthType> illnesses = GetFlags<CatHealthType>((int)diseases);
			properties.healthStatus = illnesses.Count > 0 ? illnesses[Random.Range(0, illnesses.Count)] : CatHealthType.None;

			int malus = 5 * (int)missionDifficulty;
			properties.wellBeing = GetStartValue(CatPropertyType.WellBeing, missionTargets, malus);
			properties.hygiene = GetStartValue(CatPropertyType.Hygiene, missionTargets, malus);
			properties.fun = GetStartValue(CatPropertyType.Fun, missionTargets, malus);
			properties.health = properties.healthStatus != CatHealthType.None ? Random.Range(30, 51) : GetStartValue(CatPropertyType.Health, missionTargets, malus);
			properties.energy = GameConfiguration.MaxCatPropertyValue;
			return properties;
		}

		private static int GetStartValue(CatPropertyType property, CatPropertyType missionTargets, int malus)
		{
			if ((missionTargets & property) == property)
			{
				return Random.Range(30, 51) - malus;
			}
			return Random.Range(60, 81);
		}

		private static List<CatPropertyType> GetFlags(int mask)
		{
			return GetFlags<CatPropertyType>(mask);
		}

		/// <summary>
		/// The single bits set in the mask, as values of T.
		/// </summary>
		private static List<T> GetFlags<T>(int mask) where T : struct
		{
			List<T> result = new List<T>();
			for (int bit = 0; bit < 31; ++bit)
			{
				int flag = 1 << bit;
				if ((mask & flag) != 0)
				{
					result.Add((T)(object)flag);
				}
			}
			return result;
		}
	}
}
