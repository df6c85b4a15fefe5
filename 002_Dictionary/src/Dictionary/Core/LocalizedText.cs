namespace Dictionary.Core
{
	/// <summary>
	/// One row of a localization CSV file (columns Key and Value).
	/// </summary>
	public class LocalizedText
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}
}
