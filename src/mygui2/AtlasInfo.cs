using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace mygui2
{
    /// <summary>
    /// Sprite table of an atlas bundle, read from its "info" asset (the textures are "tex_0",
    /// "tex_1", ...). Layout, little endian as BinaryWriter writes it:
    ///   int32 num_tex, int32 num_sprites, then per sprite:
    ///   string name (length-prefixed UTF-8), int32 tex_idx,
    ///   float x, y, width, height (rect in pixels on the texture),
    ///   float pivot_x, pivot_y (pixels from the rect's bottom-left),
    ///   float border left, bottom, right, top (pixels).
    /// </summary>
    public class AtlasInfo
    {
        public class SpriteInfo
        {
            public string name;
            public int tex_idx;
            public Rect rect;
            public Vector2 pivot;
            public Vector4 border;

            public override string ToString()
            {
                return string.Format("{0}: tex:{1}, rect:({2},{3},{4},{5}), pivot:({6},{7}), border:({8},{9},{10},{11})",
                    name, tex_idx, rect.x, rect.y, rect.width, rect.height, pivot.x, pivot.y, border.x, border.y, border.z, border.w);
            }
        }

        int _num_tex;
        // 按读入顺序
        List<SpriteInfo> _list = new List<SpriteInfo>();
        Dictionary<string, SpriteInfo> _map = new Dictionary<string, SpriteInfo>();

        public int NumTex { get { return _num_tex; } }

        // 数据不完整时抛出 EndOfStreamException, 数值不对时 InvalidDataException
        public void Read(BinaryReader br)
        {
            _num_tex = br.ReadInt32();
            int num_sprites = br.ReadInt32();
            if (_num_tex < 0 || num_sprites < 0)
                throw new InvalidDataException(string.Format("AtlasInfo.Read, num_tex:{0}, num_sprites:{1}", _num_tex, num_sprites));
            _list.Clear();
            _map.Clear();
            for (int i = 0; i < num_sprites; i++)
            {
                var si = new SpriteInfo();
                si.name = br.ReadString();
                si.tex_idx = br.ReadInt32();
                si.rect = new Rect(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                si.pivot = new Vector2(br.ReadSingle(), br.ReadSingle());
                si.border = new Vector4(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                _list.Add(si);
                _map[si.name] = si;
            }
        }

        public SpriteInfo Get(string name)
        {
            SpriteInfo si;
            return name != null && _map.TryGetValue(name, out si) ? si : null;
        }

        public string[] GetAllNames()
        {
            var names = new string[_list.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = _list[i].name;
            return names;
        }

        public string Dump()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("AtlasInfo, num_tex:{0}, num_sprites:{1}\n", _num_tex, _list.Count);
            foreach (var si in _list)
                sb.AppendFormat("  {0}\n", si);
            return sb.ToString();
        }
    }
}
