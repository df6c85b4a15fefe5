/*
 * Sends analytic events, session start and session end to the Android log at info level under one
 * tag.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// Writes the app's analytic events to the device log.
	/// </summary>
	public class AndroidAnalytics : Analytics
	{
		const string TAG = "Analytics";

		public AndroidAnalytics(Context context)
		{
		}

		public override void LogAnalyticEvent(string name, params KeyValuePair<string, string>[] values)
		{
			// For name Download and the single pair dictionaryID=en this logs "Download
			// dictionaryID=en"; with no pairs it logs only the name.
			Log.Info (TAG, name + string.Concat (values.Select (v => " " + v.Key + "=" + v.Value)));
		}

		public override void StartAnalytics()
		{
			Log.Info (TAG, "session started");
		}

		public override void StopAnalytics()
		{
			Log.Info (TAG, "session ended");
		}
	}
}
