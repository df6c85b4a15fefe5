/*
 * Looks up words in the dictionary in both directions and renders generated phrases as annotated
 * Russian text. FindTranslations walks every entry and matches the query against keys and
 * lowercased glosses. When doEmotions is set, it also matches the four vowel variants of keys
 * containing 'c', whose glosses get a degree prefix. It returns parallel lists, forms in Item1 and
 * glosses in Item2, so equal indexes belong together. TranslatePhrase splits a phrase on spaces,
 * splits each word into affixes through Morpheme, and joins the translated parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace dictionary
{
    public class Translator
    {
        private static string dictionaryFile = "Словарь.md";

        public Tuple<List<string>, List<string>> FindTranslations(string word, Dictionary<string, string> dictionary, bool doEmotions)
        {
            Toolbox tb = new Toolbox();
            List<string> zekResults = new List<string>();
            List<string> humanResults = new List<string>();
            bool exactMatch = false;

            // A leading '+' switches from substring to exact matching. For example, "+cat" matches
            // only a key or lowercased gloss equal to "cat".
            if (word.StartsWith("+"))
            {
                exactMatch = true;
                word = word.Substring(1); // Удаляем '+' из строки
            }
            foreach (var entry in dictionary)
            {
                string key = entry.Key;
                string value = entry.Value.ToLower();
                List<Tuple<string, string>> emotVar = null;
                // The query does not change between entries, so every pass yields the same result.
                // With no degree word, both the base and the degree equal the whole query.
                string baseWord = ExtractBaseWord(word, out string degree);
                if (key.Contains("c") && doEmotions)
                {
                     emotVar = tb.GenerateEmotionVariants(key);
                }

                if (exactMatch)
                {
                    // Glosses are lowercased before comparing but the query is not, so only a
                    // lowercase query can match a gloss.
                    if (key == word || value == word)
                    {
                        humanResults.Add(entry.Value);
                        zekResults.Add(entry.Key);
                    }
                    if (emotVar != null)
                    {
                        foreach (Tuple<string,string> emotion in emotVar) {
                            var emotionKey = emotion.Item1;
                            var emotionValue = emotion.Item2;
                            // With a degree, "сильный кот" becomes "сильн. кот", which is compared
                            // with the variant's degree followed by the entry's gloss.
                            if ((emotionKey == word) || ($"{emotionValue} {entry.Value}" == $"{degree} {baseWord}"))
                            {
                                humanResults.Add($"{emotionValue} {entry.Value}");
                                zekResults.Add(emotionKey);
                            }
                        }
                    }

                }
                else
                {
                    // Without a degree word, this reduces to checking whether the key or the gloss
                    // contains the query. The empty query that Sengen passes therefore matches
                    // every entry and every variant.
                    if (key.Contains(baseWord) || value.Contains(degree))
                    {
                        humanResults.Add(entry.Value);
                        zekResults.Add(entry.Key);
                    }
                    if (emotVar != null)
                    {
                        foreach (Tuple<string, string> emotion in emotVar)
                        {
                            var emotionKey = emotion.Item1;
                            var emotionValue = emotion.Item2;
                            if (emotionKey.Contains(word) || ($"{emotionValue} {entry.Value}".Contains(degree) && $"{emotionValue} {entry.Value}".Contains(baseWord)))
                            {
                                humanResults.Add($"{emotionValue} {entry.Value}");
                                zekResults.Add(emotionKey);
                            }
                        }
                    }
                }
            }

            return Tuple.Create(zekResults, humanResults);
        }

        /// <summary>
        /// Each space-separated word becomes a backslash followed by its parts in a fixed order:
        /// (prefixes) [cases] [cause] &lt;ending&gt; *root*, then a part-of-speech tag for
        /// roots not found with their own ending, then {attitude}.
        /// </summary>
        public string TranslatePhrase(string zekPhrase) // Перевод фразы с нейм на естественный язык
        {
            Toolbox tb = new Toolbox();
            Edit e = new Edit();
            Dictionary<string, string> dictionary = e.LoadDictionary(dictionaryFile);
            Morpheme.Extract mext = new Morpheme.Extract();
            Morpheme.Translate mtrans = new Morpheme.Translate();
            // Repeated spaces yield empty strings, which are processed like words.
            string[] zekStrings = zekPhrase.Split(' ');
            List<string> humanStrings = new List<string>(); ;
            foreach (string zekString in zekStrings)
            {
                var affixes = mext.ExtractAffixes(zekString.ToLower(), dictionary);
                var root = affixes.Item1;
                var prefixes = affixes.Item2;
                var cases = affixes.Item3;
                var causalSuffix = affixes.Item4;
                var speachEnd = affixes.Item5;
                var relationEnd = affixes.Item6;
                string prefixesTrans = mtrans.TranslatePrefixes(prefixes);
                bool isReqireSpeach = false;
                string rootTrans = mtrans.TranslateRoot(root, speachEnd, dictionary, out isReqireSpeach);
                string causalTrans = mtrans.TranslateCuasal(causalSuffix);
                string relationTrans = mtrans.TranslateRelation(relationEnd);
                var casesData = mtrans.TranslateCaseSuffixes(cases);
                string endingsTrans = mtrans.TranslateEnding(speachEnd);
                string humString = ($"");
                if (!string.IsNullOrEmpty(prefixesTrans)) humString += $"({prefixesTrans}) ";
                if (!string.IsNullOrEmpty(casesData.Item1)) humString += $"[{casesData.Item1}] ";
                if (!string.IsNullOrEmpty(causalTrans)) humString += $"[{causalTrans}] ";
                if (!string.IsNullOrEmpty(endingsTrans)) humString += $"<{endingsTrans}> ";
                humString += $"*{rootTrans}* ";
                if (isReqireSpeach)
                {
                    // Prepending "DEBUG" makes the string longer than one character and free of
                    // 'c', so only the ending decides the class. "a" gives adjective, vowel
                    // endings give verb, and anything else, including an empty ending, gives noun.
                    var partOfSpeech = tb.DeterminePartOfSpeech("DEBUG"+speachEnd, dictionary);
                    switch (partOfSpeech)
                    {
                        case "существительное":
                        case "существительное (имя собственное)":
                            partOfSpeech = "сущ."; 
                            break;
                        case "глагол":
                            partOfSpeech = "глаг.";
                            break;
                        case "прилагательное":
                            partOfSpeech = "прил.";
                            break;
                    }
                    humString += $"({partOfSpeech}) ";
                }
                if (!string.IsNullOrEmpty(relationTrans)) humString += $"{{{relationTrans}}} ";
                // The verbatim string starts each word with a backslash and a space. Every part
                // ends in a space and the words are joined with nothing, so a bare root yields "\
                // *gloss* ".
                string toAdd = @"\ " + humString;
                humanStrings.Add(toAdd);
            }
            string humanPhrase = string.Join("", humanStrings);
            return humanPhrase;
        }


        /// <summary>
        /// Tries each degree form as a regex anchored at the start and followed by whitespace.
        /// Example: "очень сильный кот" gives degree "очень сильн." and returns "кот". When nothing
        /// matches, including a bare "сильный" with nothing after it, the degree equals the whole
        /// word.
        /// </summary>
        private static string ExtractBaseWord(string word, out string degree)
        {
            Dictionary<string, string> emotTypes = new Dictionary<string, string>
            {
                {"слабая", "слаб."},
                {"слабое", "слаб."},
                {"слабый", "слаб."},
                {"сильная", "сильн."},
                {"сильное", "сильн."},
                {"сильный", "сильн."},
                {"очень слабая", "очень слаб."},
                {"очень слабое", "очень слаб."},
                {"очень слабый", "очень слаб."},
                {"очень сильная", "очень сильн."},
                {"очень сильное", "очень сильн."},
                {"очень сильный", "очень сильн."}
            };

            foreach (var emotionalForm in emotTypes)
            {
                if (Regex.IsMatch(word, $"^{emotionalForm.Key}\\s+"))
                {
                    degree = emotionalForm.Value;
                    word = Regex.Replace(word, $"^{emotionalForm.Key}\\s+", "").Trim();
                    return word;
                }
            }

            degree = word;
            return word;
        }
    }
}
