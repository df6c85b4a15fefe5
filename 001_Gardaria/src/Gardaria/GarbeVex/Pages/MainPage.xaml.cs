/*
 * Builds the main page around a web view and hands almost all behaviour to a view model, which it
 * takes from the XAML binding context and gives a back-reference to this page. The constructor
 * wires web view, info panel and find-in-page events to view model handlers, then trims the
 * toolbar by platform and by holiday-calendar mode. The view model drives the page through the
 * public methods, which inject JavaScript into the web view: on iOS the script result comes back
 * through a callback, while elsewhere a wrapped script runs on the main thread with no callback.
 */
using System;
using System.Collections.Generic;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Controls;
using Gardaria.GarbeVex.Utils;
using Gardaria.GarbeVex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Gardaria.GarbeVex.Pages
{
    public partial class MainPage
    {
	    public MainPageViewModel ViewModel { get; set; }

	    public MainPage()
        {
            InitializeComponent ();
            // The cast relies on InitializeComponent having set BindingContext from the XAML, and
            // ViewModel must be assigned before the Init calls below, which subscribe its
            // handlers.
            ViewModel = (MainPageViewModel)BindingContext;
            ViewModel.Page = this;
	        InitWebView();
            InitInfoPanels();
            InitFindInPagePanel();
            UpdateStayOfflineMenuItem();
            UpdateToolbarForHolidayCalendar();
            AdjustMenuItemsForiOS();
        }

        private void InitFindInPagePanel()
        {
            FindInPageResultPanel.CloseTapped += ViewModel.OnFindInPageCloseTapped;
            FindInPageResultPanel.NextTapped += ViewModel.OnFindInPageNextTapped;
            FindInPageResultPanel.PreviousTapped += ViewModel.OnFindInPagePreviousTapped;
        }

        /// <summary>
        /// On non-iOS only the two iOS-specific items are dropped; on iOS every Secondary-order
        /// item is dropped instead.
        /// </summary>
        private void AdjustMenuItemsForiOS()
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
                return;
            }

            // Items are gathered first because removing from ToolbarItems while enumerating it
            // would throw.
            var removeable = new List<ToolbarItem>();
            foreach (var item in ToolbarItems)
            {
                if (item.Order == ToolbarItemOrder.Secondary)
                {
                    removeable.Add(item);
                }
            }
            
            foreach (var item in removeable)
            {
                if (ToolbarItems.Contains(item))
                {
                    ToolbarItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// The Stay Offline item is removed unconditionally, so it never shows on this page.
        /// </summary>
        private void UpdateStayOfflineMenuItem()
        {
            if (ToolbarItems.Contains(StayOfflineToolbarItem))
            {
                ToolbarItems.Remove(StayOfflineToolbarItem);
            }
        }

        /// <summary>
        /// Holiday-calendar mode keeps the date picker and drops the homepage item; otherwise the
        /// date picker is dropped.
        /// </summary>
        private void UpdateToolbarForHolidayCalendar()
        {
            if (Utility.IsHolidayCalendar())
            {
                if (ToolbarItems.Contains(HomepageToolbarItem))
                {
                    ToolbarItems.Remove(HomepageToolbarItem);
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Lower priority values sort first, so on iOS the back item is placed before
                    // the date picker.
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

        private void InitInfoPanels()
        {
            //not-available offline mode info panel
            OfflineModeInfoPanel.PanelTapped += ViewModel.OnOfflineModePanelTapped;
            //no internet connection info panel
            NoInternetInfoPanel.PanelTapped += ViewModel.OnNoInternetPanelTapped;
        }

	    private void InitWebView()
	    {
	        ContentWebView.Navigating += ViewModel.OnWebViewNavigating;
	        ContentWebView.LoadStarted += ViewModel.OnWebViewLoadStarted;
	        ContentWebView.LoadFinished += ViewModel.OnWebViewLoadFinished;
	        ContentWebView.LoadError += ViewModel.OnWebViewLoadError;
	        ContentWebView.PageChecked += ViewModel.OnWebViewPageChecked;
	        ContentWebView.GetLinksForCheck += ViewModel.OnGetLinksForCheck;
			ContentWebView.FindOnPageResult += ViewModel.OnFindOnPageResult;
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
        /// Returning true consumes the hardware back press, so whether the page stays depends on
        /// the view model's history handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return ViewModel.GoBackInHistory();
        }

		/// <summary>
		/// Only removes the item; nothing here adds it back.
		/// </summary>
		public void UpdateRemoveAdsToolbarItem()
        {
            if (ToolbarItems.Contains(RemoveAdsToolbarItem))
            {
                ToolbarItems.Remove(RemoveAdsToolbarItem);
            }
        }

		public void ExecuteJavascript(string js)
        {
            ContentWebView.InjectJavaScript(js);
        }

	    /// <summary>
	    /// The HTML arrives asynchronously through the action rather than as a return value.
	    /// </summary>
	    public void GetWebViewHtmlText(Action<string> action)
	    {
            ContentWebView.GetHtmlContent(action);
        }

        public void PerformBrokenLinksCheck()
        {
            string js = Utility.GetCheckBrokenLinksJs();
            if (Device.RuntimePlatform == Device.iOS)
            {
                ContentWebView.InjectJavaScriptWithResult(new JsExecuteArgs()
                {
                    Js = js,
                    Callback = (links) => ViewModel.OnGetLinksForCheck(ContentWebView, links)
                });
            }
            else
            {
                // The script is wrapped and queued on the main thread, and no result is read from
                // the call itself.
                Device.BeginInvokeOnMainThread(() => { ExecuteJavascript(Utility.GetJsWrap(js)); });
            }
        }

        public void PerformFindOnPage(string js)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ContentWebView.InjectJavaScriptWithResult(new JsExecuteArgs()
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
    }
}
