using System.Reflection;
using WordTools.Tests;
using Xunit;

namespace WordTool.Tests;

/// <summary>Runs the first word tool's jobs on a dictionary file made in a temporary folder, which is the current folder.</summary>
public class WordToolTests : DictionaryFolderTest
{
    // The last table runs to the end of the file, with no blank line after it.
    static readonly string File2 = "# Словарь\n" + Table("Существительные (и местоимения)", "kal=дом", "nam=человек", "kalokis=хозяин", "tam=вода") +
        Table("Глаголы", "tame=пить") + Table("Прилагательные", "bela=красивый") + Table("Эмоции", "cam=радость") + Table("Прочее", "sow=тоже");

    public WordToolTests() : base("Словарь2.md", File2) { }

    static object Call(string name, params object[] args) => typeof(Program)
        .GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
        .Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(null, args);

    static Dictionary<string, string> Load() => (Dictionary<string, string>)Call("LoadDictionary", "Словарь2.md");

    static void RunInTerminal(string keys) => RunInTerminal(typeof(Program).Assembly, keys);

    [Fact]
    public void AddTranslationSavesTheChosenRootNewLastTableWordAndConflictChoice()
    {
        // 1 on the affix menu keeps the root "nim", 8 saves it; "baw" goes to the last table; "tam" gets a new translation by choice 1
        RunInTerminal("1lonimok\r18малыш\rbaw\rсвязка\rtam\rморе\r1exit\r7");
        var d = Load();
        Assert.Equal("малыш", d["nim"]);
        Assert.False(d.ContainsKey("lonimok"));
        Assert.Equal("связка", d["baw"]);
        Assert.Equal("море", d["tam"]);

        // on the first run there is no dictionary file yet
        File.Delete("Словарь2.md");
        RunInTerminal("1baw\rсвязка\rexit\r7");
        Assert.Equal("связка", Load()["baw"]);
    }

    [Theory]
    [InlineData("kal", "существительное")]
    [InlineData("kal*", "существительное (имя собственное)")]
    [InlineData("tamey", "глагол")]
    [InlineData("bela", "прилагательное")]
    [InlineData("cot", "эмоция")]
    [InlineData("cem", null)] // a degree of "cam"
    [InlineData("baw", "вспомогательная часть речи")]
    [InlineData("k", "местоимение")]
    public void PartOfSpeechFollowsTheEnding(string word, string expected) =>
        Assert.Equal(expected, Call("DeterminePartOfSpeech", word, Load()));

    [Fact]
    public void LookupMatchesPartsExactlyWithPlusAndEmotionDegrees()
    {
        var find = (string w) => ((Tuple<List<string>, List<string>>)Call("FindTranslations", w, Load())).Item1;
        Assert.Equal(new[] { "kal", "kalokis" }, find("kal"));
        Assert.Equal(new[] { "kal" }, find("+kal"));
        Assert.Equal(new[] { "cem" }, find("+сильный радость"));
    }

    [Fact]
    public void MorphologySplitsAffixesAndFindsRootsHoldingACaseSuffix()
    {
        var split = (string w) => (Tuple<string, List<string>, List<string>, string, string, string>)Call("ExtractAffixes", w, Load());
        var a = split("lonimok");
        Assert.Equal(("nim", "lo", "ok"), (a.Item1, string.Join(",", a.Item2), string.Join(",", a.Item3)));
        var b = split("lokalokis");
        Assert.Equal(("kalokis", "lo", ""), (b.Item1, string.Join(",", b.Item2), string.Join(",", b.Item3)));
    }

    [Fact]
    public void PhraseTranslatorAppendsThePhraseWithEachWordInItsCaseAndTheAdaptedTranslation()
    {
        RunInTerminal("5Nam kalod\rчеловек из дома\rexit\r7");
        Assert.Equal(@"| Nam kalod | \ *человек* \ [от] *дом*  | человек из дома |" + "\n", File.ReadAllText("Разметка.md"));
    }

    [Fact]
    public void RhymeStructureGivesSoundClasses() =>
        Assert.Equal("TAN NA", typeof(Program).GetNestedType("Symbol", BindingFlags.NonPublic).GetMethod("Voice").Invoke(null, ["kan lo"]));
}
