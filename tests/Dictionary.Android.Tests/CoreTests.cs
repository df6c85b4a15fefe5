/*
 * Runs DictionaryDatabase.GetTranslations on the small English dictionary that TestDictionary
 * writes, checking prefix matching, case and diacritic folding, merged translation rows, grammar
 * text, the count limit per direction and cancellation. A second class checks how
 * LocalizationManager falls back between languages. xUnit creates a new instance for each test, so
 * each test gets a fresh folder and an open database, and Dispose closes it.
 */
using System.ComponentModel;
using Dictionary.Core;
using Xunit;

namespace Dictionary.Android.Tests;

public class DictionaryDatabaseTests : IDisposable
{
    readonly DictionaryDatabase database;

    /// <summary>
    /// NewFolder replaces DictionaryManager.Instance before English is read from it, and the file
    /// is written at English's destination path before OpenDatabase runs.
    /// </summary>
    public DictionaryDatabaseTests()
    {
        TestDictionary.NewFolder();
        TestDictionary.Write(TestDictionary.English.GetDestinationPath());
        database = new DictionaryDatabase(TestDictionary.English);
        database.OpenDatabase();
    }

    public void Dispose() => database.CloseDatabase();

    /// <summary>
    /// Keeps the source terms in the order GetTranslations returned them.
    /// </summary>
    static string[] Terms(List<TermTranslation> r) => r.Select(t => t.SourceTerm.Term).ToArray();

    [Fact]
    public void NativeSearchMatchesCzechPrefixWithGrammarAndDropsTermsWithoutTranslation()
    {
        var r = database.GetTranslations("pe", 10, TranslationDirectionEnum.Native, null);
        // The result is sorted first, so the order of the two matches is not checked. "pero" also
        // starts with "pe", but it has no translation row, so its absence shows that such terms
        // are dropped.
        Assert.Equal(new[] { "pejsek", "pes" }, Terms(r).Order());
        var pes = r.Single(t => t.SourceTerm.Term == "pes");
        // two translation rows to "dog" give one entry
        Assert.Equal("dog", pes.TranslationsText);
        // Grammar1 stores "dog|dogs", so "|" comes out as "•", after a leading newline.
        Assert.Equal("\ndog•dogs", pes.TranslationInfos[0].GrammarText);
        Assert.Equal("en", pes.DictionaryId);
    }

    [Fact]
    public void OppositeSearchIgnoresCaseAndNumbersSeveralTranslations()
    {
        // Translation rows (5, 5) and (5, 6) give "Czech" two numbered entries, and the first
        // row's comment "person" shows in brackets.
        var r = database.GetTranslations("CZE", 10, TranslationDirectionEnum.Opposite, null);
        var czech = Assert.Single(r);
        Assert.Equal("1. Čech\n2. čeština", czech.TranslationsText);
        Assert.Equal("(person)", czech.TranslationInfos[0].GrammarText);
    }

    [Fact]
    public void DiacriticsAreIgnoredInBothTheKeywordAndTheTerms()
    {
        Assert.Equal(new[] { "dům" }, Terms(database.GetTranslations("dum", 10, TranslationDirectionEnum.Native, null)));
        Assert.Equal(new[] { "Čech", "čeština" }, Terms(database.GetTranslations("ČE", 10, TranslationDirectionEnum.Native, null)));
        // "dům|domu;domě" shows that ";" in the stored grammar becomes a newline.
        Assert.Equal("\ndům•domu\ndomě", database.GetTranslations("house", 1, TranslationDirectionEnum.Opposite, null)[0].TranslationInfos[0].GrammarText);
    }

    [Fact]
    public void BothMergesDirectionsSortedAndCountLimitsEachDirection()
    {
        // Native "d" matches only "dům", and opposite "d" matches dog, doggy and dot; merged and
        // sorted they give four terms.
        var both = database.GetTranslations("d", 10, TranslationDirectionEnum.Both, null);
        Assert.Equal(new[] { "dog", "doggy", "dot", "dům" }, Terms(both));
        // "do" matches three English terms, and the count of 2 cuts them to two.
        Assert.Equal(2, database.GetTranslations("do", 2, TranslationDirectionEnum.Opposite, null).Count);
        Assert.Empty(database.GetTranslations("", 10, TranslationDirectionEnum.Native, null));
    }

    [Fact]
    public void CancellationStopsTheSearch()
    {
        var r = database.GetTranslations("d", 10, TranslationDirectionEnum.Both, (s, e) => e.Cancel = true);
        Assert.Empty(r);
        // asked counts the handler's calls, so the first two calls let the search go on and every
        // later call cancels it.
        int asked = 0;
        // cancelled after the first term started: the rest come back untranslated and are dropped
        r = database.GetTranslations("do", 10, TranslationDirectionEnum.Opposite, (s, e) => e.Cancel = ++asked > 2);
        Assert.Equal(new[] { "dog" }, Terms(r));
    }
}

public class LocalizationTests
{
    [Fact]
    public void LanguageFileOverridesDefaultAndMissingKeyGivesMarker()
    {
        // "xx" gives the default texts; "cs" replaces them, and a key missing from both yields "?"
        // + key + "?" + language.
        var lm = new LocalizationManager();
        lm.SetLanguage("xx");
        Assert.Equal("About", lm.GetText("About"));
        Assert.Contains(Environment.NewLine, lm.GetText("AboutText"));
        lm.SetLanguage("cs");
        Assert.Equal("O aplikaci", lm.GetText("About"));
        Assert.Equal("?NoSuchKey?cs", lm.GetText("NoSuchKey"));
    }
}
