using System;
using System.Collections.Generic;
using System.IO;

namespace Dictionary.Core
{
	/// <summary>
	/// The dictionaries the app offers and where their databases come from and live.
	/// </summary>
	public class DictionaryManager
	{
		/// <summary>
		/// The server that hands out the dictionary files (id + ".db3"); DICTIONARY_SERVER
		/// overrides it.
		/// </summary>
		public static string DownloadUrl = Environment.GetEnvironmentVariable("DICTIONARY_SERVER") ?? "http://127.0.0.1:8000/";

		public static DictionaryManager Instance { get; set; }

		public DictionaryManager()
		{
			Dictionaries = new List<DictionaryInfo>();
			foreach (var id in new[] { "en", "de", "es", "fr", "ru" })
			{
				Dictionaries.Add(new DictionaryInfo {
					Id = id,
					Name = LocalizationManager.Instance.GetText("dictionary_" + id),
					// Each dictionary is sold in the store.
					PurchaseItemId = "dictionary_" + id
				});
			}
		}

		public List<DictionaryInfo> Dictionaries { get; private set; }

		public string LastUsedDictionaryID { get; set; }

		public DictionaryDownloadStateEnum RefreshDownloadState(DictionaryInfo info)
		{
			if (DownloadManager.Instance.PendingDownloads.Exists(i => i.DestinationPath == info.GetDestinationPath()))
				return DictionaryDownloadStateEnum.Downloading;
			return File.Exists(info.GetDestinationPath()) ? DictionaryDownloadStateEnum.Downloaded : DictionaryDownloadStateEnum.NotStarted;
		}

		/// <summary>
		/// Promo codes unlock dictionaries; the app holds none, so every code is refused (null).
		/// </summary>
		public DictionaryInfo UnlockDictionaryForPassword(string code)
		{
			return null;
		}
	}
}
