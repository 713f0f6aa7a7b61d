using CatHotel.MiniGames;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// The play room's toy prefabs, which the mini-game items spawn: the teaser (its Animator plays
	/// the trick the cat does), the laser pointer's target (pieces the cat scatters) and the
	/// smasher's breakable object. Inactive roots, copied by the game's object pool.
	/// </summary>
	public static class Toys
	{
		public static void Build(MiniGameItemManager items)
		{
			GameObject teaser = SceneKit.Root("Teaser");
			teaser.SetActive(false);
			SceneKit.Child(teaser, "Feather").AddComponent<Animator>();
			foreach (TeaserItem item in items.TeaserItems)
			{
				Prefab(item, teaser);
			}

			GameObject target = SceneKit.Root("LaserpointerObject");
			target.SetActive(false);
			target.layer = LayerMask.NameToLayer("LaserpointerObject");
			target.AddComponent<Collider>().isTrigger = true;
			GameObject piece = SceneKit.Child(target, "Piece", new Vector3(0f, 0.2f, 0f));
			piece.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			piece.AddComponent<MeshRenderer>().sharedMaterial = new Material("Toy");
			piece.AddComponent<Rigidbody>();
			target.AddComponent<LaserpointerObject>();
			foreach (LaserpointerItem item in items.LaserpointerItems)
			{
				Prefab(item, target);
			}

			GameObject breakable = SceneKit.Root("SmasherObject");
			breakable.SetActive(false);
			breakable.AddComponent<SmasherObject>();
			foreach (SmasherItem item in items.SmasherItems)
			{
				Prefab(item, breakable);
			}
		}

		private static void Prefab(MiniGameItem item, GameObject prefab)
		{
			if (item && !item.ObjectPrefab)
			{
				SceneKit.Field(typeof(MiniGameItem), "objectPrefab").SetValue(item, prefab);
			}
		}
	}
}
