/*
 * Switches the game between mini-game modes using a fixed table of allowed from/to pairs. Each
 * pair is bound to a handler that drives the camera, the menus and the shutter mask for that
 * change. StartMiniGame first asks the new mini game's CheckStart, then Transit looks up the pair,
 * sets CurrentMiniGame and runs the transition. The handlers hand an onCompleted callback the
 * target once their asynchronous camera or shutter steps finish. A null mini game stands for "no
 * mini game" on either end of a pair. Static helpers find mini-game instances by field type
 * through reflection and turn a MiniGameType into a localized name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CatHotel.UI;
using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// Each mini game exists as exactly one serialized field. GetMiniGame(Type) resolves a type to
	/// the first matching field, so adding a second field of the same type would make lookups by
	/// that type ambiguous.
	/// </summary>
	public sealed class MiniGameManager : MonoBehaviourSingleton<MiniGameManager>
	{
		/// <summary>
		/// Localization keys read by GetLocalizedTargetTypeName. A MiniGameType without an entry
		/// here makes that method log a warning and return null.
		/// </summary>
		private static Dictionary<MiniGameType, string> miniGameTypeLocaIds = new Dictionary<MiniGameType, string>
		{
			{
				MiniGameType.Medical,
				"MiniGameType.Name.Medical"
			},
			{
				MiniGameType.Care,
				"MiniGameType.Name.Care"
			},
			{
				MiniGameType.PlayLaserpointer,
				"MiniGameType.Name.Laserpointer"
			},
			{
				MiniGameType.PlaySmasher,
				"MiniGameType.Name.Smasher"
			},
			{
				MiniGameType.PlayTeaser,
				"MiniGameType.Name.Teaser"
			}
		};

		/// <summary>
		/// These instances are the identities in the transition table. The table captures them in
		/// OnAwake and GetTransition compares them by reference, so assigning a new object to one
		/// of these fields afterwards leaves the table pointing at the old one.
		/// </summary>
		[SerializeField]
		private MiniGamePet miniGamePet = new MiniGamePet();

		[SerializeField]
		private MiniGameCatBox miniGameCatBox = new MiniGameCatBox();

		[SerializeField]
		private MiniGameCare miniGameCare = new MiniGameCare();

		[SerializeField]
		private MiniGameOutside miniGameOutside = new MiniGameOutside();

		[SerializeField]
		private MiniGameMedical miniGameMedical = new MiniGameMedical();

		[SerializeField]
		private MiniGamePlay miniGamePlay = new MiniGamePlay();

		/// <summary>
		/// Teaser, Laserpointer and Smasher appear in no transition pair. StartMiniGame with any of
		/// them returns CanNotBeTransit, unless CheckStart has already reported an error.
		/// </summary>
		[SerializeField]
		private MiniGamePlayTeaser miniGamePlayTeaser = new MiniGamePlayTeaser();

		[SerializeField]
		private MiniGamePlayLaserpointer miniGamePlayLaserpointer = new MiniGamePlayLaserpointer();

		[SerializeField]
		private MiniGamePlaySmasher miniGamePlaySmasher = new MiniGamePlaySmasher();

		/// <summary>
		/// Allowed (from, to) pairs, each with its handler, filled once in OnAwake. Each pair
		/// occurs once, so the first match found by GetTransition is the only one.
		/// </summary>
		private List<MiniGameTransition> transitions = new List<MiniGameTransition>();

		/// <summary>
		/// Null means no mini game is running, and the frame callbacks then do nothing. The public
		/// setter bypasses the transition table and its handlers entirely.
		/// </summary>
		public IMiniGame CurrentMiniGame
		{
			get;
			set;
		}

		/// <summary>
		/// Builds the transition graph. From nothing, only CatBox, Outside and Medical can be
		/// entered. CatBox and Outside can re-enter themselves to switch target, and they can
		/// return to nothing. Care and Play can only be left to CatBox, Outside or Pet. Medical can
		/// also return to nothing. Pet can go to CatBox, Outside, Play, Care or Medical, but not to
		/// nothing.
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();
			transitions.Add(new MiniGameTransition(null, miniGameCatBox, HandleNullTransitions));
			transitions.Add(new MiniGameTransition(null, miniGameOutside, HandleNullTransitions));
			transitions.Add(new MiniGameTransition(null, miniGameMedical, HandleNullTransitions));
			transitions.Add(new MiniGameTransition(miniGameCatBox, null, HandleCatBoxTransitions));
			transitions.Add(new MiniGameTransition(miniGameCatBox, miniGameCatBox, HandleCatBoxTransitions));
			transitions.Add(new MiniGameTransition(miniGameCatBox, miniGameCare, HandleCatBoxTransitions));
			transitions.Add(new MiniGameTransition(miniGameCatBox, miniGameMedical, HandleCatBoxTransitions));
			transitions.Add(new MiniGameTransition(miniGameCatBox, miniGamePlay, HandleCatBoxTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, null, HandleOutsideTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, miniGameOutside, HandleOutsideTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, miniGameCare, HandleOutsideTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, miniGameMedical, HandleOutsideTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, miniGamePlay, HandleOutsideTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, miniGameCatBox, HandleOutsideTransitions));
			transitions.Add(new MiniGameTransition(miniGameMedical, null, HandleLeaveMedicalTransitions));
			transitions.Add(new MiniGameTransition(miniGameMedical, miniGameCatBox, HandleLeaveMedicalTransitions));
			transitions.Add(new MiniGameTransition(miniGameMedical, miniGameOutside, HandleLeaveMedicalTransitions));
			transitions.Add(new MiniGameTransition(miniGameCare, miniGameCatBox, HandleLeaveCareTransitions));
			transitions.Add(new MiniGameTransition(miniGameCare, miniGameOutside, HandleLeaveCareTransitions));
			transitions.Add(new MiniGameTransition(miniGamePlay, miniGameCatBox, HandleLeavePlayTransitions));
			transitions.Add(new MiniGameTransition(miniGamePlay, miniGameOutside, HandleLeavePlayTransitions));
			transitions.Add(new MiniGameTransition(miniGameCatBox, miniGamePet, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGameOutside, miniGamePet, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGamePlay, miniGamePet, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGameCare, miniGamePet, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGameMedical, miniGamePet, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGamePet, miniGameCatBox, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGamePet, miniGameOutside, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGamePet, miniGamePlay, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGamePet, miniGameCare, HandlePetTransitions));
			transitions.Add(new MiniGameTransition(miniGamePet, miniGameMedical, HandlePetTransitions));
		}

		/// <summary>
		/// Forwards Unity's per-frame callbacks to whichever mini game is current. Because Transit
		/// switches CurrentMiniGame before any animation runs, the new game already receives these
		/// calls during its entry transition.
		/// </summary>
		private void Update()
		{
			if (CurrentMiniGame != null)
			{
				CurrentMiniGame.Update();
			}
		}

		private void FixedUpdate()
		{
			if (CurrentMiniGame != null)
			{
				CurrentMiniGame.FixedUpdate();
			}
		}

		private void LateUpdate()
		{
			if (CurrentMiniGame != null)
			{
				CurrentMiniGame.LateUpdate();
			}
		}

		/// <summary>
		/// Typed wrapper over GetMiniGame(Type). It returns null for reference types when no field
		/// matches or no manager instance exists.
		/// </summary>
		public static T GetMiniGame<T>() where T : IMiniGame
		{
			return (T)GetMiniGame(typeof(T));
		}

		/// <summary>
		/// Returns null when no manager exists or nothing is running. Otherwise it returns the
		/// current game's GetTarget&lt;T&gt;(), which may itself be null.
		/// </summary>
		public static T GetCurrentTarget<T>() where T : class, IMiniGameTarget
		{
			if (MonoBehaviourSingleton<MiniGameManager>.Instance && MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame != null)
			{
				return MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame.GetTarget<T>();
			}
			return null;
		}

		/// <summary>
		/// Uses reflection on every call and reads the first field that TypeExtension.GetFields
		/// reports for the requested type. The value is read from the live singleton, so it returns
		/// null when the manager instance fails its check.
		/// </summary>
		public static object GetMiniGame(Type type)
		{
			FieldInfo[] fields = TypeExtension.GetFields(typeof(MiniGameManager), type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (fields.Length > 0 && MonoBehaviourSingleton<MiniGameManager>.Instance)
			{
				return fields[0].GetValue(MonoBehaviourSingleton<MiniGameManager>.Instance);
			}
			return null;
		}

		/// <summary>
		/// Errors are flags combined with |=. Passing a null miniGame skips CheckStart and requests
		/// the pair (current, null), which ends the current mini game. For example, from CatBox,
		/// StartMiniGame(null, target) matches the CatBox-to-null pair and returns None. If
		/// CheckStart reports any flag, Transit is never attempted and CurrentMiniGame stays
		/// unchanged.
		/// </summary>
		public MiniGameStartError StartMiniGame(IMiniGame miniGame, IMiniGameTarget target, object context = null)
		{
			MiniGameStartError miniGameStartError = MiniGameStartError.None;
			if (miniGame != null)
			{
				miniGameStartError |= miniGame.CheckStart(target, context);
			}
			if (miniGameStartError == MiniGameStartError.None && !Transit(CurrentMiniGame, miniGame, target, context))
			{
				miniGameStartError |= MiniGameStartError.CanNotBeTransit;
			}
			return miniGameStartError;
		}

		/// <summary>
		/// CurrentMiniGame is switched before transition.Transit runs. A failed lookup returns
		/// false without touching any state.
		/// </summary>
		private bool Transit(IMiniGame from, IMiniGame to, IMiniGameTarget target, object context = null)
		{
			MiniGameTransition transition = GetTransition(from, to);
			if (transition != null)
			{
				CurrentMiniGame = to;
				transition.Transit(target, context);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Waits the given number of seconds in scaled time, then runs the optional callback.
		/// Entering Medical from nothing uses it with one second.
		/// </summary>
		private IEnumerator WaitAndFinishTransition(float time, Action onComplete)
		{
			yield return new WaitForSeconds(time);
			if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Performs the same lookup as Transit but has no side effects.
		/// </summary>
		private bool CanTransit(IMiniGame from, IMiniGame to)
		{
			return GetTransition(from, to) != null;
		}

		/// <summary>
		/// Linear scan over roughly thirty entries. From and To are compared by reference, and a
		/// null argument matches only entries whose end is null.
		/// </summary>
		private MiniGameTransition GetTransition(IMiniGame from, IMiniGame to)
		{
			int count = transitions.Count;
			for (int i = 0; i < count; i++)
			{
				if (transitions[i].From == from && transitions[i].To == to)
				{
					return transitions[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Handles entry from no mini game. CatBox waits for the camera before completing. Outside
		/// starts the camera move with no callback, hides all customizable objects and completes at
		/// once. Medical switches to the medical room's camera.
		/// </summary>
		private void HandleNullTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			if (to is MiniGameCatBox)
			{
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("GameView");
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, true, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
				});
			}
			else if (to is MiniGameOutside)
			{
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, true);
				CustomizableObject.ToggleAllCustomizableObjects(state: false);
				if (onCompleted != null)
				{
					onCompleted(target);
				}
			}
			else if (to is MiniGameMedical)
			{
				// A Medicalroom must exist in the loaded scene. Its camera is read here, before
				// any callback, and the lambdas below capture it.
				Medicalroom medicalroom = UnityEngine.Object.FindObjectOfType<Medicalroom>();
				Camera targetCamera = medicalroom.Camera;
				// GameView is closed only when it is the current menu, and the shutter's
				// HideCurrentMenu flag is set to record which case applied.
				if (MonoBehaviourSingleton<MenuManager>.Instance.currentMenu && MonoBehaviourSingleton<MenuManager>.Instance.currentMenu.name == "GameView")
				{
					MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("GameView");
					MonoBehaviourSingleton<UIShutterMask>.Instance.HideCurrentMenu = true;
				}
				else
				{
					MonoBehaviourSingleton<UIShutterMask>.Instance.HideCurrentMenu = false;
				}
				// When IsHiding is true, the shutter's Show runs first and the camera switch
				// happens in its callback. Otherwise the switch waits one second in a coroutine
				// created with persistBetweenScenes. In both paths onCompleted runs before the
				// shutter's Hide is called.
				if (MonoBehaviourSingleton<UIShutterMask>.Instance.IsHiding)
				{
					MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
					{
						MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Medical);
						MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
						{
							if (onCompleted != null)
							{
								onCompleted(target);
							}
							MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
						});
					});
				}
				else
				{
					Coroutine.Create(WaitAndFinishTransition(1f, delegate
					{
						MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Medical);
						MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
						{
							if (onCompleted != null)
							{
								onCompleted(target);
							}
							MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
						});
					}), persistBetweenScenes: true);
				}
			}
		}

		/// <summary>
		/// Handles leaving CatBox. For the null target, the default view is shown first, then
		/// onCompleted and OnMiniGameCanceled are called. Both calls sit inside the null check, so
		/// the cancel notice fires only when an onCompleted callback was supplied.
		/// </summary>
		private void HandleCatBoxTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			if (to == null)
			{
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowDefaultView(delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
						target.OnMiniGameCanceled(from);
					}
				}, true, true);
				return;
			}
			// CatBox to CatBox is a change of target. The CatBox menu is closed and the camera
			// moves to the new target before completion.
			if (to is MiniGameCatBox)
			{
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameCatBox");
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, true, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
				});
				return;
			}
			// The Care, Medical and Play branches share one sequence: look up the room's camera,
			// close the CatBox menu, show the shutter, set the camera state, apply the room camera
			// without animation, then complete and hide the shutter.
			if (to is MiniGameCare)
			{
				Careroom careroom = UnityEngine.Object.FindObjectOfType<Careroom>();
				Camera targetCamera = careroom.Camera;
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameCatBox");
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Care);
					MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
					{
						if (onCompleted != null)
						{
							onCompleted(target);
						}
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					});
				});
				return;
			}
			if (to is MiniGameMedical)
			{
				Medicalroom medicalroom = UnityEngine.Object.FindObjectOfType<Medicalroom>();
				Camera targetCamera = medicalroom.Camera;
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameCatBox");
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Medical);
					MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
					{
						if (onCompleted != null)
						{
							onCompleted(target);
						}
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					});
				});
				return;
			}
			if (to is MiniGamePlay)
			{
				Playroom playroom = UnityEngine.Object.FindObjectOfType<Playroom>();
				// The play room exposes its camera as RoomCamera rather than Camera.
				Camera targetCamera = playroom.RoomCamera;
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameCatBox");
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Play);
					MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
					{
						if (onCompleted != null)
						{
							onCompleted(target);
						}
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					});
				});
			}
		}

		/// <summary>
		/// Handles leaving Outside, with the same branches as CatBox plus a jump to CatBox.
		/// </summary>
		private void HandleOutsideTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			if (to == null)
			{
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowDefaultView(delegate
				{
					// Re-enables the customizable objects that entering Outside from nothing
					// switched off. This happens only after the default view has been reached.
					CustomizableObject.ToggleAllCustomizableObjects(state: true);
					if (onCompleted != null)
					{
						onCompleted(target);
					}
				}, true, true);
				return;
			}
			if (to is MiniGameOutside)
			{
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameOutside");
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, true, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
				});
				return;
			}
			// Moving from Outside to CatBox uses the same camera move as retargeting within
			// Outside.
			if (to is MiniGameCatBox)
			{
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameOutside");
				MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, true, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
				});
				return;
			}
			if (to is MiniGameCare)
			{
				Careroom careroom = UnityEngine.Object.FindObjectOfType<Careroom>();
				Camera targetCamera = careroom.Camera;
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameOutside");
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Care);
					MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
					{
						if (onCompleted != null)
						{
							onCompleted(target);
						}
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					});
				});
				return;
			}
			if (to is MiniGameMedical)
			{
				Medicalroom medicalroom = UnityEngine.Object.FindObjectOfType<Medicalroom>();
				Camera targetCamera = medicalroom.Camera;
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameOutside");
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Medical);
					MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
					{
						if (onCompleted != null)
						{
							onCompleted(target);
						}
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					});
				});
				return;
			}
			if (to is MiniGamePlay)
			{
				Playroom playroom = UnityEngine.Object.FindObjectOfType<Playroom>();
				Camera targetCamera = playroom.RoomCamera;
				MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameOutside");
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					MonoBehaviourSingleton<IsometricCamera>.Instance.SetState(CameraState.Type.Play);
					MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, animate: false, delegate
					{
						if (onCompleted != null)
						{
							onCompleted(target);
						}
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					});
				});
			}
		}

		/// <summary>
		/// Shared by every pair that involves Pet. It starts the camera move without a callback and
		/// completes immediately, leaving menus and the shutter alone.
		/// </summary>
		private void HandlePetTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, true);
			if (onCompleted != null)
			{
				onCompleted(target);
			}
		}

		/// <summary>
		/// Runs in strict order: the Care menu finishes closing, then the shutter shows, then
		/// onCompleted runs, the camera snaps to the target without animation, and the shutter is
		/// hidden through WaitAndShowInterstitial.
		/// </summary>
		private void HandleLeaveCareTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameCare", delegate
			{
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
					MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, false);
					Coroutine.Create(WaitAndShowInterstitial(3f, delegate
					{
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					}), persistBetweenScenes: true);
				});
			});
		}

		/// <summary>
		/// After the Medical menu closes and the shutter shows, one of three paths is chosen.
		/// During the ChoresOne tutorial step, the camera goes to the target and CheckInPending is
		/// cleared once the shutter has hidden. Otherwise, if a check-in is pending, the default
		/// view is shown instead and the flag is cleared the same way. Otherwise the Care-style
		/// exit runs.
		/// </summary>
		private void HandleLeaveMedicalTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameMedical", delegate
			{
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.ChoresOne)
					{
						MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, false, delegate
						{
							MonoBehaviourSingleton<UIShutterMask>.Instance.Hide(delegate
							{
								MonoBehaviourSingleton<MissionManager>.Instance.CheckInPending = false;
							});
						});
					}
					else if (MonoBehaviourSingleton<MissionManager>.Instance.CheckInPending)
					{
						MonoBehaviourSingleton<IsometricCamera>.Instance.ShowDefaultView(null, true, false);
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide(delegate
						{
							MonoBehaviourSingleton<MissionManager>.Instance.CheckInPending = false;
						});
					}
					else
					{
						MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, false);
						Coroutine.Create(WaitAndShowInterstitial(3f, delegate
						{
							MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
						}), persistBetweenScenes: true);
					}
				});
			});
		}

		/// <summary>
		/// Same sequence as leaving Care, closing the MiniGamePlay menu instead.
		/// </summary>
		private void HandleLeavePlayTransitions(IMiniGame from, IMiniGame to, IMiniGameTarget target, Action<IMiniGameTarget> onCompleted)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGamePlay", delegate
			{
				MonoBehaviourSingleton<UIShutterMask>.Instance.Show(null, delegate
				{
					if (onCompleted != null)
					{
						onCompleted(target);
					}
					MonoBehaviourSingleton<IsometricCamera>.Instance.ShowMiniGameTarget(to, target, false);
					Coroutine.Create(WaitAndShowInterstitial(3f, delegate
					{
						MonoBehaviourSingleton<UIShutterMask>.Instance.Hide();
					}), persistBetweenScenes: true);
				});
			});
		}

		/// <summary>
		/// Returns null and logs a warning for types without a key in miniGameTypeLocaIds.
		/// Otherwise it returns Localizer's result for the key.
		/// </summary>
		public static string GetLocalizedTargetTypeName(MiniGameType targetType)
		{
			if (miniGameTypeLocaIds.TryGetValue(targetType, out var value))
			{
				return Localizer.Get(value);
			}
			Debug.LogWarning("Missing loca id for Mini Game Type: " + targetType);
			return null;
		}

		/// <summary>
		/// Yields a single frame, then runs the optional callback. The exit handlers use it to hide
		/// the shutter one frame after the camera snap.
		/// </summary>
		public IEnumerator WaitAndShowInterstitial(float time, Action onCompleted)
		{
			yield return null;
			if (onCompleted != null)
			{
				onCompleted();
			}
		}
	}
}
