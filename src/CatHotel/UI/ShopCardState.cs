/*
 * Display states of a shop card, from Front at 0 to Unavailable at 4.
 */
namespace CatHotel.UI
{
    public enum ShopCardState
    {
        Front,
        Back,
        Locked,
        Owned,
        Unavailable
    }
}
