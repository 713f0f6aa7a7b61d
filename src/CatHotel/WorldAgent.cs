/*
 * Drives a character along NavMesh paths using root-motion animation. The NavMeshAgent plans the
 * path, and UpdateAnimator turns the agent's desired velocity into the Forward and Angle animator
 * floats. OnAnimatorMove then feeds the animation's motion back into the agent's velocity and the
 * object's rotation. SteerTowards and MoveToPoint share one coroutine field, and turning uses a
 * second; a non-null field is what marks a job as running. Off-mesh links are crossed by hand, by
 * turning toward the far end and then moving along the link, because automatic traversal is
 * switched off in Awake. FixedUpdate keeps a grounded flag from a downward raycast.
 */
namespace CatHotel
{
    using System;
    using System.Collections;

    using UnityEngine;

    using Coroutine = global::Coroutine;

    public class WorldAgent : InteractibleWorldObject
    {
        /// <summary>
        /// Layers that the downward ground ray in FixedUpdate tests against.
        /// </summary>
        [SerializeField] protected LayerMask groundLayerMask;
        /// <summary>
        /// Entered in degrees but converted once to radians in Awake, because GetAngle returns
        /// radians; a value of 5 becomes about 0.087. UpdateAnimator uses it to decide when a
        /// heading error is too small to animate.
        /// </summary>
        [SerializeField] private float deadZone = 5f;
        /// <summary>
        /// Upper clamp on the Forward value that UpdateAnimator writes; off-mesh link crossing
        /// writes NavMeshAgent.speed and ignores this cap.
        /// </summary>
        [SerializeField] private float maxForwardSpeed = 2.5f;

        /// <summary>
        /// Shared by SteerTowards and MoveToPoint; non-null means a steering job is running, and
        /// the coroutines set it to null themselves when they end without being killed.
        /// </summary>
        private Coroutine steeringCoroutine;
        /// <summary>
        /// Non-null while TurnTowardsInternal runs; TurnTowards and StopTurning kill it and clear
        /// it.
        /// </summary>
        private Coroutine turningCoroutine;
        protected Animator cachedAnimator;

        /// <summary>
        /// Hashes of the Forward and Angle animator parameters, set in Awake; every animator read
        /// and write in this class goes through them.
        /// </summary>
        private int forwardHash;
        private int angleHash;


        /// <summary>
        /// Optional; when present, the Position and Rotation setters move the body through it so
        /// physics sees the motion.
        /// </summary>
        private Rigidbody cachedRigidbody;

        /// <summary>
        /// Set by MoveToPoint and read by MoveToPointInternal, so a new MoveToPoint call redirects
        /// the running loop instead of starting a second coroutine.
        /// </summary>
        private bool hasTarget;
        /// <summary>
        /// Replaced on every MoveToPoint call, so only the latest callback fires on arrival.
        /// </summary>
        private Action onReachedTarget;

        public UnityEngine.NavMeshAgent NavMeshAgent { get; private set; }

        public int AngleHash { get { return angleHash; } }

        protected Vector3 Position
        {
            // Reads always come from the transform, even when writes go through the rigidbody.
            get { return cachedTransform.position; }
            set
            {
                if (cachedRigidbody)   // see if we must use physics for movement
                    cachedRigidbody.MovePosition(value);
                else                    // or just move the object nativly
                    cachedTransform.position = value;
            }
        }

        protected Quaternion Rotation
        {
            get { return cachedTransform.rotation; }
            set
            {
                if (cachedRigidbody)
                    cachedRigidbody.MoveRotation(value);
                else
                    cachedTransform.rotation = value;
            }
        }

        /// <summary>
        /// Recomputed only when the ground ray hits something; if nothing is hit, the previous
        /// value stays.
        /// </summary>
        public bool IsGrounded { get; protected set; }

        /// <summary>
        /// Updated only on grounded frames, so it keeps the last hit that was within the grounded
        /// threshold.
        /// </summary>
        public RaycastHit LastGroundHit { get; protected set; }
        /// <summary>
        /// Read back from the animator, so these report the damped animation values, not the
        /// NavMeshAgent's own speed.
        /// </summary>
        public float CurrentSpeed { get { return cachedAnimator.GetFloat(forwardHash); } }
        public float CurrentAngularSpeed { get { return cachedAnimator.GetFloat(angleHash); } }

        /// <summary>
        /// When set, SteerTowards makes the nearest other Cat near the destination flee from this
        /// agent's position.
        /// </summary>
        public bool ScareOthers { get; set; }

        public bool IsSteering { get { return steeringCoroutine != null; } }

        /// <summary>
        /// The same object must carry a NavMeshAgent and an Animator. Root motion is forced on
        /// because OnAnimatorMove depends on deltaPosition and rootRotation.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            NavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();
            cachedAnimator = GetComponent<Animator>();

            // The agent has to halt at links so that SteerTowardsInternal and TraverseOffMeshLink
            // can cross them manually.
            NavMeshAgent.autoTraverseOffMeshLink = false;

            forwardHash = Animator.StringToHash("Forward");
            angleHash = Animator.StringToHash("Angle");

            cachedAnimator.applyRootMotion = true;

            deadZone *= Mathf.Deg2Rad;

            cachedRigidbody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Only the steering job is killed here; a running turn coroutine is left alone.
        /// </summary>
        protected override void OnDisable()
        {
            if (steeringCoroutine != null)
            {
                steeringCoroutine.KillCoroutine();
                steeringCoroutine = null;
            }

            base.OnDisable();
        }

        protected virtual void Update()
        {
        }

        protected virtual void FixedUpdate()
        {
            // Casts straight down from the pivot with unlimited length and collects every
            // ground-layer hit.
            RaycastHit[] hits = Physics.RaycastAll(cachedTransform.position, -Vector3.up, Mathf.Infinity, groundLayerMask);

            if (hits.Length > 0)
            {
                var hit = hits.ClosestHit();
                
                // This compares a squared distance, so 0.5 means the hit point must lie within
                // about 0.71 units of the pivot.
                IsGrounded = (hit.point - cachedTransform.position).sqrMagnitude < 0.5f;

                if (IsGrounded == true)
                    LastGroundHit = hit;
            }
        }



        /// <summary>
        /// Turns the animation's per-frame displacement into a velocity for the agent, so the
        /// agent's simulated position follows the animation. For example, 0.05 units over a 0.02 s
        /// frame gives 2.5 units/s. Rotation is taken directly from the animator's root rotation.
        /// </summary>
        protected virtual void OnAnimatorMove()
        {
            NavMeshAgent.velocity = cachedAnimator.deltaPosition / Time.deltaTime;
            Rotation = cachedAnimator.rootRotation;
        }

        /// <summary>
        /// Replaces any running steering job, optionally scares a nearby cat, then starts
        /// SteerTowardsInternal. onCompleted receives true only if the job was not killed and the
        /// agent is within stopping distance when it ends. An early exit on an invalid path or a
        /// refused link ends the job unkilled, but it can still report false.
        /// </summary>
        public void SteerTowards(Vector3 worldPosition, bool retargetOnPathStale, Action<bool> onCompleted)
        {
            if (steeringCoroutine != null)
            {
                steeringCoroutine.KillCoroutine();
                steeringCoroutine = null;
            }

            if (ScareOthers)
            {
                // The radius is compared against squared distances, so 5 here means within about
                // 2.24 units of the destination, not of this agent.
                var closestCat = FindClosestByTag(worldPosition, "Cat", 5f);
                if (closestCat != null)
                {
                    CatAgent cat = closestCat.GetComponent<CatAgent>();
                    cat.Flee(cachedTransform.position);
                }
            }

            steeringCoroutine = Coroutine.Create(SteerTowardsInternal(worldPosition, retargetOnPathStale), true);

            steeringCoroutine.OnJobComplete += (wasKilled) =>
            {
                if (onCompleted != null)
                    onCompleted(wasKilled == false && NavMeshAgent.remainingDistance <= NavMeshAgent.stoppingDistance);
            };
        }

        /// <summary>
        /// Unlike the SteerTowards callback, the bool passed here is the killed flag, not success.
        /// With no job running, onComplete(false) is called at once, which is the same value an
        /// unkilled finish gives.
        /// </summary>
        public void ExecuteAfterSteering(Action<bool> onComplete)
        {
            if (steeringCoroutine != null)
            {
                steeringCoroutine.OnJobComplete += (wasKilled) =>
                {
                    onComplete(wasKilled);
                };
            }
            else
            {
                onComplete(false);
            }
        }

        /// <summary>
        /// Retargets immediately. If a steering coroutine already exists, from this method or from
        /// SteerTowards, it is reused instead of starting MoveToPointInternal. A running
        /// SteerTowardsInternal still re-requests its own original destination whenever the path
        /// goes stale.
        /// </summary>
        public void MoveToPoint(Vector3 worldPosition, bool retargetOnPathStale = false, bool cancelCurrentMove = false, Action onReachedTarget = null)
        {
            hasTarget = true;
            NavMeshAgent.SetDestination(worldPosition);
            this.onReachedTarget = onReachedTarget;

            if (steeringCoroutine == null)
            {
                steeringCoroutine = Coroutine.Create(MoveToPointInternal(worldPosition, retargetOnPathStale), true);
            }
        }

        /// <summary>
        /// onCompleted receives true when the turn ended on its own, or when it was killed but the
        /// remaining yaw is under 0.1 radians.
        /// </summary>
        public void TurnTowards(Vector3 worldPosition, float turnSpeed = 0.3f, Action<bool> onCompleted = null)
        {
            if (turningCoroutine != null)
            {
                turningCoroutine.KillCoroutine();
                turningCoroutine = null;
            }

            turningCoroutine = Coroutine.Create(TurnTowardsInternal(worldPosition, turnSpeed), true);

            turningCoroutine.OnJobComplete += (wasKilled) =>
            {
                if (onCompleted != null)
                {
                    // Flattened so that only yaw counts.
                    Vector3 dir = worldPosition - cachedTransform.position;
                    dir.y = 0f;

                    onCompleted(wasKilled == false || Mathf.Abs(GetAngle(cachedTransform.forward, dir, cachedTransform.up)) < 0.1f);
                }
            };
        }

        /// <summary>
        /// Drives Angle proportionally: the remaining yaw in radians is divided by responseTime, so
        /// 0.6 rad with 0.3 gives 2.0. The animated turn shrinks the angle each frame until the
        /// scaled value drops below 0.1.
        /// </summary>
        public IEnumerator TurnTowardsInternal(Vector3 worldPosition, float responseTime)
        {
            while (true)
            {
                Vector3 dir = worldPosition - cachedTransform.position;
                dir.y = 0f;

                float angle = GetAngle(cachedTransform.forward, dir, cachedTransform.up);

                float result = angle / responseTime;
                cachedAnimator.SetFloat(angleHash, result);

                // The threshold applies to the scaled value, so a smaller responseTime demands a
                // tighter final angle; with 0.3 the turn stops under 0.03 rad.
                if (Mathf.Abs(result) < 0.1f)
                {
                    // Jump to idle!
                    cachedAnimator.SetFloat(angleHash, 0);
                    break;
                }

                yield return null;
            }

            // Reached only on a normal finish; kills are cleared by the caller that killed it.
            turningCoroutine = null;
        }

        public void StopSteering()
        {
            if (steeringCoroutine != null)
            {
                steeringCoroutine.KillCoroutine();
                steeringCoroutine = null;
            }
        }

        public virtual void Stop(bool stopUpdates)
        {
            StopSteering();
            StopTurning();
            NavMeshAgent.Stop(stopUpdates);
        }

        public void StopTurning()
        {
            if (turningCoroutine != null)
            {
                turningCoroutine.KillCoroutine();
                turningCoroutine = null;
            }
        }

        /// <summary>
        /// Converts the agent's desired velocity into animator inputs. The signed yaw toward it
        /// becomes Angle, and its component along the facing direction, capped at maxForwardSpeed,
        /// becomes Forward; both are damped over 0.15 s. Because of the projection, a target
        /// directly to the side gives almost no Forward, so the character turns mostly in place
        /// first.
        /// </summary>
        void UpdateAnimator()
        {
            float angle = GetAngle(cachedTransform.forward, NavMeshAgent.desiredVelocity, cachedTransform.up);
            float speed = Mathf.Clamp(Vector3.Project(NavMeshAgent.desiredVelocity, cachedTransform.forward).magnitude, 0f, maxForwardSpeed);

            // Inside the dead zone the turn is not animated: the transform is pointed along the
            // actual velocity and Angle is driven toward zero, so small heading errors are
            // corrected directly.
            if (Mathf.Abs(angle) < deadZone)
            {
                cachedTransform.LookAt(cachedTransform.position + NavMeshAgent.velocity);
                angle = 0f;
            }

            cachedAnimator.SetFloat(angleHash, angle, 0.15f, Time.deltaTime);
            cachedAnimator.SetFloat(forwardHash, speed, 0.15f, Time.deltaTime);
        }

        /// <summary>
        /// Loops so that MoveToPoint calls arriving mid-run are picked up. After each arrival it
        /// fires the callback, clears hasTarget and eases both animator values to zero. If a new
        /// target appears during that easing it goes round again; otherwise it ends and clears the
        /// steering field.
        /// </summary>
        IEnumerator MoveToPointInternal(Vector3 worldPosition, bool retargetOnPathStale)
        {

            while (true)
            {
                if (hasTarget)
                {
                    do
                    {
                        if (NavMeshAgent.pathStatus == UnityEngine.NavMeshPathStatus.PathInvalid)
                            break;  // quit steering, let the caller deal with invalid path

                        UpdateAnimator();
                        yield return null;
                    }
                    while (!IsPathCompleted(worldPosition, retargetOnPathStale));

                    // Skipped when the path became invalid, so the callback only fires on an
                    // actual arrival.
                    if (onReachedTarget != null && NavMeshAgent.pathStatus != UnityEngine.NavMeshPathStatus.PathInvalid)
                        onReachedTarget();

                    hasTarget = false;

                    var resetAngular = SetFloatSmooth(angleHash, 0f, 0.15f);
                    var resetForward = SetFloatSmooth(forwardHash, 0f, 0.15f);

                    // Because || short-circuits, resetForward is not stepped while resetAngular
                    // still yields, so Forward starts easing only after Angle has settled.
                    while ((resetAngular.MoveNext() || resetForward.MoveNext()) && !hasTarget)
                        yield return null;

                    if (!hasTarget)
                        break;
                }
                else
                    yield return null;
            }

            steeringCoroutine = null;
        }

        /// <summary>
        /// Sets the destination once. Each frame it either animates along the path or, on an
        /// off-mesh link, crosses the link through TraverseOffMeshLink, until IsPathCompleted
        /// holds. Afterwards it eases Angle and then Forward to zero before clearing the steering
        /// field; leaving the loop early still runs this easing.
        /// </summary>
        IEnumerator SteerTowardsInternal(Vector3 worldPosition, bool retargetOnPathStale)
        {
            NavMeshAgent.SetDestination(worldPosition);

            do
            {
                if (NavMeshAgent.pathStatus == UnityEngine.NavMeshPathStatus.PathInvalid)
                    break;  // quit steering, let the caller deal with invalid path

                if (NavMeshAgent.isOnOffMeshLink == true)
                {
                    var link = NavMeshAgent.currentOffMeshLinkData.offMeshLink;
                    // Always true here unless a subclass overrides IsValidOffMeshLink.
                    if (IsValidOffMeshLink(link) == true)
                    {
                        // The link is switched off while it is being crossed; a placed link (one
                        // with a component) is switched back on through it once the agent is off it.
                        NavMeshAgent.ActivateCurrentOffMeshLink(false);

                        // Stepped by hand inside this coroutine, so the crossing stays part of the
                        // steering job and ends if that job is killed.
                        var traverser = TraverseOffMeshLink();
                        while (traverser.MoveNext())
                            yield return null;
                        
                        if (link)
                            link.activated = true;

                    }
                    else // We are stuck between two movenets, ie flying
                    {
                        // The position is captured before CompleteOffMeshLink so that the agent
                        // can be warped back to where it stood and stopped there.
                        var lastPosition = cachedTransform.position;
                        NavMeshAgent.CompleteOffMeshLink();

                        NavMeshAgent.Warp(lastPosition);
                        NavMeshAgent.Stop(true);

                        break;  // kill offmeshlink jumping !!! caller handles task complete
                    }
                }
                else
                {
                    UpdateAnimator();
                    yield return null;
                }
            }
            while (IsPathCompleted(worldPosition, retargetOnPathStale) == false);

            // As in MoveToPointInternal, the short-circuit eases Angle first and Forward
            // afterwards.
            var resetAngularVelocity = SetFloatSmooth(angleHash, 0f, 0.15f);
            var resetVelocity = SetFloatSmooth(forwardHash, 0f, 0.15f);

            while (resetAngularVelocity.MoveNext() || resetVelocity.MoveNext())
                yield return null;

            steeringCoroutine = null;
        }

        /// <summary>
        /// Returns the nearest object with the tag whose squared distance to targetPosition is at
        /// most radius, excluding this agent's own object, or null if there is none. With the
        /// default radius of 0, only an object exactly at the point qualifies.
        /// </summary>
        GameObject FindClosestByTag(Vector3 targetPosition, string tag, float radius = 0)
        {
            var taggedObjects = GameObject.FindGameObjectsWithTag(tag);
            GameObject closest = null;
            float closestSqrMag = Mathf.Infinity;
            Vector3 position = targetPosition;
            foreach (var taggedObject in taggedObjects)
            {
                Vector3 diff = taggedObject.transform.position - position;
                float curDistance = diff.sqrMagnitude;

                // radius is compared with the squared distance as given, so it acts as a squared
                // radius.
                if (curDistance <= radius && curDistance < closestSqrMag && taggedObject.transform != cachedTransform)
                {
                    closest = taggedObject;
                    closestSqrMag = curDistance;
                }
            }

            return closest;
        }



        /// <summary>
        /// Any frame that re-requests a stale path returns false, so retargeting always costs at
        /// least one more frame. Otherwise the path counts as complete once remainingDistance is
        /// within stoppingDistance.
        /// </summary>
        bool IsPathCompleted(Vector3 destination, bool retargetOnPathStale)
        {
            if (retargetOnPathStale && NavMeshAgent.isPathStale)
            {
                NavMeshAgent.SetDestination(destination); // retarget just in case the destination has moved or we got warped

                return false;
            }

            if (NavMeshAgent.remainingDistance <= NavMeshAgent.stoppingDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Crosses the current link in two phases. First it turns in place toward the far end; then
        /// it moves the body in a straight line at NavMeshAgent.speed. For example, a 3-unit link
        /// at speed 1.5 takes 2 s. If the agent stops being on a link during either phase, it exits
        /// at once without completing the link or resuming.
        /// </summary>
        IEnumerator TraverseOffMeshLink()
        {
            Vector3 start, end;
            Quaternion rotation;

            if (GetOffMeshLinkData(out start, out end, out rotation) == true)
            {
                // The agent is stopped so that its own path following does not act while the body
                // is moved manually.
                NavMeshAgent.Stop(true);

                // Reset target values
                SetFloat(angleHash, 0f);
                SetFloat(forwardHash, 0f);

                // The start is replaced by the current position, so both the straight line and the
                // travel time begin where the body actually stands.
                start = cachedTransform.position;

                // Setup target rotation
                var alignDir = end - start;
                alignDir.y = 0f;

                // Align rotation
                float angularVelocity = 0f;

                // Rotate us to alight with target direction
                do
                {
                    float angle = GetAngle(cachedTransform.forward, alignDir, cachedTransform.up);

                    // 0.3 plays the same role as responseTime in TurnTowardsInternal; the 0.01
                    // stop threshold on the scaled value means under 0.003 rad.
                    angularVelocity = angle / 0.3f;

                    cachedAnimator.SetFloat(angleHash, angularVelocity);

                    if (NavMeshAgent.isOnOffMeshLink == false)
                        yield break;

                    yield return null;
                }
                while (Mathf.Abs(angularVelocity) > 0.01f);

                // Travel to link end
                float dist = Vector3.Distance(start, end);
                float timeToTravel = dist / NavMeshAgent.speed;

                float currentTime = 0f;
                float delta = 0f;

                // moving to target position
                do
                {
                    // delta is computed before currentTime advances, so the first frame places the
                    // body exactly at start and the last frame lands exactly on end.
                    delta = Mathf.Clamp01(currentTime / timeToTravel);

                    Vector3 newPos = Vector3.Lerp(start, end, delta);

                    currentTime += Time.deltaTime;

                    cachedAnimator.SetFloat(forwardHash, NavMeshAgent.speed, 0.15f, Time.deltaTime);

                    Position = newPos;

                    if (NavMeshAgent.isOnOffMeshLink == false)
                        yield break;

                    yield return null;
                }
                while (delta < 1.0f);

                // Reached only when both phases ran to the end; SteerTowardsInternal then
                // re-enables a placed link.
                NavMeshAgent.CompleteOffMeshLink();

                NavMeshAgent.Resume();
            }
        }

        /// <summary>
        /// Kills steering and turning, and stops the agent if it is off any link and near the
        /// NavMesh. It then places the agent at the nearest NavMesh point within 1 unit of the
        /// target. If no such point is found, it tries a direct agent warp, and if that fails it
        /// moves the object itself. Rotation is set on the transform, bypassing any rigidbody, and
        /// the animator values are zeroed at once.
        /// </summary>
        public virtual void Warp(Vector3 position, Quaternion rotation)
        {
            // cleanup
            StopSteering();
            StopTurning();

            UnityEngine.NavMeshHit hit;
            if (!NavMeshAgent.isOnOffMeshLink && UnityEngine.NavMesh.SamplePosition(cachedTransform.position, out hit, 1.0f, -1))
            {
                NavMeshAgent.Stop();
            }

            if (UnityEngine.NavMesh.SamplePosition(position, out hit, 1.0f, -1))
            {
                position = hit.position;
                NavMeshAgent.Warp(position);
            }
            else if (!NavMeshAgent.Warp(position))
            {
                Position = position;
            }

            cachedTransform.rotation = rotation;

            StopMovement(false);
        }

        /// <summary>
        /// The smooth branch starts two coroutines that are not stored anywhere; each damps one
        /// value until it is within 0.01 of zero, and nothing here ends them early.
        /// </summary>
        public void StopMovement(bool smooth = true)
        {
            if (smooth)
            {
                Coroutine.Create(SetFloatSmooth(angleHash, 0f, 0.15f), true);
                Coroutine.Create(SetFloatSmooth(forwardHash, 0f, 0.15f), true);
            }
            else
            {
                cachedAnimator.SetFloat(angleHash, 0f);
                cachedAnimator.SetFloat(forwardHash, 0f);
            }
        }





        /// <summary>
        /// Hook for subclasses to refuse a link; for a refused link, SteerTowardsInternal completes
        /// it, warps the agent back to where it stood, stops it and ends steering.
        /// </summary>
        public virtual bool IsValidOffMeshLink(UnityEngine.OffMeshLink link)
        {
            return true;
        }


        /// <summary>
        /// Calls the damped SetFloat once per step and ends when the value is within 0.01 of the
        /// target, or immediately if it is already there. Callers either run it as its own
        /// coroutine or step it with MoveNext inside another one.
        /// </summary>
        public IEnumerator SetFloatSmooth(int hash, float value, float dampTime)
        {
            while (true)
            {
                float currentValue = cachedAnimator.GetFloat(hash);
                if (Mathf.Abs(currentValue - value) < 0.01f)
                {
                    yield break;    // kill the coroutine here, wait until next time it gets invoked
                }

                cachedAnimator.SetFloat(hash, value, dampTime, Time.deltaTime);
                yield return null;
            }
        }




        public void SetFloat(int hash, float value)
        {
            cachedAnimator.SetFloat(hash, value);
        }



        /// <summary>
		/// Calculates the angle in radians to the other vector from this one taking into account
		/// vector direction relative to the up vector. For total directional analysis use with direction.normalized
		/// vector.normalized values like for left <-1f, 0f and 0f> center <0f, 0f, 0f> and right <1f, 0f, 0f> will yield 
		/// 1f (-pi+pi) for this calculation, throwing the pi or 180f--mostly used for eval during steps.
		/// </summary>
		public static float GetAngle(Vector3 from, Vector3 to, Vector3 up)
		{
			// A zero target direction yields 0, so UpdateAnimator treats a stopped agent as
			// needing no turn.
			if (to == Vector3.zero)
				return 0;
			
			// Vector3.Angle gives unsigned degrees, and the sign comes from the cross product's
			// alignment with up. For example, from (0,0,1) to (1,0,0) with up (0,1,0), the cross
			// product is (0,1,0) and the dot is +1, giving +90 degrees, about +1.571 rad.
			float ang = Vector3.Angle(from, to);
			
			// ugly hack to fix clockwise/anticlockwise since unity3d vector3 is lefthanded
			Vector3 c = Vector3.Cross(from, to);
			float dir = Vector3.Dot(c,up);
			
			// to radians
			ang *= Mathf.Sign(dir);
			ang *= Mathf.Deg2Rad;
			
			return ang;
		}


        /// <summary>
        /// Outputs the link endpoints ordered so that start is the one nearer the agent, which lets
        /// a link be crossed in either direction, plus a flattened rotation facing the far end.
        /// Returns false, leaving the current pose in the outputs, when the agent is not on a link.
        /// </summary>
        bool GetOffMeshLinkData(out Vector3 start, out Vector3 end, out Quaternion rotation)
        {
            start = end = cachedTransform.position; // dummy
            rotation = cachedTransform.rotation; // dummy

            if (NavMeshAgent.isOnOffMeshLink)
            {
                var link = NavMeshAgent.currentOffMeshLinkData;
                float distanceStart = (cachedTransform.position - link.startPos).sqrMagnitude;
                float distanceEnd = (cachedTransform.position - link.endPos).sqrMagnitude;

                // triggers near off mesh link start hiting its trigger area causing it to move backwards
                start = link.startPos;
                end = link.endPos;
                // Squared distances are enough for this comparison; a tie takes the reversed
                // direction.
                if (distanceStart < distanceEnd)
                {
                    // START ---> END
                    start = link.startPos;
                    end = link.endPos;
                }
                else
                {
                    // START <--- END
                    start = link.endPos;
                    end = link.startPos;
                }

                // Get rotation that targets end position
                var linkDirection = end - start;
                linkDirection.y = 0f;
                rotation = Quaternion.LookRotation(linkDirection);

                return true;
            }

            return false;
        }
    }
}
