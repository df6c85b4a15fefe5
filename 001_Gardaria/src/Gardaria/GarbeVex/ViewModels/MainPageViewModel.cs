/*
 * Drives the main dictionary page. It holds the page being shown and turns it into a WebView
 * source: a URL when online, or HTML from ContentProvider when offline, for advanced searches and
 * for special states. Commands, back navigation, tapped links, the date picker and state restored
 * from storage each set CurrentPage and then call OpenPage. OpenPage dispatches by search mode,
 * records history, and advances the rate-us and full-screen-ad counters. The WebView's load and
 * check callbacks then finish the page, or fall back to offline content, and clear the busy state.
 * Every change to the stay-offline and no-internet flags is mirrored into
 * Core.Infrastructure.IsWorkingOffline, and find-in-page, font size and the acronym table work by
 * running JavaScript through Page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.DataModels;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Utils;
using Gardaria.Core;
using EventArgs = System.EventArgs;
using Dictionary.Localization;

namespace Gardaria.GarbeVex.ViewModels
{
    public class MainPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Set to true at the end of each OpenPage; ItemsPurchased reloads the page after a
        /// purchase change only once something has been opened.
        /// </summary>
        bool _pageOpened;
        /// <summary>
        /// Cleared at the start of each OpenPage and set by OnWebViewPageChecked. It gates the
        /// one-time work per page in OnWebViewLoadFinished (font, broken links, iOS page-changed
        /// notice) and the iOS description update.
        /// </summary>
        bool _pageProcessed;
        /// <summary>
        /// Alerts, JavaScript execution, find-in-page and toolbar updates all go through this page,
        /// so it must be assigned before commands or WebView callbacks fire.
        /// </summary>
        public Pages.MainPage Page { get; set; }
        /// <summary>
        /// History, Bookmarks and Recent are read from ApplicationInstance once, in the
        /// constructor. The last History entry is the page now shown, which is what back navigation
        /// relies on.
        /// </summary>
        readonly List<PageInfo> History;
        readonly PageList Bookmarks;
        readonly PageList Recent;
        bool _isBusy;
        bool _isAdsVisible;
        bool _isStayOffline;
        bool _isNoInternetConnection;
        bool _isTryingToRestoreConnection;
        WebViewSource _webViewSource;
        PageInfo _currentPage;
        /// <summary>
        /// Loaded from storage, with DateTime.MinValue when nothing is stored, so the two-hour gate
        /// in ShowFullScreenAd is open until an ad is actually shown.
        /// </summary>
        DateTime _fullScreenAdShownAt;
        /// <summary>
        /// Counts page opens that passed the purchase and two-hour gates; it is reset only when an
        /// ad really shows, and RateUsReminder lowers it by 4.
        /// </summary>
        int _pageViewsBeforeAd;
        /// <summary>
        /// Belongs to the latest broken-link check; starting a new check cancels the previous one,
        /// so only the newest result is applied.
        /// </summary>
        System.Threading.CancellationTokenSource _checkLinksCT;

        /// <summary>
        /// InitProperties runs first so that the offline flags exist before anything else.
        /// ResetCountersAfterUpdate must run before InitFullScreenAdCounter, so that after a
        /// version change the ad timestamp is reset before it is read into _fullScreenAdShownAt.
        /// InitAdsStatus is async void: on Android the constructor continues past its delay.
        /// </summary>
        public MainPageViewModel()
        {
            History = ApplicationInstance.History;
            Bookmarks = ApplicationInstance.Bookmarks;
            Recent = ApplicationInstance.Recent;
            InitProperties();
            InitCommands();
            InitAdsStatus();
            ResetCountersAfterUpdate();
            InitFullScreenAdCounter();
        }

        #region Commands

        public ICommand OpenSearchPageCommand { get; protected set; }

        public ICommand AddToBookmarksCommand { get; protected set; }

        public ICommand ShareCommand { get; protected set; }

        public ICommand BackCommand { get; protected set; }

        public ICommand OpenBookmarksCommand { get; protected set; }

        public ICommand ShareAppCommand { get; protected set; }

        public ICommand SendFeedbackCommand { get; protected set; }

        public ICommand RateUsCommand { get; protected set; }

        public ICommand OpenHomepageCommand { get; protected set; }

        public ICommand SwitchStayOfflineCommand { get; protected set; }

        public ICommand RemoveAdsCommand { get; protected set; }

        public ICommand SetFontSizeCommand { get; protected set; }

        public ICommand OpenDatePickerCommand { get; protected set; }

        public ICommand OpenSettingsCommand { get; protected set; }

        public ICommand ShowRecommendedAppsCommand { get; protected set; }

        public ICommand ClearRecentCommand { get; protected set; }

        protected void InitCommands()
        {
            // Toggles the bookmark: it adds the page when it is not yet bookmarked, otherwise it
            // asks for confirmation and removes it. The new bookmark stores the head word as its
            // title and the current UTC time as its date.
            AddToBookmarksCommand = new Command(async (p) =>
            {
                // Pages that are null or not bookmarkable are ignored silently, although
                // canExecute below tests IsHomepage and IsSpecial instead.
                if (CurrentPage == null || !CurrentPage.IsBookmarkable()) return;
                string headWord = CurrentPage.GetHeadWord();

                if (CanAddToBookmarks())
                {
                    try
                    {
                        var newBookmark = new PageInfo
                        {
                            Word = CurrentPage.Word,
                            Date = DateTime.UtcNow,
                            SearchMode = CurrentPage.SearchMode,
                            Title = headWord
                        };
                        Bookmarks.Add(newBookmark);
                        // The list is written to file after each change, so a bookmark survives
                        // even if the app closes right away.
                        Bookmarks.SaveToFile();
                    }
                    catch (Exception ex)
                    {
                        // A failure in Add or SaveToFile is only logged; the icon refresh below
                        // still runs and reflects whatever Bookmarks now contains.
                        SimpleLog.Error(ex, "Error adding bookmark");
                    }
                }
                else if (await Page.DisplayAlert(string.Empty, string.Format(AppResources.BookmarkRemove, headWord), AppResources.Yes, AppResources.No))
                {
                    Bookmarks.RemoveItemByPageInfo(CurrentPage);
                    Bookmarks.SaveToFile();
                }
                // BookmarkIcon is recomputed from Bookmarks.ContainsPage, so after an add it turns
                // gold and after a removal it turns back to normal.
                OnPropertyChanged("BookmarkIcon");
            }, (p) =>
            {
                return (CurrentPage != null && !CurrentPage.IsHomepage() && !CurrentPage.IsSpecial);
            });

            OpenSearchPageCommand = new Command(() =>
            {
                OpenSearchPage();
            });

            ShareCommand = new Command(() =>
            {
                // On the home page or a special page there is no word to share, so the app itself
                // is shared instead.
                if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) Utility.ShareApp();
                else SharePage();
            });

            ShareAppCommand = new Command(() =>
            {
                Utility.ShareApp();
            });

            // Enabled only when History holds at least two entries, because the last entry is the
            // page currently shown.
            BackCommand = new Command<string>((wordsInHistoryCount) =>
            {
                GoBackInHistory();
            },
            (wordsInHistoryCount) =>
            {
                return CanGoBackInHistory();
            });

            OpenBookmarksCommand = new Command<string>((p) =>
            {
                Navigation.OpenBookmarks();
            },
            (p) =>
            {
                return (Bookmarks.Count > 0);
            });

            ClearRecentCommand = new Command<string>((p) =>
            {
                // The callback raises IsClearRecentAvailable, so that bound UI hides the clear
                // option once Recent is empty.
                Utility.ConfirmAndClearRecent(Page, () => OnPropertyChanged(nameof(IsClearRecentAvailable)));
            },
            (p) =>
            {
                return (Recent.Count > 0);
            });

            RateUsCommand = new Command(() =>
            {
                Utility.RateUsNow();
            });

            SendFeedbackCommand = new Command(() =>
            {
                Utility.SendFeedback();
            });

            OpenHomepageCommand = new Command<string>((wordsInHistoryCount) =>
            {
                OpenHomepage();
            },
            (wordsInHistoryCount) =>
            {
                return (CurrentPage != null && !CurrentPage.IsHomepage());
            });

            SetFontSizeCommand = new Command(() =>
            {
                OpenChangeFontSizeWindow();
            });

            SwitchStayOfflineCommand = new Command(() =>
            {
                // Flips the stored mode, then reloads, so the current page is fetched again online
                // or from offline content according to the new mode.
                SetStayOfflineMode(!Settings.StayOffline);
                OpenPage();
            });

            RemoveAdsCommand = new Command(BuyRemoveAds);

            OpenDatePickerCommand = new Command(OpenDatePicker);

            OpenSettingsCommand = new Command(() =>
            {
                // Navigation is pushed on the main thread, like the other page pushes in this
                // class.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(new Pages.SettingsPage());
                });
            });

            ShowRecommendedAppsCommand = new Command(() =>
            {
                Utility.OpenRecommendedApps();
            });
        }

        public void OpenSearchPage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new Pages.SearchPage());
            });
        }

        /// <summary>
        /// The setters raise change events only when a value differs. With Settings.StayOffline
        /// false, IsStayOffline stays at its default and its setter returns early, so
        /// UpdateIsOfflineMode is not called from here.
        /// </summary>
        void InitProperties()
        {
            IsBusy = false;
            IsAdsVisible = true;
            IsStayOffline = Settings.StayOffline;
            IsNoInternetConnection = false;
            IsTryingToRestoreConnection = false;
            IsFindInPagePanelVisible = false;
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            protected set
            {
                // Returns early on an unchanged value, so repeated busy toggles from the WebView
                // callbacks raise no extra events.
                if (_isBusy == value) return;
                _isBusy = value;

                OnPropertyChanged("IsBusy");
            }
        }

        public bool IsAdsVisible
        {
            get
            {
                return _isAdsVisible;
            }
            protected set
            {
                if (_isAdsVisible == value) return;
                _isAdsVisible = value;

                OnPropertyChanged("IsAdsVisible");
            }
        }

        public bool IsStayOffline
        {
            get
            {
                return _isStayOffline;
            }
            protected set
            {
                if (_isStayOffline == value) return;
                _isStayOffline = value;

                // Being offline by choice is not a connection failure, so switching stay-offline
                // on clears the no-internet banner.
                if (_isStayOffline) IsNoInternetConnection = false;

                OnPropertyChanged("IsStayOffline");
                OnPropertyChanged(nameof(StayOfflineToolbarItemCaption));
                // Recomputes the shared IsWorkingOffline flag that CheckBrokenLinks consults.
                UpdateIsOfflineMode();
            }
        }

        public bool IsNoInternetConnection
        {
            get
            {
                return _isNoInternetConnection;
            }
            protected set
            {
                // While stay-offline is on, attempts to set this to true are ignored, so the two
                // offline banners never show together; setting it to false still passes.
                if (IsStayOffline && value) return;

                if (_isNoInternetConnection == value) return;
                _isNoInternetConnection = value;

                OnPropertyChanged("IsNoInternetConnection");
                OnPropertyChanged(nameof(NoInternetConnectionCaption));
                UpdateIsOfflineMode();
            }
        }

        public bool IsTryingToRestoreConnection
        {
            get
            {
                return _isTryingToRestoreConnection;
            }
            protected set
            {
                if (_isTryingToRestoreConnection == value) return;
                _isTryingToRestoreConnection = value;

                OnPropertyChanged("IsTryingToRestoreConnection");
                OnPropertyChanged(nameof(NoInternetConnectionCaption));
            }
        }

        public string NoInternetConnectionCaption
        {
            get
            {
                // Shows the retrying text while a restore attempt is in progress, and the plain
                // no-internet text otherwise.
                if (IsTryingToRestoreConnection)
                    return AppResources.NoInternetAvailableRetrying;
                else
                    return AppResources.NoInternetAvailable;
            }
        }

        public WebViewSource WebViewSource
        {
            get { return _webViewSource; }
            protected set
            {
                if (_webViewSource == value) return;
                _webViewSource = value;

                OnPropertyChanged("WebViewSource");
            }
        }

        public PageInfo CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                // Assigning a page equal to the current one does nothing: nothing is saved and
                // find mode is kept. When the current page is null the guard is skipped, so
                // assigning null stores the home page through SaveCurrentPage.
                if (_currentPage != null && _currentPage.Equals(value)) return;
                _currentPage = value;

                // Moving to another page ends find-in-page mode, so the next OpenPage loads the
                // page instead of searching in it.
                IsFindInPageMode = false;
                SaveCurrentPage();
                OnPropertyChanged("CurrentPage");
            }
        }

        void SaveCurrentPage()
        {
            // A null page is stored as the home page, so the "CurrentPage" entry always holds a
            // page that can be parsed.
            var currentPage = CurrentPage ?? PageInfo.HomePage;
            Core.Infrastructure.Storage.Put("CurrentPage", currentPage.ToSettingString());
        }

        public string StayOfflineToolbarItemCaption
        {
            get
            {
                // The caption names the action that is available, that is, the mode the user would
                // switch to.
                return Settings.StayOffline == false ?
                    AppResources.SwitchOffline : AppResources.SwitchOnline;
            }
        }

        public string BookmarkIcon
        {
            get
            {
                // Pages without a word show the disabled icon; otherwise the icon is gold when the
                // page is already bookmarked and plain when it is not.
                if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial)
                    return "bookmarks_disabled.png";

                if (!CanAddToBookmarks())
                    return "bookmarks_gold.png";
                else
                    return "bookmarks.png";
            }
        }

        public string WordsInHistoryCount
        {
            get
            {
                // Returned as a string, with "0" when there is no History list.
                if (History != null)
                    return History.Count.ToString();
                return "0";
            }
        }

        public string IsClearRecentAvailable
        {
            get
            {
                // Exposed as the strings "true" and "false" rather than as a bool.
                return (Recent.Count > 0) ? "true" : "false";
            }
        }

        bool CanAddToBookmarks()
        {
            // Bookmarks are matched with true as the second argument, while AddCurrentWordToRecent
            // passes false for Recent.
            return !Bookmarks.ContainsPage(CurrentPage, true);
        }

        /// <summary>
        /// Reads one-shot flags from storage and clears each once it is handled. A page change
        /// takes priority over a font change. If both are set, the font flag is left for the next
        /// appearance, but the reload re-applies the font anyway, because OpenPage clears
        /// _pageProcessed and OnWebViewLoadFinished then applies the font size.
        /// </summary>
        public void OnPageAppearing()
        {
            IsStayOffline = Settings.StayOffline;
            IsFindInPageMode = false;

            if (Core.Infrastructure.Storage.Get("IsCurrentPageChanged", false))
            {
                var data = Core.Infrastructure.Storage.Get("CurrentPage", string.Empty);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    var pageInfo = PageInfo.FromSettingsString(data);
                    // An InPage entry means "search inside the page already shown", so no
                    // navigation happens; the search needs a page to be shown already, otherwise
                    // the entry is treated as an ordinary page.
                    if (pageInfo.SearchMode == SearchMode.InPage && CurrentPage != null)
                    {
                        IsFindInPageMode = true;
                        FindOnPageSearchWord = pageInfo.Word;
                        // Overwrites the stored InPage entry with the page actually shown, so
                        // storage again describes the visible page rather than the search.
                        SaveCurrentPage();
                    }
                    else
                    {
                        CurrentPage = PageInfo.FromSettingsString(data);
                    }
                }
                else
                {
                    // An empty stored entry falls back to the home page.
                    CurrentPage = PageInfo.HomePage;
                }

                Core.Infrastructure.Storage.Put("IsCurrentPageChanged", false);
                // With find mode set above, OpenPage only runs FindInPage on the current content
                // instead of reloading it.
                OpenPage();
            }
            else if (Core.Infrastructure.Storage.Get("IsFontChanged", false))
            {
                Core.Infrastructure.Storage.Put("IsFontChanged", false);
                ApplyFontSize(Settings.FontSize);
            }

            OnPropertyChanged(nameof(BookmarkIcon));
        }

        /// <summary>
        /// Central loader. It resets page state, picks a source by search mode, then records
        /// activity, history, rate and ad counters, and the platform page-changed notice. Deep
        /// links skip the rate reminder and the full-screen ad.
        /// </summary>
        public async void OpenPage(bool isDeepLink = false)
        {
            // In find mode the content already shown is searched again, and nothing is reloaded.
            if (IsFindInPageMode)
            {
                FindInPage(FindOnPageSearchWord);
                return;
            }

            IsBusy = true;
            // Cleared so that the load-finished and page-checked handlers perform their one-time
            // work for this new page.
            _pageProcessed = false;

            // The CurrentContent setter has an effect only in acronyms mode; elsewhere this reset
            // is ignored.
            CurrentContent = null;
            IsCurrentPageOffline = false;
            FindOnPageSearchWord = string.Empty;
            IsFindInPagePanelVisible = false;

            // CurrentPage must not be null here. Regular pages go through OpenCurrentPage; the
            // four pattern modes get generated result HTML; any other mode leaves the WebView
            // source unchanged.
            switch (CurrentPage.SearchMode)
            {
                case SearchMode.Regular:
                    // OpenCurrentPage is async void and is not awaited, so the history and counter
                    // steps below run while its word lookup may still be in progress.
                    OpenCurrentPage();
                    break;
                case SearchMode.StartWith:
                case SearchMode.EndWith:
                case SearchMode.Contain:
                case SearchMode.Wildcard:
                    var htmlContent = await ContentProvider.GetAdvancedSearchResultAsync(CurrentPage);
                    WebViewSource = new HtmlWebViewSource() { Html = htmlContent };
                    break;
            }

            Core.Environment.Current.SetLastActivity();

            if (!isDeepLink)
            {
                RateUsReminder();
                ShowFullScreenAd();
            }

            // History is only appended when this page differs from its last entry, which keeps
            // reloads and back navigation from adding duplicates.
            AddCurrentWordToHistory();
            OnPropertyChanged("WordsInHistoryCount");
            OnPropertyChanged("BookmarkIcon");
            Core.Infrastructure.OnPageOpened();

            // Android announces the page change here for Regular pages; iOS waits for
            // OnWebViewLoadFinished and OnWebViewPageChecked.
            if (Device.RuntimePlatform == Device.Android)
            {
                if (CurrentPage.SearchMode == SearchMode.Regular)
                {
                    ApplicationInstance.OnPageChanged(CurrentPage);
                }
            }

            _pageOpened = true;
        }

        /// <summary>
        /// When a database is used, the word is looked up first. Pages marked NeedsCheck that are
        /// not found fall back to a similar word, whose Word and Id replace the requested ones.
        /// Other pages that are not found get the not-found page. Found words load by URL online,
        /// or as offline content when staying offline or in acronyms mode.
        /// </summary>
        protected async void OpenCurrentPage()
        {
            if (CurrentPage.IsHomepage())
            {
                OpenOfflineHomepage();
                return;
            }

            if (!CurrentPage.IsSpecial && (Utility.UseDatabase))
            {
                var wordIndex = await ContentProvider.GetWordIndexAsync(CurrentPage);
                if (CurrentPage.NeedsCheck)
                {
                    // -1 from GetWordIndexAsync means the word is not in the database.
                    if (wordIndex == -1)
                    {
                        var foundWord = await ContentProvider.GetSimilarWordIndexAsync(CurrentPage);
                        if (foundWord != null)
                        {
                            CurrentPage.Word = foundWord.Word;
                            CurrentPage.Id = foundWord.Id;
                            SaveCurrentPage();
                        }
                        else
                        {
                            ShowWordNotFoundOrDidYouMean();
                            return;
                        }
                    }
                    else
                    {
                        // The found index becomes the page Id and is stored, so that later URLs
                        // and offline lookups use it.
                        CurrentPage.Id = wordIndex;
                        SaveCurrentPage();
                    }
                }
                else
                {
                    if (wordIndex == -1)
                    {
                        ShowWordNotFoundOrDidYouMean();
                        return;
                    }
                }
            }
            // The acronyms variant always uses offline content, even when online.
            if (!Settings.StayOffline && Utility.IsAcronyms() == false)
            {
                string url = CurrentPage.GetUrl();
                WebViewSource = new UrlWebViewSource { Url = url };
                // On the online path Recent is updated here; on the offline path OpenOfflinePage
                // updates it once the content has loaded.
                AddCurrentWordToRecent();
            }
            else
            {
                OpenOfflinePage();
            }
        }

        void OpenOfflineHomepage()
        {
            WebViewSource = new HtmlWebViewSource() { Html = ContentProvider.LocalHomepage };
        }

        /// <summary>
        /// Set by OpenOfflinePage and cleared by OpenPage; OnWebViewLoadError ignores errors while
        /// it is true.
        /// </summary>
        bool IsCurrentPageOffline { get; set; }

        async void OpenOfflinePage()
        {
            // Special pages have no offline content, so the current view is kept and the busy
            // state its callers set is cleared.
            if (CurrentPage.IsSpecial) { IsBusy = false; return; }

            // Set before any await, so that a load error raised while offline HTML is shown does
            // not trigger another fallback.
            IsCurrentPageOffline = true;
            IsBusy = true;

            try
            {
                // check homepage
                if (CurrentPage.IsHomepage())
                {
                    OpenOfflineHomepage();
                }
                else if (Utility.CanUseOffline())
                {
                    // Title and description come from the offline content and are stored, so
                    // bookmarks and the saved page carry the real head word.
                    var content = await ContentProvider.GetOfflineContentAsync(CurrentPage);

                    CurrentPage.Title = content.HeadWord;
                    CurrentPage.Description = content.Description;
                    SaveCurrentPage();
                    OnPropertyChanged(nameof(BookmarkIcon));

                    WebViewSource = new HtmlWebViewSource() { Html = content.Html };
                    AddCurrentWordToRecent();
                    CurrentContent = content;
                }
                else
                {
                    // When no offline data can be used, a no-internet placeholder page is shown
                    // instead.
                    string content = ContentProvider.GeNoInternetAvailable(CurrentPage);
                    WebViewSource = new HtmlWebViewSource() { Html = content };
                }
            }
            finally
            {
                // Busy is cleared even when loading the content throws; in that case the banner
                // update below is skipped.
                IsBusy = false;
            }

            // Outside stay-offline and acronyms mode, reaching offline content means the
            // connection failed, so the no-internet banner is shown and any restore attempt ends.
            if (Settings.StayOffline == false && Utility.IsAcronyms() == false)
            {
                IsNoInternetConnection = true;
                IsTryingToRestoreConnection = false;
            }

            UpdateIsOfflineMode();
        }

        public void OpenHomepage()
        {
            // The setter saves the home page to storage before OpenPage renders it from local
            // HTML.
            CurrentPage = PageInfo.HomePage;
            OpenPage();
        }

        async void ShowWordNotFoundOrDidYouMean()
        {
            // The not-found flag is stored with the page before the not-found HTML is requested.
            CurrentPage.IsWordNotFound = true;
            SaveCurrentPage();

            var content = await ContentProvider.GetWordNotFound(CurrentPage);
            WebViewSource = new HtmlWebViewSource() { Html = content };
        }

        /// <summary>
        /// Home and special pages and pages already in Recent are skipped. The list is capped at 20
        /// by dropping from index 0: a 21st page removes the oldest entry. It is saved after each
        /// add.
        /// </summary>
        void AddCurrentWordToRecent()
        {
            if (CurrentPage.IsHomepage() || CurrentPage.IsSpecial)
                return;

            if (Recent.ContainsPage(CurrentPage, false))
                return;

            Recent.Add(CurrentPage);

            while (Recent.Count > 20)
                Recent.RemoveAt(0);

            Recent.SaveToFile();
            OnPropertyChanged(nameof(IsClearRecentAvailable));
        }

        public bool CanGoBackInHistory()
        {
            return (History != null && History.Count > 1);
        }

        /// <returns>true if back is performed</returns>
        public bool GoBackInHistory()
        {
            if (!CanGoBackInHistory())
                return false;

            // Removing before reading Last is what makes the new top the previous page; reading
            // first would reopen the same page.
            History.RemoveAt(History.Count - 1);
            CurrentPage = History.Last();
            OpenPage();

            return true;
        }

        void AddCurrentWordToHistory()
        {
            // Only a page different from the last entry is appended, so reopening the same page
            // does not grow the history.
            if (History.Count == 0 || 
                (History.Count > 0 && !History.Last().Equals(CurrentPage)))
            {
                History.Add(CurrentPage);
                OnPropertyChanged("WordsInHistoryCount");
            }
        }

        void SharePage()
        {
            string message = Utility.GetPageShareMessage(CurrentPage);
            Core.Infrastructure.Sharer.Share(message, GardariaLocalizer.GetString("SharePage"));
        }

        public void ShareText(string text)
        {
            // Selected text is shared only from real word pages; on other pages the call does
            // nothing.
            if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) return;
            string message = Utility.GetTextShareMessage(CurrentPage, text);
            Core.Infrastructure.Sharer.Share(message, GardariaLocalizer.GetString("SharePage"));
        }
        #endregion

        #region "Ads & Full Screen Ad"

        /// <summary>
        /// Runs when the stored version differs from the running one, including the first run when
        /// nothing is stored. It resets the page counter, the ad timestamp and the rate status,
        /// then stores the version so that this happens once per version.
        /// </summary>
        void ResetCountersAfterUpdate()
        {
            if (Core.Infrastructure.Storage.Get("CurrentAppVersion", string.Empty) != Core.Environment.Current.AppVersion)
            {
                Core.Infrastructure.Storage.Put("PagesViewed", 0);
                Core.Infrastructure.Storage.PutDateTime("FullScreenAdShownAt", DateTime.MinValue);
                Settings.RateStatus = RateStatus.NotShown;

                Core.Environment.Current.SaveApplicationSettings();
                Core.Infrastructure.Storage.Put("CurrentAppVersion", Core.Environment.Current.AppVersion);
            }
        }

        void InitFullScreenAdCounter()
        {
            _fullScreenAdShownAt = Core.Infrastructure.Storage.GetDateTime("FullScreenAdShownAt", DateTime.MinValue);
            _pageViewsBeforeAd = 0;
        }

        /// <summary>
        /// Gates, in order: no purchase, at least two hours since the last shown ad, then the view
        /// count. The counter grows even offline, but requests and shows need internet. The
        /// threshold is 7 while the rate dialog has not been shown and 3 after; for example, with
        /// the status Shown, the third counted online view tries to show the ad.
        /// </summary>
        void ShowFullScreenAd()
        {
            if (Settings.IsRemoveAdsBought)
                return;
            if ((DateTime.Now - _fullScreenAdShownAt).TotalHours < 2)
                return;

            _pageViewsBeforeAd++;

            if (!Utility.IsInternetAvailable())
                return;

            // The ad is requested on every counted online view, before the threshold check.
            Core.Infrastructure.AdManager.RequestFullScreenAd();

            int count = (Settings.RateStatus == RateStatus.NotShown) ? 7 : 3;

            if (_pageViewsBeforeAd >= count)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The counter and timestamp are reset only when the ad really showed, so a
                    // failed show is retried on the next counted view.
                    if (Core.Infrastructure.AdManager.ShowFullScreenAd())
                    {
                        _pageViewsBeforeAd = 0;
                        _fullScreenAdShownAt = DateTime.Now;
                        Core.Infrastructure.Storage.PutDateTime("FullScreenAdShownAt", _fullScreenAdShownAt);
                    }
                });
            }
        }

        async void InitAdsStatus()
        {
            // Visibility is first taken from the stored purchase, and on Android it is corrected
            // later by the purchase query.
            IsAdsVisible = !Settings.IsRemoveAdsBought;

            if (Device.RuntimePlatform == Device.Android)
            {
                //we need to have some delay otherwise it will crash on XamarinStore init
                await System.Threading.Tasks.Task.Delay(5000);
                Core.Infrastructure.Purchasing.GetPurchasedProducts(ItemsPurchased, error =>
                {
                    Common.SimpleLog.Error("MainPageViewModel.GetPurchasedProducts, error: " + error.ToString());
                });
            }
        }

        /// <summary>
        /// IN-APP is not available via active receipts for iOS, we have to do it manually
        /// </summary>
        /// <param name="skuList"></param>
        void ItemsPurchased(IList<string> skuList)
        {
            //Remove ads was removed in one of the versions, so set it to FALSE
            bool isRemoveAds = false;
            // Only the first SKU is compared. An empty list yields false, which clears a stored
            // purchase: stored true with an empty list calls RemoveAdsPurchased(false) and reloads
            // the page.
            if (skuList.Count > 0) isRemoveAds = skuList[0] == Core.Environment.Current.RemoveAdsSku;

            if (Settings.IsRemoveAdsBought != isRemoveAds)
            {
                Utility.RemoveAdsPurchased(isRemoveAds);

                // The page is reloaded only after one has been opened, so the constructor-time
                // query never loads a page on its own.
                if (_pageOpened) OpenPage();
            }

            if (Settings.IsRemoveAdsBought)
            {
                Page.UpdateRemoveAdsToolbarItem();
            }
            // Read back from Settings, so visibility follows whatever RemoveAdsPurchased stored.
            IsAdsVisible = !Settings.IsRemoveAdsBought;
        }

        void BuyRemoveAds()
        {
            // A successful purchase goes through ItemsPurchased with the single SKU, the same path
            // used for restored purchases.
            Core.Infrastructure.Purchasing.BuyProduct(Core.Environment.Current.RemoveAdsSku, (result) =>
            {
                if (result) ItemsPurchased(new List<string>() { Core.Environment.Current.RemoveAdsSku });
            },
            error =>
            {
                Common.SimpleLog.Error("Error buying In-App product: " + error);
            });
        }

        #endregion

        #region "WebView navigation handling"
        /// <summary>
        /// Every WebView navigation is cancelled, and this method decides what happens instead.
        /// External links open outside the app. Action URLs switch online or start a restore, and
        /// other internal URLs select a page. Every internal case ends with OpenPage.
        /// </summary>
        public void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
        {
            e.Cancel = true;
            // Null and about:blank navigations are ignored.
            if (e.Url == null || e.Url == "about:blank") return;

            if (Utility.IsExternalLink(e.Url))
            {
                try
                {
                    Device.OpenUri(new Uri(e.Url));
                }
                catch (Exception ex)
                {
                    SimpleLog.Error("Error opening external link: " + ex.Message);
                }
            }
            else
            {
                IsFindInPageMode = false;

                if (ContentProvider.IsAction(e.Url))
                {
                    var link = ContentProvider.GetAction(e.Url);
                    if (link == ContentProvider.SwitchOnlineAction)
                    {
                        SetStayOfflineMode(false);
                    }
                    else if (link == ContentProvider.TryRestoreConnection)
                    {
                        TryToRestoreConnection();
                    }
                }
                else
                {
                    // When the URL maps to no page, the current page is kept and OpenPage reloads
                    // it.
                    CurrentPage = Utility.GetPageFromUrl(e.Url) ?? CurrentPage;
                }

                OpenPage();
            }
        }

        public void OnWebViewLoadStarted(object sender, EventArgs<PageLoadInfo> e)
        {
            IsBusy = true;
        }

        public void OnWebViewLoadFinished(object sender, EventArgs<PageLoadInfo> e)
        {
            // Every load clears busy, but font size, the broken-link check and the iOS
            // page-changed notice run only until the page check marks the page as processed.
            IsBusy = false;

            if (!_pageProcessed)
            {
                ApplyFontSize(Settings.FontSize);
                CheckBrokenLinks();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (CurrentPage != null && !CurrentPage.IsHomepage() && CurrentPage.SearchMode == SearchMode.Regular)
                    {
                        ApplicationInstance.OnPageChanged(CurrentPage);
                    }
                }
            }

            UpdateInfoToolbarForiOS();
        }

        public void OnWebViewLoadError(object sender, EventArgs<PageLoadInfo> e)
        {
            // Errors are ignored while offline content is shown, so a failing offline page does
            // not re-enter OpenOfflinePage.
            if (IsCurrentPageOffline) return;

            // Busy stays on until OpenOfflinePage clears it, either in its finally block or in its
            // early return for special pages.
            IsBusy = true;

            IsNoInternetConnection = true;
            UpdateIsOfflineMode();

            OpenOfflinePage();

            UpdateInfoToolbarForiOS();
        }

        public void OnWebViewPageChecked(object sender, EventArgs<PageLoadInfo> e)
        {
            // An error page falls back to offline content in the same way as a load error.
            if (e.Value.IsError)
            {
                IsBusy = true;
                IsNoInternetConnection = true;
                OpenOfflinePage();
            }
            else
            {
                IsNoInternetConnection = false;
                // The title comes from the loaded page and is stored, so the bookmark icon and any
                // stored copy use it.
                CurrentPage.Title = e.Value.Title;

                SaveCurrentPage();

                OnPropertyChanged(nameof(BookmarkIcon));
                IsBusy = false;

                if (!CurrentPage.IsHomepage())
                {
                    LogOpenOnlineContentPage();

                    /* iOS Spotlight fix - when word not fount we need to update word description for spotlight,
                     * because description is title by default, so it can contain some spaces and other garbage
                     * Android ShareItem update code also located here: we need description for deep links */
                    if (!_pageProcessed && 
                        Device.RuntimePlatform == Device.iOS && 
                        CurrentPage != null && 
                        !CurrentPage.IsHomepage() && 
                        !CurrentPage.IsSpecial && 
                        CurrentPage.SearchMode == SearchMode.Regular)
                    {
                        CurrentPage.Description = e.Value.SpotlightDescription;
                        ApplicationInstance.OnPageChanged(CurrentPage);
                    }
                }
            }

            // Either way the restore attempt is over, and the page counts as processed for the
            // one-time steps.
            IsTryingToRestoreConnection = false;
            _pageProcessed = true;

            UpdateInfoToolbarForiOS();
        }

        /// <summary>
        /// On iOS the offline and no-internet bindings are raised again after each load, even when
        /// their values have not changed.
        /// </summary>
        void UpdateInfoToolbarForiOS()
        {
            if (Device.RuntimePlatform != Device.iOS) return;

            OnPropertyChanged(nameof(IsStayOffline));
            OnPropertyChanged(nameof(StayOfflineToolbarItemCaption));
            OnPropertyChanged(nameof(IsNoInternetConnection));
            OnPropertyChanged(nameof(NoInternetConnectionCaption));
        }

        void CheckBrokenLinks()
        {
            // Only regular word pages are checked, and only while not working offline.
            if (CurrentPage.IsHomepage() || CurrentPage.IsSpecial || 
                CurrentPage.SearchMode != SearchMode.Regular || Core.Infrastructure.IsWorkingOffline)
                return;
            Page.PerformBrokenLinksCheck();
        }

        /// <summary>
        /// Cancels any check still running, so only the newest link set is processed. Nothing is
        /// injected when the result is empty or contains no "0" character.
        /// </summary>
        public async void OnGetLinksForCheck(object sender, string links)
        {
            if (string.IsNullOrWhiteSpace(links)) return;
            
            if (_checkLinksCT != null)
                _checkLinksCT.Cancel();

            _checkLinksCT = new System.Threading.CancellationTokenSource();

            string linksResult;
            try
            {
                linksResult = await ContentProvider.GetCheckedLinksResultAsync(links, _checkLinksCT.Token);
                if (string.IsNullOrEmpty(linksResult) || linksResult.IndexOf("0") == -1)
                    return;

                var js = Utility.GetRemoveBrokenLinksJs(linksResult);

                // The JavaScript is run on the main thread, like the other ExecuteJavascript calls
                // in this class.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Page.ExecuteJavascript(Utility.GetJsWrap(js));
                });
            }
            catch (OperationCanceledException) {/* nothing to do here */}
            catch(Exception ex)
            {
                SimpleLog.Error("GetCheckedLinksResultAsync: " + ex.Message);
            }
        }

        void UpdateIsOfflineMode()
        {
            // Working offline means either a detected connection failure or the user's
            // stay-offline choice.
            Core.Infrastructure.IsWorkingOffline = IsNoInternetConnection || Settings.StayOffline;
        }

        void LogOpenOnlineContentPage()
        {
        }
        #endregion

        #region "Rate Us Reminder"

        async void RateUsReminder()
        {
            // Nothing is done when there is no page, or when the user chose Never or has already
            // rated.
            if (CurrentPage == null || Settings.RateStatus == RateStatus.Never || Settings.RateStatus == RateStatus.Rated)
                return;

            int pageViewed = Utility.IncreasePageViewedCounter();
            int nextReminder = Utility.GetNextRateReminder();

            // While the dialog has not been shown, it opens on every counted view after the
            // fourth; once it has been shown, it opens only when the counter equals the next
            // reminder value.
            if ((Settings.RateStatus == RateStatus.NotShown && pageViewed > 4) || 
                (Settings.RateStatus == RateStatus.Shown && pageViewed == nextReminder))
            {
                // Lowering the ad counter delays the next full-screen ad; for example, a count of
                // 2 becomes -2, which needs more views to reach the threshold.
                _pageViewsBeforeAd -= 4;
                await Navigation.PushModalAsync(new Pages.RatePage());
            }
        }
        #endregion

        #region Offline / Online Mode Handling

        void SetStayOfflineMode(bool stayOffline)
        {
            Utility.SetStayOfflineMode(stayOffline);

            // IsStayOffline is read back from Settings after Utility has changed it, so the bound
            // flag mirrors the stored mode.
            IsStayOffline = Settings.StayOffline;
            OnPropertyChanged(nameof(StayOfflineToolbarItemCaption));
        }

        public void OnOfflineModePanelTapped(object sender, EventArgs e)
        {
            SetStayOfflineMode(false);
            OpenPage();
        }

        public void OnNoInternetPanelTapped(object sender, EventArgs e)
        {
            // Setting the retrying flag only changes the caption; the following OpenPage makes the
            // actual attempt, and the page check or the offline fallback clears the flag.
            TryToRestoreConnection();
            OpenPage();
        }

        void TryToRestoreConnection()
        {
            IsTryingToRestoreConnection = true;
        }
        #endregion

        #region "Font Size change"

        void ApplyFontSize(int fontSize)
        {
            // The typeof guard makes pages that lack changeTextSize ignore the call instead of
            // raising a script error.
            var js = "if (typeof changeTextSize == 'function') changeTextSize(" + fontSize + ")";
            Device.BeginInvokeOnMainThread(() =>
            {
                Page.ExecuteJavascript(Utility.GetJsWrap(js));
            });
        }

        void OpenChangeFontSizeWindow()
        {
            var popup = DependencyService.Get<IFontChangeWindow>(DependencyFetchTarget.GlobalInstance);
            // The first callback saves and applies the chosen size; the second only previews a
            // size, without storing it.
            popup.ShowFontChangeWindow((newFontSize) =>
            {
                Utility.SetFontSize(newFontSize);
                ApplyFontSize(newFontSize);
            },
            (testFontSize) =>
            {
                ApplyFontSize(testFontSize);
            });
        }
        #endregion

        #region "DatePicker"
        void OpenDatePicker()
        {
            var datePicker = DependencyService.Get<IDatePickerWindow>(DependencyFetchTarget.GlobalInstance);
            var pageDate = Utility.GetCurrentPageDate(CurrentPage);
            datePicker.ShowDatePickerWindow(pageDate, (searchDate) =>
            {
                var wordKey = Utility.GetDateStringKey(searchDate);
                // NeedsCheck makes OpenCurrentPage fall back to a similar word when the exact date
                // key is not found.
                CurrentPage = new PageInfo { Word = wordKey, SearchMode = SearchMode.Regular, NeedsCheck = true };
                OpenPage();
            });
        }
        #endregion

        #region "Find On Page"

        bool _isFindInPagePanelVisible;
        public bool IsFindInPagePanelVisible
        {
            get
            {
                return _isFindInPagePanelVisible;
            }
            protected set
            {
                if (_isFindInPagePanelVisible == value) return;
                _isFindInPagePanelVisible = value;

                OnPropertyChanged("IsFindInPagePanelVisible");
            }
        }

        string _findOnPageSearchWord;
        public string FindOnPageSearchWord
        {
            get
            {
                return _findOnPageSearchWord;
            }
            protected set
            {
                if (_findOnPageSearchWord == value) return;
                _findOnPageSearchWord = value;

                OnPropertyChanged("FindOnPageSearchWord");
            }
        }
        /// <summary>
        /// While true, OpenPage searches the current content instead of reloading it; changing
        /// CurrentPage, tapping a link or closing the panel clears it.
        /// </summary>
        protected bool IsFindInPageMode { get; set; }

        int _findOnPageMatchesCount;
        public int FindOnPageMatchesCount
        {
            get
            {
                return _findOnPageMatchesCount;
            }
            set
            {
                if (_findOnPageMatchesCount == value) return;
                _findOnPageMatchesCount = value;

                OnPropertyChanged("FindOnPageMatchesCount");
            }
        }

        /// <summary>
        /// Find text on page, result returns in OnFindOnPageResult
        /// Before call - update text field, so we can save the text after current page refresh
        /// </summary>
        public void FindInPage(string text)
        {
            // -1 marks a search in progress until the page reports a count.
            FindOnPageMatchesCount = -1;
            FindOnPageSearchWord = text;
            IsFindInPagePanelVisible = true;

            var js = Utility.FindInPageScript;
            int top = 0;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The top margin depends on the platform and page type: home pages get 50 on both
                // platforms, other pages 40 on Android, and on iOS 40 in acronyms mode and 20
                // otherwise.
                top = CurrentPage.IsHomepage() ? 50 : Utility.IsAcronyms() ? 40 : 20;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                top = CurrentPage.IsHomepage() ? 50 : 40;
            }
            // Backslashes are escaped before quotes, so a'b becomes a\'b and a\b becomes a\\b. In
            // the other order the backslash added for a quote would be doubled. Any previous
            // search is ended before the new one starts.
            js += $" ; document.documentElement.style.marginTop = '{top}px'; mkSearchEngine.endSearch();" +
                  $" mkSearchEngine.startSearch('{text.Replace("\\", "\\\\").Replace("'", "\\'")}'); ";

            Device.BeginInvokeOnMainThread(() =>
            {
                Page.PerformFindOnPage(js);
            });
        }

        public void OnFindInPageGetMatchesCount(string matchesCount)
        {
            if (string.IsNullOrEmpty(matchesCount))
            {
                FindOnPageMatchesCount = 0;
            }
            else
            {
                // Text that is not a number counts as 0 matches, the same as an empty reply.
                FindOnPageMatchesCount = int.TryParse(matchesCount, out int val) ? val : 0;
            }
        }

        public void OnFindOnPageResult(object sender, string matchesCount)
        {
            OnFindInPageGetMatchesCount(matchesCount);
        }

        public void OnFindInPageCloseTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Removes the margin added by FindInPage and ends the search in the page.
                Page.ExecuteJavascript(" mkSearchEngine.endSearch(); document.documentElement.style.marginTop = 0; ");
            });
            IsFindInPagePanelVisible = false;
            // Clearing find mode makes the next OpenPage reload the page instead of searching
            // again.
            IsFindInPageMode = false;
            FindOnPageSearchWord = "";
        }

        public void OnFindInPageNextTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Page.ExecuteJavascript(" mkSearchEngine.gotoNext(); ");
            });
        }

        public void OnFindInPagePreviousTapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Page.ExecuteJavascript(" mkSearchEngine.gotoPrev(); ");
            });
        }
        #endregion

        #region Acronyms

        public bool IsAcronymsPanelVisible
        {
            get
            {
                // Shown only in acronyms mode, off the home page, with more than one acronym; with
                // no content, the null comparison yields false.
                if (Utility.IsAcronyms() && CurrentPage?.IsHomepage() == false)
                {
                    return CurrentContent?.Acronyms?.Count > 1;
                }
                return false;
            }
        }

        public bool IsAcronymCategoryVisible
        {
            get
            {

                if (IsAcronymsPanelVisible)
                {
                    return AcronymCategories?.Count() > 0;
                }
                return false;
            }
        }

        void RefreshAcronymsTable()
        {
            // In the table update, category 0 stands for no selected category, and sort order "1"
            // selects alphabetical order while "0" selects rank.
            if (!IsAcronymsPanelVisible) return;
            int catId = (int)(CurrentAcronymCategory?.Id ?? 0);
            string sortOrder = IsSortAbc ? "1" : "0";
            var js = $"updateAcronyms({catId},{sortOrder});";

            Device.BeginInvokeOnMainThread(() =>
            {
                Page.ExecuteJavascript(js);
            });
        }

        bool _abcSort;
        public bool IsSortAbc
        {
            get
            {
                return _abcSort;
            }

            // No equality check here, so every assignment refreshes the table and raises both sort
            // properties.
            set
            {
                _abcSort = value;
                RefreshAcronymsTable();

                OnPropertyChanged(nameof(IsSortAbc));
                OnPropertyChanged(nameof(IsSortRank));
            }
        }

        public bool IsSortRank
        {
            get
            {
                return !IsSortAbc;
            }

            set
            {
                // Stored only as its inverse in _abcSort, so the two sort flags can never
                // disagree.
                IsSortAbc = !value;
            }
        }
        public AcronymCategory CurrentAcronymCategory
        {
            get
            {
                return _currentAcronymCategory;
            }
            set
            {
                // Every assignment, even of the same category, refreshes the table.
                _currentAcronymCategory = value;
                OnPropertyChanged(nameof(CurrentAcronymCategory));
                RefreshAcronymsTable();
            }
        }

        public IEnumerable<AcronymCategory> AcronymCategories { get; private set; }

        ContentInfo _currentContent;
        AcronymCategory _currentAcronymCategory;

        ContentInfo CurrentContent 
        {
            get
            {
                return _currentContent;
            }
            set
            {
                // Outside acronyms mode every assignment is ignored, so the field stays null
                // there.
                if (!Utility.IsAcronyms()) return;
                if (value == _currentContent) return;

                _currentContent = value;

                AcronymCategories = AcronymCategory.GetCategories(CurrentContent?.Acronyms);
                OnPropertyChanged(nameof(AcronymCategories));
                OnPropertyChanged(nameof(IsAcronymsPanelVisible));
                OnPropertyChanged(nameof(IsAcronymCategoryVisible));

                // The first category is selected and rank sort is set; both setters call
                // RefreshAcronymsTable, so the table is updated twice per content change.
                CurrentAcronymCategory = AcronymCategories?.FirstOrDefault();
                IsSortRank = true;
            }
        }
        #endregion
    }
}
