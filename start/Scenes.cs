using System;
using System.Collections.Generic;
using System.Reflection;
using CatHotel;
using CatHotel.MiniGames;
using CatHotel.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	/// <summary>
	/// The game's two scenes, built in code: "Loader" (the texture loader, which loads "Main" after
	/// a second) and "Main" (managers, the World with its rooms and cat boxes, the camera, the
	/// world input object, the cat prefab and the UI root with every menu and dialog).
	/// </summary>
	public static class Scenes
	{
		// Where the UI lives, far from the world, so world rays never meet a widget.
		public static readonly Vector3 UIOrigin = new Vector3(0f, 5000f, 0f);

		public static void Register()
		{
			Engine.RegisterScene("Loader", BuildLoader);
			Engine.RegisterScene("Main", BuildMain);
		}

		/// <summary>
		/// A fresh engine (saved data in dataPath, the default folder when null) with the Loader
		/// scene loaded; Main follows a second of game time later.
		/// </summary>
		public static void Boot(string dataPath = null)
		{
			// A game still running in this process ends first, as the OS would end it, so its
			// singletons let go before the new scenes wake.
			Engine.Quit();
			ForgetSingletons();
			Engine.Reset(dataPath);
			// As in a fresh process, new saved data is the app's first start (which the static
			// constructor of PlayerPrefsManager marks only once a process).
			if (!PlayerPrefs.HasKey("FirstAppStart"))
			{
				PlayerPrefsManager.SetBool("FirstAppStart", true);
			}
			SceneKit.Clear();
			Register();
			Engine.LoadScene("Loader");
		}

		// Singletons of an earlier game in this process that went without messages (Engine.Reset)
		// are forgotten, so the new ones set themselves up as in a fresh process.
		private static void ForgetSingletons()
		{
			foreach (Type t in typeof(MenuManager).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters)
				{
					continue;
				}
				for (Type b = t.BaseType; b != null; b = b.BaseType)
				{
					if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MonoBehaviourSingleton<>))
					{
						b.GetProperty("IsInitialized", BindingFlags.Public | BindingFlags.Static).SetValue(null, false);
						b.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
						break;
					}
				}
			}
		}

		public static void BuildLoader()
		{
			GameObject loader = SceneKit.Root("TextureLoader");
			SceneKit.Data(loader.AddComponent<TextureLoader>(), "TextureLoader");
		}

		public static void BuildMain()
		{
			SceneKit.StandsFor[typeof(AbstractTransition)] = typeof(UIMenuTweenTransitionMoveIn);
			SceneKit.StandsFor[typeof(AbstractMenuTransition)] = typeof(UIMenuTweenTransitionMoveIn);
			List<GameObject> roots = new List<GameObject>();
			roots.Add(Manager<TextureLoader>("TextureLoader"));
			roots.Add(Manager<MissionManager>("MissionManager"));
			roots.Add(Manager<MiniGameManager>("MiniGameManager"));
			roots.Add(Manager<ItemSystem>("ItemSystem"));
			roots.Add(Manager<PostcardManager>(null));
			roots.Add(Manager<PushNotificationManager>("PushNotificationManager"));
			roots.Add(Manager<AdManager>(null));
			roots.Add(Manager<UIResourceManager>("UIResourceManager"));
			roots.Add(Manager<TutorialManager>("TutorialManager"));
			roots.Add(Manager<GlobalQuestManager>("GlobalQuestManager"));
			roots.Add(Manager<MiniGameItemManager>("MiniGameItemManager"));
			Toys.Build(roots[roots.Count - 1].GetComponent<MiniGameItemManager>());
			roots.Add(Manager<OwnerManager>("OwnerManager"));
			roots.Add(Manager<SeasonalSpecialManager>(null));
			roots.Add(Manager<CatHotelAchievementsManager>("CatHotelAchievementsManager"));
			roots.Add(Manager<IAPItemManager>("IAPItemManager"));

			GameObject catPrefab = BuildCat();
			roots.Add(catPrefab);

			GameObject world = BuildWorld(catPrefab);
			roots.Add(world);
			GameObject camera = BuildCamera();
			roots.Add(camera);
			GameObject ui = BuildUI();
			roots.Add(ui);
			SceneKit.Field(typeof(World), "uiRoot").SetValue(world.GetComponent<World>(), SceneKit.Child(world, "uiRoot").transform);

			SceneKit.Wire(roots.ToArray());
			// The drag items' drop messages, and the components and objects only the scene knows of.
			SceneKit.Objects("UI");
			SceneKit.Wire(ui);
			SceneKit.Find("UI Root/ShopRoomMenu/shopCard/frontContainer/buyButton").AddComponent<CardFace>();
			// The level-up dialog's one label for the new level, on its visible part.
			GameObject levelUpRoot = SceneKit.Find("UI Root/UILevelUpDialog/root");
			SceneKit.Field(typeof(UILevelUpDialog), "levelLabel").SetValue(ui.GetComponentInChildren<UILevelUpDialog>(true), new UILabel[] { SceneKit.Child(levelUpRoot, "levelLabel").AddComponent<UILabel>() });
			// The mission result's five stars, on its visible part.
			GameObject resultRoot = SceneKit.Find("UI Root/UIMissionResultDialog/root");
			GameObject[] stars = new GameObject[5];
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i] = SceneKit.Child(resultRoot, "star" + i);
				stars[i].AddComponent<UISprite>().spriteName = "Star";
			}
			SceneKit.Field(typeof(UIMissionResultDialog), "stars").SetValue(ui.GetComponentInChildren<UIMissionResultDialog>(true), stars);
			LayOutWorld(world);
			LayOutUI(ui);
			// The shop lays its cards out from the left edge of the screen, the first card whole.
			UIGrid shopGrid = SceneKit.Find("UI Root/ShopRoomMenu/shopGrid").GetComponent<UIGrid>();
			Vector3 gridPlace = shopGrid.transform.position;
			shopGrid.transform.position = new Vector3(UIOrigin.x + shopGrid.cellWidth / 2f - Screen.width / 2f, gridPlace.y, gridPlace.z);
			// Decoration mode's swipes count anywhere on the screen: the frame is the screen, in
			// the menu's own space.
			UICustomizationMenu customization = ui.GetComponentInChildren<UICustomizationMenu>(true);
			Vector3 corner = customization.transform.InverseTransformPoint(UIOrigin - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			SceneKit.Field(typeof(UICustomizationMenu), "gestureBoundaryFrame").SetValue(customization, new Rect(corner.x, corner.y, Screen.width, Screen.height));
			catPrefab.SetActive(false);
			// Woken last, once every menu has woken.
			ui.AddComponent<MenusOff>();
			// Checks the login at its wake-up: after the player (its record) and the bonus dialog.
			Manager<DailyLoginBonus>(null);
		}

		private static GameObject Manager<T>(string data) where T : Component
		{
			GameObject go = SceneKit.Root(typeof(T).Name);
			T c = go.AddComponent<T>();
			if (data != null)
			{
				SceneKit.Data(c, data);
			}
			return go;
		}

		#region World
		private static GameObject BuildWorld(GameObject catPrefab)
		{
			GameObject go = SceneKit.Root("World");
			// The player lives with the world: it wakes first (the world's objects read its
			// record) and goes with it, so the guests' last changes are saved on the way out.
			LocalPlayer localPlayer = SceneKit.Child(go, "LocalPlayer").AddComponent<LocalPlayer>();
			SceneKit.Field(typeof(Player), "catPrefab").SetValue(localPlayer, catPrefab);
			SceneKit.Set(localPlayer, "{'startItems':['MiniGameItems/201','MiniGameItems/101','MiniGameItems/501']}");
			SceneKit.Single(SceneKit.Set(go.AddComponent<World>(), "{'bounds':{'x':-40,'y':-40,'width':80,'height':80}}"));

			GameObject catRoom = SceneKit.Child(go, "CatRoom", new Vector3(0f, 0f, 20f));
			SceneKit.Single(Room(catRoom.AddComponent<CatRoom>(), "CatRoom"));

			GameObject careroom = SceneKit.Child(go, "Careroom", new Vector3(30f, 0f, 0f));
			Careroom care = SceneKit.Single(Room(careroom.AddComponent<Careroom>(), "Careroom"));
			SceneKit.Array<Transform>(care, "catTutorialNodes", 3);

			GameObject medicalroom = SceneKit.Child(go, "Medicalroom", new Vector3(-30f, 0f, 0f));
			Medicalroom medical = SceneKit.Single(Room(medicalroom.AddComponent<Medicalroom>(), "Medicalroom"));
			SceneKit.Array<Transform>(medical, "catTutorialNodes", 3);

			GameObject playroom = SceneKit.Child(go, "Playroom", new Vector3(0f, 0f, -30f));
			Playroom play = SceneKit.Single(Room(playroom.AddComponent<Playroom>(), "Playroom"));
			SmasherTarget[] slots = SceneKit.Array<SmasherTarget>(play, "smasherPositions", 4);
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].gameObject.name = "SmasherTarget" + (i + 1);
				slots[i].transform.localPosition = new Vector3(-3f + 2f * i, 1f, 3f);
				slots[i].gameObject.AddComponent<Collider>();
				SceneKit.Set(slots[i], "{'location':" + i + "}");
			}

			for (int id = 1; id <= 6; id++)
			{
				BuildCatBox(go, id);
			}
			return go;
		}

		private static T Room<T>(T room, string data) where T : CustomizableObject
		{
			SceneKit.Data(room, data);
			Variations(room);
			return room;
		}

		// A cat box: its collider, its place for the cat, and its decorations with the bowls, the
		// basket and the litter box in their variations.
		private static void BuildCatBox(GameObject world, int id)
		{
			// Two rows of three in front of the camera's first view.
			Vector3 place = new Vector3(-4f + 4f * ((id - 1) % 3), 0f, 5f * ((id - 1) / 3));
			GameObject go = SceneKit.Child(world, "CatBox" + id, place);
			go.AddComponent<Collider>();
			CatBox box = go.AddComponent<CatBox>();
			SceneKit.Data(box, "CatBox");
			SceneKit.Set(box, "{'id':" + id + ",'leaveCatBoxTarget':{'x':0,'y':0,'z':-3.5}}");
			SceneKit.Field(typeof(CatBox), "defaultCatPosition").SetValue(box, SceneKit.Child(go, "defaultCatPosition", new Vector3(0f, 0f, -2f)).transform);
			Variations(box);
		}

		/// <summary>
		/// Each decoration's variations get their object (named after the item type and id), with
		/// the bowl, basket or litter-box component the variation's type stands for.
		/// </summary>
		private static void Variations(CustomizableObject target)
		{
			FieldInfo variationsField = typeof(Decoration).GetField("variations", BindingFlags.Instance | BindingFlags.NonPublic);
			int slot = 0;
			foreach (FieldInfo f in SceneKit.SerializedFields(target.GetType()))
			{
				if (f.FieldType != typeof(Decoration))
				{
					continue;
				}
				Decoration decoration = (Decoration)f.GetValue(target);
				Decoration.Variation[] variations = decoration == null ? null : (Decoration.Variation[])variationsField.GetValue(decoration);
				if (variations == null)
				{
					continue;
				}
				foreach (Decoration.Variation v in variations)
				{
					if (v == null || v.gameObject || !v.item)
					{
						continue;
					}
					v.gameObject = SceneKit.Child(target.gameObject, v.item.ItemType.ToString() + v.item.Id, Slot(decoration.ItemType, slot++));
					switch (decoration.ItemType)
					{
						case ItemType.FeedingBowl:
							v.gameObject.AddComponent<Collider>();
							v.gameObject.AddComponent<FeedingBowl>();
							break;
						case ItemType.DrinkingBowl:
							v.gameObject.AddComponent<Collider>();
							v.gameObject.AddComponent<DrinkingBowl>();
							break;
						case ItemType.LitterBox:
							v.gameObject.AddComponent<Collider>();
							v.gameObject.AddComponent<LitterBox>();
							break;
						case ItemType.CatBasket:
							v.gameObject.AddComponent<CatBasket>();
							break;
					}
				}
			}
		}

		// Where a variation stands in its room or box: the bowls at the front corners, the litter
		// box and basket at the back, the rest along the back wall.
		private static Vector3 Slot(ItemType type, int slot)
		{
			switch (type)
			{
				case ItemType.FeedingBowl: return new Vector3(-1.5f, 0f, -1.2f);
				case ItemType.DrinkingBowl: return new Vector3(1.5f, 0f, -1.2f);
				case ItemType.LitterBox: return new Vector3(1.5f, 0f, 1.5f);
				case ItemType.CatBasket: return new Vector3(-1.5f, 0f, 1.5f);
			}
			return new Vector3(-8f + slot, 0f, 5f);
		}

		// Every static world object gets its own id and is saved; the rooms' and boxes' cameras
		// look at their room from above the front.
		private static void LayOutWorld(GameObject world)
		{
			int staticId = 1;
			foreach (WorldObject o in world.GetComponentsInChildren<WorldObject>(true))
			{
				SceneKit.Set(o, "{'staticID':" + staticId++ + ",'shouldSave':true}");
			}
			foreach (Camera cam in world.GetComponentsInChildren<Camera>(true))
			{
				Transform t = cam.transform;
				t.localPosition = new Vector3(0f, 5f, -8f);
				t.LookAt(t.parent.position);
				cam.cullingMask = ~(1 << SceneKit.UILayer);
			}
		}
		#endregion

		#region Camera and cat
		private static GameObject BuildCamera()
		{
			GameObject go = SceneKit.Root("Main Camera");
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 7f, -7f);
			go.transform.LookAt(Vector3.zero);
			Camera cam = go.AddComponent<Camera>();
			cam.fieldOfView = 45f;
			cam.nearClipPlane = 0.3f;
			cam.farClipPlane = 500f;
			cam.depth = 0f;
			cam.cullingMask = ~(1 << SceneKit.UILayer);
			SceneKit.Single(go.AddComponent<IsometricCamera>());
			// Drops onto world objects (a cat, a bowl) reach them through this camera.
			UICamera events = go.AddComponent<UICamera>();
			events.eventReceiverMask = ~(1 << SceneKit.UILayer);
			return go;
		}

		private static GameObject BuildCat()
		{
			GameObject go = SceneKit.Root("Cat");
			go.layer = LayerMask.NameToLayer("Cat");
			go.tag = "Cat";
			go.AddComponent<NavMeshAgent>();
			// Before the Animator, so it sees the triggers set earlier in a frame before they are consumed.
			go.AddComponent<CatMotion>();
			go.AddComponent<Animator>();
			go.AddComponent<Rigidbody>().isKinematic = true;
			// The body, which the cat switches off outside the wander and outside states, and the
			// one that takes touches and drops in every state.
			go.AddComponent<Collider>();
			go.AddComponent<Collider>();
			go.AddComponent<CatEffects>();
			go.AddComponent<CatUI>();
			go.AddComponent<CatAnimation>();
			go.AddComponent<CatAudio>();
			go.AddComponent<CatShadowController>();
			SceneKit.Data(go.AddComponent<CatStatemachine>(), "CatStatemachine");
			go.AddComponent<StateMachine.StateMachineBehaviour>();
			go.AddComponent<CatAgent>();
			SceneKit.Child(go, "Fur").AddComponent<Fur>();
			SceneKit.Child(go, "Mesh").AddComponent<SkinnedMeshRenderer>();
			// The bone the care game's goodie effect sits on.
			SceneKit.Child(go, "tongue_tip", new Vector3(0f, 0.3f, 0.4f));
			return go;
		}
		#endregion

		#region UI
		private static GameObject BuildUI()
		{
			GameObject ui = SceneKit.Root("UI Root");
			ui.layer = SceneKit.UILayer;
			ui.transform.position = UIOrigin;
			ui.AddComponent<UIRoot>();
			ui.AddComponent<MenuManager>();

			GameObject camObject = SceneKit.Child(ui, "Camera", new Vector3(0f, 0f, -100f));
			Camera cam = camObject.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = Screen.height / 2f;
			cam.nearClipPlane = 1f;
			cam.farClipPlane = 300f;
			cam.depth = 10f;
			cam.cullingMask = 1 << SceneKit.UILayer;
			UICamera uiEvents = camObject.AddComponent<UICamera>();
			uiEvents.eventReceiverMask = 1 << SceneKit.UILayer;
			uiEvents.touchDragThreshold = 10f;

			// Behind every widget and as big as the screen: touches that hit no widget go to the world.
			GameObject input = SceneKit.Child(ui, "WorldInput", new Vector3(0f, 0f, 50f));
			input.transform.localScale = new Vector3(Screen.width, Screen.height, 1f);
			input.AddComponent<Collider>();
			SceneKit.Single(SceneKit.Set(input.AddComponent<UIWorldInputHelper>(), "{'layerMask':" + ~(1 << SceneKit.UILayer) + "}"));
			SceneKit.Single(input.AddComponent<UICameraInputHelper>());

			UIGameView gameView = Menu<UIGameView>(ui, "GameView");
			SubMenu<UIPlayerInfoSubMenu>(gameView, "playerInfoSubMenu");
			SceneKit.Array<UILabel>(SubMenu<UICatFilesSubMenu>(gameView, "catFilesSubMenu"), "catNameLabels", 6);
			SubMenu<UIDecorationSubMenu>(gameView, "decorationSubMenu");
			Menu<UIMiniGameCatBox>(ui, "MiniGameCatBox");
			Menu<UIMiniGameOutside>(ui, "MiniGameOutside");
			Menu<UIMiniGamePet>(ui, "MiniGamePet");
			Menu<UIMiniGameCare>(ui, "MiniGameCare");
			Menu<UIMiniGameMedical>(ui, "MiniGameMedical");
			UIMiniGamePlay play = Menu<UIMiniGamePlay>(ui, "MiniGamePlay");
			// The toys sit in the play room's selection, which hides them while a toy game runs.
			GameObject selection = SceneKit.Child(play.gameObject, "selectionRoot");
			SceneKit.Field(typeof(UIMiniGamePlay), "selectionRoot").SetValue(play, selection);
			foreach (string toy in new string[] { "teaserDragAndDrop", "laserpointerDragAndDrop", "smasherDragAndDrop" })
			{
				SceneKit.Field(typeof(UIMiniGamePlay), toy).SetValue(play, SceneKit.Child(selection, toy));
			}
			Menu<UIMiniGamePlayLaserpointer>(ui, "MiniGamePlayLaserpointer");
			Menu<UIMiniGamePlaySmasher>(ui, "MiniGamePlaySmasher");
			// A trick target for each of the teaser round's three tricks, with its marks; the
			// mark of the trick asked for is an effect, copied while the target is active.
			foreach (UITeaserTrickTarget target in SceneKit.Array<UITeaserTrickTarget>(Menu<UIMiniGamePlayTeaser>(ui, "MiniGamePlayTeaser"), "trickTargets", 3))
			{
				target.gameObject.AddComponent<UISprite>().spriteName = "TeaserTarget";
				SceneKit.Child(target.gameObject, "hookIcon").AddComponent<UISprite>().spriteName = "TeaserHook";
				SceneKit.Child(target.gameObject, "failIcon").AddComponent<UISprite>().spriteName = "TeaserFail";
				GameObject active = SceneKit.Child(target.gameObject, "activeEffect");
				active.AddComponent<UISprite>().spriteName = "TeaserTrick";
				active.SetActive(false);
			}
			Menu<UIToolSelection>(ui, "ToolSelection");
			Menu<UITutorialView>(ui, "TutorialView");
			Menu<UICustomizationMenu>(ui, "CustomizationMenu");
			UIShopOverview overview = Menu<UIShopOverview>(ui, "ShopOverview");
			// Each category tile's banner text lies on its banner, which hides it with the banner.
			foreach (FieldInfo tile in SceneKit.SerializedFields(typeof(UIShopOverview)))
			{
				if (tile.FieldType == typeof(UIShopOverviewButton))
				{
					SceneKit.Child(SceneKit.Child(SceneKit.Child(overview.gameObject, tile.Name), "banner"), "bannerLabel").AddComponent<UILabel>();
				}
			}
			Menu<UIShopRoomMenu>(ui, "ShopRoomMenu");
			UIShopHotelStarMenu starShop = Menu<UIShopHotelStarMenu>(ui, "ShopHotelStars");
			// The star's card is its buy button: a click on the button reaches the card's buy handler.
			GameObject starCard = SceneKit.Child(starShop.gameObject, "cardContainer");
			SceneKit.Field(typeof(UIShopHotelStarMenu), "buyStarButton").SetValue(starShop, starCard);
			SceneKit.Field(typeof(UIShopHotelStarMenu), "cardContainer").SetValue(starShop, starCard);
			UIIAPShopMenu coinShop = Menu<UIIAPShopMenu>(ui, "ShopIAP");
			UIEventListener.Get(SceneKit.Child(coinShop.gameObject, "restoreButton")).onClick = coinShop.HandleRestoreButtonClickEvent;

			Dialog<UIMissionStartDialog>(ui);
			Dialog<UIMissionResultDialog>(ui);
			Dialog<UILevelUpDialog>(ui);
			UIGlobalQuestDialog questDialog = Dialog<UIGlobalQuestDialog>(ui);
			// The rows' template is the grid's first child, which the dialog leaves out of its rows.
			GameObject questGrid = SceneKit.Child(SceneKit.Child(questDialog.gameObject, "root"), "grid");
			SceneKit.Field(typeof(UIGlobalQuestDialog), "targetContainer").SetValue(questDialog, SceneKit.Child(questGrid, "targetContainer"));
			Dialog<UICatFileDialog>(ui);
			Dialog<UIMentorMessageBox>(ui);
			Dialog<UIMessageBox>(ui);
			Dialog<UIMessageBoxYesNo>(ui);
			Dialog<UINoMoneyDialog>(ui);
			Dialog<UINewStarDialog>(ui);
			Dialog<UIPostcardDialog>(ui);
			Dialog<UIDailyLoginBonusDialog>(ui);
			Dialog<UINightScreenDialog>(ui);
			Dialog<UIProgressDialog>(ui);
			Dialog<UISeasonalRewardDialog>(ui);
			Dialog<UIShutterMask>(ui);
			SceneKit.Child(ui, "UI3DBlocker").AddComponent<UI3DBlocker>();
			GameObject tutorialFinger = SceneKit.Child(ui, "TutorialFinger");
			TutorialFinger fingerAnimation = tutorialFinger.AddComponent<TutorialFinger>();
			GameObject finger = SceneKit.Child(tutorialFinger, "finger");
			finger.AddComponent<UISprite>();
			finger.AddComponent<UIAnimatedSpriteSheet>();
			SceneKit.Field(typeof(TutorialFinger), "finger").SetValue(fingerAnimation, finger);
			return ui;
		}

		// A menu under the UI root, named as MenuManager looks it up.
		private static T Menu<T>(GameObject ui, string name) where T : Menu
		{
			GameObject go = SceneKit.Child(ui, name);
			T menu = go.AddComponent<T>();
			// Wakes with the scene but is not enabled: MenusOff puts it away until it is shown.
			menu.enabled = false;
			SceneKit.Data(menu, "Menus/" + name, false);
			// The top bar's star row: one object for each count of stars, none to five.
			if (SceneKit.Field(typeof(T), "hotelStars") != null)
			{
				SceneKit.Objects(menu, "hotelStars", 6);
			}
			return menu;
		}

		// A sub menu of the game view, below it and named after its field there.
		private static T SubMenu<T>(UIGameView gameView, string field) where T : AbstractGameViewSubMenu
		{
			T subMenu = SceneKit.Child(gameView.gameObject, field).AddComponent<T>();
			SceneKit.Field(typeof(UIGameView), field).SetValue(gameView, subMenu);
			return subMenu;
		}

		private static T Dialog<T>(GameObject ui) where T : Component
		{
			GameObject go = SceneKit.Child(ui, typeof(T).Name);
			T dialog = go.AddComponent<T>();
			SceneKit.Data(dialog, "Dialogs/" + typeof(T).Name, false);
			return dialog;
		}

		/// <summary>
		/// Every UI object gets a collider and a place of its own on the screen (a grid of 8-pixel
		/// cells), so a touch at an object's place reaches that object and no other. Each dialog
		/// lies in front of the menus and of the dialogs built before it; a blocker covers the
		/// screen right behind its dialog's widgets (a sub menu's behind its menu's), so it takes
		/// every other touch.
		/// </summary>
		private static void LayOutUI(GameObject ui)
		{
			cells.Clear();
			nextCell = 0;
			layers.Clear();
			blockers.Clear();
			foreach (MonoBehaviour owner in ui.GetComponentsInChildren<MonoBehaviour>(true))
			{
				FieldInfo f = SceneKit.Field(owner.GetType(), "blocker");
				Object blocker = f == null ? null : (Object)f.GetValue(owner);
				if (!blocker)
				{
					continue;
				}
				if (!(owner is AbstractGameViewSubMenu))
				{
					layers[owner.transform] = -4f * (layers.Count + 1);
				}
				blockers[blocker is GameObject ? ((GameObject)blocker).transform : ((Component)blocker).transform] = Depth(owner.transform) + 2f;
			}
			foreach (Transform t in ui.GetComponentsInChildren<Transform>(true))
			{
				float blockerDepth;
				if (blockers.TryGetValue(t, out blockerDepth))
				{
					t.gameObject.AddComponent<Collider>();
					t.position = UIOrigin + new Vector3(0f, 0f, blockerDepth);
					t.localScale = new Vector3(Screen.width, Screen.height, 1f);
					continue;
				}
				if (!Widget(t, ui))
				{
					continue;
				}
				// A grid only lays out its cards, which take the touches at its place.
				if (!t.GetComponent<Collider>() && !t.GetComponent<UIGrid>())
				{
					t.gameObject.AddComponent<Collider>();
				}
				NewCell(t);
			}
		}

		// The place each UI object was given, and the next cell to give.
		private static readonly Dictionary<Transform, Vector3> cells = new Dictionary<Transform, Vector3>();
		private static int nextCell;

		// The depth of each dialog's widgets, and of each blocker.
		private static readonly Dictionary<Transform, float> layers = new Dictionary<Transform, float>();
		private static readonly Dictionary<Transform, float> blockers = new Dictionary<Transform, float>();

		// The depth of a UI object: its dialog's, else the menus'.
		private static float Depth(Transform t)
		{
			float depth;
			for (; t != null; t = t.parent)
			{
				if (layers.TryGetValue(t, out depth))
				{
					return depth;
				}
			}
			return 0f;
		}

		// The tutorial's finger only points; touches go through it. A blocker keeps its place.
		private static bool Widget(Transform t, GameObject ui)
		{
			return t != ui.transform && t.name != "WorldInput" && !t.GetComponent<Camera>() && !t.GetComponentInParent<TutorialFinger>() && !blockers.ContainsKey(t);
		}

		private static void NewCell(Transform t)
		{
			int columns = Screen.width / 8 - 1;
			int rows = Screen.height / 8 - 1;
			int column = nextCell % columns;
			int row = (nextCell / columns) % rows;
			nextCell++;
			t.position = UIOrigin + new Vector3(8f + 8f * column - Screen.width / 2f, Screen.height / 2f - 8f - 8f * row, Depth(t));
			cells[t] = t.position;
		}

		/// <summary>
		/// Before each command: a shown UI object that takes touches and has no place of its own
		/// on the screen (a copy the game made of a template, or one a grid moved onto another's
		/// place or off the screen) gets a new cell, so a touch at its place reaches it. Objects in
		/// their cells keep them first.
		/// </summary>
		public static void GiveCells()
		{
			GameObject ui = SceneKit.Find("UI Root");
			if (!ui)
			{
				return;
			}
			List<Transform> others = new List<Transform>();
			HashSet<string> taken = new HashSet<string>();
			foreach (Transform t in ui.GetComponentsInChildren<Transform>())
			{
				Collider c = t.GetComponent<Collider>();
				Vector3 cell;
				if (!c || !c.enabled || !Widget(t, ui))
				{
					continue;
				}
				if (cells.TryGetValue(t, out cell) && Spot(cell) == Spot(t.position))
				{
					taken.Add(Spot(cell));
				}
				else
				{
					others.Add(t);
				}
			}
			// Parents come first: a copy's children move with it before their turn.
			foreach (Transform t in others)
			{
				while (taken.Contains(Spot(t.position)) || !OnScreen(t.position))
				{
					NewCell(t);
				}
				taken.Add(Spot(t.position));
			}
		}

		// Whether a place is in the UI camera's view.
		private static bool OnScreen(Vector3 p)
		{
			return Mathf.Abs(p.x - UIOrigin.x) <= Screen.width / 2f && Mathf.Abs(p.y - UIOrigin.y) <= Screen.height / 2f;
		}

		// The screen pixel of a place.
		private static string Spot(Vector3 p)
		{
			return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
		}
		#endregion
	}
}
