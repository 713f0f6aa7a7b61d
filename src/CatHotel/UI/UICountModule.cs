/*
 * Activates only the icon whose index equals the given count and hides the rest, so an
 * out-of-range count hides every icon.
 */
using UnityEngine;

namespace CatHotel.UI
{
    public class UICountModule : CachedMonoBehaviour
    {
        [SerializeField]
        private GameObject[] iconCounter;

        public void SetCounter(int counter)
        {
            for(int i = 0; i < iconCounter.Length; i++)
            {
                NGUITools.SetActive(iconCounter[i], i == counter);
            }
        }
    }
}
