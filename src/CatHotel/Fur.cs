using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Sits on the cat's mesh and puts the fur and eye textures of the cat's variation on its
	/// materials.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/Cat/Fur")]
	public class Fur : MonoBehaviour
	{
		[SerializeField]
		private Renderer furRenderer;

		[SerializeField]
		private int furMaterialIndex = 0;

		[SerializeField]
		private int eyesMaterialIndex = 1;

		public void SetFurTextures(Texture regular, Texture eyes)
		{
			Renderer target = furRenderer ? furRenderer : GetComponent<Renderer>();
			Material[] materials = target.materials;
			if (furMaterialIndex < materials.Length)
			{
				materials[furMaterialIndex].mainTexture = regular;
			}
			if (eyesMaterialIndex < materials.Length)
			{
				materials[eyesMaterialIndex].mainTexture = eyes;
			}
		}
	}
}
