using UnityEngine;

namespace resource
{
    // The lightmap textures of a scene object, set into a slot by LightmapEntry.SetData.
    public class LightmapDataBehaviour : MonoBehaviour
    {
        public Texture2D lightmapColor;
        public Texture2D lightmapDir;
    }
}
