/*
 * Serializable data holders pairing a material with SD and HD texture names, and naming
 * environment textures with a lightmap tint color.
 */
using System;

using UnityEngine;

namespace CatHotel
{
    [Serializable]
    public struct MaterialSettings
    {
        public Material material;

        public string sdTexture;
        public string hdTexture;
    }

    [Serializable]
    public struct EnvironmentSettings
    {
        public string environmentTexture;
        public string environmentTexture02;
        public string environmentCutoutTexture;
        public Color environmentLightmapColor;
    }
}
