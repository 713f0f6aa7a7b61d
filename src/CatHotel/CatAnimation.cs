/*
 * Turns game calls into Animator parameters, using hashes computed once for every instance. Bool
 * setters hold a looping pose until it is switched off, triggers start one-shot clips, and
 * integers choose the petting zone and the smash slot. The Animator is fetched on first use and
 * kept. StopAllAnimations and DoReset bring the Animator back to idle. Pause and Continue switch
 * the Animator off and on only when the base call succeeds. Energy changes are copied into a float
 * parameter.
 */
using UnityEngine;
using CatHotel.MiniGames;

namespace CatHotel
{
	/// <summary>
	/// Drives the cat's Animator: bool parameters keep looping poses (sit, eat, care...) on, triggers
	/// start one-shot animations. Animation events on the clips call back into the CatAgent.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/Cat/Cat Animation")]
	public class CatAnimation : AbstractCatComponent
	{
		/// <summary>
		/// Each string must match an Animator parameter name exactly; a hash with no matching
		/// parameter has no effect on any clip.
		/// </summary>
		private static readonly int sitHash = Animator.StringToHash("Sit");
		private static readonly int layBackHash = Animator.StringToHash("LayBack");
		private static readonly int layBellyHash = Animator.StringToHash("LayBelly");
		private static readonly int laySideHash = Animator.StringToHash("LaySide");
		private static readonly int eatHash = Animator.StringToHash("Eat");
		private static readonly int drinkHash = Animator.StringToHash("Drink");
		private static readonly int careHash = Animator.StringToHash("Care");
		private static readonly int medicalHash = Animator.StringToHash("Medical");
		private static readonly int nervousHash = Animator.StringToHash("Nervous");
		private static readonly int pettingHash = Animator.StringToHash("Petting");
		private static readonly int playHash = Animator.StringToHash("Play");
		private static readonly int smashHash = Animator.StringToHash("Smash");
		private static readonly int tutorialHash = Animator.StringToHash("Tutorial");
		/// <summary>
		/// Sleep is not in loopHashes, so StopAllAnimations leaves it set; only DoReset clears it.
		/// </summary>
		private static readonly int sleepHash = Animator.StringToHash("Sleep");

		private static readonly int stretchYawnHash = Animator.StringToHash("StretchYawn");
		private static readonly int shakeLegsHash = Animator.StringToHash("ShakeLegs");
		private static readonly int shakeBodyHash = Animator.StringToHash("ShakeBody");
		private static readonly int scareJumpHash = Animator.StringToHash("ScareJump");
		private static readonly int scareJump2Hash = Animator.StringToHash("ScareJump2");
		private static readonly int groomingLeftHash = Animator.StringToHash("GroomingLeft");
		private static readonly int groomingRightHash = Animator.StringToHash("GroomingRight");
		private static readonly int groomingPrivateHash = Animator.StringToHash("GroomingPrivate");
		private static readonly int groomingExtraHash = Animator.StringToHash("GroomingExtra");
		private static readonly int tapHash = Animator.StringToHash("Tap");
		private static readonly int pettingFinishedHash = Animator.StringToHash("PettingFinished");
		private static readonly int treatEarsHash = Animator.StringToHash("TreatEars");
		private static readonly int treatPillsHash = Animator.StringToHash("TreatPills");
		private static readonly int treatSyringeHash = Animator.StringToHash("TreatSyringe");
		private static readonly int treatGoodieHash = Animator.StringToHash("TreatGoodie");
		private static readonly int failHash = Animator.StringToHash("Fail");

		/// <summary>
		/// The three integer and float parameters below are set with SetInteger and SetFloat, not
		/// as bools or triggers.
		/// </summary>
		private static readonly int petZoneHash = Animator.StringToHash("PetZone");
		private static readonly int smashTargetHash = Animator.StringToHash("SmashTarget");
		private static readonly int energyHash = Animator.StringToHash("Energy");

		/// <summary>
		/// Only the bools listed here are cleared by StopAllAnimations, so a new looping pose must
		/// be added here to be reset with the others.
		/// </summary>
		private static readonly int[] loopHashes = new int[]
		{
			sitHash, layBackHash, layBellyHash, laySideHash, eatHash, drinkHash, careHash, medicalHash,
			nervousHash, pettingHash, playHash, smashHash, tutorialHash
		};

		private Animator animator;

		/// <summary>
		/// Looked up on first use, so calls made from the CatAgent's Awake find it too.
		/// </summary>
		public Animator Animator
		{
			get
			{
				// Uses Unity's null check, so an Animator that was destroyed reads as null and is
				// looked up again. If the GameObject has no Animator, every setter below fails.
				if (animator == null)
				{
					animator = GetComponent<Animator>();
				}
				return animator;
			}
		}

		public void EnableSit(bool enable) { Animator.SetBool(sitHash, enable); }
		public void EnableLayBack(bool enable) { Animator.SetBool(layBackHash, enable); }
		public void EnableLayBelly(bool enable) { Animator.SetBool(layBellyHash, enable); }
		public void EnableLaySide(bool enable) { Animator.SetBool(laySideHash, enable); }
		public void EnableEating(bool enable) { Animator.SetBool(eatHash, enable); }
		public void EnableDrinking(bool enable) { Animator.SetBool(drinkHash, enable); }
		public void EnableCare(bool enable) { Animator.SetBool(careHash, enable); }
		public void EnableMedical(bool enable) { Animator.SetBool(medicalHash, enable); }
		public void EnableNervous(bool enable) { Animator.SetBool(nervousHash, enable); }
		public void EnablePlay(bool enable) { Animator.SetBool(playHash, enable); }
		public void EnableSmash(bool enable) { Animator.SetBool(smashHash, enable); }
		public void EnableTutorial(bool enable) { Animator.SetBool(tutorialHash, enable); }

		public void EnablePetting(bool enable)
		{
			Animator.SetBool(pettingHash, enable);
			// Leaving petting also sets PetZone back to Idle (0), so the next petting session
			// starts from the idle pose and not from the last zone.
			if (!enable)
			{
				ActivatePettingZone(PetZone.Idle);
			}
		}

		public void StretchYawn() { Animator.SetTrigger(stretchYawnHash); }
		public void ShakeLegs() { Animator.SetTrigger(shakeLegsHash); }
		public void ShakeBody() { Animator.SetTrigger(shakeBodyHash); }
		public void ScareJump() { Animator.SetTrigger(scareJumpHash); }
		public void ScareJump2() { Animator.SetTrigger(scareJump2Hash); }
		public void GroomingLeft() { Animator.SetTrigger(groomingLeftHash); }
		public void GroomingRight() { Animator.SetTrigger(groomingRightHash); }
		public void GroomingPrivate() { Animator.SetTrigger(groomingPrivateHash); }
		public void GroomingExtra() { Animator.SetTrigger(groomingExtraHash); }
		public void Tap() { Animator.SetTrigger(tapHash); }
		public void PettingFinished() { Animator.SetTrigger(pettingFinishedHash); }
		public void TreatEars() { Animator.SetTrigger(treatEarsHash); }
		public void TreatPills() { Animator.SetTrigger(treatPillsHash); }
		public void TreatSyringe() { Animator.SetTrigger(treatSyringeHash); }
		public void TreatGoodie() { Animator.SetTrigger(treatGoodieHash); }
		public void Fail() { Animator.SetTrigger(failHash); }

		/// <summary>
		/// The petting blend tree picks its pose from the zone's number (Idle = 0).
		/// </summary>
		public void ActivatePettingZone(PetZone zone)
		{
			Animator.SetInteger(petZoneHash, (int)zone);
		}

		/// <summary>
		/// Swipes one of the four shelf slots (0..3); the clip's event calls CatAgent.SmashItem.
		/// </summary>
		public void Smash(int targetIndex)
		{
			// The slot index is passed through as given, with no range check here.
			Animator.SetInteger(smashTargetHash, targetIndex);
			Animator.SetTrigger(smashHash);
		}

		/// <summary>
		/// Starts the cat's reaction to a teaser trick and returns the trigger the teaser's own
		/// Animator plays with it (both are named after the trick).
		/// </summary>
		public int EnableTeaserAnimation(TrickType trick)
		{
			// The hash is built from the enum member's name on every call. For example, a
			// TrickType member named X fires the trigger "X", so each trick needs a trigger of the
			// same name on both the cat's and the teaser's Animators.
			int hash = Animator.StringToHash(trick.ToString());
			Animator.SetTrigger(hash);
			return hash;
		}

		/// <summary>
		/// Turns every looping pose off and returns the cat to idle.
		/// </summary>
		public void StopAllAnimations()
		{
			for (int i = 0; i < loopHashes.Length; ++i)
			{
				Animator.SetBool(loopHashes[i], false);
			}
			// PetZone is an integer, not a bool, so the loop over loopHashes cannot reset it.
			Animator.SetInteger(petZoneHash, (int)PetZone.Idle);
		}

		/// <summary>
		/// Pushes the record values the animator blends with (a tired cat moves slower).
		/// </summary>
		public void UpdateAnimatorValue()
		{
			// Unity's bool test on Cat skips this call while there is no cat or no record yet, so
			// the Energy parameter keeps its last value.
			if (Cat && Cat.Record != null)
			{
				Animator.SetFloat(energyHash, Cat.Record.Energy);
			}
		}

		public override void OnEnergyChanged()
		{
			base.OnEnergyChanged();
			// Runs after the base handler so the Animator's Energy parameter follows each change
			// to the record.
			UpdateAnimatorValue();
		}

		public override bool Pause()
		{
			// The Animator is toggled only when the base call returns true, and that result is
			// passed on. A call that the base refuses leaves the Animator as it was.
			if (base.Pause())
			{
				Animator.enabled = false;
				return true;
			}
			return false;
		}

		public override bool Continue()
		{
			if (base.Continue())
			{
				Animator.enabled = true;
				return true;
			}
			return false;
		}

		public override void DoReset()
		{
			base.DoReset();
			// Loop poses and the petting zone are cleared first, and Sleep is cleared after them
			// because loopHashes does not include it.
			StopAllAnimations();
			Animator.SetBool(sleepHash, false);
		}
	}
}
