/*
 * Builds the search page for one dictionary and runs its searches. The constructor marks the
 * dictionary as last used and sets up three parts: a search field as the header, an inflated
 * result list with a description as the content, and a three-button direction bar as the footer.
 * It then shows the description for an empty search. Each text change or direction tap calls
 * Search, which cancels any running BackgroundWorker and starts a new one. That worker opens its
 * own DictionaryDatabase, fetches at most ResultCount translations and closes the database. A
 * result is shown only if its worker is still the one held in runningSearch, so late answers from
 * replaced searches or from a paused page are dropped.
 */
using System;
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// Searches a downloaded dictionary while the user types: the search field in the header, the results in
	/// the content, the direction (Czech, the dictionary's language or both) in the footer; a result opens its
	/// detail.
	/// </summary>
	public class SearchContent : ContentBase
	{
		/// <summary>
		/// The cap handed to GetTranslations for each search.
		/// </summary>
		const int ResultCount = 50;

		DictionaryInfo dictionaryInfo;
		DictionaryDatabase dictionaryDatabase;
		SearchResultListAdapter resultAdapter;
		EditText searchField;
		View infoContainer;
		TextView descriptionText;
		/// <summary>
		/// The direction used by the next search; the bar starts with this button selected.
		/// </summary>
		TranslationDirectionEnum direction = TranslationDirectionEnum.Native;
		/// <summary>
		/// The only worker whose result may still be shown, or null when none is running.
		/// </summary>
		BackgroundWorker runningSearch;

		public SearchContent(MainContainer mainContainer, DictionaryInfo dictionaryInfo)
			: base(mainContainer)
		{
			this.dictionaryInfo = dictionaryInfo;
			DictionaryManager.Instance.LastUsedDictionaryID = dictionaryInfo.Id;
			// This instance goes to the adapter and to detail pages and is not opened here;
			// searches open their own database instead.
			dictionaryDatabase = new DictionaryDatabase (dictionaryInfo);

			searchField = new EditText (mainContainer.Context) { Hint = LocalizationManager.Instance.GetText ("SearchHint", dictionaryInfo.Name) };
			searchField.SetSingleLine (true);
			// Every edit, including each keystroke, starts a fresh search.
			searchField.TextChanged += (sender, e) => Search ();
			Header = searchField;

			Content = mainContainer.Context.LayoutInflater.Inflate (Resource.Layout.DictionarySearch, null);
			infoContainer = Content.FindViewById (Resource.Id.searchInfoContainer);
			Content.FindViewById<ImageView> (Resource.Id.stickerImageView).SetImageResource (GetFlag (dictionaryInfo));
			descriptionText = Content.FindViewById<TextView> (Resource.Id.descriptionTextView);
			var resultList = Content.FindViewById<ListView> (Resource.Id.contentView);
			resultList.Adapter = resultAdapter = new SearchResultListAdapter (mainContainer, dictionaryDatabase, dictionaryInfo);
			resultList.ItemClick += (sender, e) => {
				new DetailContent (container, resultAdapter.GetItem (e.Position), dictionaryDatabase, dictionaryInfo).Present ();
			};

			var tabBar = new LinearLayout (mainContainer.Context) {
				Orientation = Orientation.Horizontal,
				LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
			};
			tabBar.SetGravity (GravityFlags.Center);
			Footer = tabBar;
			// The buttons share a spacing of one sixteenth of the screen width, in integer
			// division; for example, 1080 px gives 67.
			int leftSpace = global::Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels / 16;
			// Each button's tag is its direction cast to int, which TabBarButtonClicked casts
			// back.
			tabBar.AddView (CreateTabBarButton (LocalizationManager.Instance.GetText ("direction_czech"), (int)TranslationDirectionEnum.Native, Resource.Drawable.circle_left_on, leftSpace));
			tabBar.AddView (CreateTabBarButton (dictionaryInfo.Name, (int)TranslationDirectionEnum.Opposite, Resource.Drawable.circle_right_on, leftSpace));
			tabBar.AddView (CreateTabBarButton (LocalizationManager.Instance.GetText ("direction_both"), (int)TranslationDirectionEnum.Both, Resource.Drawable.circle_both_on, leftSpace));
			SetTabBarButtonSelected ((int)direction);

			// Shows the intro description before anything has been typed.
			ShowResult (null);
			Dictionary.Core.Analytics.Instance.LogAnalyticEvent (string.Format ("Page opened: {0}", "Search"), new System.Collections.Generic.KeyValuePair<string, string> ("dictionaryID", dictionaryInfo.Id));
		}

		protected override void TabBarButtonClicked(int tag)
		{
			// Changing the direction searches the current text again at once.
			direction = (TranslationDirectionEnum)tag;
			Search ();
		}

		/// <summary>
		/// Searches the field's text on a worker thread with its own connection; a newer search cancels the
		/// running one, whose result is dropped.
		/// </summary>
		void Search()
		{
			// Marks the old worker as cancelled and forgets it, so its completion no longer
			// matches runningSearch.
			if (runningSearch != null) {
				runningSearch.CancelAsync ();
				runningSearch = null;
			}
			// Surrounding spaces are ignored, so "  cat " searches "cat"; text that is all blanks
			// goes back to the intro description without starting a worker.
			var word = searchField.Text.Trim ();
			if (word.Length == 0) {
				ShowResult (null);
				return;
			}
			// Copied so that a tab tap during the search cannot change the direction this worker
			// uses.
			var searchDirection = direction;
			var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
			worker.DoWork += (sender, e) => {
				var result = new SearchResult { Word = word, Direction = searchDirection };
				try {
					// A separate connection is made on the worker thread, apart from
					// dictionaryDatabase on the page.
					var database = new DictionaryDatabase (dictionaryInfo);
					database.OpenDatabase ();
					try {
						// The callback sets args.Cancel from the worker's CancellationPending, so
						// GetTranslations can see that a newer search or Pause cancelled this one.
						result.Translations = database.GetTranslations (word, ResultCount, searchDirection, (s, args) => args.Cancel = worker.CancellationPending);
					} finally {
						// The connection is closed even when the query throws.
						database.CloseDatabase ();
					}
				} catch (Exception ex) {
					// Failures travel inside the result and are shown as text by ShowResult
					// instead of being thrown.
					result.Error = ex;
				}
				e.Result = result;
			};
			worker.RunWorkerCompleted += (sender, e) => {
				// A worker that was cancelled or replaced no longer equals runningSearch, so its
				// result is ignored even if it finished.
				if (runningSearch == worker) {
					runningSearch = null;
					ShowResult ((SearchResult)e.Result);
				}
			};
			runningSearch = worker;
			worker.RunWorkerAsync ();
		}

		/// <summary>
		/// The results, or the page's description when there is no search, nothing found or an error.
		/// </summary>
		void ShowResult(SearchResult result)
		{
			// Old rows are removed on every path, including errors and the intro state.
			resultAdapter.Clear ();
			if (result == null) {
				descriptionText.Text = LocalizationManager.Instance.GetText ("SearchInfo", dictionaryInfo.Name);
			} else if (result.Error != null) {
				descriptionText.Text = LocalizationManager.Instance.GetText ("Error") + ": " + result.Error.Message;
			} else {
				// When nothing is found, no rows are added, so the NoResults text below becomes
				// the visible message.
				result.Translations.ForEach (resultAdapter.Add);
				descriptionText.Text = LocalizationManager.Instance.GetText ("NoResults", result.Word);
			}
			// The description stays hidden while at least one row is listed.
			infoContainer.Visibility = resultAdapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
		}

		public override void Resume()
		{
			searchField.RequestFocus ();
		}

		/// <summary>
		/// Forgetting the worker here means a search that finishes while the page is paused cannot
		/// refill it.
		/// </summary>
		public override void Pause()
		{
			if (runningSearch != null) {
				runningSearch.CancelAsync ();
				runningSearch = null;
			}
		}

		public override bool CanGoBack {
			get {
				return false;
			}
		}
	}
}
