using System.Collections.Generic;
using System.Reflection;
using CatHotel;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// The cat's animation controller, as far as it moves the cat: its turn clips rotate the cat
	/// about its up axis at the rate the Animator's "Angle" parameter asks for (radians a second,
	/// positive to the right), which the cat reads back as root motion. And the events at the end of
	/// its one-shot clips: a smash swipe calls SmashItem(the slot), a teaser trick (a trigger named
	/// after the trick) OnTeaserAnimationFinished(1), the failed trick ("Fail") the same with 0.
	/// The sleep clip ("Sleep") moves the cat nowhere, whatever her agent steers towards.
	/// </summary>
	public class CatMotion : MonoBehaviour
	{
		private static readonly int angleHash = Animator.StringToHash("Angle");
		private static readonly int smashHash = Animator.StringToHash("Smash");
		private static readonly int smashTargetHash = Animator.StringToHash("SmashTarget");
		private static readonly int failHash = Animator.StringToHash("Fail");
		private static readonly int sleepHash = Animator.StringToHash("Sleep");
		private static readonly TrickType[] tricks = { TrickType.Floor01, TrickType.Floor02, TrickType.Floor03, TrickType.Air01, TrickType.Air02 };

		// The stand-in's Animator keeps the triggers set this frame, until its next frame.
		private static readonly FieldInfo triggersField = typeof(Animator).GetField("triggers", BindingFlags.Instance | BindingFlags.NonPublic);

		private Animator animator;
		private NavMeshAgent agent;

		private void Start()
		{
			animator = GetComponent<Animator>();
			agent = GetComponent<NavMeshAgent>();
		}

		private void Update()
		{
			PlayClips();
			agent.updatePosition = agent.updateRotation = !animator.GetBool(sleepHash);
			float turn = animator.GetFloat(angleHash) * Time.deltaTime * Mathf.Rad2Deg;
			if (turn != 0f)
			{
				transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
			}
		}

		private void LateUpdate()
		{
			PlayClips();
		}

		// The clips are played at once: their events come in the frame their trigger was set.
		private void PlayClips()
		{
			HashSet<int> triggers = (HashSet<int>)triggersField.GetValue(animator);
			if (triggers.Remove(smashHash))
			{
				SendMessage("SmashItem", animator.GetInteger(smashTargetHash));
			}
			if (triggers.Remove(failHash))
			{
				// Boxed: a bare 0 would be taken for SendMessageOptions.
				SendMessage("OnTeaserAnimationFinished", (object)0);
			}
			foreach (TrickType trick in tricks)
			{
				if (triggers.Remove(Animator.StringToHash(trick.ToString())))
				{
					SendMessage("OnTeaserAnimationFinished", 1);
				}
			}
		}
	}
}
