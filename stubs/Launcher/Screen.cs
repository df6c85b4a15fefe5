// Stands in for the device's screen and touch input: the views of the top activity (or the dialog over it) as
// text lines, each tappable view numbered, and the commands that tap, type, search and go back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AndroidStandIn;

namespace Launcher
{
    public class Screen
    {
        readonly List<Action> taps = new List<Action>();
        int noticesShown;
        int errorsShown;
        int scriptsShown;
        WebView shownWeb;
        ActionMode selection;

        /// <summary>
        /// Runs the app's main thread until its queued and background work is done.
        /// </summary>
        public void Pump(int quietMs = 400)
        {
            MainThread.Pump(quietMs);
        }

        /// <summary>
        /// What happened since the last look (toasts, sounds, intents leaving the app, errors), then the screen.
        /// </summary>
        public string Print()
        {
            var text = new StringBuilder();
            for (; noticesShown < Device.Notices.Count; noticesShown++)
                text.AppendLine("* " + Device.Notices[noticesShown]);
            for (; errorsShown < Device.Errors.Count; errorsShown++)
                text.AppendLine("! error: " + Device.Errors[errorsShown].Message);
            taps.Clear();
            var activity = Device.Top;
            if (activity == null)
                return text.ToString();
            var lines = new List<string>();
            if (Device.TopDialog is AlertDialog dialog)
            {
                lines.Add("== " + dialog.Title + " ==");
                Add(lines, dialog.Message);
                for (var i = 0; dialog.Items != null && i < dialog.Items.Length; i++)
                {
                    var which = i;
                    Tap(lines, dialog.Items[i], () => dialog.Press(which));
                }
                Walk(dialog.View, lines);
                foreach (var button in dialog.Buttons)
                    Tap(lines, button.Text, () => dialog.Press(button.Which));
            }
            else if (selection != null)
            {
                var mode = selection;
                lines.Add("== text selected ==");
                for (var i = 0; i < mode.Menu.Size(); i++)
                {
                    var item = mode.Menu.GetItem(i);
                    Tap(lines, item.Title, () =>
                    {
                        selection = null;
                        mode.Click(item);
                        mode.Finish();
                    });
                }
            }
            else
            {
                lines.Add("== " + (activity.Title ?? activity.GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? activity.GetType().Name) + " ==");
                Walk(activity.ContentView, lines);
                var menu = activity.OptionsMenu;
                for (var i = 0; i < menu.Size(); i++)
                {
                    var item = menu.GetItem(i);
                    Tap(lines, "menu: " + item.Title, () => activity.OnOptionsItemSelected(item));
                }
            }
            foreach (var line in lines)
                text.AppendLine(line);
            return text.ToString();
        }

        /// <summary>
        /// Carries out one command; answers what went wrong, if anything.
        /// </summary>
        public string Do(string command)
        {
            var parts = command.Trim().Split(' ', 2);
            var argument = parts.Length > 1 ? parts[1] : string.Empty;
            try
            {
                switch (parts[0])
                {
                    case "":
                        return string.Empty;
                    case "back":
                        Device.Back();
                        return string.Empty;
                    case "type":
                        if (Field() == null && Slider() is SeekBar slider && int.TryParse(argument, out var position))
                        {
                            slider.Drag(position);
                            return string.Empty;
                        }
                        if (!(Field() is TextView field))
                            return "no text field on the screen\n";
                        field.RequestFocus();
                        // The whole argument replaces the field's text in one step, where a
                        // device's keyboard enters it character by character.
                        field.Text = argument;
                        return string.Empty;
                    case "search":
                        if (!(Field() is TextView searched))
                            return "no text field on the screen\n";
                        searched.OnEditorAction(ImeAction.Search);
                        return string.Empty;
                    case "link":
                        Web()?.FollowLink(argument);
                        return Web() == null ? "no web view on the screen\n" : string.Empty;
                    case "js":
                        return Bridge(argument);
                    case "select":
                        selection = Web()?.StartActionMode(null);
                        return selection == null ? "nothing to select\n" : string.Empty;
                    case "wait":
                        Pump(int.TryParse(argument, out var ms) ? ms : 2000);
                        return string.Empty;
                }
                if (int.TryParse(parts[0], out var number) && number >= 1 && number <= taps.Count)
                {
                    taps[number - 1]();
                    return string.Empty;
                }
                return "unknown command; " + Help() + "\n";
            }
            catch (Exception e)
            {
                Device.Errors.Add(e);
                return string.Empty;
            }
        }

        public static string Help() => "commands: <number> taps it | type <text> (a number on a slider drags it) | search | back | wait [ms] | quit\n" +
            "  web view: link <url> follows a link of the page | select long-presses text | js Name.method(\"arg\", ...) is the page's script calling the app";

        static WebView Web() => Views(Device.Top?.ContentView).OfType<WebView>().FirstOrDefault();

        /// <summary>
        /// What a page's script would do when run: call a method of an object the app added to the web view.
        /// </summary>
        static string Bridge(string call)
        {
            var m = Regex.Match(call, @"^(\w+)\.(\w+)\s*\((.*)\)\s*$");
            if (!m.Success)
                return "js Name.method(\"arg\", ...)\n";
            if (!(Web() is WebView web) || !web.JavascriptInterfaces.TryGetValue(m.Groups[1].Value, out var target))
                return "the page has no " + m.Groups[1].Value + "\n";
            var args = Regex.Matches(m.Groups[3].Value, "\"((?:[^\"\\\\]|\\\\.)*)\"").Select(a => (object)Regex.Unescape(a.Groups[1].Value)).ToArray();
            var method = target.GetType().GetMethods().FirstOrDefault(x => x.GetParameters().Length == args.Length &&
                x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == m.Groups[2].Value);
            if (method == null)
                return m.Groups[1].Value + " has no " + m.Groups[2].Value + " taking " + args.Length + "\n";
            method.Invoke(target, args);
            return string.Empty;
        }

        /// <summary>
        /// The focused text field, else the first field on the screen.
        /// </summary>
        static View Field()
        {
            var root = Device.TopDialog is AlertDialog dialog ? dialog.View : Device.Top?.ContentView;
            var fields = Views(root).OfType<EditText>().ToList();
            return fields.Contains(Device.Focused as EditText) ? Device.Focused : fields.FirstOrDefault();
        }

        /// <summary>
        /// The first slider on the screen: typing a number drags it there.
        /// </summary>
        static SeekBar Slider()
        {
            var root = Device.TopDialog is AlertDialog dialog ? dialog.View : Device.Top?.ContentView;
            return Views(root).OfType<SeekBar>().FirstOrDefault();
        }

        /// <summary>
        /// The view and every visible view inside it.
        /// </summary>
        public static IEnumerable<View> Views(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Views(group.GetChildAt(i)))
                        yield return child;
                }
            }
        }

        void Walk(View view, List<string> lines)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            switch (view)
            {
                case ListView list:
                    var rows = list.Rows();
                    for (var i = 0; i < rows.Length; i++)
                    {
                        var position = i;
                        var row = rows[i];
                        var text = string.Join(" | ", Views(row).OfType<TextView>().Where(t => t.Text.Length > 0 && !t.HasOnClickListeners).Select(t => t.Text.Replace("\n", " / ")));
                        if (list.HasOnItemClickListener)
                            Tap(lines, text, () => list.PerformItemClick(row, position, list.Adapter.GetItemId(position)));
                        else
                            lines.Add(text);
                        foreach (var inner in Views(row).Where(v => v.HasOnClickListeners))
                            Tap(lines, "  -> " + Label(inner), () => inner.PerformClick());
                    }
                    return;
                case EditText field:
                    Tap(lines, "field" + (field.IsFocused ? "*" : "") + ": " + field.Text + (field.Hint != null ? "  (" + field.Hint + ")" : ""), () =>
                    {
                        field.RequestFocus();
                        field.PerformClick();
                    });
                    return;
                case ProgressBar progress:
                    lines.Add(progress.Indeterminate ? "(in progress)" : "progress: " + progress.Progress + " / " + progress.Max);
                    return;
                case WebView web:
                    if (web != shownWeb)
                        scriptsShown = 0;
                    shownWeb = web;
                    for (; scriptsShown < web.Scripts.Count; scriptsShown++)
                        lines.Add("script run: " + Short(web.Scripts[scriptsShown]));
                    lines.Add("web: " + web.Url);
                    if (web.Html != null)
                    {
                        Add(lines, Regex.Replace(Regex.Replace(web.Html, "<(script|style)[^>]*>.*?</\\1>|<[^>]+>", " ", RegexOptions.Singleline), "\\s+", " ").Trim());
                        foreach (Match link in Regex.Matches(web.Html, "<a\\s[^>]*href=[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                        {
                            var url = Uri.TryCreate(new Uri(web.Url), link.Groups[1].Value, out var full) ? full.AbsoluteUri : link.Groups[1].Value;
                            Tap(lines, "link: " + Regex.Replace(link.Groups[2].Value, "<[^>]+>", "") + " (" + url + ")", () => web.FollowLink(url));
                        }
                    }
                    return;
            }
            if (view.HasOnClickListeners)
            {
                if (view.Enabled)
                    Tap(lines, Label(view), () => view.PerformClick());
                else
                    lines.Add("(" + Label(view) + ")");
            }
            else if (view is TextView text)
                Add(lines, text.Text);
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                    Walk(group.GetChildAt(i), lines);
            }
        }

        /// <summary>
        /// A view's text, else the name of its image or id, else its kind.
        /// </summary>
        static string Label(View view)
        {
            if (view is TextView text && text.Text.Length > 0)
                return text.Text;
            try
            {
                if (view is ImageView image && image.ImageResource != 0)
                    return ResourceTable.NameOf("drawable", image.ImageResource);
                if (view.Id != 0)
                    return ResourceTable.NameOf("id", view.Id);
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
            }
            return view.GetType().Name;
        }

        static string Short(string script)
        {
            script = Regex.Replace(script, "\\s+", " ").Trim();
            return script.Length > 160 ? script.Substring(0, 160) + "..." : script;
        }

        void Tap(List<string> lines, string text, Action tap)
        {
            taps.Add(tap);
            lines.Add("[" + taps.Count + "] " + text);
        }

        static void Add(List<string> lines, string text)
        {
            if (!string.IsNullOrEmpty(text))
                lines.Add(text.Replace("\n", "\n    "));
        }
    }
}
