/*
 * A contract for listing dictionary words by keyword, either all words or only new ones, and for
 * saving one WordItem.
 */
using System.Collections.Generic;

namespace Dictionary
{
    public interface IDictionary
    {
        List<WordItem> ListWords(string keywords, bool match);
        List<WordItem> ListNewWords(string keywords, bool match);
        void SaveWord(WordItem wordItem);
    }
}
