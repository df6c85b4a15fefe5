/*
 * Implements ISharer by building Android intents and starting them from the stored Context. Plain
 * text and mail go through a chooser titled with the given title. Store pages open market: URIs,
 * either an app's details by package name or a search for the developer's publisher name. Every
 * intent passes through Start, which adds NewTask.
 */
using Android.Content;
using Gardaria.Core;

namespace Gardaria.GarbeVex.CommonShared.Android
{
    /// <summary>
    /// Sharing and store links as Android intents: the chooser for text, the Play store for app pages,
    /// the mail app for feedback.
    /// </summary>
    public class AndroidSharer : ISharer
    {
        /// <summary>
        /// The package name is appended directly after this prefix.
        /// </summary>
        private const string StoreAppUrl = "market://details?id=";
        /// <summary>
        /// The publisher name is appended so the store lists that developer's apps.
        /// </summary>
        private const string StoreDeveloperUrl = "market://search?q=pub:";
        private const string DeveloperName = "Gardaria";

        private readonly Context _context;

        public AndroidSharer(Context context)
        {
            _context = context;
        }

        public void Share(string message, string title)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, message);
            Start(Intent.CreateChooser(intent, title));
        }

        /// <summary>
        /// Without a package name, this app's own page.
        /// </summary>
        public void OpenAppInStore(string packageName)
        {
            Start(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(StoreAppUrl + (packageName ?? _context.PackageName))));
        }

        public void OpenRecommendedAppsInStore()
        {
            Start(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(StoreDeveloperUrl + DeveloperName)));
        }

        public void SendEmail(string to, string subject, string message, string title)
        {
            // The recipient goes in the mailto URI, while the subject and the body go in as
            // extras.
            var intent = new Intent(Intent.ActionSendto, global::Android.Net.Uri.Parse("mailto:" + to));
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, message);
            Start(Intent.CreateChooser(intent, title));
        }

        private void Start(Intent intent)
        {
            // Android requires NewTask when an activity is started from a Context that is not an
            // activity, and _context may be the application context.
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
