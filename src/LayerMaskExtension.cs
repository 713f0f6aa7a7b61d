/*
 * Tests whether the layer's bit is set in the mask; for example, layer 3 checks the bit with value
 * 8.
 */
using UnityEngine;

public static class LayerMaskExtension
{
    public static bool ContainsLayer(this LayerMask mask, int layer)
    {
        return ((mask.value & (1 << layer)) != 0);
    }
}
