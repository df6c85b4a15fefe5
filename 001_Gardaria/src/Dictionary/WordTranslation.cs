/*
 * Holds one translation of a word with its Grammar text, the pair of values that
 * ADD_WORD_TRANSLATION inserts.
 */
namespace Dictionary
{
    public class WordTranslation
    {
        public WordTranslation(string grammar, string translation)
        {
            Grammar = grammar;
            Translation = translation;
        }

        public string Grammar { get; set; }
        public string Translation { get; set; }
    }
}
