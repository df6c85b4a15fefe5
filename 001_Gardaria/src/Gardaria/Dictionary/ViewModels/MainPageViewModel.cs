/*
 * Drives the main dictionary page. It decides what the web view shows for the current page: an
 * online URL, offline HTML, the local homepage, an advanced-search result or a word-not-found
 * page. It also keeps back history, recent words and bookmarks in step with what is shown.
 * Navigation triggers (commands, tapped links, OnPageAppearing, back, date picker) set CurrentPage
 * and then call OpenPage, which picks a loading path by search mode. Web view callbacks then
 * finish the load, fall back to offline content on errors, and inject JavaScript for font size,
 * broken-link removal, find-in-page and acronym tables. CurrentPage is written to storage on every
 * change. Connection loss and the user's stay-offline choice are combined into
 * Infrastructure.IsWorkingOffline.
 */
using Gardaria.Dictionary.Common;
using Gardaria.Dictionary.Utils;
using Gardaria.Dictionary.Pages;
using Xamarin.Forms;
using System.Windows.Input;
using Gardaria.Dictionary.Core;
using System;
using System.Collections.Generic;
using Gardaria.Dictionary.Localization;
using System.Linq;
using Gardaria.Dictionary.DataModels;
using System.Threading.Tasks;
using System.Threading;

namespace Gardaria.Dictionary.ViewModels
{
	public class MainPageViewModel : BasePageViewModel
	{
		/// <summary>
		/// Takes the history, bookmark and recent collections from ApplicationInstance rather than
		/// creating its own. ResetCountersAfterUpdate runs before InitFullScreenAdCounter so that,
		/// after an update, the ad counter reads the freshly reset FullScreenAdShownAt.
		/// InitAdsStatus is async void and, on Android, returns before its delayed purchase check
		/// finishes.
		/// </summary>
		public MainPageViewModel()
		{
            History = ApplicationInstance.History;
            Bookmarks = ApplicationInstance.Bookmarks;
            Recent = ApplicationInstance.Recent;
			InitProperties();
			InitCommands();
			InitAdsStatus(false);
			ResetCountersAfterUpdate();
			InitFullScreenAdCounter();
		}

		public MainPage Page { get; set; }
		/// <summary>
		/// Set at the end of OpenPage. ItemsPurchased reloads the page only when this is true, so a
		/// purchase result that arrives before any page was opened does not start a load.
		/// </summary>
		private bool _pageOpened;
		/// <summary>
		/// Cleared by each OpenPage and set by OnWebViewPageChecked. While it is false,
		/// OnWebViewLoadFinished applies font size, the broken-link check and the iOS page update
		/// once per opened page.
		/// </summary>
		private bool _pageProcessed;
		private readonly List<PageInfo> History;
		private readonly PageList Bookmarks;
		private readonly PageList Recent;

		#region commands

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
			// Toggles the bookmark. The page is added when not yet bookmarked; otherwise the user
			// confirms and it is removed and the list saved. CanExecute already excludes the
			// homepage and special pages; IsBookmarkable is a further check inside.
			AddToBookmarksCommand = new Command(async p =>
			{
				if (CurrentPage == null || !CurrentPage.IsBookmarkable()) return;
				if (CanAddToBookmarks()) AddToBookmarks();
				else
				{
					if (await Page.DisplayAlert(string.Empty, string.Format(AppResources.BookmarkRemove, CurrentPage.HeadWord), AppResources.Yes, AppResources.No))
					{
						Bookmarks.Remove(CurrentPage);
						Bookmarks.SaveToFile();
						OnPropertyChanged("BookmarkIcon");
					}
				}
			}, obj => CurrentPage != null && !CurrentPage.IsHomepage() && !CurrentPage.IsSpecial);

			OpenSearchPageCommand = new Command(() =>
			{
				OpenSearchPage();
			});

			ShareCommand = new Command(() =>
			{
				if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) Utility.ShareApp();
				else SharePage();
			});

			ShareAppCommand = new Command(() =>
			{
				Utility.ShareApp();
			});

			// Enabled only while CanGoBackInHistory holds, i.e. the history has more than one
			// entry.
			BackCommand = new Command<string>(wordsInHistoryCount =>
			{
				GoBackInHistory();
			}, wordsInHistoryCount => CanGoBackInHistory());

			OpenBookmarksCommand = new Command<string>(p =>
			{
				Navigation.OpenBookmarks();
			}, p => Bookmarks.Count > 0);

            ClearRecentCommand = new Command<string>(p =>
            {
                // Confirmation and clearing are left to Utility; the callback re-raises
                // IsClearRecentAvailable so bound controls see the emptied list.
                Utility.ConfirmAndClearRecent(Page, () =>
                {
                    OnPropertyChanged("IsClearRecentAvailable");
                });
            }, p => Recent.Count > 0);

            RateUsCommand = new Command(()=> 
			{
				Utility.RateUsNow();
			});

			SendFeedbackCommand = new Command(() => 
				{
					Utility.SendFeedback();
				});
			
			OpenHomepageCommand = new Command<string>(wordsInHistoryCount =>
			{
				OpenHomepage();
			}, wordsInHistoryCount => CurrentPage != null && !CurrentPage.IsHomepage());

			SetFontSizeCommand = new Command(() => 
			{
				OpenChangeFontSizeWindow();
			});

			// Flips the persisted stay-offline setting and reloads, so the current page switches
			// between its online URL and offline content.
			SwitchStayOfflineCommand = new Command(() =>
			{
				SetStayOfflineMode(!Settings.StayOffline);
				OpenPage();
			});

			RemoveAdsCommand = new Command(BuyRemoveAds);
            OpenDatePickerCommand = new Command(OpenDatePicker);
			OpenSettingsCommand = new Command(() =>
			{
				// Navigation is marshalled to the main thread, as in OpenSearchPage.
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Navigation.PushAsync(new SettingsPage());
				});
			});

            ShowRecommendedAppsCommand = new Command(() =>
            {
                Utility.OpenRecommendedApps();
            });
        }

		/// <summary>
		/// Stores a new PageInfo built from CurrentPage's fields rather than CurrentPage itself, so
		/// later edits to the current page (title, translation) do not alter the bookmark. The date
		/// is taken in UTC. Any exception is logged and swallowed; BookmarkIcon is only re-raised
		/// when both add and save succeed.
		/// </summary>
		private void AddToBookmarks()
		{
			try
			{
				var addedPage = new PageInfo
				{
					Word = CurrentPage.Word,
					LangFrom = CurrentPage.LangFrom,
					Date = DateTime.UtcNow,
					SearchMode = CurrentPage.SearchMode,
					Title = CurrentPage.HeadWord,
					Translation = CurrentPage.Translation,
					CanSwitchToTranslation = CurrentPage.CanSwitchToTranslation,
				};
                Bookmarks.Add(addedPage);
                Bookmarks.SaveToFile();
				OnPropertyChanged("BookmarkIcon");
            }
			catch (Exception ex)
			{
				SimpleLog.Error(ex, "Error adding bookmark");
			}
		}

		public void OpenSearchPage()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushAsync(new SearchPage());
			});
		}

		private void InitProperties()
		{
			IsBusy = false;
			// On iOS ads start visible; on Android visibility is left false until InitAdsStatus
			// has checked purchases.
			IsAdsVisible = Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == "iOS"; // Android ads showing started from InitAdsStatus
			IsStayOffline = Settings.StayOffline;
			IsNoInternetConnection = false;
			IsTryingToRestoreConnection = false;
			IsFindInPagePanelVisible = false;
		}

		private bool _isBusy;
		public bool IsBusy
		{
			get { return _isBusy; }
			protected set
			{
				// Like the other notifying setters here, it returns early on an unchanged value so
				// bindings get no redundant notifications.
				if (_isBusy == value) return;
				_isBusy = value;
				OnPropertyChanged("IsBusy");
			}
		}

		private bool _isAdsVisible;
		public bool IsAdsVisible
		{
			get { return _isAdsVisible; }
			protected set
			{
				if (_isAdsVisible == value) return;
				_isAdsVisible = value;
				OnPropertyChanged("IsAdsVisible");
				// Besides the binding notification, the infrastructure is told about every actual
				// change in ad visibility.
				Infrastructure.OnAdStateUpdated();
			}
		}

		private bool _isStayOffline;
		public bool IsStayOffline
		{
			get { return _isStayOffline; }
			protected set
			{
				if (_isStayOffline == value) return;
				_isStayOffline = value;
				// Turning stay-offline on clears the no-internet flag. The IsNoInternetConnection
				// setter refuses to become true while stay-offline is on, so both flags are never
				// true at once.
				if (_isStayOffline) IsNoInternetConnection = false;
				OnPropertyChanged("IsStayOffline");
				OnPropertyChanged("StayOfflineToolbarItemCaption");
				UpdateIsOfflineMode();
			}
		}

		private bool _isNoInternetConnection;
		public bool IsNoInternetConnection
		{
			get { return _isNoInternetConnection; }
			protected set
			{
				// Rejecting true while the user chose offline keeps the no-internet banner hidden;
				// false is always accepted.
				if (IsStayOffline && value) return;
				if (_isNoInternetConnection == value) return;
				_isNoInternetConnection = value;
				OnPropertyChanged("IsNoInternetConnection");
				OnPropertyChanged("NoInternetConnectionCaption");
				UpdateIsOfflineMode();
			}
		}

		private bool _isTryingToRestoreConnection;
		public bool IsTryingToRestoreConnection
		{
			get { return _isTryingToRestoreConnection; }
			protected set
			{
				if (_isTryingToRestoreConnection == value) return;
				_isTryingToRestoreConnection = value;
				OnPropertyChanged("IsTryingToRestoreConnection");
				// The caption depends on this flag, so it is re-raised too: it switches to the
				// retrying text while a restore attempt runs.
				OnPropertyChanged("NoInternetConnectionCaption");
			}
		}

		public string NoInternetConnectionCaption
		{
			get { return IsTryingToRestoreConnection ? AppResources.NoInternetAvailableRetrying : AppResources.NoInternetAvailable; }
		}

		public bool IsTranslator
		{
			get { return false; }
		}

		private WebViewSource _webViewSource;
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

		private PageInfo _currentPage;
		public PageInfo CurrentPage
		{
			get { return _currentPage; }
			set
			{
				// Assigning a page equal to the current one (by PageInfo.Equals) does nothing: no
				// save, no find-mode reset, no notification. Any real change leaves find-in-page
				// mode and persists the new page immediately.
				if (_currentPage != null && _currentPage.Equals(value)) return;
				_currentPage = value;
				IsFindInPageMode = false;
				SaveCurrentPage();
				OnPropertyChanged("CurrentPage");
			}
		}

		private void SaveCurrentPage()
		{
			// A null current page is stored as the homepage, so the "CurrentPage" key always holds
			// a restorable page.
			var pageToSave = CurrentPage ?? PageInfo.HomePage;
			Gardaria.Dictionary.Core.Infrastructure.Storage.Put("CurrentPage", pageToSave.ToSettingString());
		}

		public string StayOfflineToolbarItemCaption
		{
			get { return Settings.StayOffline ? AppResources.SwitchOnline : AppResources.SwitchOffline; }
		}

		public string BookmarkIcon
		{
			get
			{
                // Three states: disabled for no page, the homepage or special pages; gold when the
                // page is already bookmarked; plain when it can be added.
                if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) return "bookmarks_disabled.png";
                if (!CanAddToBookmarks()) return "bookmarks_gold.png";
                return "bookmarks.png";
			}
		}

		public string WordsInHistoryCount
		{
			// Exposed as a string for binding; "0" when there is no history list.
			get { return History != null ? History.Count.ToString() : "0"; }
		}

		public string IsClearRecentAvailable
        {
			get { return Recent.Count > 0 ? "true" : "false"; }
		}

		private bool CanAddToBookmarks()
		{
			return !Bookmarks.ContainsPage(CurrentPage);
		}

		/// <summary>
		/// Storage flags carry changes made while this page was hidden; this class only ever clears
		/// them. A stored page in InPage search mode means "find this word in the open page":
		/// CurrentPage is kept, find mode set, and the real current page re-saved over the stored
		/// request. Any other stored page replaces CurrentPage. That page is then loaded, or, in
		/// find mode, searched by OpenPage. The font flag is only checked when no page change
		/// occurred.
		/// </summary>
		public void OnPageAppearing()
		{
			IsStayOffline = Settings.StayOffline;
			IsFindInPageMode = false;
			bool currentPageChanged = Infrastructure.Storage.Get<bool>("IsCurrentPageChanged", false);
			if (currentPageChanged)
			{
				string savedPage = Infrastructure.Storage.Get("CurrentPage", string.Empty);
				if (!string.IsNullOrWhiteSpace(savedPage))
				{
					var page = PageInfo.FromSettingsString(savedPage);
					// Find mode is set without assigning CurrentPage because the CurrentPage
					// setter would turn find mode off again.
					if (page.SearchMode == SearchMode.InPage && CurrentPage != null)
					{
						IsFindInPageMode = true;
						FindOnPageSearchWord = page.Word;
						SaveCurrentPage();
					}
					else
					{
						CurrentPage = PageInfo.FromSettingsString(savedPage);
					}
				}
				else
				{
					CurrentPage = PageInfo.HomePage;
				}
				Infrastructure.Storage.Put<bool>("IsCurrentPageChanged", false);
				OpenPage();
			}
			else if (Infrastructure.Storage.Get<bool>("IsFontChanged", false))
			{
				Infrastructure.Storage.Put<bool>("IsFontChanged", false);
				ApplyFontSize(Settings.FontSize);
			}
			OnPropertyChanged("BookmarkIcon");
		}

		/// <summary>
		/// In find mode only the search is re-run, with no reload. Otherwise per-load state is
		/// reset and content chosen by search mode. Regular pages go through OpenCurrentPage, which
		/// is not awaited, so the history and counter steps below run before its lookups finish.
		/// Advanced modes render awaited HTML; any other mode sets no new source. Deep links skip
		/// the rate prompt and ad logic.
		/// </summary>
		public async void OpenPage(bool isDeepLink = false)
		{
			if (IsFindInPageMode)
			{
				FindInPage(FindOnPageSearchWord);
				return;
			}
			IsBusy = true;
			_pageProcessed = false;
			CurrentContent = null;
			IsCurrentPageOffline = false;
			FindOnPageSearchWord = string.Empty;
			IsFindInPagePanelVisible = false;

			switch (CurrentPage.SearchMode)
			{
				case SearchMode.Regular:
					OpenCurrentPage();
					break;
				case SearchMode.Idioms:
				case SearchMode.Phrases:
				case SearchMode.Synonyms:
				case SearchMode.Collocations:
					string content = await ContentProvider.GetAdvancedSearchResultAsync(CurrentPage);
					WebViewSource = new HtmlWebViewSource { Html = content };
					break;
			}
			Core.Environment.Current.SetLastActivity();
			if (!isDeepLink)
			{
				RateUsReminder();
				ShowFullScreenAd();
			}
			AddCurrentWordToHistory();
			OnPropertyChanged("WordsInHistoryCount");
			OnPropertyChanged("BookmarkIcon");
            Infrastructure.OnPageOpened();
			// Android reports regular pages here; iOS does it later from the web view callbacks,
			// once the title and description are known.
			if (Device.RuntimePlatform == Device.Android && CurrentPage.SearchMode == SearchMode.Regular) ApplicationInstance.OnPageChanged(CurrentPage);
			_pageOpened = true;
		}

		/// <summary>
		/// Homepage shows local HTML. For other non-special pages the word is looked up, -1 meaning
		/// not found. NeedsCheck pages fall back to a similar word, rewriting Word and Id and
		/// re-saving. For example, a date key missing from the index is replaced by the closest
		/// match; without a match, or for unchecked pages, the not-found page is shown. Found pages
		/// load online unless stay-offline or acronyms mode forces offline content.
		/// </summary>
		protected async void OpenCurrentPage()
		{
			if (CurrentPage.IsHomepage())
			{
				OpenOfflineHomepage();
			}
			else
			{
				if (!CurrentPage.IsSpecial)
				{ 
					int wordIndex = await ContentProvider.GetWordIndexAsync(CurrentPage);
					if (CurrentPage.NeedsCheck)
					{
						if (wordIndex == -1)
						{
							GlobalIndex similarPage = await ContentProvider.GetSimilarWordIndexAsync(CurrentPage);
							if (similarPage != null)
							{
								CurrentPage.Word = similarPage.Word;
								CurrentPage.Id = similarPage.Id;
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
							CurrentPage.Id = wordIndex;
							SaveCurrentPage();
						}
					}
					else if (wordIndex == -1)
					{
						ShowWordNotFoundOrDidYouMean();
						return;
					}
				}
				if (Settings.StayOffline == false && !Utility.IsAcronyms())
				{
					var url = CurrentPage.GetUrl();
					WebViewSource = new UrlWebViewSource { Url = url };
					AddCurrentWordToRecent();
				}
				else
				{
					OpenOfflinePage();
				}
			}
		}

		private void OpenOfflineHomepage()
		{
			WebViewSource = new HtmlWebViewSource
			{
				Html = ContentProvider.LocalHomepage
			};
		}

		/// <summary>
		/// Reset by OpenPage and set by OpenOfflinePage; OnWebViewLoadError uses it to ignore
		/// errors once offline content is already being shown.
		/// </summary>
		private bool IsCurrentPageOffline { get; set; }

		/// <summary>
		/// Shows locally stored content for the current page, or a no-internet page when offline
		/// use is not possible. Offline title and description are copied into CurrentPage and saved
		/// so bookmarks and the icon match. The finally block clears IsBusy even if content
		/// retrieval throws.
		/// </summary>
		private async void OpenOfflinePage()
		{
			if (CurrentPage.IsSpecial) return;
			IsCurrentPageOffline = true;
			IsBusy = true;
			try
			{
				if (CurrentPage.IsHomepage())
				{
					OpenOfflineHomepage();
				}
				else
				{
					if (Utility.CanUseOffline())
					{
						var contentInfo = await ContentProvider.GetOfflineContentAsync(CurrentPage);
						CurrentPage.Title = contentInfo.HeadWord;
						CurrentPage.Description = contentInfo.Description;
						SaveCurrentPage();
						OnPropertyChanged("BookmarkIcon");

						WebViewSource = new HtmlWebViewSource
						{
							Html = contentInfo.Html
						};
						AddCurrentWordToRecent();
						CurrentContent = contentInfo;
					}
					else
					{
						var noInternetPage = ContentProvider.GeNoInternetAvailable(CurrentPage);
						WebViewSource = new HtmlWebViewSource { Html = noInternetPage };
					}
				}
			}
			finally
			{
				IsBusy = false;
			}
			// OpenCurrentPage only comes here for stay-offline or acronyms mode. So when this
			// condition holds, the call came from a load-error or failed-check path, and the
			// no-internet banner is raised with the retry indicator stopped.
			if (Settings.StayOffline == false && !Utility.IsAcronyms())
			{
				IsNoInternetConnection = true;
				IsTryingToRestoreConnection = false;
			}
			UpdateIsOfflineMode();
		}

		public void OpenHomepage()
		{
			CurrentPage = PageInfo.HomePage;
			OpenPage();
		}

		private async void ShowWordNotFoundOrDidYouMean()
		{
			// The not-found flag is saved with the page before the not-found HTML is fetched and
			// shown.
			CurrentPage.IsWordNotFound = true;
			SaveCurrentPage();
			var content = await ContentProvider.GetWordNotFound(CurrentPage);
			WebViewSource = new HtmlWebViewSource { Html = content };
		}

		/// <summary>
		/// Removing any entry with the same word and language before adding keeps each word once,
		/// at the end. Trimming from index 0 keeps the newest 20: with 20 entries, opening a new
		/// word gives 21 and the oldest is dropped. The list is saved after every change.
		/// </summary>
		private void AddCurrentWordToRecent()
		{
			if (CurrentPage.IsHomepage() || CurrentPage.IsSpecial) return;
			Recent.Remove(CurrentPage.Word, CurrentPage.LangFrom);
			Recent.Add(CurrentPage);
			while (Recent.Count > 20) Recent.RemoveAt(0);
			Recent.SaveToFile();
			OnPropertyChanged("IsClearRecentAvailable");
		}

		public bool CanGoBackInHistory()
		{
			// More than one entry is needed because the last entry is the page being shown.
			return History != null && History.Count > 1;
		}

		/// <summary>
		/// Drops the current entry and reopens the one before it, which stays as the last entry.
		/// For example [A,B,C] becomes [A,B] with B shown. AddCurrentWordToHistory then adds
		/// nothing because the last entry already equals B.
		/// </summary>
		public bool GoBackInHistory()
		{
			if (!CanGoBackInHistory()) return false;
			History.RemoveAt(History.Count - 1);
			CurrentPage = History.Last();
			OpenPage();
			return true;
		}

		private void AddCurrentWordToHistory()
		{
			// Appends only when the list is empty or its last entry differs, so reloading the same
			// page does not duplicate history.
			if (History.Count == 0 || (History.Count > 0 && !History.Last().Equals(CurrentPage)))
			{
				History.Add(CurrentPage);
				OnPropertyChanged("WordsInHistoryCount");
			}
		}

		private void SharePage()
		{
			string message = Utility.GetPageShareMessage(CurrentPage);
			Infrastructure.Sharer.Share(message, GardariaLocalizer.GetString("SharePage"));
		}

		public void ShareText(string text)
		{
			// Selected text is only shared from real dictionary pages.
			if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial)
				return;
			string message = Utility.GetTextShareMessage(CurrentPage, text);
			Infrastructure.Sharer.Share(message, GardariaLocalizer.GetString("SharePage"));
		}

		#endregion

		#region InAppAds and Rate Us

		/// <summary>
		/// Compares the stored app version with the running one, which also matches on the first
		/// run with no stored value. On a mismatch it resets the page-view counter, the ad
		/// timestamp and the rate status, then stores the current version, so the reset happens
		/// once per version.
		/// </summary>
		private void ResetCountersAfterUpdate()
		{
			if (Gardaria.Dictionary.Core.Infrastructure.Storage.Get("CurrentAppVersion", string.Empty) != Core.Environment.Current.AppVersion)
			{
				Gardaria.Dictionary.Core.Infrastructure.Storage.Put("PagesViewed", 0);
				Gardaria.Dictionary.Core.Infrastructure.Storage.PutDateTime("FullScreenAdShownAt", DateTime.MinValue);
				Settings.RateStatus = Gardaria.Dictionary.Core.RateStatus.WasNotShown;
				Core.Environment.Current.SaveApplicationSettings();
				Gardaria.Dictionary.Core.Infrastructure.Storage.Put("CurrentAppVersion", Core.Environment.Current.AppVersion);
			}
		}

		/// <summary>
		/// Persisted through storage so the two-hour gap between full-screen ads survives restarts.
		/// </summary>
		private DateTime _fullScreenAdShownAt;
		/// <summary>
		/// Not persisted: starts at zero on each launch and counts page opens since the last shown
		/// ad.
		/// </summary>
		private int _pageViewsBeforeAd;
		private void InitFullScreenAdCounter()
		{
			_fullScreenAdShownAt = Gardaria.Dictionary.Core.Infrastructure.Storage.GetDateTime("FullScreenAdShownAt", DateTime.MinValue);
			_pageViewsBeforeAd = 0;
		}

		/// <summary>
		/// Skipped when ad removal was bought, and within two hours of the last shown ad;
		/// DateTime.MinValue makes the first ad eligible at once. Each qualifying page open
		/// preloads an ad and counts. The limit is 7 opens while the rate prompt was never shown, 3
		/// afterwards. For example, after the prompt the third qualifying open tries to show one.
		/// If showing fails, the counter is kept and the next open tries again.
		/// </summary>
		private void ShowFullScreenAd()
		{
			if (Settings.IsRemoveAdsBought) return;
			var timespan = (DateTime.Now - _fullScreenAdShownAt).TotalHours;
			if (timespan < 2) return;
			_pageViewsBeforeAd++;
			var pagesLimitToShowAd = Settings.RateStatus == Gardaria.Dictionary.Core.RateStatus.WasNotShown ? 7 : 3;
			Infrastructure.AdManager.RequestFullScreenAd();
			if (_pageViewsBeforeAd >= pagesLimitToShowAd)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					var fullScreenAdShown = Infrastructure.AdManager.ShowFullScreenAd();
					if (fullScreenAdShown)
					{
						_pageViewsBeforeAd = 0;
						_fullScreenAdShownAt = DateTime.Now;
						Gardaria.Dictionary.Core.Infrastructure.Storage.PutDateTime("FullScreenAdShownAt", _fullScreenAdShownAt);
					}
				});
			}
		}

		/// <summary>
		/// On Android, waits 5 s unless asked to check immediately, then asks the store for
		/// purchases. Success goes to ItemsPurchased; on error the saved setting decides ad
		/// visibility and the menu item. Other platforms use the saved setting directly.
		/// </summary>
		public async void InitAdsStatus(bool checkImmidiately)
		{
			if (Device.RuntimePlatform == Device.Android)
			{
				if (!checkImmidiately) await Task.Delay(5000);
				Infrastructure.Purchasing.GetPurchasedProducts(ItemsPurchased, error =>
				{
					IsAdsVisible = !Settings.IsRemoveAdsBought;
					Page.ToggleRemoveAdsMenuItem(!Settings.IsRemoveAdsBought);
					SimpleLog.Error("MainPageViewModel.GetPurchasedProducts, error: " + error.ToString());
				});
			}
			else
			{
				IsAdsVisible = !Settings.IsRemoveAdsBought;
			}
		}

		/// <summary>
		/// Only the first SKU is compared with the remove-ads SKU; an empty list counts as not
		/// bought. When this differs from the saved setting it is stored through Utility, and an
		/// already opened page is reloaded. Menu item and ad visibility are synced on every call.
		/// </summary>
		private void ItemsPurchased(IList<string> skuList)
		{
			var removeAdsBought = false;
			if (skuList.Count > 0)
				removeAdsBought = skuList[0] == Gardaria.Dictionary.Core.Environment.Current.RemoveAdsSku;
			if (Settings.IsRemoveAdsBought != removeAdsBought)
			{
				Utility.RemoveAdsPurchased(removeAdsBought);
				if (_pageOpened)
					OpenPage();
			}
			Page.ToggleRemoveAdsMenuItem(!Settings.IsRemoveAdsBought);
			IsAdsVisible = !Settings.IsRemoveAdsBought;
		}

		private void BuyRemoveAds()
		{
			Infrastructure.Purchasing.BuyProduct(
				Gardaria.Dictionary.Core.Environment.Current.RemoveAdsSku, result =>
			{
				// A successful purchase is handled as if the store had reported the remove-ads
				// SKU.
				if (result) ItemsPurchased(new List<string> { Gardaria.Dictionary.Core.Environment.Current.RemoveAdsSku });
			}, 
				error => SimpleLog.Error("Error buying In-App product: " + error));
		}

		#endregion

		#region HandleURLs

		/// <summary>
		/// Every web view navigation is cancelled and handled here. Blank pages are ignored and
		/// external links go to the system. Action URLs switch online or start a restore attempt.
		/// Any other URL becomes the new CurrentPage. Except for the blank and external cases, the
		/// page is then (re)loaded through OpenPage.
		/// </summary>
		public void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
		{
			e.Cancel = true;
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
				return;
			}
			IsFindInPageMode = false;
			if (ContentProvider.IsAction(e.Url))
			{
				var action = ContentProvider.GetAction(e.Url);
				if (action == ContentProvider.SwitchOnlineAction) SetStayOfflineMode(false);
				else if (action == ContentProvider.TryRestoreConnection) TryToRestoreConnection();
			}
			else
			{
				CurrentPage = Utility.GetPageFromUrl(e.Url);
			}
			OpenPage();
		}

		public void OnWebViewLoadStarted(object sender, Gardaria.Dictionary.Common.EventArgs<PageLoadInfo> e)
		{
			IsBusy = true;
		}

		/// <summary>
		/// The _pageProcessed guard keeps font size, broken-link check and the iOS page update to
		/// the first load finish per opened page. The iOS toolbar refresh runs on every finish.
		/// </summary>
		public void OnWebViewLoadFinished(object sender, Common.EventArgs<PageLoadInfo> e)
		{
			IsBusy = false;
			if (!_pageProcessed) //not applied yet
			{
				ApplyFontSize(Settings.FontSize);
				CheckBrokenLinks();
				if (Device.RuntimePlatform == Device.iOS && CurrentPage != null &&
					!CurrentPage.IsHomepage() && CurrentPage.SearchMode == SearchMode.Regular)
					ApplicationInstance.OnPageChanged(CurrentPage);
			}
			UpdateInfoToolbarForiOS();
		}

		public void OnWebViewLoadError(object sender, Common.EventArgs<PageLoadInfo> e)
		{
			// Without this guard, an error while showing offline content would trigger the offline
			// fallback again.
			if (IsCurrentPageOffline) return; //we are already here
			IsBusy = true;
			IsNoInternetConnection = true;
			UpdateIsOfflineMode();
			OpenOfflinePage();
			UpdateInfoToolbarForiOS();
		}

		/// <summary>
		/// Receives the result of checking the loaded online page. On error the offline fallback is
		/// shown. On success the connection is marked restored and the page title taken from the
		/// result and saved. On iOS, the first check of a regular page also takes the Spotlight
		/// description and reports the page.
		/// </summary>
		public void OnWebViewPageChecked(object sender, Common.EventArgs<PageLoadInfo> e)
		{
			if (e.Value.IsError)
			{
				//we got some error while checking the page, show offline content
				IsBusy = true;
				IsNoInternetConnection = true;
				OpenOfflinePage();
			}
			else
			{
				IsNoInternetConnection = false;
				CurrentPage.Title = e.Value.Title;
				SaveCurrentPage();
				OnPropertyChanged("BookmarkIcon");
				IsBusy = false;
				if (!CurrentPage.IsHomepage())
				{
					LogOpenOnlineContentPage();
					if (!_pageProcessed && Device.RuntimePlatform == Device.iOS && CurrentPage != null &&
						!CurrentPage.IsHomepage() && !CurrentPage.IsSpecial && CurrentPage.SearchMode == SearchMode.Regular) //refresh info about page for iOS Spotlight index			
					{
						CurrentPage.Description = e.Value.SpotlightDescription;
						ApplicationInstance.OnPageChanged(CurrentPage);
					}
				}
			}
			IsTryingToRestoreConnection = false;
			_pageProcessed = true;
			UpdateInfoToolbarForiOS();
		}

		private void UpdateInfoToolbarForiOS()
		{
			if (Device.RuntimePlatform != Device.iOS) return;
			OnPropertyChanged("IsStayOffline");
			OnPropertyChanged("StayOfflineToolbarItemCaption");
			OnPropertyChanged("IsNoInternetConnection");
			OnPropertyChanged("NoInternetConnectionCaption");
		}

		/// <summary>
		/// Only regular online dictionary pages are checked; the page sends its links back through
		/// OnGetLinksForCheck.
		/// </summary>
		private void CheckBrokenLinks()
		{
			if (CurrentPage.IsHomepage() || CurrentPage.IsSpecial || 
				CurrentPage.SearchMode != SearchMode.Regular ||
				Infrastructure.IsWorkingOffline) return;
			Page.PerformBrokenLinksCheck();
		}

		private CancellationTokenSource _checkLinksCT;
		/// <summary>
		/// A new link list cancels the previous check, so only the latest page's result can reach
		/// the web view. Cancellation returns silently and other errors are logged. An empty
		/// result, or one without a "0" character, changes nothing; otherwise a removal script is
		/// run on the main thread.
		/// </summary>
		public async void OnGetLinksForCheck(object sender, string links)
		{
			if (string.IsNullOrWhiteSpace(links)) return;
			if (_checkLinksCT != null) _checkLinksCT.Cancel();
			_checkLinksCT = new CancellationTokenSource();
			string brokeLinks;
			try
			{
				brokeLinks = await ContentProvider.GetCheckedLinksResultAsync(links, _checkLinksCT.Token);
				if (string.IsNullOrEmpty(brokeLinks) || brokeLinks.IndexOf("0") == -1)
					return;
				var js = Utility.GetRemoveBrokenLinksJs(brokeLinks);
				Device.BeginInvokeOnMainThread(() =>
				{
					Page.ExecuteJavascript(Utility.GetJsWrap(js));
				});
			}
			catch (OperationCanceledException)
			{
				return;
			}
			catch (Exception ex)
			{
				SimpleLog.Error("GetCheckedLinksResultAsync: " + ex.Message);
				return;
			}
		}

		private void UpdateIsOfflineMode()
		{
			// The global offline flag is true when either connection loss was detected or the user
			// chose to stay offline.
			Infrastructure.IsWorkingOffline = IsNoInternetConnection || Settings.StayOffline;
		}

		#endregion

		#region AppActions

		private void LogOpenOnlineContentPage()
		{
		}

		/// <summary>
		/// Not shown once the user rated or chose never. Each page open increments the stored
		/// counter. Since &amp;&amp; binds tighter than ||, the prompt opens either when it was
		/// never shown and more than 4 pages were viewed (the fifth open), or on "remind later"
		/// when the counter equals the next reminder value.
		/// </summary>
		private async void RateUsReminder()
		{
			if (CurrentPage == null || Settings.RateStatus == RateStatus.RemindNever || Settings.RateStatus == RateStatus.Rated) return;
			int pagesViewed = Utility.IncreasePageViewedCounter();
			int nextRateReminder = Utility.GetNextRateReminder();
			if (Settings.RateStatus == RateStatus.WasNotShown && pagesViewed > 4 || Settings.RateStatus == RateStatus.RemindLater && pagesViewed == nextRateReminder)
			{
				_pageViewsBeforeAd -= 4; // Show fullscreen Ad immidiately after Rate Us dialog closing
				await Navigation.PushModalAsync(new RatePage());
			}
		}

		#endregion

		#region Offline Mode

		/// <summary>
		/// Utility persists the choice; the property is then read back from Settings so view model
		/// and settings agree.
		/// </summary>
		private void SetStayOfflineMode(bool stayOffline)
		{
			Utility.SetStayOfflineMode(stayOffline);
			IsStayOffline = Settings.StayOffline;
			OnPropertyChanged("StayOfflineToolbarItemCaption");
		}

		public void OnOfflineModePanelTapped(object sender, EventArgs e)
		{
			SetStayOfflineMode(false);
			OpenPage();
		}

		/// <summary>
		/// Marks a restore attempt, which switches the banner caption to retrying, and reloads; the
		/// next page check clears the flag.
		/// </summary>
		public void OnNoInternetPanelTapped(object sender, EventArgs e)
		{
			TryToRestoreConnection();
			OpenPage();
		}

		private void TryToRestoreConnection()
		{
			IsTryingToRestoreConnection = true;
		}

		#endregion

		#region FontSize

		private void ApplyFontSize(int fontSize)
		{
			// The typeof guard avoids a script error on pages that do not define changeTextSize.
			string js = "if (typeof changeTextSize == 'function') changeTextSize(" + fontSize + ")";
			Device.BeginInvokeOnMainThread(() =>
			{
				Page.ExecuteJavascript(Utility.GetJsWrap(js));
			});
		}

		private void OpenChangeFontSizeWindow()
		{
			var fontWindow = DependencyService.Get<IFontChangeWindow>();
			// The first callback commits a size (saved through Utility, then applied); the second
			// only previews a size in the page without saving it.
			fontWindow.ShowFontChangeWindow(newFontSize =>
			{
				Utility.SetFontSize(newFontSize);
				ApplyFontSize(newFontSize);
			}, testFontSize =>
			{
				ApplyFontSize(testFontSize);
			});
		}

		#endregion

		#region DatePicker
		/// <summary>
		/// The picked date becomes a word key, and NeedsCheck lets OpenCurrentPage fall back to a
		/// similar entry when that exact key is missing.
		/// </summary>
		private void OpenDatePicker()
		{
			IDatePickerWindow datepicker = DependencyService.Get<IDatePickerWindow>();
			DateTime currentPageDate = Utility.GetCurrentPageDate(CurrentPage);
			datepicker.ShowDatePickerWindow(currentPageDate, searchDate =>
			{
				string word = Utility.GetDateStringKey(searchDate);
				CurrentPage = new PageInfo { Word = word, SearchMode = SearchMode.Regular, NeedsCheck = true };
				OpenPage();
			});
		}
		#endregion

		#region FindInPage

		private bool _isFindInPagePanelVisible;
		public bool IsFindInPagePanelVisible
		{
			get { return _isFindInPagePanelVisible; }
			protected set
			{
				if (_isFindInPagePanelVisible == value) return;
				_isFindInPagePanelVisible = value;
				OnPropertyChanged("IsFindInPagePanelVisible");
			}
		}

		private string _findOnPageSearchWord;
		public string FindOnPageSearchWord 
		{
			get { return _findOnPageSearchWord; }
			protected set
			{
				if (_findOnPageSearchWord == value) return;
				_findOnPageSearchWord = value;
				OnPropertyChanged("FindOnPageSearchWord");
			}
		}
		protected bool IsFindInPageMode { get; set; }

		private int _findOnPageMatchesCount;
		public int FindOnPageMatchesCount
		{
			get { return _findOnPageMatchesCount; }
			set
			{
				if (_findOnPageMatchesCount == value) return;
				_findOnPageMatchesCount = value;
				OnPropertyChanged("FindOnPageMatchesCount");
			}
		}

		/// <summary>
		/// Sets the match count to -1 until the page reports a result. The top margin leaves room
		/// for the search panel: on iOS 50 px for the homepage, 40 in acronyms mode, 20 otherwise;
		/// on Android 50 or 40. Backslashes are escaped before quotes so added escapes are not
		/// doubled, e.g. a'b becomes a\'b. Any previous search is ended before the new one starts.
		/// </summary>
		public void FindInPage(string text)
		{
			FindOnPageMatchesCount = -1;
			FindOnPageSearchWord = text;
			IsFindInPagePanelVisible = true;
			string js = Utility.FindInPageScript;
			int top = 0;
			if (Device.RuntimePlatform == Device.iOS)
			{
				top = CurrentPage.IsHomepage() ? 50 : Utility.IsAcronyms() ? 40 : 20;
			}
			else if (Device.RuntimePlatform == Device.Android)
			{
				top = CurrentPage.IsHomepage() ? 50 : 40;
			}
			js += string.Format(" ; document.documentElement.style.marginTop = '{0}px'; mkSearchEngine.endSearch(); mkSearchEngine.startSearch('{1}'); ", top, (text.Replace("\\", "\\\\").Replace("'", "\\'")));
			
			Device.BeginInvokeOnMainThread(() =>
			{
				Page.PerformFindOnPage(js);
			});
		}

		public void OnFindInPageGetMatchesCount(string matchesCount)
		{
			// Missing or non-numeric counts from the page are shown as zero matches.
			if (string.IsNullOrEmpty(matchesCount))
			{
				FindOnPageMatchesCount = 0;
				return;
			}
			int count;
			FindOnPageMatchesCount = int.TryParse(matchesCount, out count) ? count : 0;
		}

		public void OnFindOnPageResult(object sender, string matchesCount)
		{
			OnFindInPageGetMatchesCount(matchesCount);
		}

		/// <summary>
		/// Ends the search in the page and restores its margin, then clears all find state so
		/// OpenPage loads normally again.
		/// </summary>
		public void OnFindInPageCloseTapped(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				Page.ExecuteJavascript(" mkSearchEngine.endSearch(); document.documentElement.style.marginTop = 0; ");
			});
			IsFindInPagePanelVisible = false;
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

		#region TranslationWordAction
		/// <summary>
		/// Asks the page, via script, for the translation of the current word. The result comes
		/// back through OnGetTranslationWordResult tagged with the given action name.
		/// </summary>
		private void GetTranslationWordForAction(string action)
		{
			if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) return;
			string js = Utility.GetTranslationWordJsWithCallbackAction(CurrentPage, action);
			Page.GetTranslationWord(js);
		}

		public void OnGetTranslationWordResult(object sender, string result)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				OnGetTranslationWord(result);
			});
		}

		/// <summary>
		/// Expects "###"-separated fields: translation, switch flag, action, language, word.
		/// Results whose language or word differ from the current page are ignored as stale. For
		/// example "T###1###AddToBookmarks###L###W" on a page with LangFrom L and Word W stores
		/// translation T, enables switching, saves the page and adds a bookmark.
		/// </summary>
		public void OnGetTranslationWord(string translationAndAction)
		{
			if (CurrentPage == null || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) return;
			var parts = translationAndAction.Split(new string [] { "###" }, StringSplitOptions.None);
			var actualLangFrom = parts[3];
			var actualWord = parts[4];
			if (actualLangFrom != CurrentPage.LangFrom || actualWord != CurrentPage.Word) return;
			CurrentPage.Translation = parts[0];
			CurrentPage.CanSwitchToTranslation = parts[1] == "1";
			SaveCurrentPage();
			switch (parts[2])
			{
				case "AddToBookmarks":
					AddToBookmarks();
					break;
				case "SwitchTranslationDirectionAndOpenPage":
					SwitchTranslationDirectionAndOpenPage();
					break;
			}
		}

		/// <summary>
		/// After the base switch, only a regular dictionary page whose language no longer matches
		/// Settings.LangFrom is reopened, by first fetching its translation.
		/// </summary>
		protected override void SwitchTranslationDirection(bool needPageReopen)
		{
			base.SwitchTranslationDirection(needPageReopen);
			if (!needPageReopen || CurrentPage == null || CurrentPage.SearchMode != SearchMode.Regular || CurrentPage.IsHomepage() || CurrentPage.IsSpecial) return;
			if (Settings.LangFrom == CurrentPage.LangFrom) return;
			GetTranslationWordForAction("SwitchTranslationDirectionAndOpenPage");
		}

		/// <summary>
		/// Opens the translation as a new page in the other language only if the index contains it;
		/// otherwise the current page stays.
		/// </summary>
		private async void SwitchTranslationDirectionAndOpenPage()
		{
			if (string.IsNullOrWhiteSpace(CurrentPage.Translation) || !CurrentPage.CanSwitchToTranslation)
				return;
			var newCurrentPage = new PageInfo()
			{
				Word = CurrentPage.Translation,
				LangFrom = CurrentPage.LangTo,
				SearchMode = SearchMode.Regular,
				NeedsCheck = true,
			};
			var wordIndex = await ContentProvider.GetWordIndexAsync(newCurrentPage);
			if (wordIndex == -1) return; // traslation word not found, do nothing
			CurrentPage = newCurrentPage;
			OpenPage();
		}

		#endregion

		#region Acronyms

		public bool IsAcronymsPanelVisible
        {
			get
			{
				// True only in acronyms mode on a non-home page whose content has more than one
				// acronym; null page or content yields false.
				return Utility.IsAcronyms() && CurrentPage?.IsHomepage() == false && CurrentContent?.Acronyms?.Count > 1;
			}
		}

		public bool IsAcronymCategoryVisible {
            get
            {
				return IsAcronymsPanelVisible && (AcronymCategories?.Count() ?? 0) > 0;
            }
		}

		/// <summary>
		/// Sends the selected category id (0 when none) and the sort flag as 1 or 0 to the page's
		/// updateAcronyms script.
		/// </summary>
		private void RefreshAcronymsTable()
        {
            if (!IsAcronymsPanelVisible) return;
			int cat = (int?)CurrentAcronymCategory?.Id ?? 0;
			string sortabc = IsSortAbc ? "1" : "0";
			var js = $"updateAcronyms({cat},{sortabc});";
			Device.BeginInvokeOnMainThread(() =>
			{
				Page.ExecuteJavascript(js);
			});
		}

		private bool _abcSort;

		public bool IsSortAbc
        {
            get
            {
				return _abcSort;
            }
			// There is no equality check, so every assignment refreshes the table and notifies
			// both sort properties.
			set
            {
				_abcSort = value;
				RefreshAcronymsTable();
				OnPropertyChanged("IsSortAbc");
				OnPropertyChanged("IsSortRank");
			}
		}

		public bool IsSortRank
        {
			// Inverse view of IsSortAbc; setting it goes through IsSortAbc, which does the refresh
			// and notifications.
			get => !IsSortAbc;
			set => IsSortAbc = !value;
        }

		private AcronymCategory _currentAcronymCategory;
		public AcronymCategory CurrentAcronymCategory
        {
            get
            {
				return _currentAcronymCategory;
            }
			set
            {
				_currentAcronymCategory = value;
				OnPropertyChanged("CurrentAcronymCategory");
				RefreshAcronymsTable();
			}
		}

		public IEnumerable<AcronymCategory> AcronymCategories { get; private set; }

		private ContentInfo _currentContent;
		/// <summary>
		/// Ignored outside acronyms mode, so content stays null there and the acronym panel hidden.
		/// A new value rebuilds the categories, selects the first and resets sorting to rank. Both
		/// the category and sort setters call RefreshAcronymsTable, so the table script can run
		/// twice per change.
		/// </summary>
		private ContentInfo CurrentContent {
            get
            {
                return _currentContent;
            }
			set
            {
                if (!Utility.IsAcronyms())
					return;
                if (value == _currentContent)
					return;
				_currentContent = value;
				AcronymCategories = AcronymCategory.GetCategories(CurrentContent?.Acronyms);
				OnPropertyChanged("AcronymCategories");
				OnPropertyChanged("IsAcronymsPanelVisible");
				OnPropertyChanged("IsAcronymCategoryVisible");
				CurrentAcronymCategory = AcronymCategories?.FirstOrDefault();
				IsSortRank = true;
			}
		}
		#endregion
	}
}
