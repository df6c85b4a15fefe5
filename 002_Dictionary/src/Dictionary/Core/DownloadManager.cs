using System;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace Dictionary.Core
{
	public class DownloadManager
	{
		private DownloadManager()
		{
			PendingDownloads = new List<DownloadItem>();
		}

		public List<DownloadItem> PendingDownloads { get; private set; }
		private static DownloadManager instance;
		public static DownloadManager Instance
		{
			// Created on first access, then reused.
			get { return instance ?? (instance = new DownloadManager()); }
		}

		public void Download(DownloadItem item)
		{
			PendingDownloads.Add(item);
			// Download returns once the fetch is queued, and the item is already in
			// PendingDownloads before fetching starts.
			ThreadPool.QueueUserWorkItem(async sender => {
				WebRequest request = WebRequest.Create(item.Url);
				WebResponse response = await request.GetResponseAsync();
			});
		}
	}
}
