/*
 * Android version of the platform helpers: it strips accents from text and builds android-app page
 * URIs from the package name and a page's head word.
 */
using Android.Net;
using Gardaria.GarbeVex.Utils;
using System.Globalization;
using System.Text;

namespace Gardaria.GarbeVex.Droid.Platform
{
    public class PlatformUtils_Android : IPlatformUtils
    {
        public string RemoveDiacritics(string text)
        {
            // Form D splits each accented letter into a base letter plus combining marks, and the
            // loop drops those marks. For example, "é" becomes "e" plus U+0301, and only "e" is
            // kept.
            string normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        public static Uri GetPageUri(Common.PageInfo pageInfo)
        {
            return Uri.Parse(string.Format("android-app://{0}/{1}/{2}/{3}", AutoBuild.AndroidAppConfig.AndroidPackageName, AutoBuild.AndroidAppConfig.DeepLinkWebScheme, "go", pageInfo.GetHeadWord()));
        }
    }
}
