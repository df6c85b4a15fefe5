/*
 * Drives the search page. Typing into SearchWord starts a delayed, cancellable suggestions lookup
 * against the local database or a web provider. Choosing the search command or a suggestion builds
 * a PageInfo and hands it to the base class. SearchMode is saved to Storage except for InPage, and
 * UpdateSearchSettings restores it. If the database is not ready at construction, a DbInitialized
 * handler supplies it later and clears IsBusy. Once IsClosing is set, suggestion updates stop and
 * the suggestion and tip panels hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Dictionary.Localization;
using static Gardaria.Core.Infrastructure;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.DataModels;
using Gardaria.GarbeVex.DB;
using Gardaria.GarbeVex.Pages;
using Gardaria.GarbeVex.Utils;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.ViewModels
{
    class SearchPageViewModel : BasePageViewModel
    {
        public SearchPage Page { get; set; }
        private DbContext database;
        /// <summary>
        /// Token source of the latest suggestions request; each new request cancels the one before
        /// it.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Set to true when a page is chosen; nothing in this class resets it.
        /// </summary>
        protected bool IsClosing;
        /// <summary>
        /// Recent words, newest first, shown when the search text is empty.
        /// </summary>
        private List<GlobalIndex> _recent;

        public ICommand SearchBarSearchCommand { get; protected set; }
        public ICommand OpenSearchSettingsCommand { get; protected set; }
        public ICommand AddSunSignCommand { get; protected set; }
        public ICommand AddQuestionSignCommand { get; protected set; }

        private ObservableList<GlobalIndex> _suggestions;
        public ObservableList<GlobalIndex> Suggestions
        {
            get { return _suggestions; }
            protected set
            {
                if (_suggestions == value) return;
                _suggestions = value;
                OnPropertyChanged("Suggestions");
            }
        }
        /// <summary>
        /// Suggestions are hidden in Wildcard and InPage modes; in Wildcard mode the tips show
        /// instead.
        /// </summary>
        public bool IsSuggestionsVisible => (SearchMode != SearchMode.Wildcard && SearchMode != SearchMode.InPage) && !IsClosing;
        public bool IsWildcardTipsVisible => SearchMode == SearchMode.Wildcard && !IsClosing;

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            protected set
            {
                if (_isBusy == value) return;

                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        
        private string _searchWord;
        public string SearchWord
        {
            get { return _searchWord; }
            set
            {
                if (_searchWord == value) return;
                //HACK: IOS fix so that suggestions are not reloaded when return from settings page
                if (!string.IsNullOrWhiteSpace(_searchWord) && !string.IsNullOrWhiteSpace(value) && _searchWord.Trim().ToLower() == value.Trim().ToLower()) return;

                _searchWord = value;
                OnPropertyChanged("SearchWord");
                
                // The text is stored and announced even when suggestions are hidden, but no lookup
                // runs then.
                if (!IsSuggestionsVisible) return;

                Suggestions.Clear();
                //remove the above line and Suggestions list will be just resetted and notificate, making listview act shitty

                FillSuggestions();
                // Raised right after FillSuggestions starts; since that method awaits, the list is
                // usually refilled later.
                OnPropertyChanged("Suggestions");
            }
        }

        private SearchMode _searchMode;
        public SearchMode SearchMode
        {
            get { return _searchMode; }
            protected set
            {
                if (_searchMode == value) return;
                _searchMode = value;

                // InPage is never stored, so UpdateSearchSettings falls back to the last other
                // mode.
                if (_searchMode != SearchMode.InPage) Storage.Put("CurrentSearchMode", Convert.ToInt32(SearchMode).ToString());

                OnPropertyChanged("SearchMode");
                OnPropertyChanged("SearchModeCaption");
                
                // Both visibility properties depend on the mode, so their bindings are notified
                // too.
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

            // Checking IsDbInitialized and attaching the DbInitialized handler happen under one
            // lock on the application instance.
            lock (ApplicationInstance)
            {
                if (ApplicationInstance.IsDbInitialized) database = App.Database;
                else
                {
                    // Until the database arrives, IsBusy stays true and lookups that need the
                    // database return early.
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
            // The recent list is filled at once so an empty search box can show it.
            UpdateRecent();

            SearchBarSearchCommand = new Command(() =>
            {
                // A search is ignored while the database is needed but not yet loaded, and also
                // for blank text.
                if (database == null && Utility.UseDatabase) return;

                if (string.IsNullOrWhiteSpace(SearchWord)) return;

                // Typed words are lowercased and trimmed, so "  Apple " becomes "apple", and they
                // are marked NeedsCheck.
                var page = new PageInfo { Word = SearchWord.ToLower().Trim(), SearchMode = SearchMode, NeedsCheck = true };
                SetCurrentPageAndReturn(page);
            });

            OpenSearchSettingsCommand = new Command(async () =>
            {
                // Cancel or dismissal returns a value that matches no mode caption, so the mode
                // stays as it was.
                string res = await Page.DisplayActionSheet(AppResources.SearchSettings, AppResources.Cancel, null, AppResources.SearchModeRegular, 
                    AppResources.SearchModeStartWith, AppResources.SearchModeEndWith, AppResources.SearchModeContain, AppResources.SearchModeWildcard,
                    AppResources.SearchModeInPage);

                if (res == AppResources.SearchModeRegular)
                {
                    SearchMode = SearchMode.Regular;
                    Page.SetFocusToSearchBar();
                }
                else if (res == AppResources.SearchModeStartWith)
                {
                    SearchMode = SearchMode.StartWith;
                    Page.SetFocusToSearchBar();
                }
                else if (res == AppResources.SearchModeEndWith)
                {
                    SearchMode = SearchMode.EndWith;
                    Page.SetFocusToSearchBar();
                }
                else if (res == AppResources.SearchModeContain)
                {
                    SearchMode = SearchMode.Contain;
                    Page.SetFocusToSearchBar();
                }
                else if (res == AppResources.SearchModeWildcard)
                {
                    SearchMode = SearchMode.Wildcard;
                    Page.SetFocusToSearchBar();
                }
                else if (res == AppResources.SearchModeInPage)
                {
                    SearchMode = SearchMode.InPage;
                    Page.SetFocusToSearchBar();
                }
            });
        }

        public void OnDisappearing()
        {
        }

        protected override void SetCurrentPageAndReturn(PageInfo page)
        {
            // Setting IsClosing stops pending lookups from refilling the list and hides both
            // panels before navigating.
            IsClosing = true;
            OnPropertyChanged("IsSuggestionsVisible");
            OnPropertyChanged("IsWildcardTipsVisible");

            base.SetCurrentPageAndReturn(page);
        }

        public void OnSuggestionSelected(GlobalIndex selectedItem)
        {
            // Suggestions always open in Regular mode with their Id; only items from the recent
            // list are marked NeedsCheck.
            var page = new PageInfo { Id = selectedItem.Id, Word = selectedItem.Word, SearchMode = SearchMode.Regular, NeedsCheck = selectedItem.IsFromRecent };
            SetCurrentPageAndReturn(page);
        }

        private string GetSearchModeCaption(SearchMode searchMode)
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
            }
            // An enum value not covered by the switch falls back to the Regular caption.
            return AppResources.SearchModeRegular;
        }

        public void UpdateSearchSettings()
        {
            UpdateRecent();
            // The stored value is the mode's integer written as text; an empty value means nothing
            // was saved, which selects Regular.
            string searchMode = Storage.Get("CurrentSearchMode", string.Empty);
            if (!string.IsNullOrWhiteSpace(searchMode))
            {
                // Turns the stored integer text, written by the SearchMode setter, back into the
                // enum.
                SearchMode = (SearchMode)Enum.ToObject(typeof(SearchMode), Int32.Parse(searchMode));
            }
            else
            {
                SearchMode = SearchMode.Regular;
            }

            // Refreshes suggestions for the current text, or shows recent words when the text is
            // empty.
            FillSuggestions();
        }

        private void UpdateRecent()
        {
            _recent.Clear();

            // Walks Recent from its end, so Recent a, b, c is shown as c, b, a; IsFromRecent later
            // decides NeedsCheck.
            for (var i = ApplicationInstance.Recent.Count - 1; i >= 0; i--)
            {
                var item = ApplicationInstance.Recent[i];
                _recent.Add(new GlobalIndex {Word = item.Word, Id = item.Id, IsFromRecent = true});
            }
        }

        /// <summary>
        /// Cancels any earlier request, returns early when closing, when the text is empty or when
        /// the database is missing, and waits 200 ms to drop stale keystrokes. It then queries with
        /// a fresh token and applies the results only if the text is still the same. As an async
        /// void method its callers never wait for it, so errors are handled inside.
        /// </summary>
        protected async void FillSuggestions()
        {
            //if there is a previous request not completed from db - it will be canceled
            if (cts != null) cts.Cancel();

            #region check if some action canceled it
            if (IsClosing) return;

            // Empty text shows recent words without a query, even before the database is ready.
            if (string.IsNullOrWhiteSpace(_searchWord))
            {
                Suggestions.Reset(_recent);
                return;
            }

            if (database == null && Utility.UseDatabase) return;

            if (cts != null) cts.Cancel(); //on iOS for the second time it's not canceled correctly, probably because completed in one of previous checks                     

            #endregion

            //if this method is attached to TextChanged event there would be a lot of requests, so it's good idea to check if the text is the same as it was 200ms before
            string search = SearchWord.ToLower().Trim();
            await Task.Delay(200);
            // Example: typing "ca" and then "cat" within 200 ms makes the "ca" call return here,
            // and only the "cat" call goes on.
            if (search != SearchWord.ToLower().Trim() || IsClosing) return;
            

            if (cts != null) cts.Cancel();
            // Each request gets its own token source, so a later call can cancel this query
            // through cts.
            cts = new CancellationTokenSource();

            List<GlobalIndex> suggestions;
            try
            {
                if (Utility.UseDatabase) suggestions = await database.GetSuggestionsAsync(search, cts.Token);
                else suggestions = await ContentProvider.GetWebSuggestionsAsync(search, cts.Token);
                // A null result leaves the current list unchanged.
                if (suggestions == null) return;
            }
            catch (OperationCanceledException) { return; }
            catch (Exception ex)
            {
                // Other errors are logged and the list stays as it was.
                SimpleLog.Error(ex, "Error getting suggestions: ");
                return;
            }
            

            #region check for changes 2

            // Checked again because the user may have typed while the query ran.
            if (search != SearchWord.ToLower().Trim() || IsClosing) return; //user typed something else

            #endregion

            Suggestions.Reset(suggestions);
        }
    }
}
