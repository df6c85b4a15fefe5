using Android.App.Backup;
using Android.Content;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// The licence persistor that MainActivity sets on Android.
	/// </summary>
	public class AndroidLicensePersistor : LicensePersistor
	{
		public AndroidLicensePersistor(Context context, BackupManager backupManager)
		{
		}
	}
}
