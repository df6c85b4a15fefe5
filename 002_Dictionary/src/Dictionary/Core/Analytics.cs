using System.Collections.Generic;

namespace Dictionary.Core
{
	/// <summary>
	/// Platform code sets Instance; pages log named events with up to a few key/value pairs.
	/// </summary>
	public abstract class Analytics
	{
		public static Analytics Instance { get; set; }

		public abstract void LogAnalyticEvent(string name, params KeyValuePair<string, string>[] values);

		public abstract void StartAnalytics();

		public abstract void StopAnalytics();
	}
}
