// Stand-in for the Go tween library: GoTweenConfig, the fluent description of a tween.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every setter returns the same config so the calls can be chained.
/// </summary>
public class GoTweenConfig
{
	internal List<GoTweenProperty> tweenProperties = new List<GoTweenProperty>();
	internal float delay;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> onStartHandler;
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig onStart(Action<AbstractGoTween> onStart)
	{
		onStartHandler = onStart;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	GoTweenConfig add(GoTweenProperty property)
	{
		tweenProperties.Add(property);
		return this;
	}

	// Properties of the target found by name (a public property or field).
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return add(GoValueProperty<float>.Named(propertyName, endValue, isRelative, (a, b, t) => a + (b - a) * t, (a, b) => a + b));
	}

	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false)
	{
		return add(GoValueProperty<int>.Named(propertyName, endValue, isRelative, (a, b, t) => Mathf.RoundToInt(a + (b - a) * t), (a, b) => a + b));
	}

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		return add(GoValueProperty<Vector3>.Named(propertyName, endValue, isRelative, Vector3.LerpUnclamped, (a, b) => a + b));
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return add(GoValueProperty<Color>.Named(propertyName, endValue, isRelative, GoValueProperty<Color>.LerpColor, GoValueProperty<Color>.AddColor));
	}

	/// <summary>
	/// Tweens the named colour of a Material ("_Color" is its main colour).
	/// </summary>
	public GoTweenConfig materialColor(Color endValue, string colorName = "_Color", bool isRelative = false)
	{
		return add(new GoValueProperty<Color>(endValue, isRelative, o => ((Material)o).GetColor(colorName), (o, v) => ((Material)o).SetColor(colorName, v),
			GoValueProperty<Color>.LerpColor, GoValueProperty<Color>.AddColor));
	}

	// Properties of a Transform.
	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		return add(new GoValueProperty<Vector3>(endValue, isRelative, o => ((Transform)o).position, (o, v) => ((Transform)o).position = v, Vector3.LerpUnclamped, (a, b) => a + b));
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return add(new GoValueProperty<Vector3>(endValue, isRelative, o => ((Transform)o).localPosition, (o, v) => ((Transform)o).localPosition = v, Vector3.LerpUnclamped, (a, b) => a + b));
	}

	public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
	{
		return add(new GoValueProperty<Quaternion>(endValue, isRelative, o => ((Transform)o).rotation, (o, v) => ((Transform)o).rotation = v, Quaternion.SlerpUnclamped, (a, b) => a * b));
	}

	public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
	{
		return add(new GoValueProperty<Quaternion>(endValue, isRelative, o => ((Transform)o).localRotation, (o, v) => ((Transform)o).localRotation = v, Quaternion.SlerpUnclamped, (a, b) => a * b));
	}

	public GoTweenConfig scale(float endValue, bool isRelative = false)
	{
		return scale(new Vector3(endValue, endValue, endValue), isRelative);
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return add(new GoValueProperty<Vector3>(endValue, isRelative, o => ((Transform)o).localScale, (o, v) => ((Transform)o).localScale = v, Vector3.LerpUnclamped, (a, b) => a + b));
	}

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return add(new GoShakeProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public GoTweenConfig positionPath(GoSpline path, bool isRelative = false)
	{
		return add(new GoPathProperty(path, isRelative, o => ((Transform)o).position, (o, v) => ((Transform)o).position = v));
	}

	public GoTweenConfig scalePath(GoSpline path, bool isRelative = false)
	{
		return add(new GoPathProperty(path, isRelative, o => ((Transform)o).localScale, (o, v) => ((Transform)o).localScale = v));
	}
}

/// <summary>
/// One animated value of a tween: Prepare reads the start when the tween starts, Apply sets the
/// value for the eased progress.
/// </summary>
abstract class GoTweenProperty
{
	public abstract void Prepare(object target, bool isFrom);
	public abstract void Apply(object target, float easedTime, bool finished);
}

class GoValueProperty<T> : GoTweenProperty
{
	readonly T endValue;
	readonly bool isRelative;
	Func<object, T> getter;
	Action<object, T> setter;
	readonly Func<T, T, float, T> lerp;
	readonly Func<T, T, T> addRelative;
	readonly string propertyName;
	T startValue;
	T targetValue;

	public GoValueProperty(T endValue, bool isRelative, Func<object, T> getter, Action<object, T> setter, Func<T, T, float, T> lerp, Func<T, T, T> addRelative)
	{
		this.endValue = endValue;
		this.isRelative = isRelative;
		this.getter = getter;
		this.setter = setter;
		this.lerp = lerp;
		this.addRelative = addRelative;
	}

	GoValueProperty(string propertyName, T endValue, bool isRelative, Func<T, T, float, T> lerp, Func<T, T, T> addRelative)
		: this(endValue, isRelative, null, null, lerp, addRelative)
	{
		this.propertyName = propertyName;
	}

	public static GoValueProperty<T> Named(string propertyName, T endValue, bool isRelative, Func<T, T, float, T> lerp, Func<T, T, T> addRelative)
	{
		return new GoValueProperty<T>(propertyName, endValue, isRelative, lerp, addRelative);
	}

	public static Color LerpColor(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}

	public static Color AddColor(Color a, Color b)
	{
		return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
	}

	// A named member is looked up on the target's type: a property first, then a field.
	void BindByName(object target)
	{
		var type = target.GetType();
		var property = type.GetProperty(propertyName);
		if (property != null)
		{
			getter = o => (T)property.GetValue(o, null);
			setter = (o, v) => property.SetValue(o, v, null);
			return;
		}
		var field = type.GetField(propertyName);
		if (field == null)
			throw new ArgumentException("GoTween: " + type.Name + " has no property or field named " + propertyName);
		getter = o => (T)field.GetValue(o);
		setter = (o, v) => field.SetValue(o, v);
	}

	public override void Prepare(object target, bool isFrom)
	{
		if (getter == null)
			BindByName(target);
		T current = getter(target);
		T given = isRelative ? addRelative(current, endValue) : endValue;
		startValue = isFrom ? given : current;
		targetValue = isFrom ? current : given;
	}

	public override void Apply(object target, float easedTime, bool finished)
	{
		setter(target, finished ? targetValue : lerp(startValue, targetValue, easedTime));
	}
}

/// <summary>
/// Shakes position, scale and/or euler angles by a random offset every frameMod frames, shrinking
/// to nothing over the tween, and puts the original values back at the end.
/// </summary>
class GoShakeProperty : GoTweenProperty
{
	readonly Vector3 magnitude;
	readonly GoShakeType shakeType;
	readonly int frameMod;
	readonly bool useLocalProperties;
	Vector3 originalPosition;
	Vector3 originalScale;
	Quaternion originalRotation;
	int frame;

	public GoShakeProperty(Vector3 magnitude, GoShakeType shakeType, int frameMod, bool useLocalProperties)
	{
		this.magnitude = magnitude;
		this.shakeType = shakeType;
		this.frameMod = Mathf.Max(1, frameMod);
		this.useLocalProperties = useLocalProperties;
	}

	public override void Prepare(object target, bool isFrom)
	{
		var transform = (Transform)target;
		originalPosition = useLocalProperties ? transform.localPosition : transform.position;
		originalScale = transform.localScale;
		originalRotation = useLocalProperties ? transform.localRotation : transform.rotation;
		frame = 0;
	}

	Vector3 Offset(float strength)
	{
		return new Vector3(UnityEngine.Random.Range(-magnitude.x, magnitude.x), UnityEngine.Random.Range(-magnitude.y, magnitude.y), UnityEngine.Random.Range(-magnitude.z, magnitude.z)) * strength;
	}

	public override void Apply(object target, float easedTime, bool finished)
	{
		if (!finished && frame++ % frameMod != 0)
			return;
		var transform = (Transform)target;
		float strength = finished ? 0f : 1f - easedTime;
		if ((shakeType & GoShakeType.Position) != 0)
		{
			if (useLocalProperties)
				transform.localPosition = originalPosition + Offset(strength);
			else
				transform.position = originalPosition + Offset(strength);
		}
		if ((shakeType & GoShakeType.Scale) != 0)
			transform.localScale = originalScale + Offset(strength);
		if ((shakeType & GoShakeType.Eulers) != 0)
		{
			if (useLocalProperties)
				transform.localRotation = originalRotation * Quaternion.Euler(Offset(strength));
			else
				transform.rotation = originalRotation * Quaternion.Euler(Offset(strength));
		}
	}
}

/// <summary>
/// Moves a Vector3 of the target along a spline; relative paths are offset by the start value.
/// </summary>
class GoPathProperty : GoTweenProperty
{
	readonly GoSpline path;
	readonly bool isRelative;
	readonly Func<object, Vector3> getter;
	readonly Action<object, Vector3> setter;
	Vector3 startValue;

	public GoPathProperty(GoSpline path, bool isRelative, Func<object, Vector3> getter, Action<object, Vector3> setter)
	{
		this.path = path;
		this.isRelative = isRelative;
		this.getter = getter;
		this.setter = setter;
	}

	/// <summary>
	/// isFrom is ignored here, so a path tween made with Go.from still runs from the start of the
	/// path to its end; in GoKit, the path property reverses the spline's nodes for a from tween.
	/// </summary>
	public override void Prepare(object target, bool isFrom)
	{
		startValue = getter(target);
	}

	public override void Apply(object target, float easedTime, bool finished)
	{
		Vector3 point = path.getPointOnPath(finished ? 1f : easedTime);
		setter(target, isRelative ? startValue + point : point);
	}
}
