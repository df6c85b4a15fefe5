/*
 * Backs the settings page. StayOffline and FontSizeValue apply their changes through Utility at
 * once. Each also stores in Storage whether it differs from its value when the page opened, under
 * IsCurrentPageChanged and IsFontChanged. Commands open bookmarks, go to the homepage, clear
 * recent words, and start sharing, rating, feedback, recommended apps and the remove-ads purchase
 * or restore. Page must be set before any command that shows a dialog runs.
 */
using System;
using System.Windows.Input;
using Gardaria.Core;
using static Gardaria.Core.Infrastructure;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Pages;
using Gardaria.GarbeVex.Utils;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.ViewModels
{
    class SettingsPageViewModel : BasePageViewModel
    {
        public SettingsPage Page { get; set; }

        /// <summary>
        /// Values captured at construction, used to report whether the user has changed them.
        /// </summary>
        private bool _initialStayOffline;
        private double _initialFontSize;
        private bool _stayOffline;
        public bool StayOffline
        {
            get { return _stayOffline; }
            set
            {
                if (_stayOffline == value) return;
                _stayOffline = value;

                Utility.SetStayOfflineMode(_stayOffline);

                bool isCurrentPageChanged = _stayOffline != _initialStayOffline;
                // True only while the value differs from the one at opening, so switching back
                // clears the flag.
                Storage.Put("IsCurrentPageChanged", isCurrentPageChanged);

                OnPropertyChanged("StayOffline");
            }
        }

        /// <summary>
        /// Bounds exposed for binding; the setter does not clamp to them.
        /// </summary>
        public float FontSizeMax => 24f;
        public float FontSizeMin => 12f;

        private float _fontSizeValue;
        public float FontSizeValue
        {
            get { return _fontSizeValue; }
            set
            {
                if (_fontSizeValue == value) return;
                _fontSizeValue = value;

                // Example: 15.6 rounds to 16; Math.Round rounds halves to even, so 14.5 gives 14.
                int newFontSize = (int) Math.Round(_fontSizeValue);

                // Moves that stay within the same rounded size skip the update.
                if (newFontSize != Settings.FontSize) Utility.SetFontSize(newFontSize);
                // Compared with the size at opening, not with the last applied size.
                bool isFontChanged = newFontSize != _initialFontSize;
                
                Storage.Put("IsFontChanged", isFontChanged);
                OnPropertyChanged("FontSizeValue");
            }
        }

        /// <summary>
        /// These return the strings "true" or "false", not booleans.
        /// </summary>
        public string IsOpenBookmarksAvailable => ApplicationInstance.Bookmarks.Count > 0 ? "true" : "false";
        public string IsClearRecentAvailable => ApplicationInstance.Recent.Count > 0 ? "true" : "false";

        public SettingsPageViewModel()
        {
            _initialStayOffline = Settings.StayOffline;
            // Assigning through the setters also stores the changed flags as false on open; the field
            // starts opposite, so the setter runs for either value.
            _stayOffline = !_initialStayOffline;
            StayOffline = Settings.StayOffline;
            _initialFontSize = Settings.FontSize;
            FontSizeValue = Settings.FontSize;

            InitCommands();
        }

        public ICommand OpenBookmarksCommand { get; protected set; }
        public ICommand RemoveAdsCommand { get; protected set; }
        public ICommand ShareAppCommand { get; protected set; }
        public ICommand RateUsCommand { get; protected set; }
        public ICommand SendFeedbackCommand { get; protected set; }
        public ICommand OpenHomepageCommand { get; protected set; }
        public ICommand ShowRecommendedAppsCommand { get; protected set; }
        public ICommand ClearRecentCommand { get; protected set; }

        private void InitCommands()
        {
            ClearRecentCommand = new Command(p => Utility.ConfirmAndClearRecent(Page, () =>
            {
                // The callback only raises IsClearRecentAvailable.
                OnPropertyChanged("IsClearRecentAvailable");
            }), p => ApplicationInstance.Recent.Count > 0);

            OpenBookmarksCommand = new Command<string>(p => Navigation.OpenBookmarks(), p => ApplicationInstance.Bookmarks.Count > 0);
            // Opens the homepage and then leaves the settings page with GoBack.
            OpenHomepageCommand = new Command<string>(p => { App.OpenHomepage(false); GoBack();},
                p =>
                {
                    // Enabled unless the stored current page is the homepage; with no stored page
                    // it stays enabled.
                    bool result = true;
                    string currentPage = Storage.Get("CurrentPage", string.Empty);
                    if (!string.IsNullOrWhiteSpace(currentPage)) result = !PageInfo.FromSettingsString(currentPage).IsHomepage();
                    return result;
                });
            RemoveAdsCommand = new Command(BuyOrRestoreRemoveAdsProduct);
            ShareAppCommand = new Command(Utility.ShareApp);
            RateUsCommand = new Command(Utility.RateUsNow);
            ShowRecommendedAppsCommand = new Command(Utility.OpenRecommendedApps);
            SendFeedbackCommand = new Command(Utility.SendFeedback);
        }

        private async void BuyOrRestoreRemoveAdsProduct()
        {
            // The chosen caption is compared with the same localized strings to pick the action;
            // Cancel matches neither.
            string res = await Page.DisplayActionSheet(null, GardariaLocalizer.GetString("Cancel"), null, GardariaLocalizer.GetString("RemoveAds"), GardariaLocalizer.GetString("RestorePreviousPurchase"));

            if (res == GardariaLocalizer.GetString("RemoveAds")) BuyRemoveAdsProduct();
            else if (res == GardariaLocalizer.GetString("RestorePreviousPurchase")) RestoreRemoveAdsProduct();
        }

        private void BuyRemoveAdsProduct()
        {
            Purchasing.BuyProduct(Gardaria.Core.Environment.Current.RemoveAdsSku, result =>
            {
                // Success marks ads as removed, updates the page and sets IsCurrentPageChanged;
                // failure is only logged and shows the user nothing.
                if (result)
                {
                    Utility.RemoveAdsPurchased(true);
                    Page.AdjustIfRemoveAdsBought();
                    Storage.Put("IsCurrentPageChanged", true);
                }
                else SimpleLog.Error("Remove ads bought: fail");
            }, error => { SimpleLog.Error("Remove ads: Error buying product: " + error); });
        }

        private void RestoreRemoveAdsProduct()
        {
            Purchasing.RestoreProduct(Gardaria.Core.Environment.Current.RemoveAdsSku, result =>
            {
                if (result)
                {
                    Utility.RemoveAdsPurchased(true);
                    Page.AdjustIfRemoveAdsBought();
                    Storage.Put("IsCurrentPageChanged", true);
                    // Unlike buying, a restore shows an alert on both success and failure, while
                    // the error callback only logs.
                    Page.DisplayAlert(GardariaLocalizer.GetString("RemoveAds"), GardariaLocalizer.GetString("PurchaseRestored"), GardariaLocalizer.GetString("Ok"));
                }
                else Page.DisplayAlert(GardariaLocalizer.GetString("RemoveAds"), GardariaLocalizer.GetString("RestoreFailed"), GardariaLocalizer.GetString("Ok"));
            }, error => { SimpleLog.Error("Remove ads: Error restoring purchase: " + error); });
        }
    }
}
