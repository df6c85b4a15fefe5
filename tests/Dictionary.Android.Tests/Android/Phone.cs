using System.Text.RegularExpressions;
using AndroidStandIn;
using Dictionary.Core;
using Xunit;

namespace Dictionary.Android.Tests;

/// <summary>Starts MainActivity on the Android stand-in as the launcher does, in a temporary data folder, and
/// drives it through the launcher's screen: tap a line by its text, type, go back.</summary>
sealed class Phone : IDisposable
{
    readonly Launcher.Screen screen = new();

    public Phone(string folder = null)
    {
        Folder = folder ?? TestDictionary.NewFolder();
    }

    public string Folder { get; }

    public string EnglishPath => Path.Combine(Folder, "Documents", "en.db3");

    /// <summary>The English dictionary is on the device already.</summary>
    public Phone WithEnglish()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(EnglishPath));
        TestDictionary.Write(EnglishPath);
        return this;
    }

    public MainActivity Activity => (MainActivity)Device.Top;

    public string Start()
    {
        Device.Start(typeof(MainActivity), Folder);
        screen.Pump();
        return screen.Print();
    }

    public string Screen => screen.Print();

    public string Tap(string text)
    {
        var shown = screen.Print();
        var line = Regex.Match(shown, @"^\[(\d+)\] " + Regex.Escape(text), RegexOptions.Multiline);
        Assert.True(line.Success, "no \"" + text + "\" to tap on\n" + shown);
        return Run(line.Groups[1].Value);
    }

    public string Do(string command)
    {
        screen.Print();
        return Run(command);
    }

    string Run(string command)
    {
        screen.Do(command);
        screen.Pump();
        return screen.Print();
    }

    public void Dispose()
    {
        if (Device.Top != null)
            Device.Stop();
        Assert.Empty(Device.Errors);
    }
}
