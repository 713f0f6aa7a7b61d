/*
 * Cat emotion flags, one bit each, from Happy 1 to What 32.
 */
using System;

namespace CatHotel.UI
{
    [Flags]
    public enum CatEmotion
    {
        Happy = (1 << 0),
        Sad = (1 << 1),
        Hungry = (1 << 2),
        Dirty = (1 << 3),
        Tired = (1 << 4),
        What = (1 << 5),
    }
}
