using System;
using System.IO;

namespace Dictionary.Core
{
	/// <summary>
	/// One dictionary the app offers; PurchaseItemId is the store item that sells it.
	/// </summary>
	public class DictionaryInfo
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string PurchaseItemId { get; set; }

		public string Url
		{
			get { return DictionaryManager.DownloadUrl + Id + ".db3"; }
		}

		/// <summary>
		/// The app's files folder, which Personal answers on Android (elsewhere made when missing).
		/// </summary>
		public string GetDestinationPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), Id + ".db3");
		}

		public TranslationInfo CreateTranslationInfo()
		{
			return new TranslationInfo();
		}
	}
}
