/*
 * Holds the fixed affix tables that Sengen draws from when building words and that Toolbox uses
 * for emotional root variants. Most tables map an affix string to a Russian gloss. The case table
 * instead maps to a pair of a question and an abbreviated case name, and the vowel table maps a
 * vowel to four replacement vowels. These are instance fields, so each new Storage builds its own
 * copies. Readonly fixes only the references, not the contents.
 */
using System;
using System.Collections.Generic;

namespace dictionary {
    public class Storage
    {
        /// <summary>
        /// Word prepends up to two of these keys. "e", "u" and "i" also serve as verb endings, so
        /// the same letters carry different glosses at the start and the end of a word.
        /// </summary>
        public readonly Dictionary<string, string> prefixesDictionary = new Dictionary<string, string>
                {
                    { "e", "часто" },
                    { "u", "обычно" },
                    { "i", "редко" },
                    { "ho", "вечно" },
                    { "he", "вечно часто" },
                    { "hi", "вечно редко" },
                    { "hu", "вечно обычно" },
                    { "lo", "в прошлом" },
                    { "le", "в прошлом часто" },
                    { "li", "в прошлом редко" },
                    { "lu", "в прошлом обычно" },
                    { "mo", "в будущем" },
                    { "me", "в будущем часто" },
                    { "mi", "в будущем редко" },
                    { "mu", "в будущем обычно" },
                    { "je", "почти постоянно" },
                    { "ke", "обычно" },
                    { "we", "не очень часто" },
                    { "ne", "иногда" },
                    { "gze", "непредсказуемо" },
                    { "ve", "возможно?" },
                    { "re", "одновременно" },
                    { "se", "продолжительно" },
                    { "de", "совершено" }
                };

        /// <summary>
        /// Every case key has two letters. Word gives "ok" a keep chance of 1 and reverses a draw
        /// whose list begins with "ok".
        /// </summary>
        public readonly Dictionary<string, Tuple<string, string>> caseDictionary = new Dictionary<string, Tuple<string, string>>
                {
                    { "ok", Tuple.Create("кого? что?", "пассив. п.") },
                    { "ah", Tuple.Create("более", "больш. п.") },
                    { "ig", Tuple.Create("менее", "меньш. п.") },
                    { "ev", Tuple.Create("это(т)", "указ. п.") },
                    { "ab", Tuple.Create("когда?", "врем. п.") },
                    { "ih", Tuple.Create("как? сколько?", "свойств. п.") },
                    { "en", Tuple.Create("с", "совмест. п.") },
                    { "if", Tuple.Create("после", "послед. п.") },
                    { "ox", Tuple.Create("до", "предыд. п.") },
                    { "om", Tuple.Create("к", "направ. п.") },
                    { "ob", Tuple.Create("от", "относ. п.") },
                    { "uj", Tuple.Create("на чём?", "местн. п.") },
                    { "ep", Tuple.Create("в", "вмест. п.") },
                    { "il", Tuple.Create("на кого?", "целев. п.") },
                    { "ir", Tuple.Create("из-за кого?", "причин. п.") },
                    { "us", Tuple.Create("кому? чему?", "дат. п.") },
                    { "et", Tuple.Create("чей?", "принадлеж. п.") },
                    { "uz", Tuple.Create("который", "признак. п.") }
                };

        /// <summary>
        /// Cause keys are three letters ending in "n". Word puts one between the verb stem and its
        /// ending for about a quarter of verbs.
        /// </summary>
        public readonly Dictionary<string, string> causalDictionary = new Dictionary<string, string>
                {
                    { "oan", "просто так" },
                    { "ain", "случайно" },
                    { "ien", "намеренно" },
                    { "aon", "из добра" },
                    { "ean", "неизвестно" },
                    { "uon", "принудительно" },
                    { "oun", "из необходимости" },
                    { "iun", "из злобы" },
                    { "ion", "из-за ситуации" },
                    { "ian", "из-за традиций/по привычке" },
                    { "ein", "ведь способен" }
                };

        /// <summary>
        /// Toolbox treats a word ending in any of these keys as a verb. Word weights "i", "u" and
        /// "o" three times heavier than the rest.
        /// </summary>
        public readonly Dictionary<string, string> endingsDictionary = new Dictionary<string, string>
                {
                    { "e", "" },
                    { "i", "я" },
                    { "u", "ты" },
                    { "o", "оно" },
                    { "ey", "обезличенный приказ" },
                    { "iy", "приказ себе" },
                    { "uy", "приказ тебе" },
                    { "oy", "приказ ему" }
                };

        /// <summary>
        /// One of these is appended to about one word in ten, after every other suffix.
        /// </summary>
        public readonly Dictionary<string, string> relationDictionary = new Dictionary<string, string>
                {
                    { "is", "уваж." },
                    { "ez", "презрит." },
                    { "af", "ласк." },
                    { "ov", "груб." },
                    { "od", "устраш." },
                    { "adw", "гипербол." },
                    { "its", "литотич." }
                };

        /// <summary>
        /// Each row lists the four other vowels in the order GenerateEmotionVariants reads as
        /// strong, weak, very strong and very weak. For 'a', the root "cat" gives "cet", "cit",
        /// "cut" and "cot".
        /// </summary>
        public readonly Dictionary<char, char[]> VowelStrengthTable = new Dictionary<char, char[]>
 {
     { 'a', new[] { 'e', 'i', 'u', 'o' } },
     { 'e', new[] { 'a', 'i', 'u', 'o' } },
     { 'i', new[] { 'o', 'u', 'e', 'a' } },
     { 'o', new[] { 'i', 'a', 'u', 'e' } },
     { 'u', new[] { 'i', 'a', 'e', 'o' } }
 };
    }
}
