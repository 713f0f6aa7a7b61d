/*
 * Base class for rooms whose decorations can be changed. Resetting a room also refreshes its
 * derived data. A static helper turns a RoomType into the localized display name that quest texts
 * put in place of their {TARGETTYPE} placeholder.
 */
namespace CatHotel
{
    public abstract class CustomizableRoom : CustomizableObject
    {
        protected CustomizableRoom()
            : base()
        {

        }

        /// <summary>
        /// UpdateData runs after the base reset, so it refreshes from the values the reset leaves.
        /// </summary>
        public override void DoReset()
        {
            base.DoReset();
            this.UpdateData();
        }

        /// <summary>
        /// Each named room has its own key. All six cat boxes share one key with {NUMBER} filled
        /// in, so CatBox3 yields the cat box text with 3. CatBoxes fills {NUMBER} with an empty
        /// string. Any other type falls back to using the enum member's name itself as the
        /// localization key.
        /// </summary>
        public static string GetLocalizedType(RoomType type)
        {
            switch (type)
            {
                case RoomType.CareRoom:
                    return Localizer.Get("RoomType.Name.CareRoom");
                case RoomType.CatRoom:
                    return Localizer.Get("RoomType.Name.CatRoom");
                case RoomType.PlayRoom:
                    return Localizer.Get("RoomType.Name.PlayRoom");
                case RoomType.MedicalRoom:
                    return Localizer.Get("RoomType.Name.MedicalRoom");
                case RoomType.CatBox1:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", "1");
                case RoomType.CatBox2:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", "2");
                case RoomType.CatBox3:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", "3");
                case RoomType.CatBox4:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", "4");
                case RoomType.CatBox5:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", "5");
                case RoomType.CatBox6:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", "6");
                case RoomType.CatBoxes:
                    return Localizer.Get("RoomType.Name.CatBox").Substitute("{NUMBER}", string.Empty);
                default:
                    return Localizer.Get(type.ToString());
            }
        }
    }
}
