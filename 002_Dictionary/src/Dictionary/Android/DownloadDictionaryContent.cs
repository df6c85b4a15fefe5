/*
 * Builds the download page for one dictionary from its layout and records it as the last used
 * dictionary. The download button logs the event, queues the file with the download manager and
 * moves straight to the progress page. The purchase button hands the item id to the container.
 * Which button shows is settled in Resume, not here, so the page can follow a purchase made while
 * it is open.
 */
using Android.Views;
using Android.Widget;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// A dictionary not on the device yet: the download button once it is bought, the purchase
	/// button until then.
	/// </summary>
	public class DownloadDictionaryContent : ContentBase
	{
		DictionaryInfo dictionaryInfo;
		Button downloadButton;
		Button purchaseButton;
		TextView descriptionText;

		public DownloadDictionaryContent(MainContainer mainContainer, DictionaryInfo dictionaryInfo)
			: base(mainContainer)
		{
			this.dictionaryInfo = dictionaryInfo;
			DictionaryManager.Instance.LastUsedDictionaryID = dictionaryInfo.Id;
			CreateTextHeader (dictionaryInfo.Name);
			Content = mainContainer.Context.LayoutInflater.Inflate (Resource.Layout.DictionaryDownload, null);
			Content.FindViewById<ImageView> (Resource.Id.flagImageView).SetImageResource (GetFlag (dictionaryInfo));
			descriptionText = Content.FindViewById<TextView> (Resource.Id.descriptionTextView);
			downloadButton = Content.FindViewById<Button> (Resource.Id.downloadButton);
			downloadButton.Text = LocalizationManager.Instance.GetText ("Download");
			downloadButton.Click += delegate {
				Dictionary.Core.Analytics.Instance.LogAnalyticEvent ("Download", new System.Collections.Generic.KeyValuePair<string, string> ("dictionaryID", dictionaryInfo.Id));
				// The destination path is the key DownloadProgressContent uses to find this
				// download among the pending ones.
				DownloadManager.Instance.Download (new DownloadItem {
					Url = dictionaryInfo.Url,
					DestinationPath = dictionaryInfo.GetDestinationPath ()
				});
				// Presented after the download is queued, so the progress page's Resume finds it
				// pending.
				new DownloadProgressContent (container, dictionaryInfo).Present ();
			};
			purchaseButton = Content.FindViewById<Button> (Resource.Id.purchaseButton);
			purchaseButton.Text = LocalizationManager.Instance.GetText ("Purchase");
			purchaseButton.Click += delegate {
				container.PurchaseItem (dictionaryInfo.PurchaseItemId);
			};
			Footer = CreateDefaultFooter ();
			Dictionary.Core.Analytics.Instance.LogAnalyticEvent (string.Format ("Page opened: {0}", "Download"), new System.Collections.Generic.KeyValuePair<string, string> ("dictionaryID", dictionaryInfo.Id));
		}

		/// <summary>
		/// Shown again after a purchase, so the buttons follow what is owned now.
		/// </summary>
		public override void Resume()
		{
			bool canDownload = container.IsPurchased (dictionaryInfo.PurchaseItemId);
			// Exactly one of the two buttons is visible; Gone also frees its space in the layout.
			downloadButton.Visibility = canDownload ? ViewStates.Visible : ViewStates.Gone;
			purchaseButton.Visibility = canDownload ? ViewStates.Gone : ViewStates.Visible;
			descriptionText.Text = LocalizationManager.Instance.GetText (canDownload ? "DownloadInfo" : "PurchaseInfo", dictionaryInfo.Name);
		}

		public override bool CanGoBack {
			get {
				return false;
			}
		}
	}
}
