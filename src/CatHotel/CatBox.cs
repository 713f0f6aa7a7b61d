/*
 * Manages one numbered cat room. It holds the feeding bowl, drinking bowl and litter box states,
 * mirrors them onto the current decoration components, and persists them through ReadUserData and
 * WriteUserData. Assigning Cat hooks the cat record's stat events to UpdateBlackBoard, which draws
 * days left, mission targets and stat bars. Taps and EnterCatBox start the cat box mini game with
 * this box as its target, and that game's completion or cancel exits the object. Day end credits
 * the cat for the care it got and resets the bowls and litter, and day start runs automatic items.
 */
using UnityEngine;
using System;
using CatHotel.MiniGames;
using CatHotel.UI;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/GameLogic/CatBox")]
	public class CatBox : CustomizableObject, IMiniGameTarget
	{
		/// <summary>
		/// Default for the serialized id. RoomType maps only ids 1 to 6 and returns None for this
		/// value.
		/// </summary>
		public static int InvalidCatBoxId = -1;

		public static string Name {
			get {
				return "UpgradeMenu.Label.CatBox";
			}
		}

		public bool IsEmpty {
			get {
				return Cat == null;
			}
		}

		[HeaderAttribute("Cat Box Blackboard")]
		[SerializeField] private GameObject blackboard = null;
		[SerializeField] private bool showCatName = false;
		[SerializeField] private UILabel catNameLabel = null;
		[SerializeField] private UISprite catWellBeingTargetSprite = null;
		[SerializeField] private UISprite catFunTargetSprite = null;
		[SerializeField] private UISprite catHygieneTargetSprite = null;
		[SerializeField] private UISprite catHealthTargetSprite = null;
		[SerializeField] private Color targetProgressColor = Color.yellow;
		[SerializeField] private Color targetFinishedColor = Color.green;
		[SerializeField] private Color targetInactiveColor = Color.grey;
		[SerializeField] private UISprite catWellBeingBarSprite = null;
		[SerializeField] private UISprite catFunBarSprite = null;
		[SerializeField] private UISprite catHygieneBarSprite = null;
		[SerializeField] private UISprite catHealthBarSprite = null;
		[SerializeField] private UILabel daysLabel = null;
		[SerializeField] private UILabel daysRightLabel = null;
		[SerializeField] private UILabel daysLeftLabel = null;

		/// <summary>
		/// The box camera is never rendered: Awake deactivates it, and GetCameraTarget reads only
		/// its pose.
		/// </summary>
		[SerializeField] private Camera catBoxCamera = null;
		[SerializeField] private Camera catBoxCameraPetting = null;

		/// <summary>
		/// Exit point in the box's local space, converted to world space on each read.
		/// </summary>
		[SerializeField] private Vector3 leaveCatBoxTarget;
		[HeaderAttribute("AI")]
		[SerializeField] private GameObject navMesh = null;
		[SerializeField] private Transform defaultCatPosition;

		[HeaderAttribute("CatBox Settings")]
		[SerializeField] private int id = InvalidCatBoxId;

		[HeaderAttribute("Sound")]
		[SerializeField] private AudioObject tapSound = null;

		/// <summary>
		/// The current variation of the bowl and litter decorations doubles as the item id read by
		/// the bonus properties and UpdateAutomatics. LitterBox also resolves its instance from it.
		/// </summary>
		[HideInInspector, SerializeField] private Decoration blackboardDecoration  = null;
		[SerializeField, HideInInspector] private Decoration catBasketDecoration = null;
		[HideInInspector, SerializeField] private Decoration catBoxCarpetDecoration = null;
		[SerializeField, HideInInspector] private Decoration drinkingBowlDecoration = null;
		[HideInInspector, SerializeField] private Decoration feedingBowlDecoration = null;
		[HideInInspector, SerializeField] private Decoration litterBoxDecoration = null;

		/// <summary>
		/// The property setters below push these states to the components and save the player,
		/// while ReadUserData and OnDayEnded write the fields directly.
		/// </summary>
		private CatAgent cat = null;
		private Vector3 pettingCameraPosition = Vector3.zero;
		private BowlState feedingBowlState = BowlState.Empty;
		private BowlState drinkingBowlState = BowlState.Empty;
		private LitterBoxState litterBoxState = LitterBoxState.Clean;

		public Vector3 WorldLeaveCatBoxTarget {
			get {
				return cachedTransform.TransformPoint(leaveCatBoxTarget);
			}
		}

		public GameObject NavMesh { 
			get {
				return navMesh;
			}
		}

		public Transform DefaultCatPosition { 
			get {
				return defaultCatPosition;
			}
		}

		/// <summary>
		/// WasFilled still counts as having had food, so only Empty returns false.
		/// </summary>
		public bool HadFood {
			get {
				return feedingBowlState != BowlState.Empty;
			}
		}

		public bool HadWater {
			get {
				return drinkingBowlState != BowlState.Empty;
			}
		}

		/// <summary>
		/// Clean litter counts as provided; only Dirty returns false.
		/// </summary>
		public bool HadLitter {
			get {
				return litterBoxState != LitterBoxState.Dirty;
			}
		}

		/// <summary>
		/// Each set mirrors the state onto the current feeding bowl component, if one exists, and
		/// saves the player, so every set causes a save.
		/// </summary>
		public BowlState FeedingBowlState {
			get {
				return feedingBowlState;
			}
			set {						
				feedingBowlState = value;
				if (FeedingBowl)
					FeedingBowl.State = value;
				LocalPlayer.Instance.SavePlayer();
			}
		}

		public BowlState DrinkingBowlState {
			get {
				return drinkingBowlState;
			}
			set {						
				drinkingBowlState = value;
				if (DrinkingBowl)
					DrinkingBowl.State = value;
				LocalPlayer.Instance.SavePlayer();
			}
		}

		public LitterBoxState CurrentLitterBoxState {
			get {
				return litterBoxState;
			}
			set {						
				litterBoxState = value;
				if (LitterBox)
					LitterBox.State = value;
				LocalPlayer.Instance.SavePlayer();
			}
		}

		/// <summary>
		/// Unlocking grows with hotel stars. ZeroStars admits ids below 2 and each star raises the
		/// bound by one, so TwoStars admits ids below 4, that is boxes 1 to 3. Without a player
		/// record, or for any other star value, the box counts as locked.
		/// </summary>
		public override bool IsUnlocked {
			get {
				if (LocalPlayer.Instance != null && LocalPlayer.Instance.Record != null) {					
					switch (LocalPlayer.Instance.Record.HotelStars) {
					case HotelStars.ZeroStars:
						return Id < 2;
					case HotelStars.OneStar:
						return Id < 3;
					case HotelStars.TwoStars:
						return Id < 4;
					case HotelStars.ThreeStars:
						return Id < 5;
					case HotelStars.FourStars:
						return Id < 6;
					case HotelStars.FiveStars:
						return Id < 7;
					default:
						break;
					}
				}
				return false;
			}
		}

	
		public int Id {
			get {
				return id;
			}
		}

		/// <summary>
		/// Looks one id down and wraps from id 1 to the id equal to the number of boxes in the
		/// scene; with six boxes, box 1 yields box 6. A locked neighbour gives null rather than a
		/// skip to the next one, and each read searches the scene again.
		/// </summary>
		public CatBox Previous {
			get {
				var catBoxes = FindObjectsOfType<CatBox>();
				int catBoxesCount = catBoxes.Length;
				int targetId = Id - 1 >= 1 ? Id - 1 : catBoxesCount;
				for (int i = 0; i < catBoxesCount; ++i) {
					CatBox catBox = catBoxes[i];
					if (catBox.id == targetId) {
						return catBox.IsUnlocked ? catBox : null;
					}
				}				
				return null;
			}
		}

		/// <summary>
		/// Mirror of Previous: with six boxes, box 6 wraps to box 1, and a locked target returns
		/// null.
		/// </summary>
		public CatBox Next {
			get {
				var catBoxes = FindObjectsOfType<CatBox>();
				int catBoxesCount = catBoxes.Length;
				int targetId = Id + 1 <= catBoxesCount ? Id + 1 : 1;
				for (int i = 0; i < catBoxesCount; ++i) {
					CatBox catBox = catBoxes[i];
					if (catBox.id == targetId) {
						return catBox.IsUnlocked ? catBox : null;
					}
				}				
				return null;
			}
		}

		public Transform CatAttachNode {
			get {
				return cachedTransform;
			}
		}

		public CatAgent Cat {
			get {
				return cat;
			}
			// Blackboard refresh is skipped while a cat in the medical mini game is assigned.
			// The handlers move from the old cat's record to the new one's.
			set {
				// Unhooking first means that assigning the same cat again still leaves one
				// subscription per event.
				if (cat != null) {
					cat.Record.OnWellBeingChanged -= UpdateBlackBoard;
					cat.Record.OnHygieneChanged -= UpdateBlackBoard;
					cat.Record.OnFunChanged -= UpdateBlackBoard;
					cat.Record.OnHealthChanged -= UpdateBlackBoard;
					cat.Record.OnEnergyChanged -= UpdateBlackBoard;
				}
				cat = value;
				if (value == null || value.CurrentCatState != CatState.MiniGameMedical) {
					UpdateBlackBoard();
				}
				if (cat != null) {
					cat.Record.OnWellBeingChanged += UpdateBlackBoard;
					cat.Record.OnHygieneChanged += UpdateBlackBoard;
					cat.Record.OnFunChanged += UpdateBlackBoard;
					cat.Record.OnHealthChanged += UpdateBlackBoard;
					cat.Record.OnEnergyChanged += UpdateBlackBoard;
				}
			}
		}

		public Camera CatBoxCamera {
			get {
				return catBoxCamera;
			}
		}

		/// <summary>
		/// Places the petting camera at the cat's position in this box's local space plus the
		/// offset that Awake saved. A cat must be assigned, since its transform is read.
		/// </summary>
		public Camera CameraPetting {
			get {				
				Vector3 catWorldPosition = cat.cachedTransform.position;
				catBoxCameraPetting.transform.localPosition = cachedTransform.InverseTransformPoint(catWorldPosition) + pettingCameraPosition;
				return catBoxCameraPetting;
			}
		}

		public bool IsDirty {
			get {
				return CurrentLitterBoxState == LitterBoxState.Dirty;
			}
		}
		
		/// <summary>
		/// Each access runs a fresh child search, so callers such as FillBowl compare against the
		/// component present at that moment.
		/// </summary>
		public FeedingBowl FeedingBowl {
			get {
				return GetComponentInChildren<FeedingBowl>();
			}
		}

		public DrinkingBowl DrinkingBowl {
			get {
				return GetComponentInChildren<DrinkingBowl>();
			}
		}

		/// <summary>
		/// Gets the instance of the litter decoration's current variation and returns its LitterBox
		/// component, or null when the instance or the component is missing.
		/// </summary>
		public LitterBox LitterBox {
			get {
				GameObject variationInstance = litterBoxDecoration.GetVariationInstance(litterBoxDecoration.CurrentVariation);
				if (variationInstance != null) {
					LitterBox litterBox = variationInstance.GetComponent<LitterBox>();
					if (litterBox != null) {
						return litterBox;
					}
				}
				return null;
			}
		}

		public CatBasket CatBasket {
			get {
				return GetComponentInChildren<CatBasket>();
			}
		}

		public GameObject BlackboardWellbeing {
			get {
				return catWellBeingTargetSprite.cachedGameObject;
			}
		}

		public GameObject BlackboardFun {
			get {
				return catFunTargetSprite.cachedGameObject;
			}
		}

		public GameObject BlackboardHygiene {
			get {
				return catHygieneTargetSprite.cachedGameObject;
			}
		}

		public GameObject BlackboardHealth {
			get {
				return catHealthTargetSprite.cachedGameObject;
			}
		}

		public override RoomType RoomType {
			get {				
				switch (Id) {
				case 1:
					return global::CatHotel.RoomType.CatBox1;
				case 2:
					return global::CatHotel.RoomType.CatBox2;
				case 3:
					return global::CatHotel.RoomType.CatBox3;
				case 4:
					return global::CatHotel.RoomType.CatBox4;
				case 5:
					return global::CatHotel.RoomType.CatBox5;
				case 6:
					return global::CatHotel.RoomType.CatBox6;
				default:
					return global::CatHotel.RoomType.None;
				}
			}
		}

		/// <summary>
		/// Items without a bonus effect yield a default change. The drinking bowl and litter box
		/// bonuses follow the same rule.
		/// </summary>
		public MiniGameCatPropertiesChange FeedingBowlBonus {
			get {
				int itemId = feedingBowlDecoration.CurrentVariation;
				SerializableItem item = MonoBehaviourSingleton<ItemSystem>.Instance.GetItem(itemId);
				if (item.HasBonusEffect) {
					return item.BonusValues;
				}
				return new MiniGameCatPropertiesChange();
			}
		}

		public MiniGameCatPropertiesChange DrinkingBowlBonus {
			get {
				int itemId = drinkingBowlDecoration.CurrentVariation;
				SerializableItem item = MonoBehaviourSingleton<ItemSystem>.Instance.GetItem(itemId);
				if (item.HasBonusEffect) {
					return item.BonusValues;
				}
				return new MiniGameCatPropertiesChange();
			}
		}

		public MiniGameCatPropertiesChange LitterBoxBonus {
			get {
				int itemId = litterBoxDecoration.CurrentVariation;
				SerializableItem item = MonoBehaviourSingleton<ItemSystem>.Instance.GetItem(itemId);
				if (item.HasBonusEffect) {
					return item.BonusValues;
				}
				return new MiniGameCatPropertiesChange();
			}
		}

		/// <summary>
		/// The petting camera's authored local position is captured here, before anything moves the
		/// camera, so it stays a fixed offset for CameraPetting.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			if (catBoxCamera) {
				catBoxCamera.gameObject.SetActive(false);
			}
			if (catBoxCameraPetting) {
				pettingCameraPosition = catBoxCameraPetting.transform.localPosition;
			}
			if (navMesh) {
				navMesh.SetActive(false);
			}
			if (blackboard) {
				NGUITools.SetActive(blackboard, Cat != null);
			}

			// Star changes can alter IsUnlocked, so HandlePlayerRecordEvent refreshes the box when
			// they happen.
			Singleton<EventSystem>.Instance.AddListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
		}

		/// <summary>
		/// Runs on each subscribed stat change of the cat's record and on cat assignment. With no
		/// cat it only hides the blackboard.
		/// </summary>
		public void UpdateBlackBoard() {
			NGUITools.SetActive(blackboard, cat != null);
			if (cat != null) {
				catNameLabel.text = cat.Record.GetLocalizedName();
				NGUITools.SetActive(catNameLabel.gameObject, showCatName);

				// Days left include today and are split into two digits: missionDays 10 on
				// CurrentDay 3 gives 8, shown as 0 and 8, and 12 days gives tens 1 and ones 2.
				int days = cat.Record.MissionRecord.missionDays - cat.Record.CurrentDay + 1;
				int tens = (days / 10) % 10;
				int ones = days - tens * 10;

				daysLabel.text = Localizer.Get("Mission.Progress.Days").ToUpper();
				daysLeftLabel.text = tens.IntToStringCulture();
				daysRightLabel.text = ones.IntToStringCulture();

				bool showWellBeingIcon = cat.Record.MissionRecord.HasTarget(CatPropertyType.WellBeing);
				bool showFunIcon = cat.Record.MissionRecord.HasTarget(CatPropertyType.Fun);
				bool showHealthIcon = cat.Record.MissionRecord.HasTarget(CatPropertyType.Health);
				bool showHygieneIcon = cat.Record.MissionRecord.HasTarget(CatPropertyType.Hygiene);

				NGUITools.SetActive(catWellBeingTargetSprite.gameObject, showWellBeingIcon);
				NGUITools.SetActive(catHygieneTargetSprite.gameObject, showHygieneIcon);
				NGUITools.SetActive(catFunTargetSprite.gameObject, showFunIcon);
				NGUITools.SetActive(catHealthTargetSprite.gameObject, showHealthIcon);

				catWellBeingBarSprite.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.WellBeing);
				catHygieneBarSprite.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.Hygiene);
				catFunBarSprite.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.Fun);
				catHealthBarSprite.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.Health);

				// A bar without a mission target is greyed out. A targeted bar shows the progress
				// color until its fill reaches 1, then the finished color.
				catWellBeingBarSprite.color = showWellBeingIcon ? catWellBeingBarSprite.fillAmount < 1f ? targetProgressColor : targetFinishedColor : targetInactiveColor;
				catHygieneBarSprite.color = showHygieneIcon ? catHygieneBarSprite.fillAmount < 1f ? targetProgressColor : targetFinishedColor : targetInactiveColor;
				catFunBarSprite.color = showFunIcon ? catFunBarSprite.fillAmount < 1f ? targetProgressColor : targetFinishedColor : targetInactiveColor;
				catHealthBarSprite.color = showHealthIcon ? catHealthBarSprite.fillAmount < 1f ? targetProgressColor : targetFinishedColor : targetInactiveColor;
			}
		}

		/// <summary>
		/// Redraws the blackboard, which is hidden if Cat was already cleared, and resets the
		/// litter to Clean, which also saves.
		/// </summary>
		public void RemoveCat() {
			UpdateBlackBoard();
			CurrentLitterBoxState = LitterBoxState.Clean;
		}


		public void ExitDecoMode() {
			ExitObject();
		}

		/// <summary>
		/// Taps are handled only after the tutorial is finished, in free mode, or while the cat box
		/// menu runs its tutorial. Entering the box also needs no running mini game and no pending
		/// menu transition, so otherwise a tap does only base.OnClick.
		/// </summary>
		protected override void OnClick() {
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished 
				|| MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.FreeMode
				|| UIMenuSingleton<UIMiniGameCatBox>.Instance.IsTutorialMode) {
				base.OnClick();
				if (MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame == null && !MonoBehaviourSingleton<MenuManager>.Instance.IsPendingTransition) {
					if (tapSound) {
						AudioManager.Play(tapSound, null);
					}
					EnterObject();
					MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), this, null); // SELECT THE CURRENT CAT BOX!!!			
				}
			}
		}

		public void EnterCatBox() {
			EnterObject();
			
			MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), this, null); // SELECT THE CURRENT CAT BOX!!!			

		}

		public void OnSelectCatBox() {
		}

		/// <summary>
		/// Sends the resident cat out and refreshes the box. An empty box does nothing.
		/// </summary>
		public void OnDeselectCatBox() {
			if (cat) {
				cat.LeaveCatBox();
				UpdateData();
			}
		}

		/// <summary>
		/// Refreshes the cat box menu only when this box is the current mini game target, so
		/// background boxes don't overwrite its data.
		/// </summary>
		public void UpdateCatBoxUI() {
			var target = MiniGameManager.GetCurrentTarget<CatBox>();
			if (target == this) {
				UIMenuSingleton<UIMiniGameCatBox>.Instance.UpdateData();
			}
		}

		/// <summary>
		/// Scans the loaded CatBox instances and returns the first one with the id, or null.
		/// </summary>
		public static CatBox FindCatBoxWithId(int id) {
			var catBoxes = FindObjectsOfType<CatBox>();
			int catBoxesCount = catBoxes.Length;
			for (int i = 0; i < catBoxesCount; ++i) {
				if (catBoxes[i].id == id) {
					return catBoxes[i];
				}
			}
			return null;
		}

		#region IMiniGameTarget implementation

		public void OnMiniGameStarted(IMiniGame miniGame) {
		}

		public void OnMiniGameCompleted(IMiniGame miniGame) {	
			SetState(InteractibleObjectState.None);
			ExitObject();
		}

		public void OnMiniGameCanceled(IMiniGame miniGame) {
			SetState(InteractibleObjectState.None);
			ExitObject();
		}

		public void OnMiniGameTarget(IMiniGame miniGame) {
		}

		/// <summary>
		/// Gives the mini game the pose and lens of the inactive box camera, which serves only as a
		/// marker.
		/// </summary>
		public void GetCameraTarget(IMiniGame miniGame, Camera source, out Vector3 position, out Quaternion rotation, out float? fov, out float? farPlane, out CameraState.Type state) {
			position = CatBoxCamera.transform.position;
			rotation = CatBoxCamera.transform.rotation;
			fov = CatBoxCamera.fieldOfView;
			farPlane = CatBoxCamera.farClipPlane;
			state = CameraState.Type.CatBox;
		}

		public void BlockEntrance(bool block) {
		}

		#endregion

		/// <summary>
		/// Returns false and does nothing unless the litter is Dirty. Otherwise it saves the clean
		/// state, plays the menu effect, credits the resident cat if there is one, and adds one to
		/// the global litter quest whether or not a cat lives here.
		/// </summary>
		public bool CleanLitterBox() {
			if (CurrentLitterBoxState == LitterBoxState.Dirty) {				
				CurrentLitterBoxState = LitterBoxState.Clean;
				UIMenuSingleton<UIMiniGameCatBox>.Instance.ShowLitterDoneEffect();
				UIMenuSingleton<UIMiniGameCatBox>.Instance.UpdateData();
				if (Cat) {
					MiniGameManager.GetMiniGame<MiniGameCatBox>().OnCleaningCompleted(Cat.Record);
					UIMenuSingleton<UIMiniGameCatBox>.Instance.OnCleaningFinished();
					Cat.Record.HasCleanedLitter = true;
				}
				MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.LitterBoxesCleaned, 1);
				return true;
			}
			return false;
		}

		/// <summary>
		/// After a decoration swap the new component lacks the box's state, so the stored state
		/// that matches that decoration is applied again.
		/// </summary>
		protected override void OnDecorated(Player player, Decoration decoration, SerializableItem item) {
			base.OnDecorated(player, decoration, item);

			if (decoration == feedingBowlDecoration && FeedingBowl) {
				FeedingBowl.State = feedingBowlState;
			} else if (decoration == drinkingBowlDecoration && DrinkingBowl) {
				DrinkingBowl.State = drinkingBowlState;
			} else if (decoration == litterBoxDecoration && LitterBox) {
				LitterBox.State = litterBoxState;
			}
		}

		/// <summary>
		/// Only an Empty bowl can be filled, so a Filled or WasFilled bowl returns false with no
		/// quest credit. A bowl that is neither of this box's current bowls returns true with no
		/// change.
		/// </summary>
		public bool FillBowl(Bowl bowl) {			
			if (bowl == FeedingBowl) {
				if (FeedingBowlState == BowlState.Empty) {					
					MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.CatsSupplied, 1, (int)SupplyType.Food, SupplyType.Food.ToString());
					FeedingBowlState = BowlState.Filled;
					UIMenuSingleton<UIMiniGameCatBox>.Instance.ShowFeedingDoneEffect();
					UIMenuSingleton<UIMiniGameCatBox>.Instance.UpdateData();
				} else {
					return false;
				}
			} else if (bowl == DrinkingBowl) {
				if (DrinkingBowlState == BowlState.Empty) {					
					MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.CatsSupplied, 1, (int)SupplyType.Water, SupplyType.Water.ToString());
					DrinkingBowlState = BowlState.Filled;
					UIMenuSingleton<UIMiniGameCatBox>.Instance.ShowDrinkingDoneEffect();
					UIMenuSingleton<UIMiniGameCatBox>.Instance.UpdateData();
				} else {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Credits the resident cat for the type of bowl that was filled and, when the cat is
		/// inside, makes it check the bowls. An empty box does nothing.
		/// </summary>
		public void OnFilledBowl(Bowl bowl) {
			if (Cat) {
				if (bowl is DrinkingBowl) {
					MiniGameManager.GetMiniGame<MiniGameCatBox>().OnDrinkingCompleted(Cat.Record);
					UpdateCatBoxUI();
				}
				if (bowl is FeedingBowl) {
					MiniGameManager.GetMiniGame<MiniGameCatBox>().OnFeedingCompleted(Cat.Record);
					UpdateCatBoxUI();
				}
				if (Cat.IsInsideCatBox) {
					Cat.CheckBowls();
				}
			}
		}

		/// <summary>
		/// WasFilled marks the water as drunk while HadWater still reports true. Menu feedback goes
		/// only to the box that is the current target.
		/// </summary>
		public void OnFinishedDrinking() {
			DrinkingBowlState = BowlState.WasFilled;
			if (MiniGameManager.GetCurrentTarget<CatBox>() == this) {
				UIMenuSingleton<UIMiniGameCatBox>.Instance.OnDrinkingFinished();
			}

		}

		public void OnFinishedFeeding() {			
			FeedingBowlState = BowlState.WasFilled;
			if (MiniGameManager.GetCurrentTarget<CatBox>() == this) {
				UIMenuSingleton<UIMiniGameCatBox>.Instance.OnFeedingFinished();
			}
		}

		/// <summary>
		/// Missing keys default to 0 and are cast to the enums. The fields are set directly, so
		/// loading triggers no save. Interaction is enabled when the box is unlocked but never
		/// disabled here.
		/// </summary>
		public override bool ReadUserData(WorldObjectUserData data) {
			bool result = base.ReadUserData(data);
			feedingBowlState = (BowlState)data.GetData<int>("feedingBowlState", 0);
			drinkingBowlState = (BowlState)data.GetData<int>("drinkingBowlState", 0);
			litterBoxState = (LitterBoxState)data.GetData<int>("litterBoxState", 0);
			if (FeedingBowl) {
				FeedingBowl.State = feedingBowlState;
			}
			if (DrinkingBowl) {
				DrinkingBowl.State = drinkingBowlState;
			}
			if (LitterBox) {
				LitterBox.State = litterBoxState;
			}
			if (IsUnlocked) {
				EnableInteraction = true;
			}
			return result;
		}

		/// <summary>
		/// Keys must match ReadUserData, and states are stored as their integer values.
		/// </summary>
		public override bool WriteUserData(ref WorldObjectUserData data) {		
			data.SetData("feedingBowlState", (int)feedingBowlState);
			data.SetData("drinkingBowlState", (int)drinkingBowlState);
			data.SetData("litterBoxState", (int)litterBoxState);
			return base.WriteUserData(ref data);
		}

		/// <summary>
		/// Credits the cat for any bowl still Filled, and for Clean litter after its first day.
		/// Then it sets both bowls to Empty and makes the litter Dirty only in an occupied box. The
		/// fields are written directly, so the property setters' save doesn't run.
		/// </summary>
		public override void OnDayEnded () {
			if (Cat) {
				if (drinkingBowlState == BowlState.Filled) {
					MiniGameManager.GetMiniGame<MiniGameCatBox>().OnDrinkingCompleted (Cat.Record);
				}
				if (feedingBowlState == BowlState.Filled) {
					MiniGameManager.GetMiniGame<MiniGameCatBox>().OnFeedingCompleted (Cat.Record);
				}
				if (litterBoxState == LitterBoxState.Clean && Cat.Record.CurrentDay > 1) {
					MiniGameManager.GetMiniGame<MiniGameCatBox>().OnCleaningCompleted (Cat.Record);
				}
			}
			feedingBowlState = BowlState.Empty;
			drinkingBowlState = BowlState.Empty;
			litterBoxState = Cat != null ? LitterBoxState.Dirty : LitterBoxState.Clean;
			if (FeedingBowl) {
				FeedingBowl.State = feedingBowlState;
			}
			if (DrinkingBowl) {
				DrinkingBowl.State = drinkingBowlState;
			}
			if (LitterBox) {
				LitterBox.State = litterBoxState;
			}
			base.OnDayEnded();
		}

		public override void OnDayStarted () {
			base.OnDayStarted ();
			UpdateAutomatics ();
		}

		/// <summary>
		/// Only in an occupied box, each bowl or litter item marked automatic refills or cleans
		/// itself, with the item ids taken from each decoration's current variation.
		/// </summary>
		public void UpdateAutomatics () {
			if (Cat != null) {
				int feedingBowlItemId = feedingBowlDecoration.CurrentVariation;
				if (MonoBehaviourSingleton<ItemSystem>.Instance.GetItem (feedingBowlItemId).IsAutomatic) {
					FeedingBowl.FillBowl ();
				}
				int drinkingBowlItemId = drinkingBowlDecoration.CurrentVariation;
				if (MonoBehaviourSingleton<ItemSystem>.Instance.GetItem (drinkingBowlItemId).IsAutomatic) {
					DrinkingBowl.FillBowl ();
				}
				int litterBoxItemId = litterBoxDecoration.CurrentVariation;
				if (MonoBehaviourSingleton<ItemSystem>.Instance.GetItem (litterBoxItemId).IsAutomatic) {
					CleanLitterBox ();
				}
			}
		}

		/// <summary>
		/// An empty box has its litter cleaned before the base reset, while an occupied box keeps
		/// its state.
		/// </summary>
		public override void DoReset ()
		{
			if (!Cat) {
				CleanLitterBox ();
			}
			base.DoReset ();
		}

		private void HandlePlayerRecordEvent(PlayerRecordEvent e) {
			if ((e.ChangeType & PlayerRecordEvent.RecordChangeType.HotelStarsChanged) == PlayerRecordEvent.RecordChangeType.HotelStarsChanged) {
				UpdateData();
			}
		}

		/// <summary>
		/// Runs the base refresh only when cachedGameObject is set, since the record event listener
		/// also calls this method.
		/// </summary>
		public override void UpdateData () {
			if(cachedGameObject != null) {
				base.UpdateData();							
			}
		}
	}
}
