/*
 * Coroutine helpers that start TweenIn or TweenOut on each eligible transition in an array. They
 * then yield once per frame until every started transition has reported back, and finally invoke
 * onComplete. Tween-in eligibility uses activeSelf, while tween-out uses IsActive(). The container
 * argument only serves as the extension target.
 */
using System.Collections;
using System.Collections.Generic;

public static class ITransitionContainerExtension {
	public static IEnumerator TweenIn(this ITransitionContainer container, AbstractTransition[] transitions, System.Action onComplete = null) {
		List<AbstractTransition> pendingTweens = new List<AbstractTransition>();
		
		int l = transitions.Length;
		for (int i = 0; i < l; i++) {
			AbstractTransition transition = transitions[i];
			if (transition.enabled && transition.shouldTweenIn && transition.gameObject.activeSelf) {
				// Added before TweenIn is called, so a transition that completes immediately is
				// still found and removed.
				pendingTweens.Add(transition);
				transition.TweenIn(onComplete: (t) => {
					if (pendingTweens.Contains(t)) {
						pendingTweens.Remove(t);
					}
				});
			}
		}
		
		// With no eligible transitions, onComplete runs on the coroutine's first step.
		while (pendingTweens.Count > 0) {
			yield return null;
		}
		
		if (onComplete != null) {
			onComplete();
		}
	}
	
	public static IEnumerator TweenOut(this ITransitionContainer container, AbstractTransition[] transitions, System.Action onComplete = null) {
		List<AbstractTransition> pendingTweens = new List<AbstractTransition>();
		
		int l = transitions.Length;
		for (int i = 0; i < l; i++) {
			AbstractTransition transition = transitions[i];
			if (transition.gameObject.IsActive() && transition.enabled && transition.shouldTweenOut) {
				pendingTweens.Add(transition);
				transition.TweenOut(onComplete: (t) => {
					if (pendingTweens.Contains(t)) {
						pendingTweens.Remove(t);
					}
				});
			}
		}
		
		while (pendingTweens.Count > 0) {
			yield return null;
		}
		
		if (onComplete != null) {
			onComplete();
		}
	}
}
