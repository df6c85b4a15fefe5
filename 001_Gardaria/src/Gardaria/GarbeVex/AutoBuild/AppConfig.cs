/*
 * Holds the app's fixed settings as constants and static arrays: the page address format and
 * prefixes, two feature switches set to false, the app code, titles and store description, and the
 * supported language and culture lists, each with one entry.
 */
namespace Gardaria.GarbeVex.AutoBuild
{
    /// <summary>
    /// This is custom settings
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// Format string with one placeholder, {0}, which fills the word query parameter.
        /// </summary>
        public const string PageUrlFormat = "http://medical-dictionary.reference-site.example/_/mdict.aspx?h=1&word={0}";

        public const string PageUrlStart = "http://medical-dictionary.reference-site.example/_/mdict.aspx";
        public const string ShareUrlPrefix = "http://medical-dictionary.reference-site.example/{0}";

        public const bool IsOfflineModeAvailable = false;
        public const bool IsUnicodeIndex = false;

        public const string AppCode = "VetDict";
        public const string AppTitleShort = "Veterinary Dictionary";
        public const string AppTitleFull = "Veterinary Dictionary by Gardaria";
        public const string AppIconTitle = "Veterinary";
        public const string AppDescription = "Search tens of thousands of terms in a comprehensive and authoritative dictionary of veterinary medicine, including entries on large and small animals, anatomy, illnesses, symptoms, treatment methods, tests and procedures, plus images and more.";

        /// <summary>
        /// Unlike RandomWords, these two arrays are not readonly, so they can be reassigned at run
        /// time.
        /// </summary>
        public static string[] AvailableLangs = new string[] { "en" };
        public static string[] AvailableCultures = new string[] { "en-US" };

        /// <summary>
        /// Set to null, not to an empty array.
        /// </summary>
        public static readonly string[] RandomWords = null;
    }
}
