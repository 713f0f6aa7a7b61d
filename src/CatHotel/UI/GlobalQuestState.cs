/*
 * Global quest display states starting at 1: Started, Progress, Finished.
 */
namespace CatHotel.UI
{
    public enum GlobalQuestState
    {
        Started = 1,
        Progress,
        Finished,
    }
}
