using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace WordTools.Tests;

/// <summary>A word tool's test on a dictionary file made in a temporary folder, which is the current folder.</summary>
public abstract class DictionaryFolderTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "wordtool-" + Guid.NewGuid().ToString("N"));
    readonly string home = Directory.GetCurrentDirectory();

    protected DictionaryFolderTest(string fileName, string content)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, fileName), content);
        Directory.SetCurrentDirectory(folder);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }

    protected static string Table(string heading, params string[] rows) =>
        $"\n### {heading}\n\n| Слово | Перевод | Примечание | Пример |\n| :--- | :--- | :--- | :--- |\n" +
        string.Concat(rows.Select(r => $"| {r.Split('=')[0]} | {r.Split('=')[1]} | | |\n"));

    /// <summary>Types the keys into the program started in a terminal (the menu reads keys), in the current folder.</summary>
    protected static void RunInTerminal(Assembly program, string keys)
    {
        var start = new ProcessStartInfo("script", ["-qfec", $"dotnet \"{program.Location}\"", "/dev/null"])
        { RedirectStandardInput = true, RedirectStandardOutput = true, StandardInputEncoding = new UTF8Encoding(false) };
        using var process = Process.Start(start);
        var screen = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(keys);
        process.StandardInput.Close();
        if (!process.WaitForExit(60000)) process.Kill(true);
    }
}
