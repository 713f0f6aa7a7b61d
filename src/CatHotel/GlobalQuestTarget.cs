using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// One goal of a global quest. The progress is a long kept in the quest's record; each
	/// subclass says which value changes count (ValidateValueChange), when the goal is met
	/// (IsFinished) and how it reads.
	/// </summary>
	public abstract class GlobalQuestTarget : ScriptableObject
	{
		public abstract int TargetAmount { get; }

		public abstract GlobalQuestTargetType TargetType { get; }

		/// <summary>
		/// Days the goal has to be met in; its progress starts over after that many days. 0 means
		/// no time limit.
		/// </summary>
		public virtual int Timelimit
		{
			get { return 0; }
		}

		public virtual bool IsFinished(long currentSave)
		{
			return currentSave >= TargetAmount;
		}

		/// <summary>
		/// The part of a reported change that counts towards this goal; the base counts nothing.
		/// </summary>
		public virtual long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			return 0;
		}

		public abstract string GetLocalizedString(long currentValue = 0);

		public abstract string GetProgressString(long currentValue = 0);
	}
}
