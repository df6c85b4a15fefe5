/*
 * Exposes a platform helper that removes diacritics from text.
 */
namespace Gardaria.GarbeVex.Utils
{
    public interface IPlatformUtils
    {
        string RemoveDiacritics(string text);
    }
}
