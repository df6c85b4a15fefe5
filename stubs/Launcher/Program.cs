// Stands in for the Android device: starts the main activity of the app named on the command line, prints its
// screen as text and takes one command a line, typed or piped in (see Help).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AndroidStandIn;

namespace Launcher
{
    public static class Program
    {
        /// <summary>
        /// The apps on this device: the name given on the command line and the main activity it starts.
        /// </summary>
        public static readonly Dictionary<string, Type> Apps = new Dictionary<string, Type>
        {
            { "dictionary", typeof(Dictionary.Android.MainActivity) },
            { "garbevex", typeof(Gardaria.GarbeVex.Droid.MainActivity) },
        };



        public static int Main(string[] args)
        {
            var options = new List<string>(args);
            var data = Option(options, "--data");
            var language = Option(options, "--lang");
            if (options.Count != 1 || !Apps.TryGetValue(options[0], out var activity))
            {
                Console.Error.WriteLine("usage: Launcher <" + string.Join("|", Apps.Keys) + "> [--data <folder>] [--lang <language>]");
                Console.Error.WriteLine("  the app's files are kept in --data (default: a folder per app under the user's data folder);");
                Console.Error.WriteLine("  --lang sets the device's language (default: this machine's)");
                return 2;
            }
            if (language != null)
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(language);
            data = data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "gardaria-launcher", options[0]);

            var screen = new Screen();
            Console.WriteLine(Screen.Help());
            Device.Start(activity, data);
            screen.Pump();
            while (Device.Top != null)
            {
                Console.Write(screen.Print());
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    break;
                if (Console.IsInputRedirected)
                    Console.WriteLine(line);
                Console.Write(screen.Do(line));
                screen.Pump();
            }
            if (Device.Top != null)
                Device.Stop();
            Console.Write(screen.Print());
            Console.WriteLine("the app has ended");
            return 0;
        }

        static string Option(List<string> args, string name)
        {
            var i = args.IndexOf(name);
            if (i < 0 || i + 1 >= args.Count)
                return null;
            var value = args[i + 1];
            args.RemoveRange(i, 2);
            return value;
        }
    }
}
