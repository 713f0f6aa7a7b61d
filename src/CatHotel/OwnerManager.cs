using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Holds every owner and finds one by the id saved in an OwnerRecord.
	/// </summary>
	public class OwnerManager : MonoBehaviourSingleton<OwnerManager>
	{
		[SerializeField]
		private Owner[] owners;

		/// <summary>
		/// The owner with this id, or null when it is unknown.
		/// </summary>
		public Owner GetOwner(int ownerId)
		{
			for (int i = 0; i < owners.Length; ++i)
			{
				if (owners[i] && owners[i].Id == ownerId)
				{
					return owners[i];
				}
			}
			return null;
		}
	}
}
