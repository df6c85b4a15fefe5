/*
 * Row of the Word table; Txt holds one Base64, encrypted, packed text.
 */
namespace Gardaria.GarbeVex.DataModels
{
    internal class Word
    {
        public string Txt { get; set; }
    }
}
