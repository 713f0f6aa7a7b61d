namespace CatHotel
{
	/// <summary>
	/// ミッションスクリプトの基本クラス。
	/// </summary>
	public abstract class MissionScript
	{
		/// <summary>
		/// ミッションが始まるときに呼ばれます。
		/// </summary>
		/// <param name="mission"></param>
		public abstract void OnMissionStarted(Mission mission);

		/// <summary>
		/// ミッションが終了するときに呼ばれます。
		/// </summary>
		/// <param name="mission"></param>
		public abstract void OnMissionFinished(Mission mission);

		/// <summary>
		/// ミッションが完了するときに呼ばれます。
		/// </summary>
		/// <param name="mission"></param>
		public abstract void OnMissionCompleted(Mission mission);
	}
}
