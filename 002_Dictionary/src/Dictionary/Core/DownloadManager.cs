/*
 * Downloads files in the background through one lazily created shared manager, streaming each
 * response into a ".part" file that is then moved onto the destination. Each item sits in
 * PendingDownloads while its transfer runs. Progress is reported after every chunk, and any
 * exception is stored on the item before it is removed and its finish callback fires.
 */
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
			// The instance is created on first access.
			get { return instance ?? (instance = new DownloadManager()); }
		}

		public void Download(DownloadItem item)
		{
			PendingDownloads.Add(item);
			// Download returns at once, and the transfer runs on a pool thread.
			ThreadPool.QueueUserWorkItem(async state => {
				try {
					WebRequest request = WebRequest.Create(item.Url);
					using (WebResponse response = await request.GetResponseAsync())
					using (Stream input = response.GetResponseStream())
					{
						// Written beside the destination and moved in at the end, so a partial
						// file never counts as downloaded.
						string partPath = item.DestinationPath + ".part";
						// ContentLength can be -1 when the server sends no length.
						item.TotalBytes = response.ContentLength;
						using (Stream output = File.Create(partPath))
						{
							var buffer = new byte[81920];
							int read;
							while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
							{
								await output.WriteAsync(buffer, 0, read);
								item.BytesReceived += read;
								item.OnProgressChanged();
							}
						}
						// Passing true overwrites any existing file at the destination.
						File.Move(partPath, item.DestinationPath, true);
					}
				} catch (Exception e) {
					item.Error = e;
				}
				// This runs after both success and failure, so callers always get OnFinished.
				PendingDownloads.Remove(item);
				item.OnFinished();
			});
		}
	}
}
