/*
 * Drives the dictionary search page. It tracks the typed word and the search mode, fills a
 * suggestion list, and turns a submitted word or chosen suggestion into a PageInfo handed on
 * through SetCurrentPageAndReturn. The list shows recent lookups when the input is blank and
 * database matches otherwise, and it is filled only in modes other than Wildcard and InPage. The
 * database may not be ready at construction, so the page stays busy until DbInitialized supplies
 * it. Choosing a page sets IsClosing, which hides the suggestion and tip areas and stops pending
 * fills from updating the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Gardaria.Dictionary.Common;
using Gardaria.Dictionary.Core;
using Gardaria.Dictionary.Core.Infrastructure;
using Gardaria.Dictionary.DataModels;
using Gardaria.Dictionary.DB;
using Gardaria.Dictionary.Localization;
using Gardaria.Dictionary.UI;
using Gardaria.Dictionary.Utils;
using Xamarin.Forms;

namespace Gardaria.Dictionary.ViewModels
{
	class SearchPageViewModel : BasePageViewModel
	{
	    public Pages.SearchPage Page { get; set; }

		DbContext database;
		/// <summary>
		/// Successive FillSuggestions calls share this source, and each new call cancels the query
		/// started by the previous one.
		/// </summary>
		System.Threading.CancellationTokenSource cts;
	    protected bool IsClosing;
	    /// <summary>
	    /// Holds the recent lookups in reverse order of ApplicationInstance.Recent, so its last
	    /// entry comes first; they are shown when the input is blank.
	    /// </summary>
	    readonly List<GlobalIndex> _recent;
		ObservableList<GlobalIndex> _suggestions;
		bool _isBusy;
		string _searchWord;
		SearchMode _searchMode;

	    public ICommand SearchBarSearchCommand { get; protected set; }
		public ICommand OpenSearchSettingsCommand { get; protected set; }
		public ICommand AddSunSignCommand { get; protected set; }
	    public ICommand AddQuestionSignCommand { get; protected set; }

		public ObservableList<GlobalIndex> Suggestions
		{
			get { return _suggestions; }
			protected set
			{
				if (_suggestions == value)
					return;

				_suggestions = value;
				OnPropertyChanged("Suggestions");
			}
		}

		/// <summary>
		/// These are computed values without a setter; the SearchMode setter,
		/// SetCurrentPageAndReturn and the database-ready handler raise their change notifications.
		/// </summary>
		public bool IsSuggestionsVisible => SearchMode != SearchMode.Wildcard && SearchMode != SearchMode.InPage && !IsClosing;

	    public bool IsWildcardTipsVisible => SearchMode == SearchMode.Wildcard && !IsClosing;

	    public bool IsBusy
		{
			get { return _isBusy; }
			protected set
			{
				if (_isBusy == value)
					return;

				_isBusy = value;
				OnPropertyChanged("IsBusy");
			}
		}

		public string SearchWord
		{
			get { return _searchWord; }
			set
			{
				if (_searchWord == value)
					return;

				// Edits that only change letter case or surrounding spaces are ignored: "Dog "
				// replacing "dog" keeps the old value and starts no new lookup. The check is
				// skipped when either side is blank.
				if (!string.IsNullOrWhiteSpace(_searchWord) && !string.IsNullOrWhiteSpace(value) &&
					_searchWord.Trim().ToLower() == value.Trim().ToLower())
					return;

				_searchWord = value;
				OnPropertyChanged("SearchWord");

				// In Wildcard and InPage modes the list is left untouched. FillSuggestions can
				// return without adding anything, for example while the database is not ready,
				// which leaves the list empty.
				if (IsSuggestionsVisible)
				{
					Suggestions.Clear();
					FillSuggestions();
					OnPropertyChanged("Suggestions");
				}
			}
		}

	    public SearchMode SearchMode
		{
			get { return _searchMode; }
			protected set
			{
				if (_searchMode == value)
					return;

				_searchMode = value;

				// InPage is never persisted, so UpdateSearchSettings restores the last other mode
				// stored under CurrentSearchMode.
				if (_searchMode != SearchMode.InPage)
				    Storage.Put("CurrentSearchMode", Convert.ToInt32(SearchMode).ToString());

				OnPropertyChanged("SearchMode");
				OnPropertyChanged("SearchModeCaption");
				OnPropertyChanged("IsSuggestionsVisible");
				OnPropertyChanged("IsWildcardTipsVisible");
			}
		}

		public string SearchModeCaption => GetSearchModeCaption(SearchMode);

	    public string SearchBarPlaceholder => Utility.GetSearchBarPlaceholder();

		public SearchPageViewModel()
		{
			IsBusy = false;
		    IsClosing = false;
            // The ready check and the event subscription happen under one lock on
            // ApplicationInstance.
            lock (ApplicationInstance)
			{
				if (ApplicationInstance.IsDbInitialized)
		        {
					database = App.Database;
		        }
				else
		        {
					// Until the database arrives, the page reports busy and the search command
					// does nothing.
					IsBusy = true;
		            database = null;
					ApplicationInstance.DbInitialized += (o, e) =>
					{
						database = App.Database;
						IsBusy = false;
						OnPropertyChanged("IsSuggestionsVisible");
						OnPropertyChanged("IsWildcardTipsVisible");
					};
		        }
		    }

		    Suggestions = new ObservableList<GlobalIndex>();

		    _recent = new List<GlobalIndex>();
			UpdateRecent();

			SearchBarSearchCommand = new Command(
				() =>
			    {
					if (database == null)
						return;

                    if (string.IsNullOrWhiteSpace(SearchWord))
                        return;

			        // Typed words are lowercased, trimmed and always flagged NeedsCheck.
			        var pageInfo = new PageInfo
			        {
			            Word = SearchWord.ToLower().Trim(),
			            LangFrom = Settings.LangFrom,
			            SearchMode = SearchMode,
						NeedsCheck = true
			        };
			        SetCurrentPageAndReturn(pageInfo);
			    });
			
			OpenSearchSettingsCommand = new Command(
				async () =>
			    {
			        var option = await Page.DisplayActionSheet(
						AppResources.SearchSettings,
						AppResources.Cancel,
						null,
						AppResources.SearchModeRegular,
						AppResources.SearchModeStartWith,
						AppResources.SearchModeEndWith,
						AppResources.SearchModeContain,
						AppResources.SearchModeWildcard,
						AppResources.SearchModeInPage
					);

					// The chosen caption is matched against the localized strings, so Cancel or
					// dismissing the sheet matches none and leaves the mode unchanged.
					if (option == AppResources.SearchModeRegular)
					{
						SearchMode = SearchMode.Regular;
						Page.SetFocusToSearchBar();
					}
					else if (option == AppResources.SearchModeStartWith)
					{
						SearchMode = SearchMode.StartWith;
						Page.SetFocusToSearchBar();
					}
					else if (option == AppResources.SearchModeEndWith)
					{
						SearchMode = SearchMode.EndWith;
						Page.SetFocusToSearchBar();
					}
					else if (option == AppResources.SearchModeContain)
					{
						SearchMode = SearchMode.Contain;
						Page.SetFocusToSearchBar();
					}
					else if (option == AppResources.SearchModeWildcard)
					{
						SearchMode = SearchMode.Wildcard;
						Page.SetFocusToSearchBar();
					}
					else if (option == AppResources.SearchModeInPage)
					{
						SearchMode = SearchMode.InPage;
						Page.SetFocusToSearchBar();
					}
			    });
		}

	    public void OnDisappearing()
	    {
		}

		/// <summary>
		/// The page is marked as closing before navigating, so the suggestion and tip areas hide
		/// and pending FillSuggestions calls stop at their next IsClosing check.
		/// </summary>
		protected override void SetCurrentPageAndReturn(PageInfo page)
	    {
		    IsClosing = true;
		    OnPropertyChanged("IsSuggestionsVisible");
		    OnPropertyChanged("IsWildcardTipsVisible");
			base.SetCurrentPageAndReturn(page);
		}

	    /// <summary>
	    /// Suggestions open in Regular mode with their own language, and only entries taken from
	    /// the recent list ask for NeedsCheck.
	    /// </summary>
	    public void OnSuggestionSelected(GlobalIndex selectedItem)
	    {
	        var page = new PageInfo
	        {
	            Id = selectedItem.Id,
	            Word = selectedItem.Word,
	            LangFrom = selectedItem.Lang,
				SearchMode = SearchMode.Regular,
				NeedsCheck = selectedItem.IsFromRecent
	        };
		    SetCurrentPageAndReturn(page);
		}

	    string GetSearchModeCaption(SearchMode searchMode)
		{
			switch (searchMode)
			{
				case SearchMode.Regular:
					return AppResources.SearchModeRegular;
				case SearchMode.StartWith:
					return AppResources.SearchModeStartWith;
				case SearchMode.EndWith:
					return AppResources.SearchModeEndWith;
				case SearchMode.Contain:
					return AppResources.SearchModeContain;
				case SearchMode.Wildcard:
					return AppResources.SearchModeWildcard;
				case SearchMode.InPage:
					return AppResources.SearchModeInPage;
				default:
					return AppResources.SearchModeRegular;
			}
		}

		/// <summary>
		/// Reloads the recent items and the stored mode, treating a missing or blank value as
		/// Regular. A non-numeric stored value makes int.Parse throw, while an out-of-range number
		/// is accepted and its caption falls back to Regular.
		/// </summary>
		public void UpdateSearchSettings()
		{
			UpdateRecent();

			var currentSearchModeStr = Storage.Get("CurrentSearchMode", string.Empty);
			if (!string.IsNullOrWhiteSpace(currentSearchModeStr))
				SearchMode = (SearchMode) Enum.ToObject(typeof(SearchMode), int.Parse(currentSearchModeStr));
			else
				SearchMode = SearchMode.Regular;

			FillSuggestions();
		}

	    /// <summary>
	    /// After the base switch, this rebuilds the recent items and suggestions for the new
	    /// direction, then refocuses the search bar after a 50 ms wait.
	    /// </summary>
	    protected override async void SwitchTranslationDirection(bool needPageReopen)
	    {
		    base.SwitchTranslationDirection(needPageReopen);
			UpdateRecent();
			Suggestions.Clear();
			FillSuggestions();

			await System.Threading.Tasks.Task.Delay(50);
			Page.SetFocusToSearchBar();
		}

		void UpdateRecent()
		{
			_recent.Clear();
			for (var i = ApplicationInstance.Recent.Count - 1; i >= 0; i--)
			{
				var recentItem = ApplicationInstance.Recent[i];
				_recent.Add(new GlobalIndex
				{
					Word = recentItem.Word,
					Id = recentItem.Id,
					Lang = recentItem.LangFrom,
					IsFromRecent = true
				});
			}
		}

		/// <summary>
		/// Runs as fire-and-forget async code. Overlapping calls are settled by cancelling the
		/// previous query and by rechecking the word after each await, so an earlier, slower call
		/// cannot overwrite newer results.
		/// </summary>
		protected async void FillSuggestions()
		{
			// cancel fill suggestion task which is running right now
			if (cts != null)
				cts.Cancel();

			if (IsClosing)
				return;

			// if input is empty -> show recent searches
			if (string.IsNullOrWhiteSpace(_searchWord))
			{
				Suggestions.Reset(_recent);
				return;
			}

			if (database == null)
				return;

			// cancel fill suggestion task which is running right now
			// eg. searching when empty input
			if (cts != null)
				cts.Cancel();

			// wait for the last key
			// eg. if input "dol" -> show suggestions for "dol"
			// if you come from empty input, it waits for the last key 
			var search = SearchWord.ToLower().Trim();
			// Typing "d", "do", "dog" quickly starts three calls, but after the 200 ms wait the
			// first two see that the word has changed and return, so only "dog" is queried.
			await System.Threading.Tasks.Task.Delay(200);
			if (search != SearchWord.ToLower().Trim() || IsClosing)
				return;

			// cancel fill suggestion task which is running right now
			// eg. removed some chars, but still isn't finished
			if (cts != null)
				cts.Cancel();

			// This creates a fresh source for this query, which a later call cancels through the
			// shared field.
			cts = new System.Threading.CancellationTokenSource();

			List<GlobalIndex> result;
			try
			{
				result = await database.GetSuggestionsAsync(search, Settings.LangFrom, cts.Token);
				if (result == null) // database context is null when moving immediatelly
					return;
			}
			catch (OperationCanceledException)
			{
				// do nothing
				return;
			}
			catch (Exception ex)
			{
				// Other failures are logged, and the list keeps its current contents.
				SimpleLog.Error(ex, "Error getting suggestions: ");
				return;
			}

            // after all awaits
            if (search != SearchWord.ToLower().Trim() || IsClosing)
                return;

            Suggestions.Reset(result);
		}
	}
}
