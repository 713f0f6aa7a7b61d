/*
 * Ends the in-game day and starts the next one as a chained sequence of callbacks. World input is
 * paused, then the player and mission manager are told the day has ended. Once the mission manager
 * calls back, the game view closes and the night dialog opens. After that a three-second wait or
 * an interstitial ad runs, then the camera resets, the world ends its day and the dialog hides.
 * Only after StartDay has run is input resumed.
 */
using System.Collections;

namespace CatHotel
{
public static class DayCycle
{
	public static void EndDay()
	{
        // Don't allow input to happen during the stats dialog sequence
        if (UIWorldInputHelper.Current)
            UIWorldInputHelper.Current.Pause();
        // The player is notified before the mission manager, and every later step runs only when
        // the mission manager invokes this callback.
        LocalPlayer.Instance.OnDayEnded();
        MonoBehaviourSingleton<MissionManager>.Instance.OnDayEnded(delegate()
        {

            // Cleanup the UI.
            MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("GameView", null);

            // Show the night dialog and process the day end logic.
            MonoBehaviourSingleton<CatHotel.UI.UINightScreenDialog>.Instance.Show(null, () =>
            {
                CustomizableObject.UpdateAllCustomizableObjects();
                Coroutine.Create(WaitAndShowInterstitial(3f, () =>
                {
                    MonoBehaviourSingleton<IsometricCamera>.Instance.DoReset();
                    MonoBehaviourSingleton<World>.Instance.OnDayEnded();
                    MonoBehaviourSingleton<CatHotel.UI.UINightScreenDialog>.Instance.Hide(() =>
                    {
                        // StartDay runs inside the hide completion, so the new day begins after
                        // the dialog is gone and before input is re-enabled.
                        StartDay();

                        if (UIWorldInputHelper.Current)
                            UIWorldInputHelper.Current.Continue();
                    });
                }), true);
            });
        });
	}

    /// <summary>
    /// In the ad branch this coroutine ends at once and onCompleted waits for the ad's callback,
    /// while the other branch waits `time` seconds itself.
    /// </summary>
    static IEnumerator WaitAndShowInterstitial(float time, System.Action onCompleted)
    {
        if (LocalPlayer.Instance.Record.HotelStars > 0) // Only do this if the player has rated the day
        {
            Coroutine.Create(MonoBehaviourSingleton<AdManager>.Instance.ShowInterstitial(()=>{onCompleted();}, true, time), true);
        }
        else
        {
            yield return new UnityEngine.WaitForSeconds(time);
            onCompleted();
        }
    }

	public static void StartDay()
	{
		World.Instance.OnDayStarted();
        LocalPlayer.Instance.OnDayStarted();
        MissionManager.Instance.OnDayStarted();
	}
}
}
