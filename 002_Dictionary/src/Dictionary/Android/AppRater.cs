using System;
using Android.App;
using Android.Content;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// Counts the app's launches; from the seventh launch, three days after the first, it asks the user at each
	/// launch to rate the app in the store, until the user rates it or declines.
	/// </summary>
	public static class AppRater
	{
		const int DaysUntilPrompt = 3;
		const int LaunchesUntilPrompt = 7;

		public static void AppLaunched(Activity activity)
		{
			var prefs = activity.GetSharedPreferences ("apprater", FileCreationMode.Private);
			if (prefs.GetBoolean ("dontshowagain", false)) {
				return;
			}
			var launchCount = prefs.GetLong ("launch_count", 0) + 1;
			var firstLaunch = prefs.GetLong ("date_firstlaunch", DateTime.UtcNow.Ticks);
			prefs.Edit ().PutLong ("launch_count", launchCount).PutLong ("date_firstlaunch", firstLaunch).Commit ();

			if (launchCount >= LaunchesUntilPrompt && DateTime.UtcNow >= new DateTime (firstLaunch).AddDays (DaysUntilPrompt)) {
				ShowRateDialog (activity, prefs);
			}
		}

		static void ShowRateDialog(Activity activity, ISharedPreferences prefs)
		{
			var text = LocalizationManager.Instance;
			new AlertDialog.Builder (activity)
				.SetTitle (text.GetText ("RateTitle"))
				.SetMessage (text.GetText ("RateText"))
				.SetPositiveButton (text.GetText ("RateNow"), (sender, e) => {
					prefs.Edit ().PutBoolean ("dontshowagain", true).Commit ();
					activity.StartActivity (new Intent (Intent.ActionView, global::Android.Net.Uri.Parse ("market://details?id=" + activity.PackageName)));
				})
				.SetNeutralButton (text.GetText ("RateLater"), (sender, e) => {
				})
				.SetNegativeButton (text.GetText ("RateNever"), (sender, e) => {
					prefs.Edit ().PutBoolean ("dontshowagain", true).Commit ();
				})
				.Show ();
		}
	}
}
