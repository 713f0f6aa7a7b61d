/*
 * Keeps a player HUD's credits, XP, level and hotel-star displays in step with the local player's
 * record. Each value lives in a PropertyValue holder. UpdateProperty either calls the matching
 * public property's setter through reflection or tweens that property by name, so the setters are
 * where labels and the XP bar get redrawn. Full refreshes run on Start, OnEnable, localization and
 * once the world has loaded, while incremental updates come from PlayerRecordEvent, which is
 * listened to only while the menu is enabled. When credits or XP rise with animation requested,
 * pooled coins or XP tokens fly to the label first, and the counter starts tweening only when the
 * first one lands.
 */
namespace CatHotel.UI
{
	using UnityEngine;
	using System;
	using System.Collections;

	[AddComponentMenu("")]
	public abstract class AbstractPlayerMenu<TMenu> : UIMenuSingleton<TMenu> where TMenu : Menu
	{
		#region Properties
		
		/// <summary>
		/// The name must match a public int property of this class exactly, because UpdateProperty
		/// looks it up by reflection and intProp tweens it by that name. tween holds the running
		/// tween so that a later update can destroy it first.
		/// </summary>
		class PropertyValue
		{
			public int value;
			public GoTween tween;
			public string name;
		}
		
		[SerializeField]
		[Header("Dynamic Data")]
		private UILabel xpLabel;
		
		[SerializeField]
		private UILabel levelLabel;

		[SerializeField]
		private UISprite xpProgressBar;

		[SerializeField]
		private UILabel creditsLabel;

		[SerializeField]
		private UnityEngine.GameObject creditsButton;

		[SerializeField]
		protected UnityEngine.GameObject hotelStarButton;

		/// <summary>
		/// Element i is shown when i &lt;= CurrentHotelStars, so with 2 stars elements 0, 1 and 2
		/// are active; null entries are skipped everywhere.
		/// </summary>
		[Tooltip("element[0] is used for 0-stars. in case there should be something to see, else it should be 'null'")]
		[SerializeField]
		private UnityEngine.GameObject[] hotelStars;

		[SerializeField]
		UnityEngine.GameObject animatedCoin;
		
		[SerializeField]
		UnityEngine.GameObject animatedXpToken;
		
		[SerializeField]
		UnityEngine.GameObject animationFinishFX;

		[SerializeField]
		UnityEngine.GameObject newHotelStarFX;

		[SerializeField]
		AudioObject newHotelStarSound;
		
		PropertyValue currentCredits = new PropertyValue { name = "CurrentCredits" };
		PropertyValue currentXP = new PropertyValue { name = "CurrentXP" };
		PropertyValue currentLevel = new PropertyValue { name = "CurrentLevel" };
		PropertyValue currentHotelStars = new PropertyValue { name = "CurrentHotelStars" };
		
		public int CurrentXP {
			get { return currentXP.value; }
			set {
				currentXP.value = value;
				if(xpProgressBar) {
					// Uses the record's level rather than CurrentLevel. For example, if
					// GetNeededXP(Level-1) is 100 and GetNeededXP(Level) is 250, a value of 175
					// fills (175-100)/150 = 0.5 of the bar. The fill is left unchanged when
					// xpToLevelUp is 0 or less.
					int xpInCurrentLevel = PlayerConfig.GetNeededXP(LocalPlayer.Instance.Record.Level-1);
					int xpToLevelUp = PlayerConfig.GetNeededXP(LocalPlayer.Instance.Record.Level);
					if(xpToLevelUp > 0) {
						float rangeFromLevelStartingXpToLevelUpXp = xpToLevelUp - xpInCurrentLevel;
						xpProgressBar.fillAmount = Mathf.Clamp01 (((float)value-xpInCurrentLevel)/rangeFromLevelStartingXpToLevelUpXp);
					}
				}
				if(xpLabel) {
					xpLabel.text = string.Format("{0} / {1}", value, PlayerConfig.GetNeededXP(LocalPlayer.Instance.Record.Level));
				}
			}
		}
		
		public int CurrentLevel {
			get { return currentLevel.value; }
			set {
				currentLevel.value = value;
				if(levelLabel) {
					levelLabel.text = value.ToString();
				}
			}
		}

		public int CurrentHotelStars {
			get { return currentHotelStars.value; }
			set {
				// Only stores the count; star objects are switched on and off separately by
				// UpdateStar.
				currentHotelStars.value = value;
			}
		}

		public int CurrentCredits {
			get { return currentCredits.value; }
			set {
				currentCredits.value = value;
				if(creditsLabel) {
					creditsLabel.text = value.ToString();
				}
			}
		}

		#endregion

		#region Public Core Functions
		
		protected override void Awake()
		{
			base.Awake();
			
			Coroutine.Create(WaitForLoadedWorld(), true);
			
			if(hotelStarButton) {
				// Assignment replaces any onClick handler already on this listener.
				UIEventListener.Get(hotelStarButton).onClick = HandleHotelStarButtonClickedEvent;
			}

			if(creditsButton) {
				UIEventListener.Get(creditsButton.gameObject).onClick = HandleCreditsButtonClickedEvent;
			}
		}
		
		protected virtual void Start()
		{
			UpdateAllProperties();
		}

		//when the Loading happens, the PlayerRecord might not even exist so its Credits and XP are 0
		private IEnumerator WaitForLoadedWorld()
		{
			// Polls once per frame until the world is loaded, then refreshes once without
			// animation.
			while(!LocalPlayer.Instance.IsWorldLoaded) {
				yield return null;
			}
			UpdateAllProperties();
		}
		
		protected override void OnEnable()
		{
			// The listener is removed in OnDisable, so a disabled menu ignores record changes and
			// catches up through the refresh below.
			Singleton<EventSystem>.Instance.AddListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
			base.OnEnable();
			UpdateAllProperties();
		}
		
		protected override void OnDisable()
		{
			Singleton<EventSystem>.Instance.RemoveListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
			base.OnDisable();
		}
		
		protected virtual void UpdateAllProperties(bool animate = false)
		{
			UpdateProperty(currentCredits, LocalPlayer.Instance.Record.Credits, animate);
			UpdateProperty(currentXP, LocalPlayer.Instance.Record.XP, animate);
			UpdateProperty(currentLevel, LocalPlayer.Instance.Record.Level, animate);
			// Hotel stars are assigned directly rather than through UpdateProperty, so they never
			// tween. With animate true, every star up to the current count plays the pop
			// animation.
			CurrentHotelStars = ((int)LocalPlayer.Instance.Record.HotelStars);
			for(int i = 0; i < hotelStars.Length; ++i)
			{
				if(hotelStars[i])
				{
					UpdateStar(i, animate);
				}
			}
		}
		
		void UpdateStar(int target, bool animate = false, float time = 1f)
		{
			GameObject star = hotelStars[target];
			// Only stars at or below the current count can animate; any other star is simply
			// deactivated.
			if(animate && target <= CurrentHotelStars) {
				// Scale keyframes start small, overshoot to 1.5, dip to 0.75 and settle at full
				// size.
				Vector3[] path = new Vector3[] {
					new Vector3 (.1f, .1f, .1f),
					new Vector3(.1f, .1f, .1f),
					new Vector3 (1.5f, 1.5f, 1.5f),
					new Vector3 (.75f, .75f, .75f),
					new Vector3 (1, 1, 1),
					new Vector3 (1, 1, 1)
				};
				
				// Zeroing the scale before activating keeps the star from showing at full size
				// before the tween begins.
				star.transform.localScale = Vector3.zero;
				NGUITools.SetActive(star, true);
				Go.to(star.transform, .75f, new GoTweenConfig()
					.setEaseType(GoEaseType.SineInOut)
					.scalePath(new GoSpline(path), false)
					.onComplete(t => {
						if(newHotelStarSound) {
							AudioManager.Play(newHotelStarSound, null);
						}
						if(newHotelStarFX) {
							GameObjectPool.Instantiate(newHotelStarFX, star.transform, star.transform.position);
						}
					})
					);
			} else {
				NGUITools.SetActive(star, target <= CurrentHotelStars);
			}
		}
		
		/// <summary>
		/// Spawns one token every 0.1 seconds, so 5 tokens take 0.4 seconds to launch. Only the
		/// first token gets the callback, so the counter starts moving when that first token
		/// arrives.
		/// </summary>
		IEnumerator AnimateXpTokens(int amount, Action onFirstAnimationComplete)
		{
			int i = 0;
			while(i < amount) {
				AnimateXpToken(i==0 ? onFirstAnimationComplete : null);
				yield return new WaitForSeconds(0.1f);
				++i;
			}
		}
		
		void AnimateXpToken(Action onComplete = null)
		{
			if(animatedXpToken) {
				// Depth 100 puts the token in front of lower-depth widgets on the drag-drop root.
				GameObject token = GameObjectPool.Instantiate(animatedXpToken, UIDragDropRoot.root);
				token.GetComponent<UISprite>().depth = 100;
				
				Vector3 start = UIDragDropRoot.root.position;
				// Tokens start from the result dialog's XP position while that dialog is showing,
				// and otherwise from the drag-drop root.
				if(!MonoBehaviourSingleton<UIMissionResultDialog>.Instance.IsHiding) {
					start = MonoBehaviourSingleton<UIMissionResultDialog>.Instance.XpPosition;
				}
				Vector3 target = levelLabel.transform.position;
				Vector3 diff = target - start;
				// The middle points move x faster than y (50%/25%, then 75%/50%), which curves the
				// flight, and they keep the start z.
				Vector3[] path = new Vector3[] {
					start,
					start,
					new Vector3(start.x + diff.x * 0.5f, start.y + diff.y * 0.25f, start.z),
					new Vector3(start.x + diff.x * 0.75f, start.y + diff.y * 0.5f, start.z),
					target,
					target
				};
				
				Go.to(token.transform, 1f, new GoTweenConfig()
					.setEaseType(GoEaseType.SineIn)
					.positionPath(new GoSpline(path))
					.onComplete(t => {
						if(animationFinishFX) {
							GameObjectPool.Instantiate(animationFinishFX, levelLabel.transform, target);
						}
						if(onComplete != null) {
							onComplete();
						}
						// The token goes back to the pool only after the finish effect and the
						// callback have run.
						GameObjectPool.ReturnToPool(token);
					}));
			}
		}
		
		IEnumerator AnimateCoins(int amount, Action onFirstAnimationComplete)
		{
			int i = 0;
			while(i < amount) {
				AnimateCoin(i==0 ? onFirstAnimationComplete : null);
				yield return new WaitForSeconds(0.1f);
				++i;
			}
		}
		
		void AnimateCoin(Action onComplete = null)
		{
			if(animatedCoin) {
				GameObject coin = GameObjectPool.Instantiate(animatedCoin, UIDragDropRoot.root);
				coin.GetComponent<UISprite>().depth = 100;
				
				Vector3 start = UIDragDropRoot.root.position;
				// The mission result dialog takes priority over the global quest dialog as the
				// coin's starting point.
				if(!MonoBehaviourSingleton<UIMissionResultDialog>.Instance.IsHiding) {
					start = MonoBehaviourSingleton<UIMissionResultDialog>.Instance.CreditsPosition;
				} else if(!MonoBehaviourSingleton<UIGlobalQuestDialog>.Instance.IsHiding) {
					start = MonoBehaviourSingleton<UIGlobalQuestDialog>.Instance.RewardPosition;
				}
				Vector3 target = creditsLabel.worldCenter;
				Vector3 diff = target - start;
				Vector3[] path = new Vector3[] {
					start,
					start,
					new Vector3(start.x + diff.x * 0.5f, start.y + diff.y * 0.25f, start.z),
					new Vector3(start.x + diff.x * 0.75f, start.y + diff.y * 0.5f, start.z),
					target,
					target
				};

				Go.to(coin.transform, 1f, new GoTweenConfig()
					.setEaseType(GoEaseType.SineIn)
					.positionPath(new GoSpline(path))
					.onComplete(t => {
						if(animationFinishFX) {
							GameObjectPool.Instantiate(animationFinishFX, creditsLabel.transform, target);
						}
						if(onComplete != null) {
							onComplete();
						}
						GameObjectPool.ReturnToPool(coin);
					}));
			}
		}

		void UpdateProperty(PropertyValue property, int target, bool animate = false, float time = 1f)
		{
			// Stops any running tween first, so two tweens never write to the same property.
			if(property.tween != null) {
				property.tween.destroy();
				property.tween = null;
			}

			if(animate) {
				// Clearing the reference on completion lets the next update skip the destroy step.
				GoTweenConfig config = new GoTweenConfig().setEaseType(GoEaseType.Linear).onComplete(t => { property.tween = null; });
				config.intProp(property.name, target);
				property.tween = Go.to(this, time, config);
			} else {
				// The non-animated path still goes through the public setter, so labels and the
				// bar update just as they do on each tween frame.
				this.GetType().GetProperty(property.name).GetSetMethod().Invoke(this, new[] { target as object });
			}
		}
		
		#endregion

		#region Public Events
		
		/// <summary>
		/// Refreshes all values without animation when localization changes.
		/// </summary>
		void OnLocalize(Localizer localizer)
		{
			UpdateAllProperties();
		}

		void HandleHotelStarButtonClickedEvent(GameObject go)
		{
			// The star shop opens only during the FirstStar tutorial step or after the tutorial is
			// finished. This menu's name is stored so the shop can return here.
			if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.FirstStar ||
			   MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished) {
				TutorialManager.CancelTutorialAnimations();
				UIMenuSingleton<UIShopHotelStarMenu>.Instance.PreviousMenuName = cachedGameObject.name;
				MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ShopHotelStars");
			}
		}


		void HandleCreditsButtonClickedEvent (GameObject go)
		{
			// Outside the finished tutorial the button does nothing. The IAP shop also needs
			// network reachability and a connected IAP manager; otherwise a message box offers to
			// retry the connection.
			if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished) {
				if(Application.internetReachability != NetworkReachability.NotReachable &&
				   Singleton<IAPManager>.Instance.IsConnected) {
					UIMenuSingleton<UIIAPShopMenu>.Instance.BackButtonMenu = cachedGameObject.name;
					UIShopOverview.ActivateShopMenu(ShopCategory.IAPShop);
				} else {
					MonoBehaviourSingleton<UIMessageBox>.Instance.Show("NoConnection.TitleIAP", "NoConnection.Message", false, true,
					                                                   () => {
															Singleton<IAPManager>.Instance.TryConnect();
														});
				}
			}
		}
		
		void HandlePlayerRecordEvent(PlayerRecordEvent ev)
		{
			// Events for other players are ignored. Each change flag is tested separately, so one
			// event can update several values.
			if(ev.player == LocalPlayer.Instance) {
				if((ev.ChangeType & PlayerRecordEvent.RecordChangeType.Level) == PlayerRecordEvent.RecordChangeType.Level) {
					UpdateProperty(currentLevel, ev.player.Record.Level, true);
				}
				
				if((ev.ChangeType & PlayerRecordEvent.RecordChangeType.XP) == PlayerRecordEvent.RecordChangeType.XP) {
					// The token flight runs only when XP actually rose, a token prefab is set and
					// the event asks for animation. Otherwise the counter tweens straight to the
					// new value.
					if(ev.player.Record.XP > currentXP.value && animatedXpToken && ev.Animate) {
						PropertyValue prop = currentXP;
						// The target is captured now, so the delayed tween goes to the value from
						// this event.
						int target = ev.player.Record.XP;
						Coroutine.Create(AnimateXpTokens(5, () => 
						{
							UpdateProperty(prop, target, true, 1f);
						}), true);
					} else {
						UpdateProperty(currentXP, ev.player.Record.XP, true);
					}
				}
				
				if((ev.ChangeType & PlayerRecordEvent.RecordChangeType.Credits) == PlayerRecordEvent.RecordChangeType.Credits) {
					if(ev.player.Record.Credits > currentCredits.value && animatedCoin && ev.Animate) {
						PropertyValue prop = currentCredits;
						int target = ev.player.Record.Credits;
						Coroutine.Create(AnimateCoins(5, () => 
						{
							UpdateProperty(prop, target, true, 1f);
						}), true);
					} else {
						UpdateProperty(currentCredits, ev.player.Record.Credits, true);
					}
				}

				if((ev.ChangeType & PlayerRecordEvent.RecordChangeType.HotelStarsChanged) == PlayerRecordEvent.RecordChangeType.HotelStarsChanged) {
					// This is computed before the count is overwritten. For example, going from 2
					// to 3 stars pops only star 3, while stars 0 to 2 are simply set active.
					bool newHotelStar = (int)ev.player.Record.HotelStars > CurrentHotelStars;
					CurrentHotelStars = (int)ev.player.Record.HotelStars;
					for (int i = 0; i < hotelStars.Length; ++i) {
						if(hotelStars[i])
						{
							UpdateStar(i, i == CurrentHotelStars && newHotelStar);
						}
					}
				}
			}
		}
		#endregion
	}
}
