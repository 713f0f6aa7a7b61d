/*
 * Moves a scene camera over a ground plane at height zero in one of two modes. When a Target is
 * set, Update follows it, and the camera's distance and angle grow with the target's smoothed
 * speed. Otherwise, in the Default state, the gesture handlers only set currentVelocity and
 * zoomVelocity, and LateUpdate applies them each frame through UpdateDefaultCameraState.
 * CheckBounds then pushes the camera back whenever the ground area it views leaves the World
 * bounds. The framing methods tween position, rotation, field of view and far plane with Go
 * tweens, and a saved default pose lets ShowDefaultView return. SetState clears velocities on each
 * state change, and DoReset restores the values cached in OnAwake.
 */
using UnityEngine;
using System;

namespace CatHotel
{
	/// <summary>
	/// ExecuteInEditMode makes Update and LateUpdate run in the editor too; the
	/// Application.isPlaying checks below skip bounds clamping there.
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("CatHotel/Camera/IsometricCamera")]
	public class IsometricCamera : WeakMonoBehaviourSingleton<IsometricCamera>, IReset
	{
		// Get/Set the distance of the camera to the target in the XZ plane
		public float Distance { get; set; }

		/// <summary>
		/// Lower clamp for Distance; while a pinch is active the clamp widens by bounceZoom on both
		/// ends.
		/// </summary>
		[SerializeField]
		float minDistance = 2;

		[SerializeField]
		float maxDistance = 10;

		/// <summary>
		/// Scales pinch deltaScale into zoomVelocity: a deltaScale of 40 gives 0.5 units of
		/// Distance per frame.
		/// </summary>
		[SerializeField]
		float pinchZoomFactor = 0.0125f;

		/// <summary>
		/// Per-frame pan decay factor is 1 - clamp01(dragFriction * clamp01(dt)): with 10 and dt
		/// 0.016 the velocity keeps 84%, and at dt of 0.1 or more it drops to zero in one frame.
		/// </summary>
		[SerializeField]
		float dragFriction = 10;

		/// <summary>
		/// Same decay rule as dragFriction, applied to zoomVelocity.
		/// </summary>
		[SerializeField]
		float zoomFriction = 10;

		/// <summary>
		/// Overshoot allowed past min/max while pinching; HandlePinchGestureCompletedEvent tweens
		/// Distance back inside.
		/// </summary>
		[SerializeField]
		float bounceZoom = 1;

		/// <summary>
		/// Euler angles written to the camera every Default-state frame by UpdateAngle;
		/// RotateCamera tweens it through the TargetRotation property.
		/// </summary>
		[SerializeField]
		Vector3 targetRotation = new Vector3(45, 0, 0);

		/// <summary>
		/// Go tweens this property by the string "TargetRotation", so a rename breaks RotateCamera.
		/// </summary>
		public Vector3 TargetRotation
		{
			get { return targetRotation; }
			set { targetRotation = value; }
		}

		[Header( "View settings" )]
		[SerializeField]
		Vector3 catDetailOffset = new Vector3(0,1,-2);
	
		[SerializeField]
		Vector3 catPetOffset = new Vector3( 0, 0.5f, -1 );

		[SerializeField]
		Transform laserpointerPosition;

		/// <summary>
		/// Orbit point for RotateCamera, which reparents it and the camera for the duration of the
		/// turn.
		/// </summary>
		[SerializeField]
		Transform rotationPivot;

		Camera cachedCamera;

		/// <summary>
		/// Gates applying currentVelocity in UpdateDefaultCameraState; MoveTo clears it for the
		/// length of its tween.
		/// </summary>
		public bool EnablePanning { get; set; }

		/// <summary>
		/// Starts true, so the assignment in OnAwake does not run the raycast in the setter.
		/// </summary>
		bool enableZooming = true;

		/// <summary>
		/// Turning zooming back on resets Distance to the current ground distance along the
		/// screen-centre ray, so the next re-aim keeps the camera where it is. A hit at 7 with
		/// range 2..10 gives Distance 7 and no move; a hit at 12 gives 10, and the camera moves 2
		/// units closer.
		/// </summary>
		public bool EnableZooming
		{
			get { return enableZooming; }
			set
			{
				if(value && !enableZooming)
				{
					// Changed enable zooming, centre the zoom on the center of the screen
					var ray = cachedCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
					var plane = new Plane(Vector3.up, 0);
					float dist = 0f;
					// Raycast returns false when the ray misses the plane; Distance then keeps its
					// old value.
					if(plane.Raycast(ray, out dist))
					{
						Distance = Mathf.Clamp(dist, minDistance, maxDistance);
					}
				}

				enableZooming = value;
			}
		}

		public float MinDistance { get { return minDistance; } }
		public float MaxDistance { get { return maxDistance; } }

		/// <summary>
		/// While non-null, Update follows it and LateUpdate skips all default-state handling.
		/// </summary>
		public Transform Target { get; private set; }

		public Transform LaserpointerPosition { get { return laserpointerPosition; } }

		/// <summary>
		/// In follow mode this holds the smoothed target velocity in units per second. In the
		/// Default state it is a world displacement added once per frame, not scaled by deltaTime.
		/// </summary>
		Vector3 currentVelocity;
		/// <summary>
		/// Subtracted from Distance every frame: positive values zoom in.
		/// </summary>
		float zoomVelocity;
        /// <summary>
        /// Tween returning Distance into range after a pinch; a new pinch destroys it so the
        /// gesture owns Distance again.
        /// </summary>
        GoTween pinchBounceTween;
        GoTween panBounceTween;
		bool isPinching;
		bool isPanning;

		/// <summary>
		/// Only Default has per-frame behaviour in LateUpdate; other states leave the camera to
		/// tweens.
		/// </summary>
		CameraState.Type cameraState;
		/// <summary>
		/// Pose to return to from a framing view. Each framing method fills it only when it is
		/// empty, so nested framings return to the first pose. ShowDefaultView empties it. Because
		/// OnAwake and DoReset fill it with the initial pose, the first framing after either of
		/// them returns to that initial pose.
		/// </summary>
		Nullable<Vector3> lastDefaultCameraPosition;
		Nullable<Quaternion> lastDefaultCameraRotation;
		Nullable<float> lastDefaultCameraFOV;
		Nullable<float> lastDefaultFarPlane;

		/// <summary>
		/// Fallbacks for ShowDefaultView and for mini-game targets that supply no value.
		/// </summary>
		float defaultFOV;
		float defaultFarPlane;

		Vector3 initialPosition;
		Quaternion initialRotation;
		/// <summary>
		/// Yaw offset for RotateCamera's snapping grid; DoReset puts targetRotation.y back to it.
		/// </summary>
		float defaultRotationY;

		/// <summary>
		/// Static scratch buffer for CheckBounds' four ground corners, shared by every instance.
		/// </summary>
		static Vector3[] vertices = new Vector3[4];

		/// <summary>
		/// Mini-game target last framed; ShowDefaultView clears it.
		/// </summary>
		CatHotel.MiniGames.IMiniGameTarget target;

		protected override void OnAwake()
		{
			base.OnAwake();

			// Camera component cached for every later projection and tween.
			cachedCamera = base.camera;

			// Make sure we are positioned in the middle of the min and max distance
			Distance = Mathf.Lerp(minDistance, maxDistance, 0.5f);

			// We start off with the camera able to pan and zoom
			EnablePanning = EnableZooming = true;

			// Cache initial state
			initialPosition = cachedTransform.position;
			initialRotation = cachedTransform.rotation;

			// Captured before any framing changes them, so DoReset and the fallbacks restore the
			// scene's authored values.
			defaultFOV = cachedCamera.fieldOfView;
			defaultFarPlane = cachedCamera.farClipPlane;
			defaultRotationY = targetRotation.y;

            // Pre-filled so ShowDefaultView has a pose even if no framing method ran first.
            lastDefaultCameraPosition = initialPosition;
			lastDefaultCameraRotation = initialRotation;
			lastDefaultCameraFOV = defaultFOV;
			lastDefaultFarPlane = defaultFarPlane;

			// Sorts transparent objects by depth along the view direction instead of by distance
			// from the camera position.
			cachedCamera.transparencySortMode = TransparencySortMode.Orthographic;
		}

		[Header("Follow Target Parameters")]
		[SerializeField]
		Vector3 screenOffset = Vector3.zero;

		/// <summary>
		/// Camera distance behind the target, from min when the target is still to max at maxSpeed
		/// or faster.
		/// </summary>
		[SerializeField]
		MinMaxFloat minMaxDistance = new MinMaxFloat(5,10);

		/// <summary>
		/// Angle.x is used as yaw and Angle.y as pitch (see Quaternion.Euler(Angle.y, Angle.x, 0)
		/// in Update), so by default the yaw goes from 230 to 320 at a pitch of 15.
		/// </summary>
		[SerializeField]
		Vector3 minRotation = new Vector3(230, 15, 0);
		
		[SerializeField]
		Vector3 maxRotation = new Vector3(320, 15, 0);
		
		/// <summary>
		/// Speed at which the follow interpolation reaches 1.
		/// </summary>
		[SerializeField]
		float maxSpeed = 10;
		
		/// <summary>
		/// Lerp weight per frame is velocityDamping * dt: at 3 and dt 0.016, about 5% of the gap to
		/// the new velocity is closed each frame.
		/// </summary>
		[SerializeField]
		float velocityDamping = 3;

		[SerializeField]
		float positionDamping = 2;

		Vector3 previousVelocity = Vector3.zero;

		/// <summary>
		/// Yaw change per RotateCamera call before grid snapping.
		/// </summary>
		[SerializeField]
		float rotationStep = 90f;

		/// <summary>
		/// Set when a tween sequence starts and cleared in its completion callback (or by DoReset).
		/// </summary>
		public bool IsTweening { get; private set; }

		protected override void OnEnable()
		{
			base.OnEnable();
           
        }

		protected virtual void OnDisable()
		{
			base.OnDisable();
        }

		/// <summary>
		/// Follow mode: target moving 0.1 units per frame at dt 0.02 gives speed 5; once smoothed,
		/// with maxSpeed 10 that is 0.5, so Zoom is 7.5 for range 5..10 and yaw is 275.
		/// </summary>
		public void Update()
		{
			if(Target)
			{
				Vector3 velocity = (Target.position - lastTargetPosition) / Time.deltaTime;
				currentVelocity = Vector3.Lerp(previousVelocity, velocity, velocityDamping * Time.deltaTime);
				// Vertical motion is dropped so it does not change speed, zoom or angle.
				currentVelocity.y = 0;
				previousVelocity = currentVelocity;
				
				float acceleration = Mathf.Clamp01(currentVelocity.magnitude / maxSpeed);
				float Zoom = Mathf.Lerp(minMaxDistance.min, minMaxDistance.max, acceleration);
				Vector3 Angle = Vector3.Lerp(minRotation, maxRotation, acceleration);
				
				Quaternion Orientation = Quaternion.Euler(Angle.y, Angle.x, 0);
				// screenOffset is scaled by Zoom over the range width: with range 5 and Zoom 7.5
				// it is multiplied by 1.5. Max(1, ...) keeps the divisor at least 1 when min and
				// max are close.
				Vector3 PositionOffset = new Vector3(0,0,-Zoom) + screenOffset * (Zoom / Mathf.Max(1,Mathf.Abs(minMaxDistance.max - minMaxDistance.min)));
				
				// The base point is Lerp(last, current, dt * positionDamping), about 3% of the way
				// at dt 0.016. Because lastTargetPosition then jumps to current, the camera trails
				// roughly one frame's movement behind the target.
				Vector3 Position = Orientation * PositionOffset + Vector3.Lerp(lastTargetPosition, Target.position, Time.deltaTime * positionDamping);
				
				cachedTransform.rotation = Orientation;
				cachedTransform.position = Position;

				// Must come after the velocity calculation above, which needs the previous frame's
				// position.
				lastTargetPosition = Target.position;
			}
		}
		
		/// <summary>
		/// Runs only without a target; Update owns the camera in follow mode.
		/// </summary>
		void LateUpdate()
        {
			if(Target)
			{
				return;
			}
			switch(cameraState)
			{
				case CameraState.Type.Default:
					UpdateDefaultCameraState();
					break;
			}
        }

		Vector3 lastTargetPosition;

		/// <summary>
		/// Passing null ends follow mode and hands control back to LateUpdate.
		/// </summary>
		public void SetTarget(Transform target)
		{
			this.Target = target;

			if(target)
			{
				// Seeding makes the first follow frame see zero velocity instead of a jump from a
				// stale position.
				lastTargetPosition = target.position;
			}
		}

		/// <summary>
		/// Order matters. The angle is set first, then pan displacement is applied and bounded.
		/// Then the camera is re-aimed along the centre ray at Distance and bounded again, which
		/// can override the pan correction. Finally zoomVelocity updates Distance for the next
		/// frame.
		/// </summary>
		void UpdateDefaultCameraState()
		{
			UpdateAngle();

			// Decay only reaches exactly zero when friction times dt is 1 or more, so small
			// velocities keep being applied until then.
			if(EnablePanning && currentVelocity.sqrMagnitude != 0)
			{
				// Add in the new position and make sure it doesn't go out of the specified bounds
				cachedTransform.position += currentVelocity;

				var position = cachedTransform.position;
				// No clamping in edit mode, so the camera can be placed freely in the editor.
				if(Application.isPlaying && CheckBounds(ref position))
				{
					cachedTransform.position = position;
				}				
				
				// Slow down a bit for next update
				currentVelocity *= 1.0f - Mathf.Clamp01(dragFriction * Mathf.Clamp01(Time.deltaTime));
			}
				
			if(EnableZooming)
			{
				// Keeps the ground point at screen centre fixed and slides the camera along its
				// forward axis: hit at 8 with Distance 6 moves the camera 2 units forward.
				var ray = cachedCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
				var plane = new Plane(Vector3.up, 0);
				float dist = 0f;
				if(plane.Raycast(ray, out dist))
				{
					// Find the hit point
					var hitPosition = ray.GetPoint(dist);

					// Compute the new position of the camera
					var newPosition = hitPosition - cachedTransform.forward * Distance;
					
					// Update the camera position to reflect the new distance
					cachedTransform.position = newPosition;

					// check bounds with new distance
					if(Application.isPlaying && CheckBounds(ref newPosition))
					{
						cachedTransform.position = newPosition;
					}
				}

				if(zoomVelocity != 0)
				{
					// Zoom
					Distance -= zoomVelocity;

					// bounce when you go too far
					float extraMargin = isPinching ? bounceZoom : 0;

					// Bound to min / max
					Distance = Mathf.Clamp(Distance, minDistance - extraMargin, maxDistance + extraMargin);

					// slow down for next update
					zoomVelocity *= 1.0f - Mathf.Clamp01(zoomFriction * Mathf.Clamp01(Time.deltaTime));
				}
			}
		}

		/// <summary>
		/// Projects four viewport points onto the ground and takes the XZ bounding box of the hits.
		/// It shifts position so that box stays inside World.bounds, whose Rect y maps to world z.
		/// It returns true when position was moved and zeroes the velocity axes it corrected.
		/// </summary>
		bool CheckBounds(ref Vector3 position)
		{
			bool hasChanged = false;
			
			// Without a World instance nothing is clamped and false is returned.
			if(MonoBehaviourSingleton<World>.Instance)
			{
				// our area in the world (the world plane)
				var center = MonoBehaviourSingleton<World>.Instance.bounds.center;
				var size = MonoBehaviourSingleton<World>.Instance.bounds.size;
				var xMin = MonoBehaviourSingleton<World>.Instance.bounds.xMin;
				var xMax = MonoBehaviourSingleton<World>.Instance.bounds.xMax;
				var yMin = MonoBehaviourSingleton<World>.Instance.bounds.yMin;
				var yMax = MonoBehaviourSingleton<World>.Instance.bounds.yMax;
				
				// Debug.DrawLine shows the bounds rectangle in red at height zero, in the editor
				// views only.
				Debug.DrawLine(new Vector3(xMin, 0, yMax), new Vector3(xMax, 0, yMax), Color.red);
				Debug.DrawLine(new Vector3(xMax, 0, yMax), new Vector3(xMax, 0, yMin), Color.red);
				Debug.DrawLine(new Vector3(xMax, 0, yMin), new Vector3(xMin, 0, yMin), Color.red);
				Debug.DrawLine(new Vector3(xMin, 0, yMin), new Vector3(xMin, 0, yMax), Color.red);
				
				// compute post projection to see how everything fits in
				var plane = new Plane(Vector3.up, 0f);
				
				// calculate 4 corners on the ground plane
				var rayA = cachedCamera.ViewportPointToRay(new Vector3(1,1,1));
				// Viewport coordinates outside 0..1 cast rays beyond the screen edges, so the
				// bottom corners of the checked footprint lie wider than the visible view.
				var rayB = cachedCamera.ViewportPointToRay(new Vector3(-0.5f,-0.5f,1));
				var rayC = cachedCamera.ViewportPointToRay(new Vector3(1.5f,-0.5f,1));
				var rayD = cachedCamera.ViewportPointToRay(new Vector3(0f, 1f,1));
				
				// finally project them to the world plane to get the world position of each corner
				float distance = 0f;
				plane.Raycast(rayA, out distance);
				var pointA = rayA.GetPoint(distance);
				plane.Raycast(rayB, out distance);
				var pointB = rayB.GetPoint(distance);
				plane.Raycast(rayC, out distance);
				var pointC = rayC.GetPoint(distance);
				plane.Raycast(rayD, out distance);
				var pointD = rayD.GetPoint(distance);
				
				Debug.DrawLine(cachedTransform.position, pointA, Color.blue);
				Debug.DrawLine(cachedTransform.position, pointB, Color.blue);
				Debug.DrawLine(cachedTransform.position, pointC, Color.blue);
				Debug.DrawLine(cachedTransform.position, pointD, Color.blue);
				
				Debug.DrawLine(new Vector3(pointD.x, pointD.y, pointD.z), new Vector3(pointA.x, pointA.y, pointA.z), Color.blue);
				Debug.DrawLine(new Vector3(pointA.x, pointA.y, pointA.z), new Vector3(pointC.x, pointC.y, pointC.z), Color.blue);
				Debug.DrawLine(new Vector3(pointC.x, pointC.y, pointC.z), new Vector3(pointB.x, pointB.y, pointB.z), Color.blue);
				Debug.DrawLine(new Vector3(pointB.x, pointB.y, pointB.z), new Vector3(pointD.x, pointD.y, pointD.z), Color.blue);
				
				// Order does not matter here; only the min and max of the four points are used.
				vertices[0] = pointB;
				vertices[1] = pointD;
				vertices[2] = pointA; 
				vertices[3] = pointC;
				float min_x = float.MaxValue;
				float max_x = float.MinValue;
				float min_z = float.MaxValue;
				float max_z = float.MinValue;
				
				// Figure out where our camera looks at and make sure we don't go out of bounds
				for(int i = 0; i < 4; i++)
				{
					min_x = Mathf.Min(min_x, vertices[i].x);
					max_x = Mathf.Max(max_x, vertices[i].x);
					min_z = Mathf.Min(min_z, vertices[i].z);
					max_z = Mathf.Max(max_z, vertices[i].z);
				}
				
				Vector3 toMove = Vector3.zero;
				
				// Rect y corresponds to world z. With xMin -10 and footprint min -12, the camera
				// moves +2. If the footprint is wider than the bounds on both sides (-12..13
				// against -10..10), the two corrections sum to -1.
				if(xMin > min_x)
				{
					// Moving camera right
					toMove.x += xMin - min_x;
				}
				
				if(xMax < max_x)
				{
					// Moving camera left
					toMove.x += xMax - max_x;
				}
				
				if(yMin > min_z)
				{
					// Moving camera up
					toMove.z += yMin - min_z;
				}
				
				if(yMax < max_z)
				{
					// Moving camera down
					toMove.z += yMax - max_z;
				}
				
				if(toMove.sqrMagnitude > 0)
				{
					position += toMove;
                    // Zeroing the corrected axis keeps inertia from pushing into the edge again
                    // next frame.
                    currentVelocity.x = toMove.x != 0? 0 : currentVelocity.x;
                    currentVelocity.z = toMove.z != 0 ? 0 : currentVelocity.z;
					hasChanged = true;
				}
            }

			return hasChanged;
		}
		
		/// <summary>
		/// Pet is accepted only from Detail or CatBox; otherwise the state stays unchanged. Only
		/// transform tweens are killed, so tweens on this component (Distance, TargetRotation) or
		/// on the camera keep running.
		/// </summary>
		public void SetState(CameraState.Type state) 
		{
			if(state == CameraState.Type.Pet && cameraState != CameraState.Type.Detail && cameraState != CameraState.Type.CatBox)
			{
				Debug.LogWarning( "Trying to enter camera pet state but camera was not in detail or catBox state" );
				return;
			}
			
			cameraState = state;

			// Stop all tweens
			Go.killAllTweensWithTarget(cachedTransform);

			// Reset all variables that controls camera state
			currentVelocity = Vector3.zero;
			zoomVelocity = 0;
		}

		/// <summary>
		/// The snapshot holds pose, field of view and state only; far plane and Distance are not
		/// included.
		/// </summary>
		public CameraState GetCameraState()
		{
			return new CameraState
			{
				position = cachedTransform.position,
				rotation = cachedTransform.rotation,
				fov = cachedCamera.fieldOfView,
				state = cameraState
			};
		}

		/// <summary>
		/// The pose is applied even when SetState refuses the state.
		/// </summary>
		public void SetCameraState(CameraState state)
		{
			SetState(state.state);
			cachedTransform.position = state.position;
			cachedTransform.rotation = state.rotation;
			cachedCamera.fieldOfView = state.fov;
		}

		/// <summary>
		/// Wraps yaw by one turn only once it passes ±360, so 405 becomes 45 while -200 stays as
		/// is.
		/// </summary>
		public void UpdateAngle()
		{
			if(targetRotation.y < -360)
            {
				targetRotation.y += 360;
			}
			if(targetRotation.y > 360)
			{
				targetRotation.y -= 360;
			}
			transform.rotation = Quaternion.Euler(targetRotation);
		}
		
		public void HandlePinchGestureEvent(float deltaScale)
		{
		    // A new pinch takes over Distance, so a pending bounce-back is stopped.
		    if(pinchBounceTween != null)
            {
				pinchBounceTween.destroy();
				pinchBounceTween = null;
			}
			isPinching = true;
			zoomVelocity = deltaScale * pinchZoomFactor;
		}
		
		public void HandlePinchGestureCompletedEvent()
		{
			isPinching = false;
			if(pinchBounceTween != null)
            {
				pinchBounceTween.destroy();
			}

			// -1 means no bounce is needed; this works as long as neither limit is -1.
			float target = -1;

			if(Distance < minDistance)
			{
				target = minDistance;
			}
			else if(Distance > maxDistance)
			{
				target = maxDistance;
			}

			if(target != -1)
			{
				zoomVelocity = 0;
				// Tweens Distance by property name back to the nearer limit over 0.5 s;
				// zoomVelocity is cleared first so inertia does not fight the tween.
				pinchBounceTween = Go.to<IsometricCamera>( this, 0.5f, new GoTweenConfig().floatProp("Distance", target).setEaseType(GoEaseType.QuadInOut));
			}
		}
		
		/// <summary>
		/// Converts a drag into ground displacement: worldStart is under the finger now, worldEnd
		/// under where it was. Moving the camera by worldEnd - worldStart keeps the ground under
		/// the finger. Both points must lie inside World.bounds; otherwise velocity stays zero and
		/// the drag does nothing.
		/// </summary>
		public void HandlePanGestureEvent(Vector2 touchLocation, Vector2 deltaTranslation)
		{
			isPanning = true;
		    if(panBounceTween != null)
            {
				panBounceTween.destroy();
				panBounceTween = null;
			}
			currentVelocity = Vector3.zero;

			// Move in ground plane (projection of center of screen)
			var rayStart = cachedCamera.ScreenPointToRay(touchLocation);
			var rayEnd = cachedCamera.ScreenPointToRay(touchLocation - deltaTranslation);

			// our area in the world (the world plane)
			var center = MonoBehaviourSingleton<World>.Instance.bounds.center;
			var size = MonoBehaviourSingleton<World>.Instance.bounds.size;
			var xMin = MonoBehaviourSingleton<World>.Instance.bounds.xMin;
			var xMax = MonoBehaviourSingleton<World>.Instance.bounds.xMax;
			var yMin = MonoBehaviourSingleton<World>.Instance.bounds.yMin;
			var yMax = MonoBehaviourSingleton<World>.Instance.bounds.yMax;

			var plane = new Plane(Vector3.up, 0f);
			float distance;
			plane.Raycast(rayStart, out distance);
			var worldStart = rayStart.GetPoint(distance);

			var result = (worldStart.x >= xMin && worldStart.x <= xMax && worldStart.z >= yMin && worldStart.z <= yMax);
			
			if(result)
			{
				plane.Raycast(rayEnd, out distance);
				var worldEnd = rayEnd.GetPoint(distance);

				result = (worldEnd.x >= xMin && worldEnd.x <= xMax && worldEnd.z >= yMin && worldEnd.z <= yMax);

				if(result)
				{
					currentVelocity = (worldEnd - worldStart);
				}
			}
		}
		
		public void HandlePanGestureCompletedEvent()
		{
			isPanning = false;
		    if(panBounceTween != null)
			{
		    	panBounceTween.destroy();
			}
		}

		// Used for setting up the camera to target a world object (will offset based on the screen offset param)
		public void MoveToWorldObject(WorldObject worldObject, float time = 1.0f, Vector2 screenOffset = default(Vector2), float distance = 20f, System.Action onCompleted = null)
		{
			// The camera is moved temporarily to measure the offset, then put back before
			// tweening.
			var defaultPosition = cachedTransform.position;

			// we calculate a new position based on where we are
			var centrePositionDistanceAway = (worldObject.Center - cachedTransform.forward * distance);
			cachedTransform.position = centrePositionDistanceAway;

			// compute the world offset based on a point and offset
			var center = worldObject.Center;

			// convert that to viewport space, get the z from it
			var viewportCenter = cachedCamera.WorldToViewportPoint(center);
			// Offset from the world point at the shifted viewport position to the object. With
			// screenOffset (0.1, 0), the camera shifts so the object appears near viewport x 0.6.
			var offset = center - cachedCamera.ViewportToWorldPoint(new Vector3(0.5f + screenOffset.x,0.5f + screenOffset.y,viewportCenter.z));

			// we dont care about y
			offset.y = 0;

			// determine new position
			var newPosition = cachedTransform.position + offset;

			// restore position
			cachedTransform.position = defaultPosition;

			// Height is kept because offset.y was zeroed.
			MoveTo(newPosition, time, onCompleted); 

		}

		// Used for setting up the camera to target a world object
		public void MoveTo(Vector3 position, float time = 1.0f, System.Action onCompleted = null) 
		{
			// De-activate camera bounds for this transition
			EnablePanning = EnableZooming = false;

			Go.killAllTweensWithTarget(cachedTransform);
			// Tweens on this component are killed too, stopping Distance or TargetRotation tweens
			// that would otherwise keep moving the camera.
			Go.killAllTweensWithTarget(this);
			IsTweening = true;
			// On completion, re-enabling zooming makes the setter re-derive Distance from the new
			// position.
			Go.to(cachedTransform, time, new GoTweenConfig().position(position).setEaseType(GoEaseType.QuadInOut).onComplete((t) => {
				// Re-activate camera bounds for this transition
				EnablePanning = EnableZooming = true;
				IsTweening = false;

				if(onCompleted != null)
				{
					onCompleted();
				}
			}));
		}

		/// <summary>
		/// Copies pose, field of view and far plane from another camera; state and the saved
		/// default pose are untouched. Of the four 1-second tweens, only the rotation tween carries
		/// the completion callback.
		/// </summary>
		public void ApplyCamera(Camera targetCamera, bool animate = false, System.Action onCompleted = null)
		{
			Go.killAllTweensWithTarget(cachedTransform);
			Go.killAllTweensWithTarget(cachedCamera);

			if(animate)
			{
				IsTweening = true;
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).position(targetCamera.transform.position) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("fieldOfView", targetCamera.fieldOfView) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("farClipPlane", targetCamera.farClipPlane) );
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).rotation(targetCamera.transform.rotation).onComplete( (t) => {
					IsTweening = false;

					if(onCompleted != null)
					{
						onCompleted();
					}
				}));		
			}
			else
			{
				cachedTransform.position = targetCamera.transform.position;
				cachedTransform.rotation = targetCamera.transform.rotation;
				cachedCamera.fieldOfView = targetCamera.fieldOfView;
				cachedCamera.farClipPlane = targetCamera.farClipPlane;

				if(onCompleted != null)
				{
					onCompleted();
				}
			}
		}

		public void ShowDecorationCamera(CustomizableObject target, bool tween = true, System.Action onCompleted = null)
		{
			// Saves the current default pose only if none is stored yet.
			if(!lastDefaultCameraPosition.HasValue)
			{
				lastDefaultCameraPosition = cachedTransform.position;
				lastDefaultCameraRotation = cachedTransform.rotation;
				lastDefaultCameraFOV = cachedCamera.fieldOfView;
				lastDefaultFarPlane = cachedCamera.farClipPlane;
			}

			SetState(CameraState.Type.Decorating);

			Vector3 position;
			Quaternion rotation;
			float fieldOfView = 0;
			float farPlane = 0;
            target.GetDecorationCamera(out position, out rotation, out fieldOfView, out farPlane );
			
			Go.killAllTweensWithTarget(cachedTransform);
			Go.killAllTweensWithTarget(cachedCamera);

			if(tween)
			{
				IsTweening = true;
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).position(position) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("fieldOfView", fieldOfView) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("farClipPlane", farPlane) );
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).rotation(rotation).onComplete( (t) => {
					IsTweening = false;

					if(onCompleted != null)
					{
						onCompleted();
					}
				}));		
			}
			else
			{
				cachedTransform.position = position;
				cachedTransform.rotation = rotation;
				cachedCamera.fieldOfView = fieldOfView;
				cachedCamera.farClipPlane = farPlane;

				if(onCompleted != null)
				{
					onCompleted();
				}
			}
		}

		// Use to specify a particular camera framing per minigame object
		public void ShowMiniGameTarget(CatHotel.MiniGames.IMiniGame miniGame, CatHotel.MiniGames.IMiniGameTarget target, bool tween = true, System.Action onCompleted = null)
		{
			if(!lastDefaultCameraPosition.HasValue)
			{
				lastDefaultCameraPosition = cachedTransform.position;
				lastDefaultCameraRotation = cachedTransform.rotation;
				lastDefaultCameraFOV = cachedCamera.fieldOfView;
				lastDefaultFarPlane = cachedCamera.farClipPlane;
			}

			Vector3 position;
			Quaternion rotation;
			Nullable<float> fieldOfView;
			Nullable<float> farPlane;
            CameraState.Type newState;
            // The target supplies the pose and the new state; a null field of view or far plane
            // falls back to the OnAwake defaults.
            target.GetCameraTarget( miniGame, cachedCamera, out position, out rotation, out fieldOfView, out farPlane, out newState );

			// If the target asks for Pet from a state other than Detail or CatBox, the state is
			// unchanged but the camera still moves.
			SetState(newState);

			Go.killAllTweensWithTarget(cachedTransform);
			Go.killAllTweensWithTarget(cachedCamera);

			if(tween)
			{
				IsTweening = true;
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).position(position) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("fieldOfView", fieldOfView.HasValue ? fieldOfView.Value : defaultFOV) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("farClipPlane", farPlane.HasValue ? farPlane.Value : defaultFarPlane) );
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).rotation(rotation).onComplete( (t) => {
					IsTweening = false;

					if(onCompleted != null)
					{
						onCompleted();
					}
				}));		
			}
			else
			{
				cachedTransform.position = position;
				cachedTransform.rotation = rotation;
				cachedCamera.fieldOfView = fieldOfView.HasValue ? fieldOfView.Value : defaultFOV;
				cachedCamera.farClipPlane = farPlane.HasValue ? farPlane.Value : defaultFarPlane;

				if(onCompleted != null)
				{
					onCompleted();
				}
			}

			this.target = target;
		}
		
		/// <summary>
		/// Returns to the saved pose, or the initial one if none is stored, then clears it. Default
		/// is set only at the end, in the completion callback when tweening, so
		/// UpdateDefaultCameraState does not fight the tweens.
		/// </summary>
		public void ShowDefaultView(System.Action onCompleted = null, bool activateGameView = true, bool tween = true)
		{
			if(activateGameView)
			{
				MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("GameView");
			}

			Go.killAllTweensWithTarget(cachedTransform);
			Go.killAllTweensWithTarget(cachedCamera);

			if(tween)
			{	
				var fieldOfView = lastDefaultCameraFOV.HasValue? lastDefaultCameraFOV.Value : defaultFOV;
				var farPlane = lastDefaultFarPlane.HasValue? lastDefaultFarPlane.Value : defaultFarPlane;
				var position = lastDefaultCameraPosition.HasValue? lastDefaultCameraPosition.Value : initialPosition;
				var rotation = lastDefaultCameraRotation.HasValue? lastDefaultCameraRotation.Value: initialRotation;

				// The far plane snaps to the default first, so its tween always starts from that
				// value.
				cachedCamera.farClipPlane = defaultFarPlane;

				IsTweening = true;
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("fieldOfView", fieldOfView) );
				Go.to( cachedCamera, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).floatProp("farClipPlane", farPlane) );
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).position(position) );
				Go.to( cachedTransform, 1, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).rotation(rotation).onComplete( (t) => {
					lastDefaultCameraPosition = null;
					lastDefaultCameraRotation = null;
					lastDefaultCameraFOV = null;
					lastDefaultFarPlane = null;

					SetState( CameraState.Type.Default );
					IsTweening = false;

					if(onCompleted != null)
					{
						onCompleted();
					}
				}));	
			}	
			else
			{
				cachedCamera.fieldOfView = lastDefaultCameraFOV.HasValue? lastDefaultCameraFOV.Value : defaultFOV;
				cachedCamera.farClipPlane = lastDefaultFarPlane.HasValue? lastDefaultFarPlane.Value : defaultFarPlane;
				cachedTransform.position = lastDefaultCameraPosition.HasValue? lastDefaultCameraPosition.Value : initialPosition;
				cachedTransform.rotation = lastDefaultCameraRotation.HasValue? lastDefaultCameraRotation.Value : initialRotation;
				lastDefaultCameraPosition = null;
				lastDefaultCameraRotation = null;
				lastDefaultCameraFOV = null;
				lastDefaultFarPlane = null;

				SetState( CameraState.Type.Default );

				if(onCompleted != null)
				{
					onCompleted();
				}
			}

			target = null;
		}

		/// <summary>
		/// Clamps the target distance. Killing tweens on this also stops a RotateCamera
		/// TargetRotation tween or a pinch bounce. Completion re-enables panning and zooming.
		/// </summary>
		public void ZoomTo(float zoom, float time = 1.0f, System.Action onCompleted = null)
		{
			IsTweening = true;
			Go.killAllTweensWithTarget(this);
			Go.to( this, time, new GoTweenConfig().floatProp("Distance", Mathf.Clamp(zoom, minDistance, maxDistance)).setEaseType(GoEaseType.QuadInOut).onComplete( (t) => {
				EnablePanning = EnableZooming = true;
				IsTweening = false;

				if(onCompleted != null)
				{
					onCompleted();
				}
			}));		
		}

		public void RotateCamera(int direction, float time = 0.5f)
		{
			// Ignored while any tween targets this component, which also blocks it during ZoomTo,
			// MoveTo or a running rotation.
			if(Go.tweensWithTarget(this, false).Count == 0)
			{
				// The pivot is detached and the camera parented under it, so rotating the pivot
				// makes the camera orbit its point. The completion callback restores the hierarchy
				// and the pivot's saved local position.
				var cachedPivotPosition = rotationPivot.localPosition;
				rotationPivot.parent = null;
				cachedTransform.parent = rotationPivot;

				// Mathf.Sign returns 1 for 0, so a direction of 0 turns positively.
				var newAngleY = targetRotation.y + Mathf.Sign(direction) * rotationStep;
				// Snaps the new yaw back onto the 90° grid offset by defaultRotationY. With
				// defaultRotationY 45, a yaw of 45 and direction +1 gives 135; 135 repeated over 90
				// is 45, the offset is 0, and 135 is kept. Mathf.Repeat stays positive below zero,
				// so -45 is kept the same way.
				var offsetAngleY = Mathf.Repeat(newAngleY, 90f) - defaultRotationY;
				newAngleY -= offsetAngleY;
				
				var newRotation = new Vector3(targetRotation.x, newAngleY, targetRotation.z);
				var newPivotRotation = Quaternion.Euler(new Vector3(rotationPivot.eulerAngles.x, newAngleY, rotationPivot.eulerAngles.z));
				Go.killAllTweensWithTarget(rotationPivot);
				IsTweening = true;
				Go.to(rotationPivot, time, new GoTweenConfig().rotation(newPivotRotation).setEaseType(GoEaseType.QuadInOut).onComplete( (t) => {

					IsTweening = false;
					cachedTransform.parent = null;
					rotationPivot.parent = cachedTransform;
					rotationPivot.localPosition = cachedPivotPosition;

				}));
				// TargetRotation is tweened with the same yaw and time because, in the Default
				// state, UpdateAngle overwrites the camera's world rotation from it each frame.
				Go.to(this, time, new GoTweenConfig().vector3Prop("TargetRotation", newRotation).setEaseType(GoEaseType.QuadInOut));
			}
		}
		/// <summary>
		/// Kills tweens on this component and the camera; SetState kills the transform's tweens.
		/// </summary>
		public void DoReset()
		{
			Go.killAllTweensWithTarget(this);
			Go.killAllTweensWithTarget(cachedCamera);
			SetState( CameraState.Type.Default );
			
			// Make sure we are positioned in the middle of the min and max distance
			Distance = Mathf.Lerp(minDistance, maxDistance, 0.5f);
			
			// We start off with the camera able to pan and zoom
			EnablePanning = EnableZooming = true;
			
			targetRotation.y = defaultRotationY;
			cachedTransform.position = initialPosition;
			cachedTransform.rotation = initialRotation;
			cachedCamera.fieldOfView = defaultFOV;
			cachedCamera.farClipPlane = defaultFarPlane;
			
			lastDefaultCameraPosition = initialPosition;
			lastDefaultCameraRotation = initialRotation;
			lastDefaultCameraFOV = defaultFOV;
			lastDefaultFarPlane = defaultFarPlane;
			
			// References are dropped without destroying the tweens. Tweens on this component were
			// already killed above, without their completion, so IsTweening is cleared here.
			pinchBounceTween = null;
			panBounceTween = null;
			IsTweening = false;
			zoomVelocity = 0;
			isPanning = false;
			isPinching = false;
			
			currentVelocity = Vector3.zero;
		}
	}
}
