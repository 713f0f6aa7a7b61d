/*
 * Plays the cat's sounds at its own transform through AudioManager: one-shot voice clips, footstep
 * and jump sounds chosen by ground tag, and looping idle and chore sounds. One-shot voices pause
 * the idle sound and hook ResumeIdle to the played instance's OnRecycled event, so idle returns
 * when that instance is recycled. Looping sounds are kept in cached AudioObjectComponent fields:
 * disabling a chore pauses its instance instead of stopping it, so enabling it again resumes the
 * same instance. Reset and clean-up stop every cached instance and null the fields, so the next
 * request plays a fresh one.
 */
using UnityEngine;

namespace CatHotel
{
    /// <summary>
    /// Cat audio player implementation.
    /// </summary>
    public class CatAudio : AbstractCatComponent
    {
        /// <summary>
        /// Voice clips for the one-shot methods below; each method skips playback and logs a
        /// warning when its clip is unassigned.
        /// </summary>
        [SerializeField]
        private AudioObject meowNeutralAudio;
        [SerializeField]
        private AudioObject meowStartledAudio;
        [SerializeField]
        private AudioObject meowShyAudio;
        [SerializeField]
        private AudioObject meowPleadingAudio;
        [SerializeField]
        private AudioObject meowAgressiveAudio;
        [SerializeField]
        private AudioObject meowCuteAudio;
        [SerializeField]
        private AudioObject meowDrawnoutAudio;
        [SerializeField]
        private AudioObject yawnAudio;
        [SerializeField]
        private AudioObject hissingaudio;
        [SerializeField]
        private AudioObject chatterAudio;
        [SerializeField]
        private AudioObject purrAudio;
		[SerializeField]
		private AudioObject sleepingAudio;

        /// <summary>
        /// Walking and running clips are chosen by the ground tag passed to SetMovement; wood is
        /// the fallback for any tag other than "GroundCarpet".
        /// </summary>
        [Header("Walking Sounds")]
        [SerializeField]
        private AudioObject walkingCarpetAudio;
        [SerializeField]
        private AudioObject walkingWoodAudio;

        [Header("Running Sounds")]
        [SerializeField]
        private AudioObject runningCarpetAudio;
        [SerializeField]
        private AudioObject runningWoodAudio;

        [Header("Action Sounds")]
        [SerializeField]
        private AudioObject jumpCarpetAudio;
        [SerializeField]
        private AudioObject jumpWoodAudio;
        [SerializeField]
        private AudioObject landCarpetAudio;
        [SerializeField]
        private AudioObject landWoodAudio;
        /// <summary>
        /// Background clip started in Start and toggled by EnableIdle whenever another voice or
        /// chore sound takes over.
        /// </summary>
        [SerializeField]
        private AudioObject idleAudio;
		[SerializeField]
		private AudioObject catchTeaserAudio;

		[Header("Chores")]
		[SerializeField]
		private AudioObject eatingAudio;
		[SerializeField]
		private AudioObject drinkingAudio;
        #region cache

		/// <summary>
		/// Handles to playing instances; null means nothing is playing for that slot, and the
		/// boolean tests also treat a destroyed component as absent.
		/// </summary>
		private AudioObjectComponent sleepingInstance;
		private AudioObjectComponent drinkingInstance;
		private AudioObjectComponent eatingInstance;
		private AudioObjectComponent walkingInstance;
		private AudioObjectComponent runningInstance;
        private AudioObjectComponent idleInstance;
        #endregion

		/// <summary>
		/// Pauses only the three chore loops; the check runs before base.Pause, so it reads the
		/// state as it was before this call.
		/// </summary>
		public override bool Pause() {
			if (!IsPaused) {
				if (sleepingInstance) {
					sleepingInstance.Pause();
				}
				if (drinkingInstance) {
					drinkingInstance.Pause();
				}
				if (eatingInstance) {
					eatingInstance.Pause();
				}
			}
			return base.Pause ();
		}

		/// <summary>
		/// Mirrors Pause: resumes the chore loops only if the component was paused before
		/// base.Continue runs.
		/// </summary>
		public override bool Continue() {
			if (IsPaused) {
				if (sleepingInstance) {
					sleepingInstance.Continue();
				}
				if (drinkingInstance) {
					drinkingInstance.Continue();
				}
				if (eatingInstance) {
					eatingInstance.Continue();
				}
			}
			return base.Continue ();
		}

		/// <summary>
		/// Audio is stopped first, so every cached instance is gone before the base reset runs.
		/// </summary>
		public override void DoReset() {
			StopAllAudio();
			base.DoReset();
		}

		/// <summary>
		/// Idle plays from the first frame, provided idleAudio is assigned.
		/// </summary>
		void Start() {
			EnableIdle(true);
		}

		protected override void CleanUp() {
			StopAllAudio();
			base.CleanUp ();
		}

        /// <summary>
        /// An unknown or null tag matches no case and keeps the wood default, so e.g. "GroundTile"
        /// plays jumpWoodAudio.
        /// </summary>
        public void Jump(string groundTag) {
            AudioObject audioObject = jumpWoodAudio;

            switch (groundTag) {
                case "GroundWood":
                    audioObject = jumpWoodAudio;
                    break;

                case "GroundCarpet":
                    audioObject = jumpCarpetAudio;
                    break;
            }

            if (audioObject) {
                AudioManager.Play(audioObject, cachedTransform);
            } else {
                Debug.LogWarning("CatAudio: jump sound is not assigned.", this);
            }
        }

        /// <summary>
        /// Same tag rule as Jump: only "GroundCarpet" selects the carpet clip, anything else lands
        /// on wood.
        /// </summary>
        public void LandOnFloor(string groundTag) {
            AudioObject audioObject = landWoodAudio;

            switch (groundTag) {
                case "GroundWood":
                    audioObject = landWoodAudio;
                    break;

                case "GroundCarpet":
                    audioObject = landCarpetAudio;
                    break;
            }

            if (audioObject) {
                AudioManager.Play(audioObject, cachedTransform);
            } else {
                Debug.LogWarning("CatAudio: landing sound is not assigned.", this);
            }
        }

        /// <summary>
        /// All voice methods share this pattern: idle is paused, the clip plays once, and
        /// ResumeIdle is attached to OnRecycled so idle continues after the clip's instance is
        /// recycled.
        /// </summary>
        public void MeowNeutral() {
            if (meowNeutralAudio) {
                EnableIdle(false);
                // Play's result is used without a null test, so this relies on AudioManager.Play
                // returning an instance whenever the clip is assigned.
                AudioObjectComponent audioInstance = AudioManager.Play(meowNeutralAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Neutral sound is not assigned.", this);
            }
        }

        public void MeowAgressive() {
            if (meowAgressiveAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(meowAgressiveAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Agressive sound is not assigned.", this);
            }
        }

        public void MeowCute() {
            if (meowCuteAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(meowCuteAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Cute sound is not assigned.", this);
            }
        }

        public void MeowPleading() {
            if (meowPleadingAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(meowPleadingAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Pleading sound is not assigned.", this);
            }
        }

        public void MeowShy() {
            if (meowShyAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(meowShyAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Shy sound is not assigned.", this);
            }
        }

        public void MeowStartled() {
            if (meowStartledAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(meowStartledAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Startled sound is not assigned.", this);
            }
        }

        public void MeowDrawnout() {
            if (meowDrawnoutAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(meowDrawnoutAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: meow Drawnout sound is not assigned.", this);
            }
        }

        public void Chatter() {
            if (chatterAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(chatterAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: chatter sound is not assigned.", this);
            }
        }

        public void Hissing() {
            if (hissingaudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(hissingaudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: hissing sound is not assigned.", this);
            }
        }

		public void CatchTeaser() {
			if (catchTeaserAudio) {
				EnableIdle(false);
				AudioObjectComponent audioInstance = AudioManager.Play(catchTeaserAudio, cachedTransform);
				audioInstance.OnRecycled += ResumeIdle;
			} else {
				Debug.LogWarning("CatAudio: catch teaser sound is not assigned.", this);
			}
		}

        public void StretchYawn() {
            if (yawnAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(yawnAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: yawn sound is not assigned.", this);
            }
        }

        public void Purr() {
            if (purrAudio) {
                EnableIdle(false);
                AudioObjectComponent audioInstance = AudioManager.Play(purrAudio, cachedTransform);
                audioInstance.OnRecycled += ResumeIdle;
            } else {
                Debug.LogWarning("CatAudio: purr sound is not assigned.", this);
            }
        }

		/// <summary>
		/// Turns the sleeping loop on or off and sets idle to the opposite state; returns the
		/// cached instance (paused when disabled) or null if no sleeping clip is assigned.
		/// </summary>
		public AudioObjectComponent EnableSleeping(bool enable) {
			if (sleepingAudio) {
				EnableIdle(!enable);
				EnableLoop(sleepingAudio, enable, ref sleepingInstance);
				return sleepingInstance;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Same as EnableSleeping for the drinking loop, using drinkingInstance as its cache.
		/// </summary>
		public AudioObjectComponent EnableDrinking(bool enable) {
			if (drinkingAudio) {
				EnableIdle(!enable);
				EnableLoop(drinkingAudio, enable, ref drinkingInstance);
				return drinkingInstance;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Same as EnableSleeping for the eating loop, using eatingInstance as its cache.
		/// </summary>
		public AudioObjectComponent EnableEating(bool enable) {
			if (eatingAudio) {
				EnableIdle(!enable);
				EnableLoop(eatingAudio, enable, ref eatingInstance);
				return eatingInstance;
			} else {
				return null;
			}
		}

        /// <summary>
        /// Three outcomes when idleAudio is assigned: enable with no instance plays a new one,
        /// enable with an instance continues it, and disable pauses it if one exists.
        /// </summary>
        private void EnableIdle(bool enable) {
            if (idleAudio) {
                if (!idleInstance && enable) {
                    idleInstance = AudioManager.Play(idleAudio, cachedTransform);
                } else {
                    // Reaching here with enable true means idleInstance already exists, so
                    // Continue is called on a live instance.
                    if (enable) {
                        idleInstance.Continue();
                    } else {
                        if (idleInstance) {
                            idleInstance.Pause();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a walking and a running instance alive at the same time and crossfades them by
        /// volume instead of starting and stopping them per step.
        /// </summary>
        public void SetMovement(bool isGrounded, float normalizedSpeed, string groundTag) {
            AudioObject walkingAudioObject = walkingWoodAudio;
            AudioObject runningAudioObject = runningWoodAudio;

            switch (groundTag) {
                case "GroundWood":
                    walkingAudioObject = walkingWoodAudio;
                    runningAudioObject = runningWoodAudio;
                    break;
                case "GroundCarpet":
                    walkingAudioObject = walkingCarpetAudio;
                    runningAudioObject = runningCarpetAudio;
                    break;
            }

            // A surface change replaces the instance: moving from wood to carpet finds
            // CurrentAudioObject equal to walkingWoodAudio, not walkingCarpetAudio, so the old one
            // is stopped and nulled and the next test plays the carpet clip.
            if (walkingAudioObject) {
                if (walkingInstance && walkingInstance.CurrentAudioObject != walkingAudioObject) {
                    walkingInstance.Stop(true);
                    walkingInstance = null;
                }
                if (!walkingInstance) {
                    walkingInstance = AudioManager.Play(walkingAudioObject, cachedTransform);
                }
            }

            // Same replacement logic for the running clip, done independently of walking so each
            // slot follows its own clip.
            if (runningAudioObject) {
                if (runningInstance && runningInstance.CurrentAudioObject != runningAudioObject) {
                    runningInstance.Stop(true);
                    runningInstance = null;
                }
                if (!runningInstance) {
                    runningInstance = AudioManager.Play(runningAudioObject, cachedTransform);
                }
            }

            // Update walk sound with the intensity - walking speed goes from 0-0.5, while running speed goes from 0.5-1
            if (walkingInstance) {
                // Walk volume rises as normalizedSpeed * 2, so speed 0.25 gives half the clip's
                // FinalVolume, and it is 0 from speed 0.5 on.
                walkingInstance.audio.volume = (normalizedSpeed < 0.5f) ? walkingInstance.FinalVolume * Mathf.Clamp01(normalizedSpeed * 2f) : 0f;
            }
            // With normalizedSpeed below 0 both volumes come out as 0, and above 1 the clamp holds
            // running at its full FinalVolume.
            if (runningInstance) {
                // Run volume is (normalizedSpeed - 0.5) * 2 of the clip's FinalVolume, so speed
                // 0.75 gives half of it and 1 all of it; the gate is the walk gate's, so at any
                // speed at most one of the two is audible.
                runningInstance.audio.volume = (normalizedSpeed >= 0.5f) ? runningInstance.FinalVolume * Mathf.Clamp01((normalizedSpeed - 0.5f) * 2f) : 0f;
            }
        }

        /// <summary>
        /// Plays audioObject into the ref slot the first time it is enabled, and afterwards only
        /// continues or pauses that instance; the caller's field is updated through ref.
        /// </summary>
        private void EnableLoop(AudioObject audioObject, bool enable, ref AudioObjectComponent target) {
            if (enable) {
                if (!target) {
                    target = AudioManager.Play(audioObject, cachedTransform);
                } else {
                    target.Continue();
                }
            } else {
                if (!enable) {
                    if (target) {
                        target.Pause();
                    }
                }
            }
        }

		/// <summary>
		/// Only the sleeping loop is switched off here, which pauses it and turns idle back on.
		/// </summary>
		private void StopAllLoops() {
			EnableSleeping(false);
		}

        /// <summary>
        /// Each cached instance is stopped and its field set to null, so a later EnableIdle or
        /// EnableLoop call plays a new instance rather than continuing a stopped one.
        /// </summary>
        private void StopAllAudio() {
			if (sleepingInstance) {
				sleepingInstance.Stop(true);
				sleepingInstance = null;
			}
            if(drinkingInstance) {
				drinkingInstance.Stop(true);
				drinkingInstance = null;
			}
			if (eatingInstance) {
				eatingInstance.Stop(true);
				eatingInstance = null;
			}
            if (idleInstance) {
                idleInstance.Stop(true);
                idleInstance = null;
            }
            if (walkingInstance) {
                walkingInstance.Stop(true);
                walkingInstance = null;
            }
            if (runningInstance) {
                runningInstance.Stop(true);
                runningInstance = null;
            }
        }

        /// <summary>
        /// Takes an instance argument to match the OnRecycled handler shape but ignores it and just
        /// pauses idle.
        /// </summary>
        private void PauseIdle(AudioObjectComponent instance) {
            EnableIdle(false);
        }

        /// <summary>
        /// Handler attached to OnRecycled by the voice methods; the instance argument is ignored
        /// and idle is continued or started.
        /// </summary>
        public void ResumeIdle(AudioObjectComponent instance) {
            EnableIdle(true);
        }

		/// <summary>
		/// The base handler runs first, then the sleeping loop is switched off, leaving drinking
		/// and eating as they were.
		/// </summary>
		public override void OnDayEnded() {
			base.OnDayEnded ();
			StopAllLoops();
		}
    }
}
