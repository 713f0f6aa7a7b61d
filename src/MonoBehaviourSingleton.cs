using UnityEngine;

#region MonoBehaviourSingleton

/// <summary>
/// Utility class to shrink down the amount of boilerplate code for singletons in Unity.
/// </summary>
[AddComponentMenu( "" )] // hide this so it doesn't clutter the component menu.
public class MonoBehaviourSingleton<T> : CachedMonoBehaviour, ISingleton where T : MonoBehaviour, ISingleton
{
	/// <summary>
	/// Set by the first Awake. A later copy destroys its whole GameObject, including any other
	/// components on it.
	/// </summary>
	protected static T instance;

	#region Properties

	/// <summary>
	/// Returns whether or not the reference to the Singleton is valid
	/// </summary>
	public static bool IsInitialized { get; private set; }

	/// <summary>
	/// Static instance of the Singleton that you can use to access methods/properties on the Singleton. You need to verify
	/// that the Singleton is in place (see the IsInitialized property)
	/// </summary>
	public static T Instance
	{
		get
		{
			return instance;
		}
	}
	
	#endregion
	
	protected virtual bool DoNotDestroyOnLoad
	{
		get { return true; }
	}

	protected sealed override void Awake()
	{
		base.Awake();
		
		// check for instance validity
		if( instance != null && this as T != instance )
		{
			Destroy( gameObject );
			return;
		}
		
		instance = this as T;

		// if our instance is unset it is the first time through the Awake so do some one-time setup
		if( !IsInitialized )
		{
			OnAwake();

			IsInitialized = true;
			OnInitialized();
		}
		
		if( DoNotDestroyOnLoad )
		{
			// The root object is kept, so every object in the singleton's hierarchy also survives
			// scene loads.
			DontDestroyOnLoad( transform.root.gameObject );
		}
	}
	
	void Start()
	{
		// we can't do anything if our instance never got setup because of the script execution order
		if( IsInitialized )
			OnStart();
	}

	/// <summary>
	/// called after OnAwake during the first frame of the game to facilitate some initialization functionality.  Randomly I
	/// found that some scripts execute their Awake methods before this one causing a null instance.
	/// </summary>
	protected virtual void OnStart()
	{}
	
	
	/// <summary>
	/// called after the Singleton is setup in Awake. This is a one-time setup and will not be called again
	/// </summary>
	protected virtual void OnAwake()
	{}

	/// <summary>
	/// Only the current instance resets state. A duplicate destroyed in Awake leaves it alone.
	/// </summary>
	protected virtual void OnDestroy()
	{
		// if we are destroyed and instance equals this then we need to call OnShutdown as the reference will now be nulled
		if( instance == this as T )
		{
			IsInitialized = false;
			OnShutdown();

			instance = null;
		}
	}
	
	
	/// <summary>
	/// Clears instance here, so a later OnDestroy sees no match and does not call OnShutdown a
	/// second time.
	/// </summary>
	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		
		IsInitialized = false;
		OnShutdown();

		instance = null;
	}
	
	
	/// <summary>
	/// Called when the Singleton has initialized.  This is a one time callback.
	/// </summary>
	protected virtual void OnInitialized()
	{}
	
	
	/// <summary>
	/// called after the Singleton is destroyed but before the instance is set to null
	/// </summary>
	protected virtual void OnShutdown()
	{}
}

#endregion
