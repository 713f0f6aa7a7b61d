// Stand-in for the UI widget library: UIAtlas, the sprite sheet that sprites name their images in.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
