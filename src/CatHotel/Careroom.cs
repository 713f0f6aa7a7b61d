/*
 * Care room variant of a customizable room. It exposes its cameras, the node a cat is attached to
 * and the tutorial nodes, and holds a cat assigned from outside through Cat. Its hidden decoration
 * fields are serialized per slot and not read in this class. Awake switches the main room camera
 * off after base setup, so it stays off until other code turns it on.
 */
using UnityEngine;
using CatHotel.MiniGames;

namespace CatHotel
{
	[AddComponentMenu("CatHotel/GameLogic/World/Rooms/CareRoom")]
	public class Careroom : CustomizableRoom
	{
		[SerializeField][Name("Camera")] Camera careroomCamera;
		[SerializeField] Camera careRoomCameraPetting;

		[SerializeField] private Transform catAttachNode;
		[SerializeField] private Transform[] catTutorialNodes;

		public CatAgent Cat { get; set; }

		public Camera Camera { get { return careroomCamera; } }
		public Camera CameraPetting {get { return careRoomCameraPetting;}}
		public Transform CatAttachNode { get { return catAttachNode; } }
		public Transform[] CatTutorialNodes { get { return catTutorialNodes; } }

		[SerializeField, HideInInspector] Decoration carpetDecoration;
		[SerializeField, HideInInspector] Decoration chairDecoration;
		[SerializeField, HideInInspector] Decoration chaiseloungeDecoration;
		[SerializeField, HideInInspector] Decoration cupboardDecoration;
		[SerializeField, HideInInspector] Decoration curtainDecoration;
		[SerializeField, HideInInspector] Decoration pavementDecoration;
		[SerializeField, HideInInspector] Decoration pillowDecoration;
		[SerializeField, HideInInspector] Decoration plantDecoration;
		[SerializeField, HideInInspector] Decoration standingLampDecoration;
		[SerializeField, HideInInspector] Decoration tableFlowerDecoration;
		[SerializeField, HideInInspector] Decoration wallDecoDecoration;
		[SerializeField, HideInInspector] Decoration wallpaperDecoration;
		[SerializeField, HideInInspector] Decoration windowsillDecoration;

		/// <summary>
		/// Returns a fixed key-style string rather than per-instance data; because it is static, it
		/// can be read without a room instance.
		/// </summary>
		public static string Name
		{
			get { return "UpgradeMenu.Label.Careroom"; }
		}

		public override RoomType RoomType
		{
			get { return global::CatHotel.RoomType.CareRoom; }
		}
	
		protected override void Awake()
		{
			base.Awake();
			
			// Only the main camera is switched off; the petting camera keeps its scene state.
			if (careroomCamera)
				careroomCamera.gameObject.SetActive(false);
		}
	}
}
