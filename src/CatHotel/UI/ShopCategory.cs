/*
 * Shop categories: overview, IAP and per-room shops, plus PreviousMenu and None.
 */
namespace CatHotel.UI
{
    public enum ShopCategory
    {
        None,
        PreviousMenu,
        ShopOverview,
        IAPShop,
        CatBoxShop,
        CatRoomShop,
        PlayRoomShop,
        MedicalRoomShop,
        CareRoomShop,
    }
}
