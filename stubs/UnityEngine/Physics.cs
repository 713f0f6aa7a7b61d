// Stand-in for the Unity engine: Physics, queries against the live colliders, rigidbody motion and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Trigger pairs that overlapped at the last step, so OnTriggerEnter fires once per contact.
		private static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		private static bool InMask(Collider c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0;
		}

		private static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Collider.Live()) {
				RaycastHit hit;
				if (InMask(c, layerMask) && c.Cast(ray, radius, maxDistance, out hit)) {
					hits.Add(hit);
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return Raycast(origin, direction, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray, 0f, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		/// <summary>
		/// Hits come back sorted nearest first, because Cast sorts them; Unity leaves the order of
		/// RaycastAll results undefined, so code that relies on this order works only in this stub.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray, 0f, Mathf.Infinity, DefaultRaycastLayers).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return Cast(ray, 0f, maxDistance, layerMask).ToArray();
		}

		// Every hit along the ray, nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask)
		{
			return Cast(new Ray(origin, direction), 0f, maxDistance, layermask).ToArray();
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray, radius, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, AllLayers);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Collider.Live()) {
				if (InMask(c, layerMask) && c.OverlapsSphere(position, radius)) {
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		// One physics step, run by the frame loop after FixedUpdate: moves the free rigidbodies,
		// then sends OnTriggerEnter to both sides of every trigger contact that has just begun.
		public static void Simulate(float step)
		{
			Rigidbody.StepAll(step);
			UpdateTriggers();
		}

		internal static void UpdateTriggers()
		{
			List<Collider> live = Collider.Live();
			if (!live.Exists(c => c.isTrigger)) {
				touching.Clear();
				return;
			}
			List<Bounds> boxes = new List<Bounds>(live.Count);
			List<Rigidbody> bodies = new List<Rigidbody>(live.Count);
			foreach (Collider c in live) {
				boxes.Add(c.bounds);
				bodies.Add(c.attachedRigidbody);
			}
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			// No Rigidbody is needed on either side here, so a trigger resting against a static
			// collider still fires; Unity sends trigger messages only when at least one of the
			// pair has a rigidbody.
			for (int i = 0; i < live.Count; i++) {
				if (!live[i].isTrigger) {
					continue;
				}
				for (int j = 0; j < live.Count; j++) {
					// Two triggers make one pair, not two.
					if (i == j || (live[j].isTrigger && j < i)) {
						continue;
					}
					if (bodies[i] != null && bodies[i] == bodies[j]) {
						continue;
					}
					// Contact is judged by the two bounding boxes alone, not by the collider
					// shapes as in Unity, so round or slanted shapes can report contact before
					// they really touch.
					if (!boxes[i].Intersects(boxes[j])) {
						continue;
					}
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(live[i], live[j]);
					now.Add(pair);
					if (!touching.Contains(pair)) {
						entered.Add(pair);
					}
				}
			}
			// Pairs that stopped overlapping are simply dropped, and OnTriggerStay and
			// OnTriggerExit are never sent, where Unity sends both.
			touching.Clear();
			touching.UnionWith(now);
			foreach (KeyValuePair<Collider, Collider> pair in entered) {
				SendTrigger(pair.Key, pair.Value);
				SendTrigger(pair.Value, pair.Key);
			}
		}

		// The message goes to the collider's object and, for a compound body, to the body's object.
		private static void SendTrigger(Collider self, Collider other)
		{
			if (self == null || other == null) {
				return;
			}
			self.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject && self != null && other != null) {
				body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Forgets the trigger contacts (a fresh engine state for a new run).
		internal static void Reset()
		{
			touching.Clear();
		}
	}
}
