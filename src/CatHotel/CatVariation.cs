using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// One look of a cat breed: fur and eye textures for the 3D cat and the portrait for the UI.
	/// Stored as Resources/CatVariations/&lt;id&gt;, so a saved cat finds its look by id.
	/// </summary>
	public class CatVariation : ScriptableObject
	{
		private const string ResourcePath = "CatVariations/";

		[SerializeField]
		private int id;
		[SerializeField]
		private CatType catType;

		public Texture regular;
		public Texture eyes;
		public SerializedSprite image;

		public int Id { get { return id; } }
		public CatType CatType { get { return catType; } }

		/// <summary>
		/// The variation with this id, or null when there is none.
		/// </summary>
		public static CatVariation GetVariation(int id)
		{
			return Resources.Load<CatVariation>(ResourcePath + id);
		}
	}
}
