/*
 * Resolves UI strings from AppResources in one app-wide culture. The culture and language are set
 * up lazily, on first use of Culture, GetString or GetAppLanguage, from the first entries of
 * AppConfig's culture and language lists. If the culture name cannot be used, en-US is used
 * instead. LocalizerExtension lets XAML look up a string by key through GetString.
 */
using Dictionary.Localization;
using Gardaria.GarbeVex.AutoBuild;
using Gardaria.GarbeVex.Common;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Gardaria.GarbeVex.Localization
{
    public class GardariaLocalizer
    {
        /// <summary>
        /// A null value means the culture is not set up yet, and each public accessor then calls
        /// InitLocale.
        /// </summary>
        private static CultureInfo _ci;
        private static string _language;
        private const string ResourceId = "Gardaria.GarbeVex.Localization.AppResources";

        public static CultureInfo Culture
        {
            get { if (_ci == null) { InitLocale(); } return _ci; }
        }

        public static string GetString(string name, params object[] formatArgs)
        {
            if (_ci == null)
            {
                InitLocale();
            }

            var localizedString = AppResources.ResourceManager.GetString(name, _ci);

            // A key with no resource in the current culture returns the key itself, so a missing
            // string shows its name rather than null.
            if (localizedString == null)
            {
                localizedString = name;
            }

            // Formats only when arguments are given, so braces in text used without arguments are
            // left untouched. For example, GetString(key, 3) fills {0} in the resource text with
            // 3.
            return ((formatArgs == null || formatArgs.Length == 0) ? localizedString : string.Format(localizedString, formatArgs));
        }

        public static string GetAppLanguage()
        {
            if (_ci == null)
            {
                InitLocale();
            }

            return _language;
        }

        private static void InitLocale()
        {
            
            var currentCultureName = AppConfig.AvailableCultures[0];
            // Set before the try block, so the language is kept even when the culture falls back
            // to en-US.
            _language = AppConfig.AvailableLangs[0];

            try
            {
                _ci = new CultureInfo(currentCultureName);
                AppResources.Culture = _ci;
            }
            catch (Exception ex)
            {
                // Used when the configured culture name cannot be turned into a CultureInfo; the
                // error is logged with that name.
                _ci = new CultureInfo("en-US");
                SimpleLog.Error(string.Concat("Error creating culture: ", currentCultureName, ". ", ex.Message));
            }
        }
    }

    /// <summary>
    /// XAML markup extension whose content property is Text, so a resource key can be written as
    /// the extension's content.
    /// </summary>
    [ContentProperty("Text")]
    public class LocalizerExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // No key yields an empty string instead of a lookup.
            if (this.Text == null)
            {
                return "";
            }

            return GardariaLocalizer.GetString(this.Text);
        }
    }
}
