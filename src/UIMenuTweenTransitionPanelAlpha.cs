/*
 * Fades a UIPanel's alpha as a menu transition. The Panel getter fetches the panel on first use,
 * records the start and end alpha and applies the start value. The in and out tweens then drive
 * alpha between those ends, and a coroutine watches each tween.
 */
using System;
using UnityEngine;

[AddComponentMenu("ELBERO/UI/Transition/Transition: Panel Alpha")]
[RequireComponent(typeof(UIPanel))]
public class UIMenuTweenTransitionPanelAlpha : AbstractMenuTransition
{
	[SerializeField]
	private float alpha;
	[SerializeField]
	private bool invert;

	private UIPanel panel;
	
	private float startAlpha;
	
	private float endAlpha;

	private UIPanel Panel
	{
		get
		{
			if (!panel)
			{
				panel = GetComponent<UIPanel>();
				if (panel)
				{
					// Without invert the fade runs from the panel's authored alpha to the
					// serialized value; for example, authored 1 and alpha 0 give start 1 and end
					// 0, and invert swaps them.
					endAlpha = invert ? panel.alpha : alpha;
					startAlpha = invert ? alpha : panel.alpha;

					panel.alpha = startAlpha;
				}
			}

			return panel;
		}
	}

	protected override void Awake()
	{
		Panel.alpha = startAlpha;
		base.Awake();
	}

	protected override void TweenInInternal(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
	{
		// Destroying the running tween first keeps two tweens from driving alpha at once.
		if (currentTween != null)
		{
			currentTween.destroy();
			currentTween = null;
		}
		currentTween = Go.to(Panel, time, CreateConfig(TransitionType.In, onStart, onComplete).floatProp("alpha", endAlpha));

		Coroutine.Create(WaitForTweenCompletionOrDestruction(currentTween, onComplete), true);
	}

	protected override void TweenOutInternal(Action<AbstractTransition> onStart = null, Action<AbstractTransition> onComplete = null)
	{
		float targetAlpha = startAlpha;

		// When the type includes In, the out tween returns to the start alpha; otherwise the
		// target depends on invert.
		if ((type & TransitionType.In) != TransitionType.In)
		{
			targetAlpha = invert ? startAlpha : endAlpha;
		}
		if (currentTween != null)
		{
			currentTween.destroy();
			currentTween = null;
		}
		currentTween = Go.to(Panel, time, CreateConfig(TransitionType.Out, onStart, onComplete).floatProp("alpha", targetAlpha));

		Coroutine.Create(WaitForTweenCompletionOrDestruction(currentTween, onComplete), true);
	}

	public override void DoReset()
	{
		// Snaps back to the start alpha with no tween.
		Panel.alpha = startAlpha;
	}
}
