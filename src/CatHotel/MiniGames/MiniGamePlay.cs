namespace CatHotel.MiniGames
{
	using System.Collections;
	using System;
	using UnityEngine;
	using CatHotel.UI;

	[Serializable]
	public class MiniGamePlay : AbstractCatMiniGame
	{
		private MiniGamePlayState currentPlayState;
		private AbstractSubMiniGame<CatAgent> currentSubMiniGame;
		private Vector3 lastTargetPosition;
		private Quaternion lastTargetRotation;

		[Header("Value Changes")]
		[SerializeField]
		private MiniGameCatPropertiesChange valueChanges = new MiniGameCatPropertiesChange()
		{
			data = new MiniGameCatPropertiesChange.Data[]
			{
				new MiniGameCatPropertiesChange.Data()
				{
					target = CatPropertyType.Energy,
					value = -15
				},
				new MiniGameCatPropertiesChange.Data()
				{
					target = CatPropertyType.Fun,
					value = 20
				}
			}
		};
		[SerializeField]
		private MiniGameCatPropertiesChange favoriteValueChanges = new MiniGameCatPropertiesChange()
		{
			data = new MiniGameCatPropertiesChange.Data[]
			{
				new MiniGameCatPropertiesChange.Data()
				{
					target = CatPropertyType.Energy,
					value = -15
				},
				new MiniGameCatPropertiesChange.Data()
				{
					target = CatPropertyType.Fun,
					value = 30
				}
			}
		};

		/// <summary>
		/// Retrieves the current play state.
		/// </summary>
		/// <value>The current play state.</value>
		public MiniGamePlayState CurrentPlayState
		{
			get { return currentPlayState; }
		}

		/// <summary>
		/// Determines whether this instance can pet.
		/// </summary>
		/// <value><c>true</c> if this instance can pet; otherwise, <c>false</c>.</value>
		public override bool CanPet
		{
			get { return currentPlayState == MiniGamePlayState.Selection; }
		}

		/// <summary>
		/// Retrieves value changes configuration.
		/// </summary>
		/// <value>The value changes.</value>
		public MiniGameCatPropertiesChange ValueChanges
		{
			get { return valueChanges; }
		}

		/// <summary>
		/// Retrieves favorite toy value changes configuration.
		/// </summary>
		/// <value>The favorite toy value changes.</value>
		public MiniGameCatPropertiesChange FavoriteToyValueChanges
		{
			get { return favoriteValueChanges; }
		}

		/// <summary>
		/// Retrieves currently active sub-mini game.
		/// </summary>
		/// <value>The current sub mini game.</value>
		public AbstractSubMiniGame<CatAgent> CurrentSubMiniGame
		{
			get { return currentSubMiniGame; }
		}

		/// <summary>
		/// Retrieves current selected teaser item.
		/// </summary>
		/// <value>The selected teaser item.</value>
		public TeaserItemType SelectedTeaserItem { get; private set; }

		/// <summary>
		/// Triggered when this instance enters.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="onCompleted">On completed.</param>
		public override void OnEnter(object context = null, System.Action onCompleted = null)
		{
			// onCompleted is held back from the base and invoked only after state, placement and
			// animations are set up here.
			base.OnEnter(context, null);

			// This runs before the cat is moved, so the UI is told Selection while the cat may
			// still be in the main room.
			SetPlayState(MiniGamePlayState.Selection);
			cachedTarget.Animation.StopAllAnimations();

			// start animation and transform
			if ((context is UIMiniGamePet) == false && (context is MiniGamePet) == false)
			{
				// Saved before the warp so OnExit can return the cat to where it stood in the main
				// room.
				lastTargetPosition = cachedTarget.cachedTransform.position;
				lastTargetRotation = cachedTarget.cachedTransform.rotation;

				var playroom = GameObject.FindObjectOfType<Playroom>();
				playroom.OverviewDecorationEnabled = false;

				cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.Playroom);
				cachedTarget.Warp(playroom.CatAttachNode.position, playroom.CatAttachNode.rotation);
			}

			cachedTarget.SetState(CatState.MiniGamePlay);
			cachedTarget.Animation.EnablePlay(true);

			if (cachedTarget.IsTired)
			{
				cachedTarget.Animation.EnableLayBelly(true);
			}

			if (onCompleted != null)
			{
				onCompleted.Invoke();
			}
		}

		/// <summary>
		/// Triggered each frame.
		/// </summary>
		public override void Update()
		{
			base.Update();

			// check sub mini game
			if (currentSubMiniGame != null && currentSubMiniGame.IsRunning)
			{
				currentSubMiniGame.Update();
			}
		}

		/// <summary>
		/// Triggered when this instance exits.
		/// </summary>
		/// <param name="target">Target.</param>
		public override void OnExit(IMiniGame target = null)
		{
			if (target != null)
			{
				// enter game again
				if (target is MiniGamePet)
				{
					cachedTarget.Animation.EnablePlay(false);
					cachedTarget.Animation.EnableLayBelly(false);
					SetPlayState(MiniGamePlayState.Selection);

					base.OnExit(target);
				}
				else
				{
					Playroom playroom = GameObject.FindObjectOfType<Playroom>();
					playroom.OverviewDecorationEnabled = true;

					// return cat to default state
					if (cachedTarget.IsInsideCatBox == true)
					{
						cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.Mainroom | cachedTarget.CatBoxLayer);
						cachedTarget.SetState(CatState.CatBox);
					}
					else
					{
						cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.Mainroom | cachedTarget.CatBoxLayer);
						cachedTarget.SetState(CatState.Wander);
					}

					// lastTargetPosition is only set when entering from outside petting, so
					// leaving right after a petting-context entry warps to whatever position was
					// last stored.
					cachedTarget.Warp(this.lastTargetPosition, this.lastTargetRotation);
					cachedTarget.Animation.EnablePlay(false);
					cachedTarget.Animation.EnableLayBelly(false);
					
					// Assigned directly rather than through SetPlayState so the UI is not notified
					// and no sub-game is started while leaving.
					this.currentPlayState = MiniGamePlayState.Selection;

					base.OnExit(target);
				}
			}
			else
			{
				// A null target skips base.OnExit and all restoration, so the cat stays in the
				// playroom state.
				Debug.LogWarning("leaving minigame play without a target");
			}
		}

		#region Private API

		/// <summary>
		/// Starts the sub mini game.
		/// </summary>
		/// <param name="subMiniGame">Sub mini game.</param>
		/// <param name="targetCamera">Target camera.</param>
		/// <param name="catAttachNode">Cat attach node.</param>
		private void StartSubMiniGame(AbstractSubMiniGame<CatAgent> subMiniGame, Camera targetCamera, Transform catAttachNode)
		{
			// stop tutorial
			TutorialManager.CancelTutorialAnimations();

			// Stored before the shutter opens so Update and the nested callbacks all work on the
			// same instance.
			currentSubMiniGame = subMiniGame;
			currentSubMiniGame.ParentMiniGame = this;
			currentSubMiniGame.SetTarget(cachedTarget);

			// disable
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGamePlay");

			// start
			UIShutterMask mask = MonoBehaviourSingleton<UIShutterMask>.Instance;
			// The sub-game is initialized only while the shutter fully covers the screen, which
			// hides the camera and cat switch; it is entered and started only after the shutter
			// has opened again.
			mask.Show(null, () =>
			{
				currentSubMiniGame.Initialize(targetCamera, catAttachNode);

				MonoBehaviourSingleton<UIShutterMask>.Instance.Hide(() =>
				{
					currentSubMiniGame.OnEnter(this, () =>
					{
						currentSubMiniGame.Start();
					});
				});
			});
		}

		/// <summary>
		/// Plays the sub mini game finished sound.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		public void PlaySubMiniGameFinishedSound(bool success)
		{
			if (success == true)
			{
				PlaySuccessAudio();
			}
			else
			{
				PlaySubGoalFailedAudio();
			}
		}

		/// <summary>
		/// Invoked when the sub mini game finished.
		/// </summary>
		public void SubMiniGameFinished(Action onShutterComplete = null)
		{
			var playroom = GameObject.FindObjectOfType<Playroom>();

			// load playroom
			UIShutterMask mask = MonoBehaviourSingleton<UIShutterMask>.Instance;
			// The onShutterComplete callback, camera reset and warp back to the playroom attach
			// node all run while the screen is covered.
			mask.Show(null, () =>
			{
				if (onShutterComplete != null)
				{
					onShutterComplete();
				}

				// re-apply camera
				MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(playroom.RoomCamera);
				cachedTarget.Warp(playroom.CatAttachNode.position, playroom.CatAttachNode.rotation);

				// if cat was set to tired, then play lay belly animation
				if (cachedTarget.IsTired)
				{
					cachedTarget.Animation.EnableLayBelly(true);
				}

				// Cleared before the shutter opens so Update stops forwarding frames to the
				// finished sub-game.
				currentSubMiniGame = null;

				MonoBehaviourSingleton<UIShutterMask>.Instance.Hide(() =>
				{
					MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGamePlay", null, MenuDeactivationType.Deactivate);
					// Set only after the shutter is hidden, so the selection UI does not react
					// while the screen is still masked.
					SetPlayState(MiniGamePlayState.Selection);
				});
			});
		}

		/// <summary>
		/// Invoked when on teaser drop.
		/// </summary>
		/// <param name="atlas">Atlas.</param>
		/// <param name="spriteName">Sprite name.</param>
		public void OnTeaserDrop(UIAtlas atlas, string spriteName)
		{
			// check start requirements
			if (CheckStart(cachedTarget) == MiniGameStartError.None)
			{
				UIMenuSingleton<UIToolSelection>.Instance.Category = ToolSelectionCategory.Teaser;
				UIMenuSingleton<UIToolSelection>.Instance.PreviousMenuName = "MiniGamePlay";
				// The teaser game does not start here; it starts through StartTeaserGame once a
				// teaser is picked in the tool selection menu, which is also why the state is not
				// changed here.
				MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ToolSelection", null, MenuDeactivationType.Deactivate);

				if (subgoalSucceededAudio)
				{
					AudioManager.Play(subgoalSucceededAudio, null);
				}
			}
			else
			{
				cachedTarget.UI.ShowEmotion(CatEmotion.Tired);
			}
		}

		/// <summary>
		/// Starts the teaser game.
		/// </summary>
		/// <param name="selectedTeaser">Selected teaser.</param>
		/// <returns><c>true</c> if game started, <c>false</c> otherwise.</returns>
		public bool StartTeaserGame(TeaserItemType selectedTeaser)
		{
			// Stored even when the start check fails, so SelectedTeaserItem can hold a teaser that
			// was never played.
			SelectedTeaserItem = selectedTeaser;

			// Energy is checked again because it may have changed since the teaser drop.
			if (CheckStart(cachedTarget) == MiniGameStartError.None)
			{
				SetPlayState(MiniGamePlayState.Teaser);
				return true;
			}

			// show emotion about tired
			else
			{
				cachedTarget.UI.ShowEmotion(CatEmotion.Tired);
				return false;
			}
		}

		/// <summary>
		/// Invoked when on laserpointer drop.
		/// </summary>
		/// <param name="atlas">Atlas.</param>
		/// <param name="spriteName">Sprite name.</param>
		public void OnLaserpointerDrop(UIAtlas atlas, string spriteName)
		{
			// check start requirements
			if (CheckStart(cachedTarget) == MiniGameStartError.None)
			{
				SetPlayState(MiniGamePlayState.Laserpointer);

				if (subgoalSucceededAudio)
				{
					AudioManager.Play(subgoalSucceededAudio, null);
				}
			}
			else
			{
				cachedTarget.UI.ShowEmotion(CatEmotion.Tired);
			}
		}

		/// <summary>
		/// Invoked when on smasher drop.
		/// </summary>
		/// <param name="atlas">Atlas.</param>
		/// <param name="spriteName">Sprite name.</param>
		public void OnSmasherDrop(UIAtlas atlas, string spriteName)
		{
			// check start requirements
			if (CheckStart(cachedTarget) == MiniGameStartError.None)
			{
				SetPlayState(MiniGamePlayState.Smasher);

				if (subgoalSucceededAudio)
				{
					AudioManager.Play(subgoalSucceededAudio, null);
				}
			}
			else
			{
				cachedTarget.UI.ShowEmotion(CatEmotion.Tired);
			}
		}

		/// <summary>
		/// Sets internal play state and starts sub mini games.
		/// </summary>
		/// <param name="state">State.</param>
		private void SetPlayState(MiniGamePlayState state)
		{
			// Assigned first, so the UI forward at the end always reports the new state, even
			// after the sub-game or completion calls.
			currentPlayState = state;

			var playroom = GameObject.FindObjectOfType<Playroom>();

			switch (currentPlayState)
			{
				case MiniGamePlayState.Selection:

					// do nothing

					break;

				case MiniGamePlayState.Teaser:

					// enable
					StartSubMiniGame(MiniGameManager.GetMiniGame<MiniGamePlayTeaser>(), playroom.TeaserCamera, playroom.CatAttachNodeTeaser);

					break;

				case MiniGamePlayState.Laserpointer:

					// enable
					StartSubMiniGame(MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>(), playroom.LaserpointerCamera, playroom.CatAttachNodeLaserpointer);

					break;

				case MiniGamePlayState.Smasher:

					// enable
					StartSubMiniGame(MiniGameManager.GetMiniGame<MiniGamePlaySmasher>(), playroom.SmasherCamera, playroom.CatAttachNodeSmasher);

					break;

				case MiniGamePlayState.Complete:
				{
					MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGamePlay");

					// cachedTarget is checked inside the callback because it may be cleared by the
					// time completion runs; in that case no follow-up game starts.
					this.Complete((IMiniGame miniGame) =>
					{
						if (cachedTarget != null)
						{
							if (cachedTarget.IsInsideCatBox == true)
							{
								MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), cachedTarget.CatBox);
							}
							else
							{
								MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), cachedTarget);
							}
						}
					});
				}
				break;
			}

			// forward to ui
			if (UIMenuSingleton<UIMiniGamePlay>.Instance != null)
			{
				UIMenuSingleton<UIMiniGamePlay>.Instance.OnMiniGamePlayStateChanged(currentPlayState);
			}
		}
		#endregion

		/// <summary>
		/// Checks whether target can start this minigame.
		/// </summary>
		/// <returns>The start.</returns>
		/// <param name="target">Target.</param>
		/// <param name="context">Context.</param>
		public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
		{		
			MiniGameStartError error = MiniGameStartError.None;

			// A cast to a class type yields null when target is null, which skips the check and
			// reports no error; a non-CatAgent target throws InvalidCastException instead.
			CatAgent catTarget = (CatAgent)target;

			if (catTarget != null)
			{
				// CHECK IF CAT IS AT LIMIT; TIRED IF YES
				var energy = this.valueChanges.GetValue(CatPropertyType.Energy);
				// Only the regular valueChanges energy cost is checked, never
				// favoriteValueChanges. With the default cost of -15, a cat at 14 energy gives 14
				// - 15 = -1 and is too tired, while 15 gives 0 and may still play.
				if (catTarget.Record.Energy + energy < 0)
				{
					error |= MiniGameStartError.ToTired;				
				}
			}

			return error;
		}

		/// <summary>
		/// Triggered to lead into custom wait sequence.
		/// </summary>
		/// <param name="onCompleted">Completed.</param>
		protected override IEnumerator StartSequence(Action onCompleted)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGamePlay", null, MenuDeactivationType.Deactivate);

			// turn towards camera
			bool wait = true;
			// The coroutine waits for the turn to finish, whether or not the target was reached,
			// before signalling completion.
			cachedTarget.TurnTowards(Camera.main.transform.position, 0.2f, (bool reachedTarget) =>
			{
				wait = false;
			});

			while (wait == true)
			{
				yield return null;
			}
			
			if (onCompleted != null)
			{
				onCompleted();
			}
		}
	}
}
