/*
 * Play room variant of a customizable room that exposes its cameras, the cat attach nodes for each
 * play mode and the smasher target positions. OverviewDecorationEnabled switches two containers so
 * that exactly one of the overview decorations and the game mode content is active. UpdateData
 * extends the base refresh by showing each smasher decoration only when the local player owns its
 * item. Awake switches the main room camera off after base setup.
 */
using UnityEngine;
using CatHotel.MiniGames;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/GameLogic/World/Rooms/PlayRoom")]
	public class Playroom : CustomizableRoom
	{
		[SerializeField] GameObject overviewDecorationContainer;
		[SerializeField] GameObject gameModeContainer;

		[Header("Cameras")]
		[SerializeField] Camera playRoomCamera;
		[SerializeField] [Name("Petting Camera")] Camera playRoomPettingCamera;
		[SerializeField] [Name("Teaser Camera")] Camera playRoomTeaserCamera;
		[SerializeField] [Name("Laserpointer Camera")] Camera playRoomLaserpointerCamera;
		[SerializeField] [Name("Smasher Camera")] Camera playRoomSmasherCamera;

		[Header("Attach Nodes")]
		[SerializeField] Transform catAttachNode;
		[SerializeField] [Name("Teaser Position")] Transform catAttachNodeTeaser;
		[SerializeField] [Name("Laserpointer Position")] Transform catAttachNodeLaserpointer;
		[SerializeField] [Name("Smasher Position")] Transform catAttachNodeSmasher;

		[Header("Smasher Object Positions")]
		[SerializeField] private SmasherTarget[] smasherPositions;

		[SerializeField] [Header("Smasher Decorations")] private SmasherDecoration[] smasherDecorations;

		public CatAgent Cat { get; set; }
		public Camera RoomCamera { get { return playRoomCamera; } }
		public Camera PettingCamera { get { return playRoomPettingCamera; } }
		public Camera TeaserCamera { get { return playRoomTeaserCamera; } }
		public Camera LaserpointerCamera { get { return playRoomLaserpointerCamera; } }
		public Camera SmasherCamera { get { return playRoomSmasherCamera; } }
		public Transform CatAttachNode { get { return catAttachNode; } }
		public Transform CatAttachNodeTeaser { get { return catAttachNodeTeaser; } }
		public Transform CatAttachNodeLaserpointer { get { return catAttachNodeLaserpointer; } }
		public Transform CatAttachNodeSmasher { get { return catAttachNodeSmasher; } }
		public SmasherTarget[] SmasherPositions {get { return smasherPositions; } }

		[SerializeField, HideInInspector] Decoration carpetDecoration;
		[SerializeField, HideInInspector] Decoration commodeDecoration;
		[SerializeField, HideInInspector] Decoration cupboardDecoration;
		[SerializeField, HideInInspector] Decoration curtainDecoration;
		[SerializeField, HideInInspector] Decoration pavementDecoration;
		[SerializeField, HideInInspector] Decoration pillowDecoration;
		[SerializeField, HideInInspector] Decoration plantDecoration;
		[SerializeField, HideInInspector] Decoration playRoomDecoration;
		[SerializeField, HideInInspector] Decoration tableFlowerDecoration;
		[SerializeField, HideInInspector] Decoration standingDecoDecoration;
		[SerializeField, HideInInspector] Decoration wallpaperDecoration;

		/// <summary>
		/// A static key-style label string, readable without a play room instance.
		/// </summary>
		public static string Name
		{
			get { return "UpgradeMenu.Label.Playroom"; }
		}

		public override RoomType RoomType
		{
			get { return global::CatHotel.RoomType.PlayRoom; }
		}

		public bool OverviewDecorationEnabled
		{
			// Reads only the overview container; the setter keeps the game mode container in the
			// opposite state.
			get { return overviewDecorationContainer.IsActive(); }
			set
			{
				overviewDecorationContainer.SetActive(value);
				// Setting true shows the overview decorations and hides the game mode objects;
				// false does the reverse.
				gameModeContainer.SetActive(!value);
			}
		}

		protected override void Awake()
		{
			base.Awake();

			// Only the main room camera is switched off; the petting, teaser, laserpointer and
			// smasher cameras keep their scene state.
			if (playRoomCamera)
				playRoomCamera.gameObject.SetActive(false);
		}

		public override void UpdateData() {
			// Base data is refreshed before the smasher decorations are checked again.
			base.UpdateData();
			UpdateSmasherDecorations();
	    }

		public void UpdateSmasherDecorations() {
			// Ownership is read from LocalPlayer on every pass, so a newly owned item's decoration
			// appears on the next UpdateData, and an unowned one is deactivated.
			for (int i = 0; i < smasherDecorations.Length; i++) {
				bool isAvailable = LocalPlayer.Instance.OwnsItem( smasherDecorations[i].Item );
				smasherDecorations[i].cachedGameObject.SetActive( isAvailable );
			}
		}
	}
}
