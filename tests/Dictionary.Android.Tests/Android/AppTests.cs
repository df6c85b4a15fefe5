/*
 * Drives the dictionary app's MainActivity the way a user would, through Phone and the launcher's
 * screen. Each step either taps a numbered line found by its text or runs a command, then pumps
 * the main thread and checks the printed screen. Device state is reached statically, so each test
 * relies on Phone.Dispose to stop the top activity and assert that no errors were recorded.
 * Downloads come from local servers gated by events, so the progress and failure screens can be
 * checked mid-download. The last test runs the launcher as its own process so that it can set the
 * device's language.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AndroidStandIn;
using Dictionary.Core;
using Xunit;

namespace Dictionary.Android.Tests;

/// <summary>The app's jobs as a user does them on the launcher.</summary>
public class AppTests
{
    [Fact]
    public void StartOpensTheFirstDictionaryOnItsDownloadPageOrOnItsSearchPageOnceDownloaded()
    {
        using var phone = new Phone();
        // Without en.db3 the first dictionary opens on its download page; once WithEnglish writes
        // the file into the same folder, a restart opens the search page with its field focused
        // ("field*").
        var start = phone.Start();
        Assert.Contains("English", start);
        Assert.Contains("] Buy", start);
        Device.Stop();
        phone.WithEnglish();
        Assert.Contains("] field*:", phone.Start());
        // a search from another app that names no dictionary opens the first one
        Device.Launch(new global::Android.Content.Intent(phone.Activity, typeof(MainActivity)) { Action = "cz.cydalin.dictionary.search" });
        // Do pumps the main thread for the launched intent with a 100 ms quiet period, then
        // returns the printed screen.
        Assert.Contains("] field*:", phone.Do("wait 100"));
    }

    [Fact]
    public void MenuButtonOpensAndClosesTheMenuWhoseItemsOpenTheirPages()
    {
        using var phone = new Phone();
        phone.Start();
        var menu = phone.Tap("Menu");
        Assert.Contains("] Russian", menu);
        Assert.Contains("] About", menu);
        // A second tap on Menu closes it, so its items are no longer tappable.
        Assert.DoesNotContain("] Russian", phone.Tap("Menu"));
        phone.Tap("Menu");
        var german = phone.Tap("German");
        Assert.DoesNotContain("] About", german);
        Assert.Contains("The German dictionary is sold in the store.", german);
        phone.Tap("Menu");
        Assert.Contains("A dictionary between Czech and five languages.", phone.Tap("About"));
    }

    [Fact]
    public void AboutRefusesAnEmptyPromoCodeAndEveryOther()
    {
        using var phone = new Phone().WithEnglish();
        phone.Start();
        phone.Do("type pes");
        phone.Tap("Menu");
        phone.Tap("About");
        Assert.Contains("Enter a promo code.", phone.Tap("Unlock"));
        // OK dismisses the dialog before the next code is typed.
        phone.Tap("OK");
        phone.Do("type FREE-2024");
        Assert.Contains("The promo code is not valid.", phone.Tap("Unlock"));
        // After the dialog closes, the field still holds the refused code and the focus.
        Assert.Contains("] field*: FREE-2024", phone.Tap("OK"));
    }

    [Fact]
    public void PurchaseIsRefusedUnpaidAndADictionaryMarkedBoughtDownloadsWithProgressThenOpensItsSearch()
    {
        using var phone = new Phone();
        phone.Start();
        phone.Tap("Menu");
        phone.Tap("German");
        var refused = phone.Tap("Buy");
        // The billing stub refuses the purchase and adds a notice, which Print shows as a "*"
        // line; the page still offers Buy.
        Assert.Contains("the purchase of dictionary_de is refused", refused);
        Assert.Contains("] Buy", refused);

        // The served bytes are read back from a written dictionary so that the server sends
        // exactly a real file.
        var served = Path.Combine(phone.Folder, "served.db3");
        TestDictionary.Write(served);
        var body = File.ReadAllBytes(served);
        using var http = TestDictionary.Serve();
        var first = new ManualResetEventSlim();
        var rest = new ManualResetEventSlim();
        // The server expects one request for /de.db3, declares the full length, and sends the
        // first 1000 bytes, then the rest, each after its event is set. Each wait is capped at 10
        // s so a failing test cannot hold the server forever.
        var serving = Task.Run(() => {
            var ctx = http.GetContext();
            Assert.Equal("/de.db3", ctx.Request.Url.AbsolutePath);
            ctx.Response.ContentLength64 = body.Length;
            first.Wait(10000);
            ctx.Response.OutputStream.Write(body, 0, 1000);
            ctx.Response.OutputStream.Flush();
            rest.Wait(10000);
            ctx.Response.OutputStream.Write(body, 1000, body.Length - 1000);
            ctx.Response.Close();
        });

        // Marking the item owned bypasses the refusing billing stub, so the page offers Download.
        phone.Activity.OwnedItems.Add("dictionary_de");
        phone.Tap("Menu");
        phone.Tap("German");
        Assert.Contains("Downloading the German dictionary", phone.Tap("Download"));
        first.Set();
        // The expected percentage uses integer division: a body of 8192 bytes gives 100000 / 8192
        // = 12, shown as "progress: 12 / 100".
        Assert.True(MainThread.PumpUntil(() => phone.Screen.Contains($"progress: {1000 * 100 / body.Length} / 100")));
        rest.Set();
        Assert.True(MainThread.PumpUntil(() => phone.Screen.Contains("] field*:")));
        // Waiting on the task rethrows any assertion that failed inside the server.
        serving.Wait();
        Assert.Contains("] pes | dog", phone.Do("type pes"));
    }

    [Fact]
    public void TypingShowsTranslationsInTheChosenDirectionAndAResultOpensItsDetail()
    {
        using var phone = new Phone().WithEnglish();
        phone.Start();
        // The default direction searches Czech words, so "d" finds dům but not dog.
        var czech = phone.Do("type d");
        Assert.Contains("] dům | house", czech);
        Assert.DoesNotContain("dog", czech);
        var english = phone.Tap("English");
        Assert.Contains("] dog | pes", english);
        Assert.DoesNotContain("dům", english);
        var both = phone.Tap("Both");
        Assert.Contains("] dot | tečka", both);
        Assert.Contains("] dům | house", both);
        // Tap matches the text at the start of the line after "[n] ", so a row's leading words are
        // enough.
        var detail = phone.Tap("dům | house");
        Assert.Contains("(Translation)", detail);
        Assert.Contains("house", detail);
    }

    [Fact]
    public void DetailShowsGrammarSpeaksAndItsRelatedTermsOpenTheirOwnDetail()
    {
        using var phone = new Phone().WithEnglish();
        phone.Start();
        phone.Do("type pes");
        Assert.Contains("dog | dog•dogs", phone.Tap("pes | dog"));
        // The speaker is a clickable view inside the row, listed as "  -> " with its image or id
        // name; tapping it adds a speech notice naming the language.
        Assert.Contains("speaks (en): dog", phone.Tap("  -> speaker"));
        var related = phone.Tap("Related");
        Assert.Contains("] pejsek | doggy", related);
        var pejsek = phone.Tap("pejsek | doggy");
        Assert.Contains("pejsek\n", pejsek);
        Assert.Contains("doggy", pejsek);
        Assert.Contains("(Translation)", pejsek);
    }

    [Fact]
    public void BackGoesThroughThePagesThenLeavesTheAppAndTheLastDictionaryOpensNextTime()
    {
        using var phone = new Phone().WithEnglish();
        phone.Start();
        phone.Do("type pes");
        phone.Tap("pes | dog");
        phone.Tap("Related");
        phone.Tap("pejsek | doggy");
        // the user goes to another app and comes back to the same page
        Device.LeaveAndReturn();
        Assert.Contains("] pejsek | doggy", phone.Do("back"));
        Assert.Contains("] field*: pes", phone.Do("back"));
        phone.Tap("Menu");
        phone.Tap("German");
        phone.Do("back");
        // Back on the first page ends the app; the next start reopens the German page that was
        // open last.
        Assert.Null(Device.Top);
        Assert.Contains("The German dictionary is sold in the store.", phone.Start());
    }

    [Fact]
    public void DictionaryPageFollowsAPendingDownloadAndAFailedOneReturnsToTheDownloadPage()
    {
        using var phone = new Phone();
        phone.Start();
        phone.Activity.OwnedItems.Add("dictionary_en");
        // a local server that drops the request
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        DictionaryManager.DownloadUrl = $"http://{server.LocalEndpoint}/";
        var drop = new ManualResetEventSlim();
        var serving = Task.Run(() => {
            // The connection is accepted but never answered; disposing the socket after drop is
            // set closes it, so the download fails.
            using var request = server.AcceptSocket();
            drop.Wait(10000);
        });
        phone.Tap("Menu");
        phone.Tap("English");
        phone.Tap("Download");
        phone.Tap("Menu");
        // Reopening the English page while its download is pending shows the download's progress
        // page.
        Assert.Contains("Downloading the English dictionary", phone.Tap("English"));
        drop.Set();
        serving.Wait();
        server.Stop();
        Assert.True(MainThread.PumpUntil(() => phone.Screen.Contains("The dictionary could not be downloaded.")));
        Assert.Contains("] Download", phone.Tap("OK"));
        // A failed download must leave no partial en.db3 behind.
        Assert.False(File.Exists(phone.EnglishPath));
    }

    [Fact]
    public void TextsComeFromTheDevicesLanguageFile()
    {
        // a new process: the launcher starts the app on a device whose language is Czech
        var start = new ProcessStartInfo("dotnet", [typeof(Launcher.Screen).Assembly.Location, "dictionary", "--data", TestDictionary.NewFolder(), "--lang", "cs"])
        { RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
        using var launcher = Process.Start(start);
        launcher.StandardInput.Close();
        var screen = launcher.StandardOutput.ReadToEnd();
        launcher.WaitForExit();
        Assert.Contains("Angličtina", screen);
        Assert.Contains("] Koupit", screen);
    }
}
