/*
 * Message kind choice, plus Yes and No button flags valued 1 and 2.
 */
using System;

namespace CatHotel.UI
{
    public enum TutorialMessageType
    {
        Default,
        Tutorial,
    }

    [Flags]
    public enum MessageBoxButtons
    {
        Yes = (1 << 0),
        No = (1 << 1),
    }
}
