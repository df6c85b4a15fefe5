/*
 * Starts MainActivity on AndroidStandIn's Device with a data folder for each process. It then
 * finds views through Launcher.Screen and acts on them: options menu items, the first text field,
 * list rows, clickable text views and dialog buttons. Every action pumps the main thread
 * afterwards, so the app's handlers have run before the screen is read. With install true the
 * folder is deleted first; with false it keeps whatever the previous Phone saved.
 */
using Android.App;
using Xunit;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AndroidStandIn;
using Gardaria.GarbeVex.Droid;
using AView = Android.Views.View;
using AListView = Android.Widget.ListView;

// One device, one app: the tests that start it run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarbeVex.Droid.Tests
{
    /// <summary>
    /// The app started through MainActivity on the Android stand-in, as the launcher starts it, and the user's
    /// taps and typing on its screen. Its files live in one folder per test run, emptied at each new install.
    /// </summary>
    sealed class Phone : IDisposable
    {
        /// <summary>
        /// The process id in the name keeps separate test processes from sharing a folder.
        /// </summary>
        static readonly string Data = Path.Combine(Path.GetTempPath(), "garbevex-droid-tests-" + Environment.ProcessId);

        public Phone(bool install = true)
        {
            if (install && Directory.Exists(Data))
                Directory.Delete(Data, true);
            Device.Start(typeof(MainActivity), Data);
            // Waits until the app reports its database as ready, then pumps once more for any work
            // queued after that.
            MainThread.PumpUntil(() => Gardaria.GarbeVex.App.CurrentApp.IsDbInitialized);
            Pump();
        }

        public static void Pump() => MainThread.Pump();

        /// <summary>
        /// The first WebView in the top activity's content, looked up on each use.
        /// </summary>
        public WebView Web => Views().OfType<WebView>().First();

        public AlertDialog Dialog => Device.TopDialog as AlertDialog;

        public void Menu(string title)
        {
            var menu = Device.Top.OptionsMenu;
            // An ordinal prefix match, so a title may run on past the given text; the first
            // matching item wins and is handed to OnOptionsItemSelected.
            var item = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).First(i => i.Title.StartsWith(title, StringComparison.Ordinal));
            Device.Top.OnOptionsItemSelected(item);
            Pump();
        }

        public string[] MenuTitles()
        {
            var menu = Device.Top.OptionsMenu;
            return Enumerable.Range(0, menu.Size()).Select(i => menu.GetItem(i).Title).ToArray();
        }

        public void Type(string text)
        {
            var field = Views().OfType<EditText>().First();
            // Focus comes before the text, and the pump lets the change handlers run.
            field.RequestFocus();
            field.Text = text;
            Pump();
        }

        public void Search()
        {
            Views().OfType<EditText>().First().OnEditorAction(ImeAction.Search);
            Pump();
        }

        /// <summary>
        /// Each row becomes its non-empty, non-clickable texts joined by spaces; clickable views
        /// such as row buttons are left out.
        /// </summary>
        public string[] Rows() => List().Rows().Select(r => string.Join(" ", Views(r).OfType<TextView>().Where(t => t.Text.Length > 0 && !t.HasOnClickListeners).Select(t => t.Text))).ToArray();

        public void TapRow(string text)
        {
            var list = List();
            var rows = list.Rows();
            // The row's position serves as both position and id for PerformItemClick.
            var position = Array.FindIndex(rows, r => Texts(r).Contains(text));
            list.PerformItemClick(rows[position], position, position);
            Pump();
        }

        public void TapInRow(string rowText)
        {
            var row = List().Rows().First(r => Texts(r).Contains(rowText));
            Views(row).First(v => v.HasOnClickListeners).PerformClick();
            Pump();
        }

        public void Tap(string label)
        {
            Views().OfType<TextView>().First(v => v.HasOnClickListeners && v.Text.Contains(label)).PerformClick();
            Pump();
        }

        public void Press(string button)
        {
            // Joins the dialog's buttons with its list items, if any, each item taking its
            // position as its Which value. The first whose text equals the given one is pressed; a
            // dialog with no items adds nothing.
            Dialog.Press(Dialog.Buttons.Concat(Dialog.Items?.Select((t, i) => (Text: t, Which: i, Handler: (EventHandler<Android.Content.DialogClickEventArgs>)null)) ?? [])
                .First(b => b.Text == button).Which);
            Pump();
        }

        /// <summary>
        /// The rate prompt comes after some pages; the user closes it.
        /// </summary>
        public void CloseRatePrompt()
        {
            // Taps only when RatePage is the topmost modal page; otherwise nothing happens.
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() is Gardaria.GarbeVex.Pages.RatePage)
                Tap("delete.png");
        }

        public string[] Texts() => Texts(Device.Top.ContentView).ToArray();

        AListView List() => Views().OfType<AListView>().First();

        static IEnumerable<string> Texts(AView root) => Views(root).OfType<TextView>().Select(t => t.Text).Where(t => t.Length > 0);

        IEnumerable<AView> Views() => Views(Device.Top.ContentView);

        static IEnumerable<AView> Views(AView view) => Launcher.Screen.Views(view);

        /// <summary>
        /// Closes the app (the back key's end), keeping its files for the next start.
        /// </summary>
        public void Dispose()
        {
            // Stops the device, then fails if any error was recorded while the app ran.
            Device.Stop();
            Assert.Empty(Device.Errors);
        }
    }
}
