using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Base of the cat's sub-systems (animation, audio, effects, UI, state machine). The CatAgent on
	/// the same GameObject finds them in Awake, hands itself over through Initialize and forwards
	/// state changes, record changes, pause/continue and reset to them.
	/// </summary>
	public abstract class AbstractCatComponent : CachedMonoBehaviour, IPausable, IReset
	{
		public CatAgent Cat { get; private set; }

		public bool IsPaused { get; private set; }

		public void Initialize(CatAgent cat)
		{
			Cat = cat;
		}

		/// <summary>
		/// Called by the cat when it is disabled or a scene is about to load.
		/// </summary>
		public void Shutdown()
		{
			CleanUp();
		}

		protected virtual void CleanUp()
		{
		}

		protected virtual void Update()
		{
		}

		public virtual void OnStateChange(CatState state)
		{
		}

		public virtual void OnWellBeingChanged()
		{
		}

		public virtual void OnHygieneChanged()
		{
		}

		public virtual void OnFunChanged()
		{
		}

		public virtual void OnHealthChanged()
		{
		}

		public virtual void OnEnergyChanged()
		{
		}

		public virtual void OnDayEnded()
		{
		}

		public virtual bool Pause()
		{
			if (!IsPaused)
			{
				IsPaused = true;
				return true;
			}
			return false;
		}

		public virtual bool Continue()
		{
			if (IsPaused)
			{
				IsPaused = false;
				return true;
			}
			return false;
		}

		public virtual void DoReset()
		{
		}
	}
}
