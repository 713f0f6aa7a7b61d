/*
 * Camera follower that each LateUpdate eases a tracked point toward the target, or toward
 * NextTarget while a smooth switch is pending. It then moves the camera so that this point drifts
 * to screen centre in x and y, while z stays minTargetDistance behind it. With no target, the
 * tracked point sits just ahead of the camera. Subclasses can change damping, position limits and
 * look rotation through the virtual hooks.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/Camera/FollowPan")]
public class FollowPan : CachedMonoBehaviour
{
	[SerializeField] protected Transform m_target;
	[ExposeProperty]
	public Transform Target
	{
		get { return m_target;}
		set { SetTarget(value); }
	}
	public Transform NextTarget { get; private set; }

	public float VelocityZoom;

	protected float originalZ;
	protected Vector3 lastPosition;
	public bool Restrict = true;
	public Vector3 damping = Vector3.one * 5f;
	public float smoothTarget = 1f;
	public bool ignoreTimeScale = true;
	public float minTargetDistance = 1f;
	private float newTargetTime = 1f;
	[HideInInspector]
	public float forcedZoom = 1f;
	public bool useLookAt;
	private float targetZ;
	protected Vector3 targetPosition;
	protected Vector3 camPosition;
	protected float originalFOV;
	protected Quaternion originalRotation;
	public bool freezePosition;

	public Vector3 smoothTargetPosition;

	private Camera cachedCamera;

	protected Vector3 velocity = Vector3.zero;

	protected override void Awake() {
		base.Awake();

		cachedCamera = GetComponent<Camera>();
		// Starts the camera depth as if the target were at z 0, with the camera minTargetDistance
		// in front of it.
		targetZ = -minTargetDistance;
		camPosition = lastPosition = cachedTransform.position;
		if(Target != null)
		{
			targetPosition = lastPosition = Target.position;
		}
		originalFOV = cachedCamera.fieldOfView;
		originalRotation = cachedTransform.rotation;
	}

	/// <summary>
	/// Only stores the switch. LateUpdate moves the tracked point toward t and hands Target over to
	/// it once the point is within 1 unit.
	/// </summary>
	public void SetTargetSmooth(Transform t, float time)
	{
		NextTarget = t;
		newTargetTime = time;
	}

	private void LateUpdate() {
		float delta = Time.deltaTime;
		if (ignoreTimeScale) 
		{
			// Keeps camera speed in real time: with timeScale 0.5 delta is twice Time.deltaTime.
			delta = Time.unscaledDeltaTime;
		}

		var lookAt = originalRotation;
		var velRef = Vector3.zero;
		lastPosition = smoothTargetPosition;

		//update target position
		if(NextTarget)
		{
			// The smooth time is delta * newTargetTime, so it shrinks with frame time. velRef
			// restarts at zero every frame.
			smoothTargetPosition = Vector3.SmoothDamp(smoothTargetPosition, NextTarget.position, ref velRef, delta * newTargetTime);
			
			if((smoothTargetPosition - NextTarget.position).sqrMagnitude < 1)
			{
				Target = NextTarget;
				NextTarget = null;
			}
		}
		else if(Target)
		{
			smoothTargetPosition = Target.position;
		}
		else
		{
			//keep camera moving parallel to target
			smoothTargetPosition = cachedTransform.position + Vector3.forward * minTargetDistance;
			camPosition = cachedTransform.position;
			targetZ = cachedTransform.position.z;
			velocity = (smoothTargetPosition - lastPosition) * delta;
		}

		//scroll camera at same speed as target
		if(Target || NextTarget)
		{
			var pos = smoothTargetPosition;
			// The movement is multiplied by delta, not divided by it: moving 2 units at delta 0.02
			// gives 0.04.
			var currentVel = (pos - lastPosition) * delta;
			currentVel.z = 0;		//scrolling on z doesn't make sense
			lastPosition = pos;

			var damping = CalculateDamping();
			var velocityRef = Vector3.zero;
			velocity = Vector3.SmoothDamp(velocity, currentVel, ref velocityRef, damping.z * delta);	//smooth current velocity
			velocity.z = 0;		//scrolling on z doesn't make sense

			// The camera aims to sit minTargetDistance behind the tracked point: a point at z 10
			// with a distance of 1 gives z 9.
			var desiredZ = smoothTargetPosition.z - minTargetDistance;
			
			var velZ = 0f;
			targetZ = Mathf.SmoothDamp(targetZ, desiredZ, ref velZ, damping.z * delta);


			if(!freezePosition)
			{
				// Starts the projection from the camera's own eased position rather than from the
				// position RestrictPosition clamped last frame.
				cachedTransform.position = camPosition;

				var targetRef = Vector3.zero;
				targetPosition = Vector3.SmoothDamp(targetPosition, smoothTargetPosition, ref targetRef, Mathf.Clamp01(smoothTarget * delta));

				var targetViewportPoint = cachedCamera.WorldToViewportPoint(targetPosition);
				// This is the world offset from the screen centre to the eased target at the
				// target's depth; adding it to the camera would centre the target.
				var smoothingLeftCenter = targetPosition - cachedCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, targetViewportPoint.z));
				var p = cachedTransform.position + smoothingLeftCenter;

				var velX = 0f;
				camPosition.x = Mathf.SmoothDamp(camPosition.x, p.x, ref velX, damping.x * delta);
				var velY = 0f;
				camPosition.y = Mathf.SmoothDamp(camPosition.y, p.y, ref velY, damping.y * delta);

				// x and y each ease with their own damping time, while z takes the eased targetZ.
				cachedTransform.position = new Vector3(camPosition.x, camPosition.y, targetZ);

			}
		}

		// Restrict camera position
		if(Restrict)
			cachedTransform.position = RestrictPosition(cachedTransform.position);

		// Smooth zoom
		float velref = 0;
		// This uses the damping field, not CalculateDamping, so subclass overrides do not change
		// the zoom speed. A forcedZoom of 2 halves the field of view.
		cachedCamera.fieldOfView = Mathf.SmoothDamp(cachedCamera.fieldOfView, originalFOV / forcedZoom, ref velref, damping.z * delta);
		
		if(ComputeLookAt(ref lookAt))
		{
			cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, lookAt, delta);
		}
	}

	protected virtual bool ComputeLookAt(ref Quaternion lookAt)
	{
		if(useLookAt)
		{
			lookAt = Quaternion.LookRotation(smoothTargetPosition - cachedTransform.position, Vector3.up);
		}
		else
		{
			lookAt = originalRotation;
		}
		return true;
	}

	protected virtual Vector3 RestrictPosition(Vector3 position)
	{
		return position;
	}

	protected virtual void OnDrawGizmos()
	{
		Gizmos.DrawSphere(smoothTargetPosition, 0.25f);
		Gizmos.DrawLine(transform.position, smoothTargetPosition);
	}

	protected virtual void SetTarget(Transform t)
	{
		m_target = t;
		NextTarget = null;
	}

	protected virtual Vector3 CalculateDamping()
	{
		return damping;
	}
}
