using Android.App.Backup;
using Android.Content;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// Keeps the app's licence data on the device, with the backup manager that is told when it changes.
	/// </summary>
	public class AndroidLicensePersistor : LicensePersistor
	{
		Context context;
		BackupManager backupManager;

		public AndroidLicensePersistor(Context context, BackupManager backupManager)
		{
			this.context = context;
			this.backupManager = backupManager;
		}
	}
}
