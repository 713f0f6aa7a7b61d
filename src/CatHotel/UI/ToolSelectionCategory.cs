/*
 * Tool groups for selection, with None at 0, then toys, medical and care.
 */
namespace CatHotel.UI
{
    public enum ToolSelectionCategory
    {
        None,
        Teaser,
        Laserpointer,
        Smasher,
        Medical,
        Care,
    }
}
