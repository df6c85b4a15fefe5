/*
 * Carries one dictionary word with its spelling, picture and audio references, and the lists of
 * translations and example sentences that are stored in separate tables under the same Id.
 */
using System.Collections.Generic;

namespace Dictionary
{
    public class WordItem
    {
        public string Id { get; set; }
        public string AudioId { get; set; }
        public string Word { get; set; }
        public string Picture { get; set; }
        public string Spell { get; set; }
        public List<WordTranslation> Translations { get; set; }
        public List<ExampleSentence> ExampleSentences { get; set; }
        public bool NewWord { get; set; }
        public string Remark1 { get; set; }
        public string Remark2 { get; set; }
    }
}
