/*
 * Medical tools and treatments, numbered 0 to 3 with AnalyzeTool first.
 */
namespace CatHotel.UI
{
    public enum MedicalType
    {
        AnalyzeTool,

        Vaccination,

        WormAttack,

        EarMites,
    }
}
