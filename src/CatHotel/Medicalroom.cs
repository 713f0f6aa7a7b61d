/*
 * Makes the medical room a customizable room that hands its room and petting cameras, the cat's
 * attach node and the tutorial nodes to other code, and starts with the room camera switched off.
 */
using UnityEngine;
using CatHotel.MiniGames;

namespace CatHotel
{
	/// <summary>
	/// Medical room: holds the room and petting cameras, the cat's position for check-in and
	/// treatment, and the tutorial nodes for the petting hints.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/World/Rooms/MedicalRoom")]
	public class Medicalroom : CustomizableRoom
	{
		[SerializeField][Name("Camera")] Camera medicalroomCamera;
		[SerializeField] Camera medicalroomCameraPetting;

		[SerializeField] private Transform catAttachNode;
		[SerializeField] private Transform[] catTutorialNodes;

		public Camera Camera { get { return medicalroomCamera; } }
		public Camera CameraPetting { get { return medicalroomCameraPetting; } }
		public Transform CatAttachNode { get { return catAttachNode; } }
		public Transform[] CatTutorialNodes { get { return catTutorialNodes; } }

		[SerializeField, HideInInspector] Decoration carpetDecoration;
		[SerializeField, HideInInspector] Decoration cupboardDecoration;
		[SerializeField, HideInInspector] Decoration curtainDecoration;
		[SerializeField, HideInInspector] Decoration pavementDecoration;
		[SerializeField, HideInInspector] Decoration plantDecoration;
		[SerializeField, HideInInspector] Decoration wallDecoDecoration;
		[SerializeField, HideInInspector] Decoration wallpaperDecoration;

		public static string Name
		{
			get { return "UpgradeMenu.Label.Medicalroom"; }
		}

		public override RoomType RoomType
		{
			// Qualified with global:: because inside this class the bare name RoomType means this
			// property, not the enum.
			get { return global::CatHotel.RoomType.MedicalRoom; }
		}

		protected override void Awake()
		{
			base.Awake();

			// The room camera starts switched off, and the petting camera stays as it was set. The
			// null check lets a room with no camera assigned wake without error.
			if (medicalroomCamera)
				medicalroomCamera.gameObject.SetActive(false);
		}
	}
}
