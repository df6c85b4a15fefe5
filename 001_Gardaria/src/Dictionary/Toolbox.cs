/*
 * Classifies a word by its ending and builds emotional forms of a root by swapping its first
 * vowel. DeterminePartOfSpeech tests the endings first, then the letter 'c'. Only for 'c' words
 * does it ask DetermineEmotionPartOfSpeech, which compares the word with every dictionary key
 * through AreRootsSameExceptFirstVowel. GenerateEmotionVariants produces exactly the kind of form
 * that this comparison recognizes, using Storage's vowel table.
 */
using System;
using System.Collections.Generic;

namespace dictionary
{
    public class Toolbox
    {
        /// <summary>
        /// The ending tests run before the 'c' test, so a 'c' word ending in 'a' or a verb ending
        /// is classed by that ending. All tests ignore case. Example: "ca" is an adjective, while
        /// "cat" goes on to the emotion check.
        /// </summary>
        public string DeterminePartOfSpeech(string word, Dictionary<string, string> dictionary)
        {
            if (word.Length > 1)
            {
                if (word.EndsWith("a", StringComparison.OrdinalIgnoreCase))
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
                else if (word.ToLower().IndexOf('c') != -1)
                {
                    string emot = DetermineEmotionPartOfSpeech(word, dictionary);
                    return emot;
                }
                else
                {
                    return "существительное";
                }
            }
            // Any word of zero or one character gets the pronoun label. A null word throws on
            // Length.
            return "местоимение";
        }

        /// <summary>
        /// Returns null when the word is a first-vowel variant of some key, that is, a generated
        /// emotional form rather than a root. Keys are lowercased here, but the word is not.
        /// </summary>
        private static string DetermineEmotionPartOfSpeech(string root, Dictionary<string, string> dictionary)
        {
            foreach (KeyValuePair<string, string> entry in dictionary)
            {
                string key = entry.Key.ToLower();

                if (AreRootsSameExceptFirstVowel(root, key))
                {
                    return null;
                }
            }
            return "эмоция";
        }

        /// <summary>
        /// Example: "cat" and "cot" both have length 3 and their first vowel at index 1. Removing
        /// that vowel leaves "ct" in both, so the result is true. Only lowercase vowels are
        /// searched.
        /// </summary>
        private static bool AreRootsSameExceptFirstVowel(string root1, string root2)
        {
            // Находим первые гласные в каждой строке
            int vowelIndex1 = root1.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });
            int vowelIndex2 = root2.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });

            // Проверяем, что гласные найдены и строки имеют одинаковую длину после удаления первого гласного
            if (vowelIndex1 == -1 || vowelIndex2 == -1 || root1.Length != root2.Length || vowelIndex1 != vowelIndex2)
            {
                return false;
            }

            // Если строки одинаковые, то исключаем этот случай
            if (root1 == root2)
            {
                return false;
            }

            // Удаляем первый гласный в обоих строках и сравниваем оставшуюся часть
            string strippedRoot1 = root1.Remove(vowelIndex1, 1);
            string strippedRoot2 = root2.Remove(vowelIndex2, 1);

            return strippedRoot1 == strippedRoot2;
        }
        /// <summary>
        /// Yields four forms in the order strong, weak, very strong, very weak. Returns an empty
        /// list when the root has no lowercase vowel.
        /// </summary>
        public List<Tuple<string, string>> GenerateEmotionVariants(string root)
        {
            List<Tuple<string, string>> emotionVariants = new List<Tuple<string, string>>();
            Storage s = new Storage();

            // Определяем индекс первой гласной в корне
            int vowelIndex = root.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });

            if (vowelIndex == -1)
            {
                // Если гласных нет, возвращаем пустой список
                return emotionVariants;
            }

            // Извлекаем первую гласную из корня
            char vowel = root[vowelIndex];

            // Проверяем, есть ли гласная в таблице важности
            if (s.VowelStrengthTable.TryGetValue(vowel, out char[] sequence))
            {
                // Создаем варианты покраски корня для каждого набора
                emotionVariants.Add(Tuple.Create(root.Substring(0, vowelIndex) + sequence[0] + root.Substring(vowelIndex + 1), "сильн."));
                emotionVariants.Add(Tuple.Create(root.Substring(0, vowelIndex) + sequence[1] + root.Substring(vowelIndex + 1), "слаб."));
                emotionVariants.Add(Tuple.Create(root.Substring(0, vowelIndex) + sequence[2] + root.Substring(vowelIndex + 1), "очень сильн."));
                emotionVariants.Add(Tuple.Create(root.Substring(0, vowelIndex) + sequence[3] + root.Substring(vowelIndex + 1), "очень слаб."));
            }

            return emotionVariants;
        }

    }  
}
