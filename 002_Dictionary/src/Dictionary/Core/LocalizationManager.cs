/*
 * Loads keyed text translations from CSV files embedded as manifest resources in an assembly
 * loaded by name, and serves them by key. SetLanguage clears the table, reads every resource
 * ending with the default file name, then every resource ending with the language-specific name,
 * so language rows override default rows with the same key. GetText turns stored backslash-n
 * sequences into line breaks and returns a marker for unknown keys. A lazily created shared
 * instance starts with the current culture's language.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;

namespace Dictionary.Core
{
    public class LocalizationManager
    {
        static private LocalizationManager instance;

        public LocalizationManager()
        {
            SetLanguage(CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        }

        static public LocalizationManager Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                return instance ?? (instance = new LocalizationManager());
            }
        }

        System.Collections.Generic.Dictionary<string, LocalizedText> localization = new System.Collections.Generic.Dictionary<string, LocalizedText>();
        
        private const string defaultLanguageFileSuffix = "localization.csv";
        string currentLanguage;

        public void SetLanguage(string twoLetterISOLanguageName)
        {
            // Clearing first keeps keys from a previous language from surviving a switch.
            localization.Clear();
            currentLanguage = twoLetterISOLanguageName;
            AssemblyName assemblyName = new AssemblyName("Dictionary.Android");
            Assembly assembly = Assembly.Load(assemblyName);
            LoadAssemblyLocalization(assembly, twoLetterISOLanguageName);
        }

        private void LoadAssemblyLocalization(Assembly assembly, string twoLetterISOLanguageName)
        {
            // For "EN" this yields "localization_en.csv", which does not end with the default
            // name, so the two searches never pick up the same resource.
            string languageSuffix = string.Format("localization_{0}.csv", twoLetterISOLanguageName.ToLower());
            // Defaults load first so language rows, loaded second, replace them.
            LoadLanguageStreams(FindResourceStreams(assembly, defaultLanguageFileSuffix));
            LoadLanguageStreams(FindResourceStreams(assembly, languageSuffix));
        }

        private void LoadLanguageStreams(List<Stream> list)
        {
            foreach (Stream s in list)
            {
                using (TextReader reader = new StreamReader(s, Encoding.UTF8))
                {
                    var csv = new CsvReader<LocalizedText>(reader).ReadAll().ToList();
                    UpdateLocalizations(csv);
                }
            }
        }
        private void UpdateLocalizations(List<LocalizedText> texts)
        {
            foreach (var text in texts)
            {
                // A key seen again replaces the earlier row, so the last row read wins.
                if (localization.ContainsKey(text.Key))
                    localization[text.Key] = text;
                else
                    localization.Add(text.Key, text);
            }
        }

        private List<Stream> FindResourceStreams(Assembly assembly, string dataResourceName)
        {
            List<Stream> streams = new List<Stream>();
            foreach (string resource in assembly.GetManifestResourceNames())
            {
                // Matching by suffix picks up the file whatever namespace or folder prefix the
                // resource name carries.
                if (resource.EndsWith(dataResourceName))
                    streams.Add(assembly.GetManifestResourceStream(resource));
            }

            return streams;
        }
        public string GetText(string key)
        {
            if (localization.ContainsKey(key))
            {
                string txt = localization[key].Value;
                if (txt.Contains("\\n"))
                {
                    txt = txt.Replace("\\n", Environment.NewLine);
                }
                return txt;
            }
            // A missing key such as "Title" under language "de" returns "?Title?de".
            return $"?{key}?{currentLanguage}";
        }

        public string GetText(string key, params object[] values)
        {
            // For a missing key the marker has no placeholders, so values are not inserted.
            return string.Format(GetText(key), values);
        }
    }
}
