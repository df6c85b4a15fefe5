/*
 * Resume looks up the pending download whose destination path matches this dictionary's and
 * subscribes to its progress and its end; Pause removes those handlers. Progress updates run on
 * the UI thread. The end is posted through a handler, and only if this page is still the one shown
 * does it report an error and hand over to DictionaryContent. With no pending download it hands
 * over at once.
 */
using System;
using System.Linq;
using Android.Widget;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// Follows the dictionary's pending download; at its end opens the search, or the download
	/// page again after an error.
	/// </summary>
	public class DownloadProgressContent : ContentBase
	{
		DictionaryInfo dictionaryInfo;
		DownloadItem item;
		ProgressBar progressBar;
		global::Android.OS.Handler handler = new global::Android.OS.Handler ();

		public DownloadProgressContent(MainContainer mainContainer, DictionaryInfo dictionaryInfo)
			: base(mainContainer)
		{
			this.dictionaryInfo = dictionaryInfo;
			DictionaryManager.Instance.LastUsedDictionaryID = dictionaryInfo.Id;
			CreateTextHeader (dictionaryInfo.Name);
			Content = mainContainer.Context.LayoutInflater.Inflate (Resource.Layout.DictionaryDownloadProgress, null);
			Content.FindViewById<ImageView> (Resource.Id.flagImageView).SetImageResource (GetFlag (dictionaryInfo));
			Content.FindViewById<TextView> (Resource.Id.descriptionTextView).Text = LocalizationManager.Instance.GetText ("Downloading", dictionaryInfo.Name);
			progressBar = Content.FindViewById<ProgressBar> (Resource.Id.downloadProgressBar);
			Footer = CreateDefaultFooter ();
		}

		public override void Resume()
		{
			item = DownloadManager.Instance.PendingDownloads.ToList ().Find (i => i.DestinationPath == dictionaryInfo.GetDestinationPath ());
			if (item == null) {
				// Posted rather than called, so the next page is presented after Resume has
				// returned.
				handler.Post (Finish);
				return;
			}
			item.ProgressChanged += OnProgressChanged;
			item.Finished += OnFinished;
			// It may have ended before the handlers were attached.
			if (!DownloadManager.Instance.PendingDownloads.Contains (item)) {
				OnFinished (item, EventArgs.Empty);
			}
		}

		public override void Pause()
		{
			if (item != null) {
				item.ProgressChanged -= OnProgressChanged;
				item.Finished -= OnFinished;
			}
		}

		void OnProgressChanged(object sender, EventArgs e)
		{
			container.Context.RunOnUiThread (() => {
				if (item.TotalBytes > 0) {
					// Percent of bytes received: 512 of 2048 gives 25. A total of zero or less
					// leaves the bar as it is.
					progressBar.Progress = (int)(item.BytesReceived * 100 / item.TotalBytes);
				}
			});
		}

		void OnFinished(object sender, EventArgs e)
		{
			// Detaches both handlers, so a later progress or end notice no longer reaches this
			// page.
			Pause ();
			handler.Post (() => {
				if (container.CurrentContent != this) {
					return;
				}
				if (item.Error != null) {
					new global::Android.App.AlertDialog.Builder (container.Context).SetTitle (LocalizationManager.Instance.GetText ("Error")).SetMessage (LocalizationManager.Instance.GetText ("DownloadError")).SetNeutralButton (global::Android.Resource.String.Ok, (s, a) => { }).Create ().Show ();
				}
				Finish ();
			});
		}

		/// <summary>
		/// Hands over to the page the dictionary's state calls for now.
		/// </summary>
		void Finish()
		{
			new DictionaryContent (container, dictionaryInfo).Present ();
		}

		public override bool CanGoBack {
			get {
				return false;
			}
		}
	}
}
