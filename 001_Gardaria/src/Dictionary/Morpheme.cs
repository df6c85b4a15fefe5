/*
 * Splits a constructed-language word into its pieces and turns those pieces into Russian text.
 * Extract.ExtractAffixes first peels off a relation suffix and a part-of-speech ending. It then
 * looks for the longest dictionary key inside the word that leaves only known prefixes and
 * suffixes around it, with a step-by-step fallback when none does. Its result is a tuple of word
 * or root, prefixes, case suffixes, causal suffix, ending and relation suffix, in that order.
 * Translate maps each of those pieces back through the Storage tables and the dictionary, and
 * carries its own part-of-speech and emotion-vowel helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dictionary
{
    public class Morpheme
    {
        public class Extract
        {
            /// <summary>
            /// The steps must keep this order: relation suffix, ending, whole-word check, root
            /// search, then fallback. Each step tests the word left by the earlier ones and may
            /// re-attach what they removed when the joined form is a dictionary key, alone or with
            /// a trailing "*".
            /// </summary>
            public Tuple<string, List<string>, List<string>, string, string, string> ExtractAffixes(string word, Dictionary<string, string> dictionary)
            {
                Toolbox toolbox = new Toolbox();
                Storage storage = new Storage();
                // Формирование списков
                List<string> prefixes = storage.prefixesDictionary.Keys.ToList();
                List<string> caseSuffixes = storage.caseDictionary.Keys.ToList();
                List<string> causalSuffixes = storage.causalDictionary.Keys.ToList();
                List<string> relationSuffixes = storage.relationDictionary.Keys.ToList();
                var extractedPrefixes = new List<string>();
                var extractedCaseSuffixes = new List<string>();

                string extractedCausalSuffix = "";
                string extractedSpeachEnd = "";
                string extractedRelationSuffix = "";
                bool isVerb = false;

                // Изъятие окончаний взаимодействия
                foreach (string relationSuffix in relationSuffixes)
                {
                    // Only the first relation suffix in list order that ends the word is removed.
                    if (word.EndsWith(relationSuffix))
                    {
                        extractedRelationSuffix = relationSuffix;
                        word = word.Substring(0, word.Length - relationSuffix.Length);
                        break;
                    }
                }

                // Изъятие окончаний речи
                string pos = toolbox.DeterminePartOfSpeech(word, dictionary);
                // Only verbs and adjectives lose an ending here; isVerb later selects causal
                // rather than case suffixes.
                if (pos == "глагол" || pos == "прилагательное")
                {
                    extractedSpeachEnd = ExtractTypicalEnding(ref word);

                    if (pos == "глагол")
                        isVerb = true;
                }

                // Проверка, есть ли слово в словаре
                if ((dictionary.ContainsKey(word + extractedSpeachEnd + extractedRelationSuffix + "*")) || (dictionary.ContainsKey(word + extractedSpeachEnd + extractedRelationSuffix)))
                {
                    // word plus ending plus relation suffix rebuilds the input, so this returns
                    // early when the input itself is a key. With a relation suffix the whole word
                    // comes back with nothing split off. Without one the ending stays separate, so
                    // a key "kora" classed as an adjective returns "kor" with ending "a".
                    if (!string.IsNullOrEmpty(extractedRelationSuffix))
                    {
                        word = word + extractedSpeachEnd + extractedRelationSuffix;
                        extractedRelationSuffix = "";
                        extractedSpeachEnd = "";
                    }
                    return Tuple.Create(word, extractedPrefixes, extractedCaseSuffixes, extractedCausalSuffix,
                    extractedSpeachEnd, extractedRelationSuffix);
                }

                //Поиск и изъятие корня из слова
                List<string> roots = new List<string>();

                // Any key found inside the word becomes a candidate root, and keys classed as
                // verbs or adjectives lose their last character, their ending, first.
                foreach (string key in dictionary.Keys)
                {
                    string zRoot = key;
                    if (word.Contains(zRoot))
                    {
                        string part;
                        part = toolbox.DeterminePartOfSpeech(zRoot, dictionary);
                        if (part == "глагол" || part == "прилагательное")
                            zRoot = zRoot.Substring(0, zRoot.Length - 1);
                        roots.Add(zRoot);
                    }

                    // This test runs for every key, not only the ones found in the word. For a key
                    // containing 'c', each emotion variant that contains the whole current word is
                    // added as a candidate too.
                    if (zRoot.Contains("c"))
                    {
                        List<Tuple<string, string>> emotionVariants = toolbox.GenerateEmotionVariants(zRoot);
                        foreach (var variant in emotionVariants)
                        {
                            string v = variant.Item1;
                            if (v.Contains(word))
                                roots.Add(v);
                        }
                    }
                }

                // Longer candidates are tried first, so a longer key wins over a shorter key found
                // inside it.
                roots = roots.OrderByDescending(r => r.Length).ToList();
                string interimWord = "";

                foreach (string zekerisRoot in roots)
                {
                    string inputWord = word;
                    int p = inputWord.IndexOf(zekerisRoot);
                    if (p != -1)
                    {
                        // Only the first occurrence of the root is replaced, by a single '#'. The
                        // prefix text is therefore everything before position p and the suffix
                        // text everything after p + 1.
                        inputWord = inputWord.Remove(p, zekerisRoot.Length).Insert(p, "#");

                        List<string> extractedPrefixesF = new List<string>();
                        List<string> extractedCaseSuffixesF = new List<string>();
                        string extractedCausalSuffixF = "";

                        string prefix = inputWord.Substring(0, p);
                        foreach (string zekerisPrefix in prefixes)
                        {
                            if (prefix.StartsWith(zekerisPrefix))
                            {
                                extractedPrefixesF.Add(zekerisPrefix);
                                prefix = prefix.Substring(zekerisPrefix.Length);
                            }
                        }

                        string suffix = inputWord.Substring(p + 1);

                        // Verbs lose at most one causal suffix from the end, while other words can
                        // lose several case suffixes, each matched once in list order.
                        if (isVerb)
                        {
                            foreach (string zekerisSuffix in causalSuffixes)
                            {
                                if (suffix.EndsWith(zekerisSuffix))
                                {
                                    extractedCausalSuffixF = zekerisSuffix;
                                    suffix = suffix.Substring(0, suffix.Length - zekerisSuffix.Length);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (string zekerisSuffix in caseSuffixes)
                            {
                                if (suffix.EndsWith(zekerisSuffix))
                                {
                                    extractedCaseSuffixesF.Add(zekerisSuffix);
                                    suffix = suffix.Substring(0, suffix.Length - zekerisSuffix.Length);
                                }
                            }
                        }

                        // All is true for an empty string, so a candidate is accepted when known
                        // affixes consumed every character on both sides of the root; otherwise
                        // the next, shorter candidate is tried.
                        if ((prefix.All(c => c == '#') && suffix.All(c => c == '#')) || (prefix == "" && suffix == ""))
                        {
                            string returnRoot;

                            // если словарь содержит корень + "*"
                            // то это наименование, которое не требует глагольных и причастных окончаний
                            if (dictionary.ContainsKey(zekerisRoot + string.Join("", extractedCaseSuffixesF) + extractedCausalSuffixF + extractedSpeachEnd + extractedRelationSuffix + "*") ||
                                dictionary.ContainsKey(zekerisRoot + string.Join("", extractedCaseSuffixesF) + extractedCausalSuffixF + extractedSpeachEnd + extractedRelationSuffix))
                            {
                                returnRoot = zekerisRoot + string.Join("", extractedCaseSuffixesF) + extractedCausalSuffixF + extractedSpeachEnd + extractedRelationSuffix;
                                // When the combined form is itself a dictionary key, the suffixes
                                // are folded into the returned word, so the case-suffix list comes
                                // back empty.
                                extractedCaseSuffixesF = new List<string>();
                                extractedCausalSuffixF = "";
                                extractedSpeachEnd = "";
                                extractedRelationSuffix = "";
                            }
                            else
                            {
                                // Otherwise the root comes back bare with its affixes listed
                                // separately; found prefixes are returned in both cases.
                                returnRoot = zekerisRoot;
                            }

                            return Tuple.Create(returnRoot, extractedPrefixesF, extractedCaseSuffixesF,
                            extractedCausalSuffixF, extractedSpeachEnd, extractedRelationSuffix);
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // This fallback runs when no candidate root left clean edges, and it strips
                // prefixes from the front in list order. The join test runs after every prefix in
                // the list, not only after a match. Once it re-attaches the ending and relation
                // suffix, those are empty for later tests.
                foreach (string prefix in prefixes)
                {
                    if (word.StartsWith(prefix))
                    {
                        extractedPrefixes.Add(prefix);
                        word = word.Substring(prefix.Length);
                    }

                    interimWord = word + extractedSpeachEnd + extractedRelationSuffix;
                    if (dictionary.ContainsKey(interimWord) || dictionary.ContainsKey(interimWord + "*"))
                    {
                        word = word + extractedSpeachEnd + extractedRelationSuffix;
                        extractedSpeachEnd = "";
                        extractedRelationSuffix = "";
                    }
                }

                // As in the root search, verbs lose at most one causal suffix.
                if (isVerb)
                {
                    foreach (string causalSuffix in causalSuffixes)
                    {
                        if (word.EndsWith(causalSuffix))
                        {
                            extractedCausalSuffix = causalSuffix;
                            word = word.Substring(0, word.Length - causalSuffix.Length);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (string caseSuffix in caseSuffixes)
                    {
                        // Each case suffix found at the end is taken off on trial. If what remains
                        // is a verb, adjective or auxiliary word per Toolbox, the suffix goes back
                        // as part of the word; otherwise it is recorded.
                        if (word.EndsWith(caseSuffix))
                        {
                            word = word.Substring(0, word.Length - caseSuffix.Length);
                            string myPos = toolbox.DeterminePartOfSpeech(word, dictionary);
                            if (myPos == "глагол" || myPos == "прилагательное" || myPos == "вспомогательная часть речи")
                            {
                                word = word + caseSuffix;
                            }
                            else
                                extractedCaseSuffixes.Add(caseSuffix);
                        }
                    }
                }

                // Финальное извлечение приставок и суффиксов
                foreach (string currentPrefix in prefixes)
                {
                    foreach (string currentSuffix in caseSuffixes)
                    {

                        // A prefix and suffix pair is folded back when that form plus "a" is a
                        // key, and a suffix alone when word plus suffix plus "a" is. The "a" is
                        // only part of the lookup and is not added to word.
                        if (extractedPrefixes.IndexOf(currentPrefix) > -1 && extractedCaseSuffixes.IndexOf(currentSuffix) > -1 &&
                            dictionary.ContainsKey(currentPrefix + word + currentSuffix + "a"))
                        {
                            word = currentPrefix + word + currentSuffix;
                            extractedPrefixes.Remove(currentPrefix);
                            extractedCaseSuffixes.Remove(currentSuffix);
                        }
                        else if (extractedCaseSuffixes.IndexOf(currentSuffix) > -1 &&
                            dictionary.ContainsKey(word + currentSuffix + "a"))
                        {
                            word = word + currentSuffix;
                            extractedCaseSuffixes.Remove(currentSuffix);
                        }
                    }

                    // A still-listed prefix alone is folded back when it forms a key with the
                    // ending "e".
                    if (extractedPrefixes.IndexOf(currentPrefix) > -1)
                    {
                        string interimWord2 = currentPrefix + word + "e";
                        if (dictionary.ContainsKey(interimWord2))
                        {
                            word = currentPrefix + word;
                            extractedPrefixes.Remove(currentPrefix);
                        }
                    }

                    // Проверка, совпадает ли итоговое слово со словом из словаря эмоций
                    string interim = currentPrefix + word;
                    foreach (string key in dictionary.Keys)
                    {
                        if (key.Contains("c"))
                        {
                            List<Tuple<string, string>> emotionVariants = toolbox.GenerateEmotionVariants(key);

                            foreach (var variant in emotionVariants)
                            {
                                string v = variant.Item1;
                                // Если эмоциональный вариант совпадает с текущим словом, обновляем word и убираем префикс
                                if (v == interim && extractedPrefixes.IndexOf(currentPrefix) > -1)
                                {
                                    word = interim;
                                    extractedPrefixes.Remove(currentPrefix);
                                }
                            }
                        }
                    }
                }
                return Tuple.Create(word, extractedPrefixes, extractedCaseSuffixes,
                extractedCausalSuffix, extractedSpeachEnd, extractedRelationSuffix);
            }

            /// <summary>
            /// Endings are tried in list order, so two-letter endings such as "ey" stay ahead of
            /// the one-letter ones. Only one ending is removed, and word is shortened in place.
            /// </summary>
            public string ExtractTypicalEnding(ref string word)
            {
                List<string> endings = new List<string>
                {
                        "ey", "iy", "uy", "oy", "e", "o", "i", "u", "a"
                };

                foreach (var ending in endings)
                {
                    if (word.EndsWith(ending))
                    {
                        word = word.Substring(0, word.Length - ending.Length);
                        return ending; // Возвращаем окончание, как только оно найдено
                    }
                }

                // With no match the word is left unchanged; "ay", for instance, ends in none of
                // the listed endings, so the empty string is returned.
                return string.Empty; // Если окончание не найдено
            }
        }

        /// <summary>
        /// Each method creates its own Storage instance for its lookups.
        /// </summary>
        public class Translate
        {
            /// <summary>
            /// Prefixes without an entry in prefixesDictionary are dropped and the rest are joined
            /// with spaces, so an empty list gives an empty string.
            /// </summary>
            public string TranslatePrefixes(List<string> prefixes)
            {
                Storage storage = new Storage();
                List<string> translatedPrefixes = new List<string>();
                string value;

                foreach (string prefix in prefixes)
                {
                    if (storage.prefixesDictionary.TryGetValue(prefix, out value))
                    {
                        translatedPrefixes.Add(value);
                    }
                }

                return string.Join(" ", translatedPrefixes);
            }

            /// <summary>
            /// Looks the root up with the given ending, with a second ending, with "a" and with no
            /// ending, in that order, and returns the first translation found. isReqireSpeach is
            /// false only when the first lookup succeeds. When nothing matches, the root itself
            /// comes back untranslated.
            /// </summary>
            public string TranslateRoot(string root, string speachEnd, Dictionary<string, string> dictionary, out bool isReqireSpeach)
            {
                Translator translator = new Translator();
                // The stem "debug" is longer than one letter and has no 'c', so only the ending
                // decides the part of speech. Any verb ending such as "o" or "ey" becomes "e",
                // while "a" stays an adjective and "" a noun.
                string pos = DeterminePartOfSpeech("debug" + speachEnd, dictionary);
                if (pos == "глагол")
                {
                    speachEnd = "e";
                }

                string secondSpeachEnd = "";

                // The second ending swaps "e" and "a" and gives "e" for no ending; any other
                // ending leaves it empty, so the second lookup is the bare root. Example: root
                // "kor" with ending "o" becomes "e", and the lookups are "+kore", "+kora", "+kora"
                // and "+kor".
                switch (speachEnd)
                {
                    case "e":
                        secondSpeachEnd = "a";
                        break;

                    case "a":
                        secondSpeachEnd = "e";
                        break;

                    case "":
                        secondSpeachEnd = "e";
                        break;

                    default:
                        break;
                }

                var resultPureVariant = translator.FindTranslations("+" + root + speachEnd, dictionary, true);
                var resultSecondVariant = translator.FindTranslations("+" + root + secondSpeachEnd, dictionary, true);
                var resultAVariant = translator.FindTranslations("+" + root + "a", dictionary, true);
                var resultRootVariant = translator.FindTranslations("+" + root, dictionary, true);

                if (secondSpeachEnd == "e" && speachEnd == "")
                {
                    resultAVariant = translator.FindTranslations("+" + root + "a", dictionary, true);
                }

                isReqireSpeach = false;

                string translatedRoot = "";

                if (resultPureVariant.Item2.Count > 0)
                {
                    translatedRoot = resultPureVariant.Item2[0];
                    return translatedRoot;
                }
                else if (resultSecondVariant.Item2.Count > 0)
                {
                    isReqireSpeach = true;
                    translatedRoot = resultSecondVariant.Item2[0];
                    return translatedRoot;
                }
                else if (resultAVariant.Item2.Count > 0)
                {
                    isReqireSpeach = true;
                    translatedRoot = resultAVariant.Item2[0];
                    return translatedRoot;
                }
                else if (resultRootVariant.Item2.Count > 0)
                {
                    isReqireSpeach = true;
                    translatedRoot = resultRootVariant.Item2[0];
                    return translatedRoot;
                }
                else
                {
                    isReqireSpeach = true;
                    return root;
                }
            }

            /// <summary>
            /// Each caseDictionary entry holds a suffix text and a preposition. These are gathered
            /// in parallel and joined with spaces into Item1 and Item2. Unknown suffixes are
            /// skipped, and result serves only as the out target.
            /// </summary>
            public Tuple<string, string> TranslateCaseSuffixes(List<string> caseSuffixes)
            {
                Storage storage = new Storage();
                List<string> suffixes = new List<string>();
                List<string> preposition = new List<string>();
                Tuple<string, string> result = new Tuple<string, string>("", "");

                foreach (string caseSuffix in caseSuffixes)
                {
                    if (storage.caseDictionary.TryGetValue(caseSuffix, out result))
                    {
                        suffixes.Add(result.Item1);
                        preposition.Add(result.Item2);
                    }
                }

                var outputTuple = System.Tuple.Create(string.Join(" ", suffixes), string.Join(" ", preposition));
                return outputTuple;
            }

            /// <summary>
            /// Returns an empty string when the ending has no entry.
            /// </summary>
            public string TranslateEnding(string speachEnd)
            {
                Storage storage = new Storage();

                if (storage.endingsDictionary.TryGetValue(speachEnd, out var Result))
                {
                    return Result;
                }
                else return "";
            }

            /// <summary>
            /// Returns an empty string when the causal suffix has no entry.
            /// </summary>
            public string TranslateCuasal(string causalSuffix)
            {
                Storage storage = new Storage();

                if (storage.causalDictionary.TryGetValue(causalSuffix, out var Result))
                {
                    return Result;
                }
                else return "";
            }

            /// <summary>
            /// Returns an empty string when the relation ending has no entry.
            /// </summary>
            public string TranslateRelation(string relationEnd)
            {
                Storage storage = new Storage();

                if (storage.relationDictionary.TryGetValue(relationEnd, out var Result))
                {
                    return Result;
                }
                else return "";
            }

            /// <summary>
            /// Checks run in order and the first match wins: a trailing "*" gives a proper noun,
            /// "a" an adjective, a vowel or vowel plus "y" a verb, a lowercase 'c' anywhere the
            /// emotion check, and a final "w" an auxiliary part. Anything else is a noun, and words
            /// of one character or empty are pronouns. So "kca" is an adjective, not an emotion,
            /// because the "a" test comes first.
            /// </summary>
            private static string DeterminePartOfSpeech(string word, Dictionary<string, string> dictionary)
            {
                if (word.Length > 1)
                {
                    if (word.EndsWith("*"))
                    {
                        return "существительное (имя собственное)";
                    }
                    // Проверка на прилагательное, существительное или глагол по суффиксу
                    else if (word.EndsWith("a", StringComparison.OrdinalIgnoreCase))
                    {
                        return "прилагательное";
                    }
                    else if (word.EndsWith("e", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("i", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("u", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("o", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("ey", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("iy", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("uy", StringComparison.OrdinalIgnoreCase) ||
                                word.EndsWith("oy", StringComparison.OrdinalIgnoreCase))
                    {
                        return "глагол";
                    }
                    else if (word.IndexOf('c') != -1)
                    {
                        var result = DetermineEmotionPartOfSpeech(word, dictionary);
                        return result;
                    }
                    else if (word.EndsWith("w", StringComparison.OrdinalIgnoreCase))
                    {
                        return "вспомогательная часть речи";
                    }
                    else
                    {
                        return "существительное";
                    }
                }
                else
                    return "местоимение";
            }

            /// <summary>
            /// When some key differs from root only in its first vowel, this prints that key and
            /// its translation and returns null instead of a label. Only when no key does is the
            /// word called an emotion.
            /// </summary>
            private static string DetermineEmotionPartOfSpeech(string root, Dictionary<string, string> dictionary)
            {
                foreach (KeyValuePair<string, string> kv in dictionary)
                {
                    var key = kv.Key;
                    if (AreRootsSameExceptFirstVowel(root, key))
                    {
                        Console.WriteLine("\n[i]     Часть речи: эмоция");
                        Console.WriteLine("        Степень слова '" + kv.Key + "' = '" + kv.Value + "'.");
                        return null;
                    }
                }

                return "эмоция";
            }

            /// <summary>
            /// Replaces the first lowercase vowel of root with each of the first four entries
            /// VowelStrengthTable gives for it, labeled strong, weak, very strong and very weak. A
            /// root with no such vowel, or whose vowel has no table entry, yields an empty list.
            /// For "kac", each variant is "k", one table entry, then "c".
            /// </summary>
            private static List<Tuple<string, string>> GenerateEmotionVariants(string root)
            {
                var emotionForms = new List<Tuple<string, string>>();
                var storage = new Storage();

                // Разделяем строку корня на тональную гласную и остальной текст
                int vowelIndex = root.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' }); // Ищем первую гласную

                if (vowelIndex == -1)
                {
                    // Если корень не содержит гласных, то варианты не создаются
                    return emotionForms;
                }

                // Получаем тональную гласную
                char toneVowel = root[vowelIndex];

                // По уровню тональной гласной назначаем уровень эмоции
                if (storage.VowelStrengthTable.TryGetValue(toneVowel, out var variants))
                {
                    // Создаём новые корни с разными вариоциями тональной гласной
                    emotionForms.Add(Tuple.Create(root.Substring(0, vowelIndex) + variants[0] + root.Substring(vowelIndex + 1), "сильн."));
                    emotionForms.Add(Tuple.Create(root.Substring(0, vowelIndex) + variants[1] + root.Substring(vowelIndex + 1), "слаб."));
                    emotionForms.Add(Tuple.Create(root.Substring(0, vowelIndex) + variants[2] + root.Substring(vowelIndex + 1), "очень сильн."));
                    emotionForms.Add(Tuple.Create(root.Substring(0, vowelIndex) + variants[3] + root.Substring(vowelIndex + 1), "очень слаб."));
                }
                return emotionForms;
            }

            /// <summary>
            /// True when both roots have the same length, their first vowel at the same index, and
            /// are equal once that vowel is removed, yet are not identical. For example "kac" and
            /// "koc" both reduce to "kc" and match, while "kac" against itself returns false.
            /// </summary>
            private static bool AreRootsSameExceptFirstVowel(string root1, string root2)
            {
                int vowelIndex1 = root1.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });
                int vowelIndex2 = root2.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });

                // Проверяем, что корни имеют одинаковую длину и первая гласная находится на одной позиции
                if (vowelIndex1 == -1 || vowelIndex2 == -1 || root1.Length != root2.Length || vowelIndex1 != vowelIndex2)
                {
                    return false;
                }

                // Если корни абсолютно идентичны, то сравнивать бессмысленно
                if (root1 == root2)
                {
                    return false;
                }

                // Удаляем первую гласную из каждого корня
                string strippedRoot1 = root1.Remove(vowelIndex1, 1);
                string strippedRoot2 = root2.Remove(vowelIndex2, 1);

                // Сравниваем корни без первых гласных
                return strippedRoot1 == strippedRoot2;
            }
        }
    }
}
