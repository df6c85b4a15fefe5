/*
 * Builds the data for the Dictionary tests: a new temporary HOME folder with a new
 * DictionaryManager, an SQLite file holding a few English and Czech terms with translation,
 * grammar and keyword rows, and a local HTTP listener for downloads. Write creates the tables,
 * fills them, then runs DictionaryDatabase's diacritic-removal statements on both term tables.
 * Parallel test runs are turned off for the assembly because NewFolder changes the process-wide
 * HOME variable and the static DictionaryManager.Instance.
 */
using System.Net;
using System.Net.Sockets;
using Dictionary.Core;
using SQLite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dictionary.Android.Tests;

/// <summary>Makes a small Czech-English dictionary file in a temporary folder, normalized by the app's own script.</summary>
static class TestDictionary
{
    public static string NewFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "p4tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("HOME", folder);
        // Replacing Instance means no dictionary state from an earlier test carries over.
        DictionaryManager.Instance = new DictionaryManager();
        return folder;
    }

    /// <summary>A port on this machine that nothing listens on.</summary>
    public static int FreePort()
    {
        // Port 0 lets the system choose a free port. The listener stops at once, so the port is
        // only likely to still be free when Serve binds it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>A local server that the dictionary downloads come from from now on.</summary>
    public static HttpListener Serve()
    {
        // DownloadUrl is static, so every later download in the process goes here. The same string
        // is the listener's prefix, which HttpListener requires to end in "/".
        DictionaryManager.DownloadUrl = $"http://127.0.0.1:{FreePort()}/";
        var http = new HttpListener();
        http.Prefixes.Add(DictionaryManager.DownloadUrl);
        http.Start();
        return http;
    }

    /// <summary>
    /// Looked up on each use, so after NewFolder it comes from the new manager.
    /// </summary>
    public static DictionaryInfo English => DictionaryManager.Instance.Dictionaries.Find(i => i.Id == "en");

    public static void Write(string path)
    {
        using var db = new SQLiteConnection(path);
        foreach (var t in new[] { "Term1", "Term2" })
            db.Execute($"create table {t} (ID integer, Term varchar)");
        db.Execute("create table Translation (ID integer, Reference integer, Term1 integer, Term2 integer, Comment varchar, Profession integer, Article1 varchar, Article2 varchar, Key1 varchar, Key2 varchar, Modified integer)");
        foreach (var t in new[] { "Keyword1", "Keyword2" })
            db.Execute($"create table {t} (Keyword integer, Term integer)");
        foreach (var t in new[] { "Grammar1", "Grammar2" })
            db.Execute($"create table {t} (Keyword varchar, Description varchar)");
        string[] en = { "dog", "doggy", "dot", "house", "Czech", "tongue" };
        string[] cz = { "pes", "pejsek", "tečka", "dům", "Čech", "čeština", "jazyk", "pero" };
        for (int i = 0; i < en.Length; i++) db.Execute("insert into Term1 values (?, ?)", i + 1, en[i]);
        for (int i = 0; i < cz.Length; i++) db.Execute("insert into Term2 values (?, ?)", i + 1, cz[i]);
        // translation rows: (Term1 id, Term2 id, comment); "pero" has none
        int[,] tr = { { 1, 1, 0 }, { 2, 2, 0 }, { 3, 3, 0 }, { 4, 4, 0 }, { 5, 5, 1 }, { 5, 6, 2 }, { 6, 7, 0 }, { 1, 1, 0 } };
        string[] comments = { "", "person", "language" };
        for (int i = 0; i < tr.GetLength(0); i++)
            db.Execute("insert into Translation (ID, Term1, Term2, Comment) values (?, ?, ?, ?)", i + 1, tr[i, 0], tr[i, 1], comments[tr[i, 2]]);
        db.Execute("insert into Grammar1 values (?, ?)", "dog", "dog|dogs");
        db.Execute("insert into Grammar2 values (?, ?)", "dům", "dům|domu;domě");
        db.Execute("insert into Keyword2 values (?, ?)", 1, 2);
        db.Execute("insert into Keyword1 values (?, ?)", 1, 2);
        db.Execute("insert into Keyword1 values (?, ?)", 1, 3);
        // The query text is split at newlines and each piece runs as its own statement; empty
        // pieces are skipped.
        foreach (var t in new[] { "Term1", "Term2" })
            foreach (var sql in DictionaryDatabase.BuildRemoveDiacriticsQuery(t).Split('\n', StringSplitOptions.RemoveEmptyEntries))
                db.Execute(sql);
    }
}
