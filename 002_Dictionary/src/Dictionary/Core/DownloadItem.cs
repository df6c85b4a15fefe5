using System;

namespace Dictionary.Core
{
	/// <summary>
	/// One file to fetch from Url into DestinationPath; DownloadManager reports its progress and
	/// its end (Error is null on success).
	/// </summary>
	public class DownloadItem
	{
		public string Url { get; set; }
		public string DestinationPath { get; set; }
		public long BytesReceived { get; set; }
		public long TotalBytes { get; set; }
		public Exception Error { get; set; }

		public event EventHandler ProgressChanged;
		public event EventHandler Finished;

		public void OnProgressChanged()
		{
			ProgressChanged?.Invoke(this, EventArgs.Empty);
		}

		public void OnFinished()
		{
			Finished?.Invoke(this, EventArgs.Empty);
		}
	}
}
