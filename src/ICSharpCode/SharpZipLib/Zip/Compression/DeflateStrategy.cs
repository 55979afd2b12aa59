namespace ICSharpCode.SharpZipLib.Zip.Compression
{
    /// <summary>
    /// Strategies for deflater
    /// </summary>
    public enum DeflateStrategy
    {
        /// <summary>
        /// These numeric values follow zlib's strategy constants, so keep them unchanged.
        /// </summary>
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
