using UnityEngine;
using UnityEngine.UI;

namespace Spark
{
    /// <summary>
    /// Game code's door to images and sprites. Every call goes to the ILoader that
    /// BaseLoaderControl installs once the shared assets are loaded (Loader).
    /// </summary>
    public static class Assets
    {
        static ILoader _loader;

        public static void SetLoader(ILoader loader)
        {
            _loader = loader;
        }

        public static Sprite LoadSprite(string atlasName, string sprite_name)
        {
            return _loader.LoadSprite(atlasName, sprite_name);
        }

        // res_id 是图标 "icons/<res_id>.ab"
        public static void SetRawImage(RawImage img, string res_id)
        {
            _loader.SetImage(img, res_id);
        }

        public static void SetRawImage(GameObject go, string res_id)
        {
            _loader.SetImage(go, res_id);
        }

        public static void SetImage(Image img, string icon_id)
        {
            _loader.SetImage(img, icon_id);
        }

        // 有 Image 时设 Image 的 sprite, 否则设 RawImage 的贴图
        public static void SetImage(GameObject go, string icon_id)
        {
            var img = go.GetComponent<Image>();
            if (img != null)
                _loader.SetImage(img, icon_id);
            else
                _loader.SetImage(go, icon_id);
        }

        public static void SetSprite(GameObject go, string atlasName, string sprite_name)
        {
            _loader.SetSprite(go, atlasName, sprite_name);
        }

        public static void SetSprite(Image img, string atlasName, string sprite_name)
        {
            _loader.SetSprite(img, atlasName, sprite_name);
        }
    }
}
