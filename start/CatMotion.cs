using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// The cat's animation controller, as far as it moves the cat: its turn clips rotate the cat
	/// about its up axis at the rate the Animator's "Angle" parameter asks for (radians a second,
	/// positive to the right), which the cat reads back as root motion.
	/// </summary>
	public class CatMotion : MonoBehaviour
	{
		private static readonly int angleHash = Animator.StringToHash("Angle");

		private Animator animator;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		private void Update()
		{
			float turn = animator.GetFloat(angleHash) * Time.deltaTime * Mathf.Rad2Deg;
			if (turn != 0f)
			{
				transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
			}
		}
	}
}
