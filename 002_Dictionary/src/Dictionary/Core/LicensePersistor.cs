namespace Dictionary.Core
{
	/// <summary>
	/// Platform code sets Instance to keep the app's licence data.
	/// </summary>
	public abstract class LicensePersistor
	{
		public static LicensePersistor Instance { get; set; }
	}
}
