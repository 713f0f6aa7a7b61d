using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// A cat's owner as shown on the mission start dialog and the cat file: name and portrait.
	/// </summary>
	public class Owner : ScriptableObject
	{
		public const int InvalidOwnerId = -1;

		[SerializeField]
		private int id = InvalidOwnerId;
		[SerializeField]
		private string ownerName;
		public SerializedSprite image;

		public int Id { get { return id; } }
		/// <summary>Localization key of the owner's name.</summary>
		public string Name { get { return ownerName; } }
	}
}
