/*
 * Code-behind for the main dictionary page. The constructor takes the view model from the XAML
 * BindingContext and gives it a reference back to the page. It then subscribes view-model handlers
 * to every web view and panel event, and removes toolbar items based on the platform and the
 * holiday-calendar mode. The view model later calls the public methods here to run JavaScript or
 * show and hide menu items. On iOS, scripts that return a value use the web view's result
 * callback; on other platforms they are injected on the main thread without a callback.
 */
namespace Gardaria.Dictionary.Pages
{
    using System;
    using Xamarin.Forms;
    using Common;
    using Controls;
    using ViewModels;
    using Utils;

    public partial class MainPage
    {
        public MainPageViewModel ViewModel { get; set; }

        public MainPage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.Android)
            {
                // Hiding remove-ads on Android also hides recommended apps, because
                // ToggleRemoveAdsMenuItem passes the same flag on.
                ToggleRemoveAdsMenuItem(false);
            }
            
            // This cast depends on InitializeComponent having set a MainPageViewModel as
            // BindingContext. A null context would throw on the next line. ViewModel must be
            // assigned before the Init calls below, since they subscribe its handlers.
            ViewModel = (MainPageViewModel)BindingContext;
            ViewModel.Page = this;
            InitWebView();
            InitTranslationDirectionPanel();
            InitInfoPanels();
            InitFindInPagePanel();
            UpdateStayOfflineMenuItem();
            UpdateToolbarForHolidayCalendar();
            AdjustMenuItemsForiOS();
        }

        void InitTranslationDirectionPanel()
        {
            TranslationDirectionPanel.PanelTapped += ViewModel.OnTranslationPanelTapped;
        }

        void InitFindInPagePanel()
        {
            FindInPageResultPanel.CloseTapped += ViewModel.OnFindInPageCloseTapped;
            FindInPageResultPanel.NextTapped += ViewModel.OnFindInPageNextTapped;
            FindInPageResultPanel.PreviousTapped += ViewModel.OnFindInPagePreviousTapped;
        }

        /// <summary>
        /// Other platforms lose the iOS-only back and settings items. iOS loses every secondary
        /// item.
        /// </summary>
        void AdjustMenuItemsForiOS()
        {
            if (Device.RuntimePlatform != Device.iOS)
            {
                if (ToolbarItems.Contains(BackiOsToolbarItem))
                {
                    ToolbarItems.Remove(BackiOsToolbarItem);
                }
                if (ToolbarItems.Contains(SettingsiOsToolbarItem))
                {
                    ToolbarItems.Remove(SettingsiOsToolbarItem);
                }
            }
            else
            {
                // Items are gathered into a separate list first, because removing them inside the
                // foreach over ToolbarItems would break that enumeration.
                var removableItems = new System.Collections.Generic.List<ToolbarItem>();
                foreach (ToolbarItem item in ToolbarItems)
                {
                    if (item.Order == ToolbarItemOrder.Secondary)
                    {
                        removableItems.Add(item);
                    }
                }

                foreach (ToolbarItem item in removableItems)
                {
                    if (ToolbarItems.Contains(item))
                    {
                        ToolbarItems.Remove(item);
                    }
                }
            }
        }

        void UpdateStayOfflineMenuItem()
        {
        }

        void UpdateToolbarForHolidayCalendar()
        {
            // Holiday-calendar mode swaps the homepage item for the date picker. Otherwise the
            // date picker is removed and the homepage item stays.
            if (Utility.IsHolidayCalendar())
            {
                if (ToolbarItems.Contains(HomepageToolbarItem))
                {
                    ToolbarItems.Remove(HomepageToolbarItem);
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS, these priorities place the back item ahead of the date picker.
                    BackiOsToolbarItem.Priority = 0;
                    DatePickerToolbarItem.Priority = 1;
                }
            }
            else
            {
                if (ToolbarItems.Contains(DatePickerToolbarItem))
                {
                    ToolbarItems.Remove(DatePickerToolbarItem);
                }
            }
        }

        void InitInfoPanels()
        {
            OfflineModeInfoPanel.PanelTapped += ViewModel.OnOfflineModePanelTapped;
            NoInternetInfoPanel.PanelTapped += ViewModel.OnNoInternetPanelTapped;
        }

        void InitWebView()
        {
            ContentWebView.Navigating += ViewModel.OnWebViewNavigating;
            ContentWebView.LoadStarted += ViewModel.OnWebViewLoadStarted;
            ContentWebView.LoadFinished += ViewModel.OnWebViewLoadFinished;
            ContentWebView.LoadError += ViewModel.OnWebViewLoadError;
            ContentWebView.PageChecked += ViewModel.OnWebViewPageChecked;
            ContentWebView.GetLinksForCheck += ViewModel.OnGetLinksForCheck;
            ContentWebView.FindOnPageResult += ViewModel.OnFindOnPageResult;
            ContentWebView.GetTranslationWord += ViewModel.OnGetTranslationWordResult;
        }

        public void OpenHomepage()
        {
            ViewModel.OpenHomepage();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnPageAppearing();
        }

        /// <summary>
        /// The view model's result is returned unchanged, so a true value means the press was
        /// handled inside the page history.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return ViewModel.GoBackInHistory();
        }

        public void ToggleRemoveAdsMenuItem(bool isVisible)
        {
            // The Contains checks make repeated calls harmless, so an item is never added twice or
            // removed when absent.
            if (isVisible)
            {
                if (!ToolbarItems.Contains(RemoveAdsToolbarItem))
                {
                    ToolbarItems.Add(RemoveAdsToolbarItem);
                }
            }
            else
            {
                if (ToolbarItems.Contains(RemoveAdsToolbarItem))
                {
                    ToolbarItems.Remove(RemoveAdsToolbarItem); 
                }
            }

            // The recommended-apps item always follows the remove-ads visibility.
            ToggleRecommendedAppsMenuItem(isVisible);
        }

        public void ToggleRecommendedAppsMenuItem(bool isVisible)
        {
            if (isVisible)
            {
                if (!ToolbarItems.Contains(RecommendedAppsToolbarItem))
                {
                    ToolbarItems.Add(RecommendedAppsToolbarItem); 
                }
            }
            else
            {
                if (ToolbarItems.Contains(RecommendedAppsToolbarItem))
                {
                    ToolbarItems.Remove(RecommendedAppsToolbarItem); 
                }
            }
        }

        public void ExecuteJavascript(string js)
        {
            ContentWebView.InjectJavaScript(js);
        }

        public void GetWebViewHtmlText(Action<string> action)
        {
            ContentWebView.GetHtmlContent(action);
        }

        public void PerformBrokenLinksCheck()
        {
            var js = Utility.GetCheckBrokenLinksJs();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The callback passes ContentWebView as the sender, which matches how the same
                // handler is called from the GetLinksForCheck event.
                ContentWebView.InjectJavaScriptWithResult(new JsExecuteArgs
                {
                    Js = js,
                    Callback = links => ViewModel.OnGetLinksForCheck(ContentWebView, links)
                });
            }
            else
            {
                // This branch has no callback. The handler subscribed to the GetLinksForCheck
                // event in InitWebView is the same view-model method that the iOS branch calls.
                Device.BeginInvokeOnMainThread(() => { ExecuteJavascript(Utility.GetJsWrap(js)); });    
            }
        }

        public void PerformFindOnPage(string js)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS, the match count comes straight back through the callback. Other
                // platforms only inject the wrapped script.
                ContentWebView.InjectJavaScriptWithResult(new JsExecuteArgs
                {
                    Js = js,
                    Callback = ViewModel.OnFindInPageGetMatchesCount
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => { ExecuteJavascript(Utility.GetJsWrap(js)); });
            }
        }

        public void GetTranslationWord(string js)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ContentWebView.InjectJavaScriptWithResult(new JsExecuteArgs
                {
                    Js = js,
                    Callback = ViewModel.OnGetTranslationWord
                });
            }
            else
            {
                // Unlike the other two script methods, this one injects the script without
                // GetJsWrap on non-iOS platforms.
                Device.BeginInvokeOnMainThread(() => { ExecuteJavascript(js); });
            }
        }


    }
}
