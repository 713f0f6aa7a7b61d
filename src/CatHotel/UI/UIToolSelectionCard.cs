/*
 * Holds a tool selection card's serialized icon, frames, name label and module indicator objects
 * together with the MiniGameItem it stands for; it has no behaviour, so other code fills and
 * toggles these.
 */
using UnityEngine;

using CatHotel.MiniGames;

namespace CatHotel.UI
{
	public class UIToolSelectionCard : CachedMonoBehaviour 
	{
        [SerializeField]
        public UISprite toolIcon;
        [SerializeField]
        public GameObject activeFrame;
        [SerializeField]
        public GameObject inactiveFrame;
        [SerializeField]
        public UILabel nameLabel;

        [Header("Modules"), SerializeField]
        public GameObject modulesBackground;
        [SerializeField]
        public GameObject moduleSkin;
        [SerializeField]
        public GameObject moduleBoost;
        [SerializeField]
        public GameObject moduleDoubleBoost;

        public MiniGameItem Item { get; set; }
    }
}
