/*
 * Shows short Android toast messages for the shared Notifier base, reaching the application
 * context through the activity given at construction.
 */
using Android.Content;
using Android.Widget;
using Gardaria.GarbeVex.Utils;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class AndroidNotifier : Notifier {
        private global::Android.App.Activity _activity;

        public AndroidNotifier(global::Android.App.Activity activity) {
            _activity = activity;
        }

        protected override void ShowToastMessage(string message) {
            // With no activity or context the message is dropped instead of throwing.
            if (_activity == null || _activity.ApplicationContext == null) {
                return;
            }
            Toast.MakeText(_activity.ApplicationContext, message, ToastLength.Short).Show();
        }
    }
}
