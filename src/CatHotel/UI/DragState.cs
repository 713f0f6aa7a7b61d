/*
 * Drag phases as bits 1, 2 and 4, combinable in one mask.
 */
using System;

namespace CatHotel.UI
{
    [Flags]
    public enum DragState
    {
        DragStart = (1 << 0),
        DragOver = (1 << 1),
        DragEnd = (1 << 2),
    }
}
