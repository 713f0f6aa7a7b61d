/*
 * Runs a prop that breaks apart when a cat touches it and can be reset for reuse. Awake records
 * each child piece's local pose, gives every child renderer one shared copy of the material, and
 * holds the child rigidbodies still. The first contact from the Cat layer launches every piece
 * away from the cat, stops the particle emission, plays a sound and raises onHitItem. Fade and
 * Disappear wait, then tween the shared material's alpha to zero, and Disappear returns the object
 * to the pool afterwards. OnReturnedToPool stops any fade and tween, then puts pieces, color,
 * physics and particles back to the recorded state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CatHotel.MiniGames
{
    public class LaserpointerObject : CachedMonoBehaviour
    {
        /// <summary>
        /// Raised only for the first cat contact, after forces, the effect stop and the sound, and
        /// not again until ResetChildren clears wasHit.
        /// </summary>
        public Action onHitItem;

        [SerializeField]
        private AudioObject hitItemSound;

        [SerializeField]
        private GameObject particleFX;

        /// <summary>
        /// Makes only the first cat trigger count; ResetChildren sets it back to false.
        /// </summary>
        private bool wasHit = false;

        /// <summary>
        /// Parallel to children: index i holds children[i]'s local position, and ResetChildren
        /// relies on that same order.
        /// </summary>
        private List<Vector3> defaultPositions;
        private List<Quaternion> defaultRotations;
        private List<Transform> children;
        private List<Rigidbody> rigidBodies;
        /// <summary>
        /// One copy of the first renderer's material, shared by all child renderers, so a color
        /// change or fade affects every piece at once without touching the asset.
        /// </summary>
        private Material materialInstance;

        private GameObject particleInstance;

        /// <summary>
        /// Color of the material copy before any fade; FadeItem and ResetChildren read .Value, so
        /// Awake must have run first.
        /// </summary>
        private Color? initialColor;

        /// <summary>
        /// Non-null while a fade runs; Fade ignores new calls until its completion handler clears
        /// it.
        /// </summary>
        private Coroutine fadingRoutine;

        protected override void Awake()
        {
            base.Awake();

            // Setup runs only while children is unset, so the defaults and the material copy are
            // built once per instance.
            if(children == null)
            {
                this.children = new List<Transform>();
                this.rigidBodies = new List<Rigidbody>();

                // GetComponentsInChildren includes the root itself, which is removed below so only
                // child pieces are reset and launched; renderers[0] requires at least one renderer
                // somewhere in the hierarchy.
                Transform[] children = cachedTransform.GetComponentsInChildren<Transform>();
                Renderer[] renderers = cachedTransform.GetComponentsInChildren<Renderer>();
                this.children.AddRange(children);
                this.children.Remove(cachedTransform);

                if(this.materialInstance == null)
                {
                    this.materialInstance = new Material(renderers[0].sharedMaterial);
                }

                if(!this.initialColor.HasValue)
                {
                    this.initialColor = this.materialInstance.color;
                }


                this.defaultPositions = new List<Vector3>();
                this.defaultRotations = new List<Quaternion>();
                for(int i = 0; i < this.children.Count; i++)
                {
                    Transform child = this.children[i];
                    // Children without a renderer keep their own material but still have their
                    // pose recorded.
                    if(child.renderer != null)
                    {
                        child.renderer.sharedMaterial = this.materialInstance;
                    }

                    defaultPositions.Add(child.localPosition);
                    defaultRotations.Add(child.localRotation);

                    Rigidbody rigidbody = child.rigidbody;
                    if(rigidbody)
                    {
                        this.rigidBodies.Add(rigidbody);
                        // With gravity off and kinematic on, the pieces hold their pose until a
                        // hit enables physics.
                        rigidbody.useGravity = false;
                        rigidbody.isKinematic = true;
                    }
                }
            }

            if(this.particleFX != null &&
               this.particleInstance == null)
            {
                // The effect is parented to this object and raised 0.01 above its pivot; it is
                // created only if none exists yet.
                this.particleInstance = GameObjectPool.Instantiate(this.particleFX, this.cachedTransform, this.cachedTransform.position + new Vector3(0f, .01f, 0f));
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if(other.gameObject.layer == LayerMask.NameToLayer("Cat") && !wasHit)
            {
                wasHit = true;

                // The cat's rigidbody, taken from the collider or a parent, is the point the
                // pieces are pushed away from.
                Rigidbody otherRigidbody = other.GetComponentInParent<Rigidbody>();
                for(int i = 0; i < this.rigidBodies.Count; i++)
                {
                    Rigidbody rigidbody = this.rigidBodies[i];
                    if(rigidbody != null)
                    {
                        // Unit vector from cat to piece; e.g. piece at (1,0,0), cat at origin and
                        // multiplier 3 give force (3,0,0), applied as a velocity change so mass is
                        // ignored, and reused as torque.
                        Vector3 direction = (rigidbody.position - otherRigidbody.position).normalized;
                        Vector3 force = MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>().ObjectForceMultiplier*direction;
                        // Physics is switched on before AddForce because a kinematic body does not
                        // respond to forces.
                        rigidbody.useGravity = true;
                        rigidbody.isKinematic = false;
                        rigidbody.AddForce(force, ForceMode.VelocityChange);
                        rigidbody.AddTorque(force, ForceMode.VelocityChange);
                    }
                }

                if(particleInstance != null &&
                   particleInstance.GetComponent<ParticleSystem>() != null)
                {
                    ParticleSystem pSystem = particleInstance.GetComponent<ParticleSystem>();
                    // Emission stops but live particles finish. The effect is kept, and
                    // ResetChildren starts it again.
                    pSystem.loop = false;
                    pSystem.enableEmission = false;
                }

                if(this.hitItemSound)
                {
                    AudioManager.Play(this.hitItemSound);
                }

                if(onHitItem != null)
                {
                    onHitItem();
                }
            }
        }

        /// <summary>
        /// A call made while a fade is running is ignored together with its onComplete; the
        /// completion handler clears fadingRoutine whether the fade finished or was killed.
        /// </summary>
        public void Fade(Action onComplete = null)
        {
            if(this.fadingRoutine == null)
            {
                fadingRoutine = Coroutine.Create(FadeItem(onComplete), true);
                fadingRoutine.OnJobComplete += delegate(bool wasKilled)
                {
                    fadingRoutine = null;
                };
            }
        }

        /// <summary>
        /// Stops emission as a hit does, then fades and returns this object to the pool once the
        /// fade completes.
        /// </summary>
        public void Disappear(Action onComplete = null)
        {
            if(particleInstance != null &&
               particleInstance.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystem pSystem = particleInstance.GetComponent<ParticleSystem>();
                pSystem.loop = false;
                pSystem.enableEmission = false;
            }

            Fade(delegate()
                 {
                    GameObjectPool.ReturnToPool(this.cachedGameObject);
                 });   
        }

        /// <summary>
        /// Waits 2 s, tweens _Color to the initial color with alpha 0 over 1 s, then waits 1 s more
        /// so onComplete runs after the tween ends, about 3 s after start.
        /// </summary>
        private IEnumerator FadeItem(Action onComplete = null)
        {
            yield return new WaitForSeconds(2f);
            Color targetColor = this.initialColor.Value;
            targetColor.a = 0f;
            Go.to(materialInstance, 1f, new GoTweenConfig().materialColor(targetColor, "_Color", false).setEaseType(GoEaseType.BackOut));

            yield return new WaitForSeconds(1f);
            if(onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Killing the fade first keeps its onComplete from firing on the reused object, and
        /// killing tweens keeps them from overwriting the color reset.
        /// </summary>
        private void OnReturnedToPool()
        {
            if(this.fadingRoutine != null)
            {
                fadingRoutine.KillCoroutine();
                fadingRoutine = null;
            }

            Go.killAllTweensWithTarget(materialInstance);
            ResetChildren();
        }

        /// <summary>
        /// Restores each piece from the recorded lists by index and clears wasHit so the next cat
        /// contact counts again.
        /// </summary>
        private void ResetChildren()
        {
            this.wasHit = false;
            for(int i = 0; i < this.children.Count; i++)
            {
                Transform child = this.children[i];
                child.localPosition = this.defaultPositions[i];
                child.localRotation = this.defaultRotations[i];
            }

            this.materialInstance.color = this.initialColor.Value;

            for(int i = 0; i < this.rigidBodies.Count; i++)
            {
                Rigidbody rigidbody = rigidBodies[i];
                rigidbody.useGravity = false;
                // Velocities are zeroed while the body is still non-kinematic, before it is
                // switched back to kinematic.
                if(!rigidbody.isKinematic)
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.angularVelocity = Vector3.zero;
                }
                rigidbody.isKinematic = true;
            }

            // A hit or Disappear stops the effect, so it is started again here as its prefab has
            // it.
            if(this.particleInstance != null &&
               this.particleInstance.GetComponent<ParticleSystem>() != null)
            {
                ParticleSystem pSystem = this.particleInstance.GetComponent<ParticleSystem>();
                // Loop and emission are copied from the prefab's ParticleSystem, undoing the stop
                // done on hit or Disappear.
                pSystem.loop = this.particleFX.GetComponent<ParticleSystem>().loop;
                pSystem.enableEmission = this.particleFX.GetComponent<ParticleSystem>().enableEmission;
            }

            if(this.particleFX != null &&
               this.particleInstance == null)
            {
                this.particleInstance = GameObjectPool.Instantiate(this.particleFX, this.cachedTransform, this.cachedTransform.position + new Vector3(0f, .01f, 0f));
            }
        }
    }
}
