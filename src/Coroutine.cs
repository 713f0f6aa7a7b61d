using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

// coroutine handler, is able to pause, continue and even kill your coroutines for each and every one individually. use Create to run an IEnumerator as a coroutine!
public class Coroutine : IPausable
{
	#region Fields

	IEnumerator coroutine;
	bool wasKilled;
	
	Stack<Coroutine> childCoroutineStack;

	#endregion
	
	#region Ctor

	/// <summary>
	/// Use Create as its a bit more readable
	/// </summary>
	public Coroutine(IEnumerator coroutine, bool shouldStart = true)
	{
		this.coroutine = coroutine;
		if( shouldStart )
			Start();
	}

	#endregion


	#region Events
	
	public event Action<bool> OnJobComplete;
	
	#endregion

	#region Properties

	public bool IsRunning { get; private set; }
	public bool IsPaused { get; private set; }

	#endregion

	/// <summary>
	/// Conveinience function to create a coroutine
	/// </summary>
	/// <param name='coroutine'>
	/// Coroutine.
	/// </param>
	/// <param name='persistBetweenScenes'>
	/// Every routine runs on the CoroutineManager, which survives scene loads.
	/// </param>
	public static Coroutine Create( IEnumerator coroutine, bool shouldStart = true, bool persistBetweenScenes = false )
	{
		return new Coroutine( coroutine, shouldStart );
	}
	
	
	IEnumerator DoWork()
	{
		// The first step is deferred one frame, so the body never runs inside Create or Start.
		yield return null;

		// IsRunning is checked between steps only. A kill stops the routine before the next
		// MoveNext, not in the middle of a step.
		while( IsRunning )
		{
			if( IsPaused )
			{
				yield return null;
			}
			else
			{
				// When the body ends, children run before IsRunning is cleared. A killed routine
				// leaves the loop first and skips them.
				if( coroutine.MoveNext() )
				{
					yield return coroutine.Current;
				}
				else
				{
					// if we have child coroutines run them before ending
					if( childCoroutineStack != null )
						yield return CoroutineManager.Instance.StartCoroutine( RunChildCoroutines() );

					IsRunning = false;
				}
			}
		}
		
		// Receives true if the routine was killed. It fires after all children have finished.
		if( OnJobComplete != null )
			OnJobComplete( wasKilled );
	}


	#region ChildCoroutines

	IEnumerator RunChildCoroutines()
	{
		if( childCoroutineStack != null && childCoroutineStack.Count > 0 )
		{
			do
			{
				var childJob = childCoroutineStack.Pop();
				// Each child finishes before the next one is popped.
				yield return CoroutineManager.Instance.StartCoroutine( childJob.StartAsCoroutine() );
			} while( childCoroutineStack.Count > 0 );
		}
	}


	public Coroutine CreateAndAddChildCoroutine( IEnumerator coroutine )
	{
		// The child is created unstarted. It runs only through its parent.
		var childJob = new Coroutine( coroutine, false );
		AddChildCoroutine( childJob );

		return childJob;
	}


	/// <summary>
	/// Adds a child coroutine that will fire immediately after the main coroutine completes. Child coroutines are
	/// handled one at a time in FILO order.
	/// </summary>
	public void AddChildCoroutine( Coroutine childJob )
	{
		if( childCoroutineStack == null )
			childCoroutineStack = new Stack<Coroutine>();

		childCoroutineStack.Push( childJob );
	}


	/// <summary>
	/// Removes a child job from the stack.
	/// Inefficient as it uses an array and reversing it to accomplish removal.
	/// </summary>
	public void RemoveChildCoroutine( Coroutine childJob )
	{
		if( childCoroutineStack != null && childCoroutineStack.Contains( childJob ) )
		{
			// setup a stack with a capacity -1 of the current stack
			var tempStack = new Stack<Coroutine>( childCoroutineStack.Count - 1 );

			// pump all the stacked items for our main stack into an array, reverse them and push all except the one we are removing to the temp stack
			var asArray = childCoroutineStack.ToArray();
			// ToArray returns the top item first. Reversing and pushing restores the original
			// order, minus the removed item.
			Array.Reverse( asArray );
			var count = asArray.Length;
			for( var i = 0; i < count; i++ )
			{
				var child = asArray[i];
				// The comparison is by reference, so every occurrence of the same job is removed.
				if( child != childJob )
					tempStack.Push( child );
			}

			// set our new stack
			childCoroutineStack = tempStack;
		}
	}

	#endregion


	/// <summary>
	/// Starts the coroutine.
	/// </summary>
	public void Start()
	{
		IsRunning = true;
		CoroutineManager.Instance.StartCoroutine( DoWork() );
	}


	public IEnumerator StartAsCoroutine()
	{
		// Sets IsRunning itself instead of calling Start, so DoWork is started once and the caller
		// can yield until it ends.
		IsRunning = true;
		yield return CoroutineManager.Instance.StartCoroutine( DoWork() );
	}


	#region IPausable

	/// <summary>
	/// Pauses the coroutine
	/// </summary>
	/// <returns>
	/// true if this call paused the routine
	/// false if it was already paused and this call did nothing
	/// </returns>
	public bool Pause()
	{
		if( IsPaused )
			return false;

		IsPaused = true;

		return true;
	}


	/// <summary>
	/// Continues a paused coroutine
	/// </summary>
	/// <returns>
	/// true if this call resumed execution
	/// false if the coroutine was not paused and no action was taken
	/// </returns>
	public bool Continue()
	{
		if( !IsPaused )
			return false;

		IsPaused = false;

		return true;
	}

	#endregion

	
	public void KillCoroutine()
	{
		// Reported to OnJobComplete.
		wasKilled = true;

		// next execution when Current is done will bail
		IsRunning = false;

		// unpause so things die properly
		IsPaused = false;
	}


	public void KillCoroutine( float delayInSeconds )
	{
		// The kill runs on the main thread, in the first frame after delayInSeconds of real time.
		// DoWork reads the flags it sets at its next step.
		CoroutineManager.Instance.StartCoroutine( KillAfter( UnityEngine.Time.realtimeSinceStartup + delayInSeconds ) );
	}


	IEnumerator KillAfter( float killTime )
	{
		while( UnityEngine.Time.realtimeSinceStartup < killTime )
			yield return null;

		KillCoroutine();
	}
}
