using UnityEngine;

/// <summary>
/// Base behaviour that keeps its own transform and game object, so the engine look-ups behind
/// transform and gameObject run once. OnApplicationQuit marks the application as shutting down,
/// so teardown code in OnDisable can tell a quit from a normal disable.
/// </summary>
public class CachedMonoBehaviour : MonoBehaviour
{
	private Transform cachedTransformValue;
	private GameObject cachedGameObjectValue;

	/// <summary>
	/// True once the application has started to quit.
	/// </summary>
	public static bool IsApplicationShuttingDown { get; private set; }

	/// <summary>
	/// The transform of this behaviour, looked up once (also before Awake has run).
	/// </summary>
	public Transform cachedTransform
	{
		get
		{
			if (ReferenceEquals(cachedTransformValue, null))
				cachedTransformValue = transform;
			return cachedTransformValue;
		}
	}

	/// <summary>
	/// The game object of this behaviour, looked up once (also before Awake has run).
	/// </summary>
	public GameObject cachedGameObject
	{
		get
		{
			if (ReferenceEquals(cachedGameObjectValue, null))
				cachedGameObjectValue = gameObject;
			return cachedGameObjectValue;
		}
	}

	protected virtual void Awake()
	{
		cachedTransformValue = transform;
		cachedGameObjectValue = gameObject;
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnApplicationQuit()
	{
		IsApplicationShuttingDown = true;
	}
}
