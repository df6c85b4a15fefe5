using System.IO;
using System.IO.Compression;
using System.Text;

namespace Gardaria.Crypting
{
    /// <summary>
    /// The packed text of a Word row: UTF-8 text in GZip.
    /// </summary>
    public static class Compressor
    {
        public static string DecompressString(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
