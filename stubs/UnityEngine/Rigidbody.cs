// Stand-in for the Unity engine: Rigidbody, a body that moves its transform by its velocity (and gravity) at each physics step.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		private static readonly List<Rigidbody> all = new List<Rigidbody>();

		public Rigidbody()
		{
			all.Add(this);
			mass = 1f;
			useGravity = true;
		}

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; }
		public float mass { get; set; }
		public Vector3 centerOfMass { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		// Force and Acceleration act over one step; Impulse and VelocityChange act at once.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += VelocityChange(force, mode);
		}

		// Torque is treated with unit inertia.
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			angularVelocity += VelocityChange(torque, mode);
		}

		private Vector3 VelocityChange(Vector3 amount, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode) {
				// Scales by Time.deltaTime here, where Unity applies a Force over the physics
				// step, Time.fixedDeltaTime.
				case ForceMode.Force: return amount / m * Time.deltaTime;
				case ForceMode.Acceleration: return amount * Time.deltaTime;
				case ForceMode.Impulse: return amount / m;
				default: return amount;
			}
		}

		internal static void StepAll(float step)
		{
			all.RemoveAll(b => b == null);
			foreach (Rigidbody body in all.ToArray()) {
				if (body != null && body.gameObject.activeInHierarchy) {
					body.Step(step);
				}
			}
		}

		private void Step(float step)
		{
			if (isKinematic) {
				return;
			}
			if (useGravity) {
				velocity += Physics.gravity * step;
			}
			if (velocity != Vector3.zero) {
				// No colliders are checked, so bodies pass through one another, unlike in Unity's
				// physics.
				transform.position += velocity * step;
			}
			Vector3 spin = angularVelocity;
			if (spin.sqrMagnitude > 0f) {
				transform.rotation = Quaternion.AngleAxis(spin.magnitude * step * Mathf.Rad2Deg, spin) * transform.rotation;
			}
		}
	}
}
