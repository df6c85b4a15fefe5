/*
 * Holds one example sentence and its translation, the Text and Translation values that
 * ADD_EXAMPLE_SENTENCE inserts.
 */
namespace Dictionary
{
    public class ExampleSentence
    {
        public ExampleSentence(string text, string translation)
        {
            Text = text;
            Translation = translation;
        }

        public string Text { get; set; }
        public string Translation { get; set; }
    }
}
