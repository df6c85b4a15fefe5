/*
 * Chooses one of three pages from the dictionary's download state at construction: download,
 * download progress, or search. It then forwards Present, Dismiss, Resume, Pause and CanGoBack to
 * that page. Because Present is forwarded, MainContainer stacks the inner page, not this wrapper.
 */
using Android.Views;
using Dictionary.Core;

namespace Dictionary.Android
{
	public class DictionaryContent : ContentBase
	{
		Dictionary.Core.DictionaryInfo dictionaryInfo;
		ContentBase currentDictionaryContent;

		public DictionaryContent(MainContainer mainContainer, Dictionary.Core.DictionaryInfo dictionaryInfo):
			base(mainContainer)
		{
			this.dictionaryInfo = dictionaryInfo;

			// The state is read once, here. A later state change needs a new DictionaryContent to
			// show a different page.
			switch (DictionaryManager.Instance.RefreshDownloadState (dictionaryInfo))
			{
			case DictionaryDownloadStateEnum.NotStarted:
				currentDictionaryContent = new DownloadDictionaryContent (mainContainer, dictionaryInfo);
				break;

			case DictionaryDownloadStateEnum.Downloading:
				currentDictionaryContent = new DownloadProgressContent (mainContainer, dictionaryInfo);
				break;

			case DictionaryDownloadStateEnum.Downloaded:
				currentDictionaryContent = new SearchContent (mainContainer, dictionaryInfo);
				break;
			}
		}

		public override void Dismiss()
		{
			currentDictionaryContent.Dismiss ();
		}

		public override void Present()
		{
			currentDictionaryContent.Present ();
		}

		public override void Resume()
		{
			currentDictionaryContent.Resume ();
		}

		public override void Pause()
		{
			currentDictionaryContent.Pause ();
		}

		public override bool CanGoBack {
			get {
				return currentDictionaryContent.CanGoBack;
			}
		}
	}
}
