using Android.App;
using Android.Content;
using Android.OS;

namespace Dictionary.Android
{
	/// <summary>
	/// Started with the app, so that its process and the dictionary downloads running in it keep
	/// going while the app is in the background. Nothing binds to it.
	/// </summary>
	public class DictionaryWatchService : Service
	{
		public override IBinder OnBind(Intent intent)
		{
			return null;
		}
	}
}
