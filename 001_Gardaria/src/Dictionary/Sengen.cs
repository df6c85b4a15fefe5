/*
 * Generates random sentences in the constructed language, building each word from a random
 * dictionary root plus randomly chosen affixes. Sentence clears the two static suffix buffers,
 * calls Word once, and then calls it again up to maxLength − 1 times, each time with probability
 * 0.5. Word reloads the dictionary on every call and classifies the picked root through Toolbox.
 * It then attaches cases, causes, endings, prefixes and relations from Storage according to that
 * class. Nouns and adjectives pass case suffixes to each other through the static buffers, so
 * successive Word calls, from any Sengen instance, affect one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dictionary
{
    public class Sengen
    {
        /// <summary>
        /// Case suffixes last drawn for a noun, pronoun or emotion. A later adjective may copy them
        /// and then clears the buffer.
        /// </summary>
        private static string casesBin = "";
        /// <summary>
        /// Case suffixes last drawn for an adjective. A later noun, pronoun or emotion may copy
        /// them instead of drawing its own.
        /// </summary>
        private static string reverseCasesBin = "";
        private static string dictionaryFile = "Словарь.md";
        public string Sentence(int maxLength)
        {
            casesBin = "";
            reverseCasesBin = "";
            string sentence = Word();
            Random rnd = new Random();
            // With maxLength 4 there are three extra draws, so the sentence has one to four words.
            // A maxLength of 0 or 1 gives a single word.
            for (int i = 0; i < maxLength - 1; i++)
            {
                if (rnd.NextDouble() < 0.5)
                {
                    sentence += " " + Word();
                }
            }
            return sentence;
        }
        public  string Word()
        {
            Edit e = new Edit();
            Storage s = new Storage();
            Translator t = new Translator();
            Toolbox tb = new Toolbox();
            Random rnd = new Random();

            // Загружаем словарь
            Dictionary<string, string> dictionary = e.LoadDictionary(dictionaryFile);

            // Находим случайное слово
            Tuple<List<string>, List<string>> translations = t.FindTranslations("", dictionary, true);
            // An empty query matches every key through Contains(""), so the list holds all keys
            // plus the vowel variants of keys containing 'c'. An empty dictionary leaves the list
            // empty, and the indexing below throws.
            List<string> zekWords = translations.Item1;

            List<string> cases = s.caseDictionary.Keys.ToList();
            List<string> prefixes = s.prefixesDictionary.Keys.ToList();
            List<string> relations = s.relationDictionary.Keys.ToList();
            List<string> causes = s.causalDictionary.Keys.ToList();
            List<string> endings = s.endingsDictionary.Keys.ToList();

            string yourWord = zekWords[rnd.Next(zekWords.Count)];

            // Определяем часть речи
            string partOfSpeech = tb.DeterminePartOfSpeech(yourWord, dictionary);

            // A null class, returned for a word that is a vowel variant of another key, falls to
            // default and gets no case, cause or ending.
            switch (partOfSpeech)
            {
                case "существительное":
                case "местоимение":
                case "эмоция":
                    int amt = rnd.Next(0, 3);
                    // Reusing the adjective's cases clears the buffer, so they are copied at most
                    // once. Otherwise the new draw overwrites casesBin, even when that draw is
                    // empty.
                    if ((rnd.NextDouble() < 0.5) && (reverseCasesBin != ""))
                    {
                        yourWord += reverseCasesBin;
                        reverseCasesBin = "";
                    }
                    else
                    {
                        casesBin = AppendOrderedSubsetEqualChance(cases, amt, rnd);
                        yourWord += casesBin;
                    }
                    break;
                case "прилагательное":
                    amt = rnd.Next(0, 3);
                    // The final 'a' is cut so that cases sit between the stem and the re-added
                    // 'a'. With a filled casesBin the three branches have odds 0.5, 0.25 and 0.25.
                    // With an empty one, only the last two are possible, at 0.5 each.
                    yourWord = yourWord.Remove(yourWord.Length - 1);
                    if ((rnd.NextDouble() < 0.5) && (casesBin != ""))
                    {
                        yourWord += casesBin;
                        casesBin = "";
                        yourWord += "a";
                    }
                    else if (rnd.NextDouble() < 0.5)
                    {
                        reverseCasesBin = AppendOrderedSubsetEqualChance(cases, amt, rnd);
                        yourWord += reverseCasesBin;
                        yourWord += "a";
                    }
                    else
                        yourWord += AppendOrderedSubsetEqualChance(cases, amt, rnd) + "a";
                    break;
                case "глагол":
                    yourWord = yourWord.Remove(yourWord.Length - 1);
                    if (rnd.NextDouble() < 0.25)
                        yourWord += causes[rnd.Next(causes.Count)];
                    // Endings other than "e", "ey", "iy", "uy" and "oy" are added three times.
                    // With Storage's eight endings, "i", "u" and "o" each come up with chance 3/14
                    // and the rest with 1/14 each.
                    List<string> endingsStretched = new List<string>();
                    foreach (string end in endings)
                        if ((end == "ey") || (end == "iy") || (end == "uy") || (end == "oy") || (end == "e"))
                            endingsStretched.Add(end);
                        else
                        {
                            endingsStretched.Add(end);
                            endingsStretched.Add(end);
                            endingsStretched.Add(end);
                        }
                    yourWord += endingsStretched[rnd.Next(endingsStretched.Count)];
                    break;
                default:
                    break;
            }
            // Добавляем до 2-х субпереключательных аффиксов, если нужно
            if (rnd.NextDouble() < 0.33)
            {
                // An amt of 0 prepends nothing, and even 1 or 2 can draw no prefix at all.
                int amt = rnd.Next(0, 3);
                yourWord = AppendOrderedSubsetEqualChance(prefixes, amt, rnd) + yourWord;
            }
            if (rnd.NextDouble() < 0.1)
            {
                yourWord += relations[rnd.Next(relations.Count)];
            }
            return yourWord;
        }

        /// <summary>
        /// Keeps each item independently, at 0.1 for items in rareItems, 1 for "ok" and 0.25
        /// otherwise, then keeps at most maxCount picked at random. The result stays in list order,
        /// or reversed when the list starts with "ok". A maxCount of 0 or an empty list gives "".
        /// </summary>
        private string AppendOrderedSubsetEqualChance(List<string> orderedList, int maxCount, Random rnd)
        {
            var rareItems = new HashSet<string> { "e", "u", "i", "ke", "we", "ne", "gze", "he", "hi", "hu", "le", "li", "lu", "me", "mi", "mu", "je"};
            var list = new List<KeyValuePair<int, string>>();
            for (int i=0; i<orderedList.Count; i++)
            {
                string s = orderedList[i];
                double chance = 0.25;
                if (rareItems.Contains(s))
                    chance = 0.1;
                if (s == "ok")
                {
                    chance = 1;
                }
                if (rnd.NextDouble() < chance)
                {
                    list.Add(new KeyValuePair<int, string>(i, s));
                }
            }
            if (list.Count > maxCount)
            {
                // Random sort keys shuffle the picks before trimming, so any kept item can be
                // dropped, "ok" included.
                list = list.OrderBy(x => rnd.Next()).Take(maxCount).ToList();
            }
            // Sorting by original index undoes the shuffle. Example with a list that begins with
            // "ok" and maxCount 2: ok, ah and uz are kept, the shuffle keeps ok and uz, sorting
            // gives ok, uz, and the reversal yields "uzok".
            list.Sort((a, b) => a.Key.CompareTo(b.Key));
            if (orderedList.Count > 0 && orderedList[0] == "ok")
            {
                list.Reverse();
            }
            string combined = "";
            foreach (KeyValuePair<int, string> pair in list)
            {
                combined += pair.Value;
            }
            return combined;
        }
    }
}
