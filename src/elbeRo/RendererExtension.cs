/*
 * Sets a renderer's sorting order from its world y so that lower objects draw in front; y 1.5 with
 * scale 100 gives order -150.
 */
using UnityEngine;

namespace elbeRo
{
	public static class RendererExtension
	{
		public static void UpdateSortingOrderByPosition(this Renderer renderer, float scale = 100)
		{
			// The cast truncates toward zero: y 0.019 times 100 gives -1.9, which is stored as -1.
			renderer.sortingOrder = (short)(-renderer.transform.position.y * scale);
		}

		public static void UpdateSortingOrderByPosition(this Renderer[] renderers, float scale = 100)
		{
			var count = renderers.Length;
			for(int i = 0; i < count; i++)
				renderers[i].UpdateSortingOrderByPosition(scale);
		}
	}
}
