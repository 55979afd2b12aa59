/*
 * Resolves shader names to Shader objects, preferring shaders registered from downloaded bundles
 * over Shader.Find. Before the lookup, some standard names are remapped to other variants.
 * AddShaders fills the name map from a download item, Find and CreateMaterial read it, and the
 * remaining members report device details used by the remapping. The class is exposed to Lua
 * through SLua's CustomLuaClass attribute.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using resource;
using SLua;

namespace resource
{
	[CustomLuaClass]
	public static class ShaderManager
	{
		static string _opengl_ver = null;
		static Dictionary<string, Shader> sdr_map = new Dictionary<string, Shader>();

		public static void AddShaders(DownloadItem item)
		{
			//添加资源依赖
			BundleManager.AddShareItem(item);

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("AddShaders, rel_pathname:{0}\n", item.RelPathname);
			foreach (UnityEngine.Object obj in item.AllObjs)
			{
				Shader sdr = obj as Shader;
				if (sdr != null)
				{
					if (!sdr.isSupported)
					{
						if (Application.isEditor)
						{
							// In the editor, an unsupported shader from a bundle is replaced by
							// whatever Shader.Find returns for the same name, if anything. On
							// devices it is kept and only logged.
							Shader repaired = Shader.Find(sdr.name);
							if (repaired == null)
							{
								Log.LogError("AddShaders, cant repair shader! name:{0}, rel_pathname:{1}", sdr.name, item.RelPathname);
							}
							else
							{
								sdr = repaired;
							}
						}
						else
						{
							Log.LogError("AddShaders, shader not support! name:{0}, rel_pathname:{1}", sdr.name, item.RelPathname);
						}
					}
					// Entries are keyed by shader name, and a later shader with the same name
					// replaces an earlier one.
					sdr_map[sdr.name] = sdr;
					sb.AppendFormat("  {0}, is_support:{1}\n", sdr, sdr.isSupported);
				}
			}
			Log.LogInfo(sb.ToString());
		}

		public static Shader Find(string name, bool change_name = true)
        {
            if (change_name)
            {
                // With change_name false, the name is used exactly as given.
                name = ChangeName(name);
            }

			Shader sdr;
			if (sdr_map.TryGetValue(name, out sdr))
            {
                return sdr;
            }

            // Fallback for names that no bundle registered. A null here is logged and returned.
            sdr = Shader.Find(name);
            if (sdr != null)
            {
                return sdr;
            }

            Log.LogError("Lost shader name:{0}", name);
            return null;
        }

        public static Material CreateMaterial(string sdr_name)
        {
            return new Material(Find(sdr_name, true)) { hideFlags = HideFlags.DontSave | HideFlags.HideAndDontSave };

        }

        public static bool CanUseCutout
        {
            get
            {
                // Equals is exact and case-sensitive, so only a device name of exactly "adreno
                // 205" disables cutout.
                if (SystemInfo.graphicsDeviceName.Equals("adreno 205"))
                {
                    return false;
                }
                return true;
            }
        }

        public static string GetOpenGLVersion()
        {
            if (_opengl_ver == null)
            {
                string val = SystemInfo.graphicsDeviceVersion;

                string ogl_tag = "OpenGL ES ";
                int ogl_tag_pos = val.IndexOf(ogl_tag);
                if (ogl_tag_pos >= 0)
                {
                    // Keeps the three characters after the tag, so "OpenGL ES 3.0 ..." gives
                    // "3.0". Without the tag, the result is "0.0 " followed by the whole version
                    // string. The value is computed once and cached.
                    _opengl_ver = val.Substring(ogl_tag_pos + ogl_tag.Length, 3);
                }
                else
                {
                    _opengl_ver = "0.0 " + val;
                }
            }
            return _opengl_ver;
        }

        public static bool IsPropertyBlockModifyMaterial(Shader sdr)
        {
            string name = sdr.name;
            // True only for these two exact names.
            return name == "Transparent/ZTest (Double Side)" || name == "Transparent/Cutout/VertexLit";
        }

        static string ChangeName(string name)
        {
            if (name == "Diffuse")
            {
                name = "Mobile/Diffuse";
            }
            else if (name.StartsWith("Particles"))
            {
                // Particles/Additive is kept as is. Other names starting with Particles that are
                // not listed here also pass through unchanged.
                if (name == "Particles/Additive")
                {
                }
                else if (name == "Particles/Additive (Soft)")
                {
                    name = "Mobile/Particles/Additive";
                }
                else if (name == "Particles/Alpha Blended")
                {
                    name = "Mobile/Particles/Alpha Blended";
                }
            }
            else if (name.StartsWith("Transparent"))
            {
                // All four names map to one of three targets. When CanUseCutout holds, they become
                // Cutout Diffuse, keeping the Double Side suffix if present; otherwise they become
                // the ZTest Double Side shader. For example, Transparent/Cutout/VertexLit becomes
                // Transparent/Cutout/Diffuse.
                if (name == "Transparent/Cutout/VertexLit" || name == "Transparent/Cutout/Diffuse" || name == "Transparent/Cutout/Diffuse (Double Side)" || name == "Transparent/ZTest (Double Side)")
                {
                    if (CanUseCutout)
                    {
                        if (name.Contains("(Double Side)"))
                        {
                            name = "Transparent/Cutout/Diffuse (Double Side)";
                        }
                        else
                        {
                            name = "Transparent/Cutout/Diffuse";
                        }
                    }
                    else
                    {
                        name = "Transparent/ZTest (Double Side)";
                    }
                }
            }
            else if (name == "Mobile/Unlit (Supports Lightmap)")
            {
                name = "Mobile/Diffuse";

            }

            return name;
        }
    }
}
