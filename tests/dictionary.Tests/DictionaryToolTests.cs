/*
 * Tests the second word tool on the dictionary file the base class writes into a temporary current
 * folder. Some tests call the tool's classes directly. Others type keys into the program running
 * in a terminal and then read the written dictionary back through Load.
 */
using dictionary;
using WordTools.Tests;
using Xunit;

namespace dictionary.Tests;

/// <summary>Runs the second word tool's jobs on a dictionary file made in a temporary folder, which is the current folder.</summary>
public class DictionaryToolTests : DictionaryFolderTest
{
    /// <summary>
    /// Seven nouns and verbs across five tables; the emotions table is last and has no blank line
    /// after it.
    /// </summary>
    static readonly string File1 = "# Словарь\n" + Table("Существительные (и местоимения)", "kal=дом", "nam=человек", "kalokis=хозяин", "tam=вода") +
        Table("Глаголы", "tame=пить") + Table("Прилагательные", "bela=красивый") + Table("Эмоции", "cam=радость");

    public DictionaryToolTests() : base("Словарь.md", File1) { }

    /// <summary>
    /// A new Edit reads the file each time, so every call sees what the last run wrote.
    /// </summary>
    static Dictionary<string, string> Load() => new Edit().LoadDictionary("Словарь.md");

    static void RunInTerminal(string keys) => RunInTerminal(typeof(Edit).Assembly, keys);

    [Fact]
    public void AddTranslationWithAutoCompleteThenCleanByHandAndFillUp()
    {
        // "dore" = "да" is shorter than a verb ending; Y completes it, CLEANBYHAND rewrites "dor" and skips "dora"
        RunInTerminal("1dore\rда\rYCLEANBYHAND\rслово да\r\rx1SUPERSECRETCODE\rx7");
        // Besides the typed words, the file now holds generated forms marked for manual
        // translation, such as the verb "kale" built from "дом".
        var d = Load();
        Assert.Equal("да", d["dore"]);
        Assert.Equal("слово да", d["dor"]);
        Assert.Equal("даный (требуется ручной перевод)", d["dora"]);
        Assert.Equal("домить (требуется ручной перевод)", d["kale"]);

        // on the first run there is no dictionary file yet
        File.Delete("Словарь.md");
        // With no file present, the first added word creates the dictionary.
        RunInTerminal("1baw\rсвязка\rxexit\r7");
        Assert.Equal("связка", Load()["baw"]);
    }

    /// <summary>
    /// The ending decides the part of speech: "tamey" is a verb, "cem" has none because it is a
    /// degree of "cam", and the single letter "k" is a pronoun.
    /// </summary>
    [Theory]
    [InlineData("kal", "существительное")]
    [InlineData("tamey", "глагол")]
    [InlineData("bela", "прилагательное")]
    [InlineData("cot", "эмоция")]
    [InlineData("cem", null)] // a degree of "cam"
    [InlineData("k", "местоимение")]
    public void PartOfSpeechFollowsTheEnding(string word, string expected) =>
        Assert.Equal(expected, new Toolbox().DeterminePartOfSpeech(word, Load()));

    [Fact]
    public void LookupMatchesPartsExactlyWithPlusAndEmotionDegrees()
    {
        // Item1 lists matched words. A bare word also matches words that contain it, a '+' asks
        // for an exact match, and "+сильный радость" finds the emotion degree "cem".
        var find = (string w) => new Translator().FindTranslations(w, Load(), true).Item1;
        Assert.Equal(new[] { "kal", "kalokis" }, find("kal"));
        Assert.Equal(new[] { "kal" }, find("+kal"));
        Assert.Equal(new[] { "cem" }, find("+сильный радость"));
    }

    [Fact]
    public void MorphologySplitsAffixesAndFindsRootsHoldingACaseSuffix()
    {
        // Item1 is the root, Item2 the prefixes and Item3 the suffixes. "lokalokis" keeps
        // "kalokis" whole as its root because that word is in the dictionary.
        var split = (string w) => new Morpheme.Extract().ExtractAffixes(w, Load());
        var a = split("lonimok");
        Assert.Equal(("nim", "lo", "ok"), (a.Item1, string.Join(",", a.Item2), string.Join(",", a.Item3)));
        var b = split("lokalokis");
        Assert.Equal(("kalokis", "lo", ""), (b.Item1, string.Join(",", b.Item2), string.Join(",", b.Item3)));
    }

    [Fact]
    public void PhraseTranslatorAppendsThePhraseWithItsCapitalisedWordsAndTheAdaptedTranslation()
    {
        // In this tool key 4 opens the phrase translator, which appends one table row to
        // Разметка.md.
        RunInTerminal("4Nam kalod\rчеловек из дома\rexit\r7");
        Assert.Equal(@"| Nam kalod | \ *человек* \ *дом* {устраш.}  | человек из дома |" + "\n", File.ReadAllText("Разметка.md"));
    }

    [Fact]
    public void RhymesScoreAtLeastSixtyPercentBestLast()
    {
        var rhymes = new Rhyme().RhymeGen("tam", Load()).Item2;
        // TAN: "kal" and "tam" 3/3, "tame" and "bela" TANA 3/4, "nam" NAN and "cam" SAN 2/3; "kalokis" TANATAS 3/7 is left out
        Assert.Equal(new[] { "bela", "cam", "kal", "nam", "tam", "tame" }, rhymes.Order());
        // The last two are the full 3/3 matches, because the list ends with the best scores.
        Assert.Equal(new[] { "kal", "tam" }, rhymes.TakeLast(2).Order());
        // Convert turns a word into its string of sound classes; "tsam" gives the three classes
        // "CAN".
        Assert.Equal("CAN", new Rhyme().Convert("tsam"));
    }

    [Fact]
    public void SentenceWordsKeepTheirPartOfSpeech()
    {
        // The dictionary is replaced by adjectives only, so every generated word should be built
        // on an adjective.
        File.WriteAllText("Словарь.md", "# Словарь\n" + Table("Прилагательные", "bela=красивый"));
        for (int i = 0; i < 40; i++)
        {
            var words = new Sengen().Sentence(3).Split(' ');
            Assert.InRange(words.Length, 1, 3);
            // Removes the first relation ending the word has, from the order of the relation keys;
            // a word with none is left as it is.
            var relation = (string w) => new Storage().relationDictionary.Keys.FirstOrDefault(w.EndsWith) ?? "";
            // What remains must end in "a", as "bela" does.
            Assert.All(words, w => Assert.EndsWith("a", w[..^relation(w).Length]));
        }
    }
}
