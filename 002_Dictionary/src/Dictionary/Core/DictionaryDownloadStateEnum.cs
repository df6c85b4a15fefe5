/*
 * Whether a dictionary's database file is absent, being fetched or on disk.
 */
namespace Dictionary.Core
{
	public enum DictionaryDownloadStateEnum
	{
		NotStarted,
		Downloading,
		Downloaded
	}
}
