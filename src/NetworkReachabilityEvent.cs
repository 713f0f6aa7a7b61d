/*
 * Event carrying network reachability, reset to NotReachable when pooled so reuse drops the
 * previous value.
 */
using UnityEngine;

public class NetworkReachabilityEvent : GameEvent {
	public NetworkReachabilityEvent() {
	}
	
	public NetworkReachability Reachability { get; set; }
	
	public override void OnReturnedToPool() {
		base.OnReturnedToPool();
		Reachability = NetworkReachability.NotReachable;
	}
}
