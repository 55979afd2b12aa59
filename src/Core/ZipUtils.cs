using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

public static class ZipUtils
{
    // gzip data decompressed; data without the gzip header (1f 8b) is returned as it is.
    public static byte[] Decompress2(byte[] data)
    {
        if (data == null || data.Length < 2 || data[0] != 0x1f || data[1] != 0x8b)
        {
            return data;
        }
        return ReadAll(new GZipInputStream(new MemoryStream(data)));
    }

    public static string Decompress2(byte[] data, Encoding encoding)
    {
        byte[] bytes = Decompress2(data);
        return bytes == null ? null : encoding.GetString(bytes);
    }

    // zlib (deflate with its header) data decompressed.
    public static byte[] Decompress(byte[] data)
    {
        return ReadAll(new InflaterInputStream(new MemoryStream(data)));
    }

    // The decoder of the client's hidden payloads; by the rule on hidden resources there is none here.
    public static byte[] DecompressFast(byte[] data)
    {
        throw new NotSupportedException("ZipUtils.DecompressFast: decoding hidden payloads is not supported");
    }

    static byte[] ReadAll(Stream s)
    {
        using (s)
        using (MemoryStream ms = new MemoryStream())
        {
            s.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
