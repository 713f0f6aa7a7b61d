/*
 * Runs the mission flow: at startup it loads the player record, merges any cloud copy, loads the
 * world and either starts the tutorial's first mission or reopens the game view. Each day start
 * offers random missions for free cat boxes one at a time in StartMissions, waiting on
 * CheckInPending between offers. Each day end walks cats with completed missions through result
 * dialogs, rewards and level-up checks in CompleteMissions. Mission choice filters the missions
 * array by hotel stars, uniqueness, player progress and cat type, and dialog steps chain through
 * callbacks that set flags the coroutines poll.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CatHotel.UI;
using CatHotel.MiniGames;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/Logic/Missions/Mission Manager")]
	public class MissionManager : MonoBehaviourSingleton<MissionManager>
	{
		[Header("Sounds")]
		[SerializeField]
		private AudioObject earnedCreditsSound;
		[SerializeField]
		private AudioObject earnedXPSound;

		[Header("Mission")]
		[SerializeField]
		private Mission firstMission;
		[SerializeField]
		private Mission secondMission;
		[SerializeField]
		private Mission[] missions;

		[Header("Reward")]
		[SerializeField]
		private MissionReward oneStarReward = new MissionReward(100, 100);
		[SerializeField]
		private MissionReward twoStarReward = new MissionReward(200, 200);
		[SerializeField]
		private MissionReward threeStarReward = new MissionReward(300, 300);
		[SerializeField]
		private MissionReward fourStarReward = new MissionReward(400, 400);
		[SerializeField]
		private MissionReward fiveStarReward = new MissionReward(500, 500);

		/// <summary>
		/// Per-mission hooks used by OnStartedMission, OnFinishedQuest and OnCompletedMission;
		/// filled by AddMissionScript.
		/// </summary>
		private Dictionary<Mission, MissionScript> missionScripts = new Dictionary<Mission, MissionScript>();

		public Mission[] Missions { get { return missions; } }

		public Mission FirstMission { get { return firstMission; } }
		public Mission SecondMission { get { return secondMission; } }

		public MissionReward OneStarReward { get { return oneStarReward; } }
		public MissionReward TwoStarReward { get { return twoStarReward; } }
		public MissionReward ThreeStarReward { get { return threeStarReward; } }
		public MissionReward FourStarReward { get { return fourStarReward; } }
		public MissionReward FiveStarReward { get { return fiveStarReward; } }

		/// <summary>
		/// StartMissions offers the next mission only once this turns false.
		/// </summary>
		public bool CheckInPending { get; set; }

		public IEnumerator StartGame()
		{
			// Cleared by the LoadRecord callback; the loop yields frame by frame until then, so
			// nothing below runs before the record and any cloud merge are ready.
			bool loadingCloud = true;
			LocalPlayer.Instance.LoadRecord(() =>
			{
				PlayerRecord cloudRecord = CloudSave.GetPlayerRecord("PlayerRecord");
				if (cloudRecord != null)
				{
					LocalPlayer.Instance.Record.MergeRecord(cloudRecord);
					LocalPlayer.Instance.SavePlayer();
				}
				loadingCloud = false;
			});
			while (loadingCloud)
			{
				yield return null;
			}

			if (LocalPlayer.Instance.IsTutorial)
			{
				LocalPlayer.Instance.DoReset();
			}

			LocalPlayer.Instance.LoadWorld();
			yield return new WaitForSeconds(0.5f);

			if (LocalPlayer.Instance.IsTutorial)
			{
				StartNewGame();
			}
			else
			{
				TutorialManager.Instance.CurrentTutorialStep = TutorialStep.Finished;
				UIShutterMask.Instance.HideCurrentMenu = false;
				// When the shutter is hiding it is shown again and the game view is swapped in
				// under it before it hides; otherwise the view is activated and the shutter hidden
				// directly.
				if (UIShutterMask.Instance.IsHiding)
				{
					UIShutterMask.Instance.Show(null, () =>
					{
						MenuManager.Instance.ActivateMenu("GameView", null, MenuDeactivationType.Deactivate);
						UIShutterMask.Instance.Hide(() =>
						{
							UIShutterMask.Instance.HideCurrentMenu = true;
							// Once the shutter is down, exactly two finished missions and no
							// active cats start a day at once, which fills free boxes through
							// OnDayStarted.
							if (LocalPlayer.Instance.Record.NumberOfFinishedMissions() == 2 && LocalPlayer.Instance.Record.ActiveCats.Count == 0)
							{
								OnDayStarted(null);
							}
						});
					});
				}
				else
				{
					MenuManager.Instance.ActivateMenu("GameView", null, MenuDeactivationType.Deactivate);
					UIShutterMask.Instance.Hide(() =>
					{
						UIShutterMask.Instance.HideCurrentMenu = true;
						if (LocalPlayer.Instance.Record.NumberOfFinishedMissions() == 2 && LocalPlayer.Instance.Record.ActiveCats.Count == 0)
						{
							OnDayStarted(null);
						}
					});
				}
			}
		}

		public void StartNewGame()
		{
			// The first mission always goes into box 1 without a dialog, so the callback runs at
			// once with accepted true; the tutorial step then picks tutorial or check-in mode for
			// the medical mini game.
			CatBox catBox = CatBox.FindCatBoxWithId(1);
			StartMission(LocalPlayer.Instance, firstMission, catBox, CatType.None, false, (record, accepted) =>
			{
				CheckInPending = true;
				TutorialManager.Instance.CurrentTutorialStep = TutorialManager.Instance.FirstStep;
				if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Welcome)
				{
					TutorialManager.Reset();
					record.CatAgent.Animation.EnableTutorial(true);
					MiniGameManager.GetMiniGame<MiniGameMedical>().MedicalMiniGameType = MedicalMiniGameType.Tutorial;
				}
				else
				{
					MiniGameManager.GetMiniGame<MiniGameMedical>().MedicalMiniGameType = MedicalMiniGameType.CheckIn;
				}
				MiniGameManager.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameMedical>(), record.CatAgent);
			});
		}

		protected override void OnStart()
		{
			base.OnStart();
			// LoadGame waits one frame, so StartGame begins on the frame after OnStart.
			Coroutine.Create(LoadGame());
		}

		IEnumerator LoadGame()
		{
			yield return null;

			Coroutine.Create(StartGame());
		}

		/// <summary>
		/// Linear search by Id; null slots are logged and skipped, and an unknown id logs an error
		/// and returns null.
		/// </summary>
		public Mission GetMission(int id)
		{
			int length = missions.Length;
			for (int i = 0; i < length; ++i)
			{
				Mission quest = missions[i];
				if (quest)
				{
					if (quest.Id == id)
					{
						return quest;
					}
				}
				else
				{
					Debug.LogError("Null mission found at " + i);
				}
			}
			Debug.LogError("Mission with id " + id + " can not be found!");
			return null;
		}

		public Mission[] GetMissionsByType(MissionType type)
		{
			List<Mission> missionList = new List<Mission>();
			int length = missions.Length;
			for (int i = 0; i < length; ++i)
			{
				Mission mission = missions[i];
				if (mission && mission.Type == type)
				{
					missionList.Add(mission);
				}
			}
			return missionList.ToArray();
		}

		/// <summary>
		/// Unique missions are preferred; only when none qualify does it draw from GetMissions
		/// without unique ones. Integer Random.Range excludes the upper bound, keeping the index in
		/// range. Returns null when both pools are empty.
		/// </summary>
		public Mission GetRandomMission(PlayerRecord playerRecord, List<Mission> ignoreList, CatType cattype = CatType.None)
		{
			Mission randomQuest = null;
			Mission[] availableRandomQuests = GetUniqueMissions(playerRecord, ignoreList, cattype);
			if (availableRandomQuests.Length > 0)
			{
				randomQuest = availableRandomQuests[UnityEngine.Random.Range(0, availableRandomQuests.Length)];
			}
			else
			{
				Mission[] missions = GetMissions(playerRecord, false, ignoreList, cattype);
				if (missions.Length > 0)
				{
					randomQuest = missions[UnityEngine.Random.Range(0, missions.Length)];
				}
			}
			return randomQuest;
		}

		/// <summary>
		/// A mission qualifies only if it is unique, within the player's hotel stars, not in
		/// ignoreList, and neither finished nor active for this player.
		/// </summary>
		Mission[] GetUniqueMissions(PlayerRecord playerRecord, List<Mission> ignoreList, CatType catType = CatType.None)
		{
			List<Mission> missionList = new List<Mission>();
			int length = missions.Length;
			for (int i = 0; i < length; ++i)
			{
				Mission mission = missions[i];
				// A None argument takes each mission's own type, so every mission passes the type
				// filter.
				CatType missionCatType = catType == CatType.None ? mission.CatType : catType;
				// The mask test requires the mission to carry every bit of the requested cat type;
				// a mission flagged for two types passes for either one alone.
				if (mission.Difficulty <= playerRecord.HotelStars
					&& mission.IsUnique 
					&& !ignoreList.Contains(mission)
					&& !playerRecord.HasFinishedMission(mission)
					&& !playerRecord.IsMissionActive(mission)
					&& (mission.CatType & missionCatType) == missionCatType)
				{
					missionList.Add(mission);
				}
			}
			return missionList.ToArray();
		}

		public Mission[] GetMissions(PlayerRecord playerRecord, bool includeUnique, List<Mission> ignoreList, CatType catType = CatType.None)
		{
			List<Mission> missionList = new List<Mission>();
			int length = missions.Length;
			for (int i = 0; i < length; ++i)
			{
				Mission mission = missions[i];
				CatType missionCatType = catType == CatType.None ? mission.CatType : catType;
				if (mission.Difficulty <= playerRecord.HotelStars)
				{
					// Non-unique missions always pass here; unique ones pass only when
					// includeUnique is true and the player has not finished them.
					if (!mission.IsUnique || (includeUnique && !playerRecord.HasFinishedMission(mission)))
					{
						if (!ignoreList.Contains(mission) && (mission.CatType & missionCatType) == missionCatType)
						{
							missionList.Add(mission);
						}
					}
				}
			}
			return missionList.ToArray();
		}

		/// <summary>
		/// Builds a new CatRecord from the mission's data and either offers it through the start
		/// dialog or starts it directly. A None catType is resolved by the mission from the
		/// player's unlocked cat types; the first mission's cat gets no favorite toy and the
		/// second's needs a vaccination.
		/// </summary>
		public void StartMission(Player player, Mission mission, CatBox catBox, CatType catType = CatType.None, bool showDialog = true, Action<CatRecord, bool> onCompleted = null)
		{
			MissionRecord missionRecord = mission.GetMissionRecord();
			if(catType == CatType.None)
				catType = mission.GetCatType(player.Record.UnlockedCatType);
			Gender catGender = mission.GetGender();
			string catName = mission.GetCatName(catGender);
			CatVariation variation = mission.GetVariation(catType);
			CatProperties catProperties = mission.GetCatProperties(missionRecord.difficulty, missionRecord.missionTarget);

			if(mission == firstMission)
			{
				catProperties.favoriteToy = CatToyType.None;
			}

			if (mission == secondMission)
			{
				catProperties.healthStatus = CatHealthType.Vaccination;
			}

			CatRecord catRecord = new CatRecord();
			catRecord.Initialize(catName, catGender, variation, catBox, missionRecord, catProperties);

			// With the dialog, onCompleted gets the dialog's accept result and the CatsOfType
			// quest counter grows only on accept; without it the mission starts on the player at
			// once and onCompleted always gets true.
			if (showDialog)
			{
				UIMissionStartDialog.Instance.Show(catRecord, player, (accepted) =>
				{
					if (accepted)
					{
						GlobalQuestManager.Instance.ProcessValueChange(GlobalQuestTargetType.CatsOfType, 1, (int)catType, catType.ToString());
					}
					if (onCompleted != null)
					{
						onCompleted(catRecord, accepted);
					}
				});
			}
			else
			{
				player.StartMission(catRecord);
				GlobalQuestManager.Instance.ProcessValueChange(GlobalQuestTargetType.CatsOfType, 1, (int)catType, catType.ToString());
				if (onCompleted != null)
				{
					onCompleted(catRecord, true);
				}
			}
		}

		/// <summary>
		/// Returns false when no script is registered for the mission.
		/// </summary>
		public bool OnStartedMission(Mission mission)
		{
			MissionScript script;
			if (missionScripts.TryGetValue(mission, out script))
			{
				script.OnMissionStarted(mission);
				return true;
			}
			return false;
		}

		public bool OnFinishedQuest(Mission mission)
		{
			MissionScript script;
			if (missionScripts.TryGetValue(mission, out script))
			{
				script.OnMissionFinished(mission);
				return true;
			}
			return false;
		}

		public bool OnCompletedMission(Mission mission)
		{
			MissionScript script;
			if (missionScripts.TryGetValue(mission, out script))
			{
				script.OnMissionCompleted(mission);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stores a fresh script for the mission, replacing any earlier one; an unknown id leaves
		/// only GetMission's error log.
		/// </summary>
		void AddMissionScript<T>(int questId) where T : MissionScript, new()
		{
			Mission mission = GetMission(questId);
			if (mission)
			{
				missionScripts[mission] = new T();
			}
		}

		public void OnDayEnded(Action onCompleted)
		{
			// Collects every scene cat whose mission is complete, in FindAllCats order;
			// CompleteMissions then handles them one at a time before onCompleted.
			Queue<CatRecord> completedCats = new Queue<CatRecord>();
			CatAgent[] cats = CatAgent.FindAllCats();
			int length = cats.Length;
			for (int i = 0; i < length; ++i)
			{
				CatRecord catRecord = cats[i].Record;
				if (catRecord.HasCompletedMission())
				{
					completedCats.Enqueue(catRecord);
				}
			}
			Coroutine.Create(CompleteMissions(completedCats, onCompleted));
		}

		public void OnDayStarted(Action onCompleted = null)
		{
			LocalPlayer.Instance.OnDayStarted();

			// Free boxes are collected before any tutorial message, so the queue holds the boxes
			// empty when the day starts.
			var freeCatBoxs = FindFreeBoxes();
			Action afterMessage;
            // The tutorial step picks the branch: Regeneration enters box 1 after a message,
            // StartDay offers the second mission in box 1 after two messages, FirstStar only
            // reopens the game view, and otherwise missions start for the free boxes, preceded by
            // a new global quest when none runs, its delay is over and the tutorial is finished.
            if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Regeneration)
            {
                afterMessage = () =>
                {
                    var catBox = CatBox.FindCatBoxWithId(1);
                    catBox.EnterCatBox();
                };
                UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Regeneration.1"), 1, false, afterMessage);

            }
            else if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.StartDay)
			{
				afterMessage = () =>
				{
					UIMentorMessageBox.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Sickness.2"), 1, false, () =>
					{
						var catBox = CatBox.FindCatBoxWithId(1);
						StartMission(LocalPlayer.Instance, secondMission, catBox, CatType.None, true, (record, accepted) =>
						{
							CheckInPending = true;
							MiniGameManager.GetMiniGame<MiniGameMedical>().MedicalMiniGameType = MedicalMiniGameType.CheckIn;
							MiniGameManager.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameMedical>(), record.CatAgent);
						});
					});
				};
				UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Sickness.1"), 1, false, null, null, afterMessage);
			}
			else if(TutorialManager.Instance.CurrentTutorialStep == TutorialStep.FirstStar)
			{
				MenuManager.Instance.ActivateMenu("GameView", null, MenuDeactivationType.Deactivate);
				if (onCompleted != null)
				{
					onCompleted();
				}
			}
            else if (LocalPlayer.Instance.Record.CurrentGlobalQuest == null && GlobalQuestManager.Instance.CurrentQuestDelay <= 0
				&& TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished)
            {
                var globalQuest = GlobalQuestManager.Instance.GetNextGlobalQuest();
                // StartMissions follows either way; a started quest first shows its flavour text
                // and quest dialog.
                GlobalQuestManager.Instance.StartGlobalQuest(globalQuest, (questStarted) =>
                {
                    if (questStarted)
                    {
                        UIMentorMessageBox.Instance.Show(Localizer.Get(globalQuest.FlavourText), 1, true, 
                            () => { 
                                UIGlobalQuestDialog.Instance.Show(LocalPlayer.Instance.Record.CurrentGlobalQuest, GlobalQuestState.Progress, false, () =>
                                {
                                    Coroutine.Create(StartMissions(freeCatBoxs, onCompleted));
                                }); });
                    }
                    else
                    {
                        Coroutine.Create(StartMissions(freeCatBoxs, onCompleted));
                    }
                });
            }
            else
			{
				Coroutine.Create(StartMissions(freeCatBoxs, onCompleted));
			}
		}

		/// <summary>
		/// Scans every CatBox in the scene sorted by ascending Id, so lower ids are filled first,
		/// and queues only unlocked empty boxes; the queue may be empty.
		/// </summary>
		public static Queue<CatBox> FindFreeBoxes()
		{
			Queue<CatBox> emptyBoxes = new Queue<CatBox>();
			{
				CatBox[] boxes = FindObjectsOfType<CatBox>();
				Array.Sort(boxes, (a, b) => {return a.Id.CompareTo(b.Id);});
				int boxesLength = boxes.Length;
				for (int i = 0; i < boxesLength; ++i)
				{
					CatBox box = boxes[i];
					if (box.IsUnlocked && box.IsEmpty)
					{
						emptyBoxes.Enqueue(box);
					}
				}
			}

			return emptyBoxes;
		}

		/// <summary>
		/// missionsToStart counts attempts, not filled boxes: it drops once per attempt, whether
		/// the offer is accepted, declined or no mission is found. A declined mission joins
		/// skippedMissions and its box stays at the queue front, so the next attempt offers that
		/// box a different mission.
		/// </summary>
		IEnumerator StartMissions(Queue<CatBox> catBoxes, Action onCompleted)
		{
			bool display = false;
			CheckInPending = false;
			List<Mission> skippedMissions = new List<Mission>();
			int missionsToStart = catBoxes.Count;
			while (missionsToStart > 0 || display)
			{
				if (!display)
				{
					display = true;

					CatBox catBox = catBoxes.Peek();
					missionsToStart -= 1;
					Mission mission = null;
					CatType catType = CatType.None;
					mission = GetRandomMission(LocalPlayer.Instance.Record, skippedMissions, catType);
					if (mission != null)
					{
						// A decline clears this in the callback; after an accept the wait lasts
						// until the property is cleared elsewhere.
						CheckInPending = true;
						var startMission = new Action<CatRecord, bool>((catRecord, accepted) =>
						{
							if (accepted)
							{ 
								// Only an accepted box leaves the queue, and its cat goes straight
								// to the check-in mini game.
								catBoxes.Dequeue();
								MiniGameManager.GetMiniGame<MiniGameMedical>().MedicalMiniGameType = MedicalMiniGameType.CheckIn;
								MiniGameManager.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameMedical>(), catBox.Cat);
							}
							else
							{
								skippedMissions.Add(mission);
								CheckInPending = false;
								display = false;
							}
						});
						StartMission(LocalPlayer.Instance, mission, catBox,catType, true, startMission);

						while(CheckInPending)
						{
							yield return null;
						}
						display = false;
					}
					else
					{
						display = false;
					}
				}
				else
				{
					yield return null;
				}
			}

			yield return new WaitForEndOfFrame();
			MenuManager.Instance.ActivateMenu("GameView", null, MenuDeactivationType.Deactivate);
			if (onCompleted != null)
			{
				onCompleted();
			}
		}

		/// <summary>
		/// With no completed cats only the global quest progress is checked before onCompleted.
		/// Otherwise display stays true until each cat's chain of result dialog, level-up check and
		/// global quest check ends, so cats are handled one after another and onCompleted runs
		/// after the last chain.
		/// </summary>
		IEnumerator CompleteMissions(Queue<CatRecord> completedCats, Action onCompleted)
		{
			int numberOfCompletedMission = completedCats.Count;
			if (numberOfCompletedMission == 0)
			{
                GlobalQuestManager.Instance.CheckGlobalQuestProgress(() => {
                    if (onCompleted != null)
                    {
                        onCompleted();
                    }
                });
			}
			else
			{
				bool display = false;
				while (completedCats.Count > 0 || display)
				{
					if (!display)
					{
						display = true;
						CatRecord catRecord = completedCats.Dequeue();
						MissionResult result = new MissionResult(catRecord);
						
						// Shared by both dialog callbacks: the second stores the reward outcome
						// and the first passes whatever is stored at that time to CheckLevelUp.
						PlayerProgressResult progressResult = PlayerProgressResult.None;
						UIMissionResultDialog.Instance.Show(result, () =>
						{
							CheckLevelUp(progressResult, () =>
							{
                                GlobalQuestManager.Instance.CheckGlobalQuestProgress(() => {
									display = false;
								});
							});
						}, () =>
						{
							progressResult = AwardMissionReward(catRecord, result);
						});
					}
					else
					{
						yield return null;
					}
				}
				if (onCompleted != null)
				{
					onCompleted();
				}
			}
		}

		/// <summary>
		/// Plays the XP and credits sounds when assigned; the returned progress flags come from
		/// LocalPlayer.FinishMission.
		/// </summary>
		private PlayerProgressResult AwardMissionReward(CatRecord catRecord, MissionResult result)
		{
			if (earnedXPSound)
			{
				AudioManager.Play(earnedXPSound);
			}

			if (earnedCreditsSound)
			{
				AudioManager.Play(earnedCreditsSound);
			}

			return LocalPlayer.Instance.FinishMission(catRecord, result);
		}

		private void CheckLevelUp(PlayerProgressResult progressResult, Action onComplete = null)
		{
			// LevelUp is tested as a flag, so it is found alongside other progress flags. Without
			// it onComplete runs at once; with it, FreeMode advances to LevelUP and onComplete
			// waits for the dialog and the review request check.
			if ((progressResult & PlayerProgressResult.LevelUp) == PlayerProgressResult.LevelUp)
			{
				if(TutorialManager.Instance.CurrentTutorialStep == TutorialStep.FreeMode)
				{
					TutorialManager.Instance.CurrentTutorialStep = TutorialStep.LevelUP;
				}
				UILevelUpDialog.Instance.Show(LocalPlayer.Instance, () =>
				{
					PushNotificationManager.CheckForReviewRequest(onComplete);
				});
			}
			else if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// All postcards but the last are shown without a callback and onComplete is tied to the
		/// last; with three postcards, onComplete runs from the third one's callback, and with none
		/// it is called directly.
		/// </summary>
		private void CheckAndShowPostcards(CatRecord catRecord, Action onComplete = null)
		{
			List<PostcardID> postcardsToShow = GetPostcardsToShow(catRecord);
			int numberOfPostcards = postcardsToShow.Count;
			for (int i = 0; i < numberOfPostcards - 1; i++)
			{
				PostcardManager.instance.ShowPostcard(postcardsToShow[i]);
			}
			if (numberOfPostcards > 0)
			{
				PostcardManager.instance.ShowPostcard(postcardsToShow[numberOfPostcards - 1], null, null, () =>
				{
					if (onComplete != null)
					{
						onComplete();
					}
				});
			}
			else if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Holds at most one entry: a postcard only for the player's first finished mission of this
		/// cat's mission type, and only when the manager returns a valid id.
		/// </summary>
		private List<PostcardID> GetPostcardsToShow(CatRecord catRecord)
		{
			List<PostcardID> postcardsToShow = new List<PostcardID>();


			int numberOfTypeFinished = LocalPlayer.Instance.Record.NumberOfFinishedMissions(catRecord.MissionRecord.missionType);
			if (numberOfTypeFinished == 1)
			{
				PostcardID firstMissionPostcardId = PostcardManager.GetPostcardID(null, null, catRecord.MissionRecord.missionType, null);
				if (firstMissionPostcardId != PostcardID.InvalidID)
				{
					postcardsToShow.Add(firstMissionPostcardId);
				}
			}
			return postcardsToShow;
		}
	}
}
