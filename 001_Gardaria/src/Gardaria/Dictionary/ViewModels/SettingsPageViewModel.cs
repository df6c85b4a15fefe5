/*
 * Backs the settings page. The offline switch and the font-size slider apply their changes at once
 * through Utility. They also record in Storage, under IsCurrentPageChanged and IsFontChanged,
 * whether the value now differs from the one read at construction. Commands cover bookmarks,
 * clearing recent lookups, returning to the homepage, sharing, rating, feedback and the remove-ads
 * purchase. Buying or restoring remove-ads goes through Purchasing callbacks that update the page
 * and set IsCurrentPageChanged on success.
 */
using System;
using System.Windows.Input;
using Gardaria.Dictionary.Common;
using Gardaria.Dictionary.Core.Infrastructure;
using Gardaria.Dictionary.Localization;
using Gardaria.Dictionary.Pages;
using Gardaria.Dictionary.Utils;
using Xamarin.Forms;

namespace Gardaria.Dictionary.ViewModels
{
	class SettingsPageViewModel : BasePageViewModel
	{
	    public SettingsPage Page { get; set; }

		/// <summary>
		/// These values are captured when the page opens, and the setters compare against them to
		/// tell whether anything really changed.
		/// </summary>
		readonly bool _initialStayOffline;
		readonly double _initialFontSize;

		bool _stayOffline;
        float _fontSizeValue;

        public bool StayOffline
        {
            get { return _stayOffline; }
            set
            {
                if (_stayOffline == value) return;

                _stayOffline = value;
                Utility.SetStayOfflineMode(_stayOffline);

                // Switching back to the starting value stores false again.
                var isCurrentPageChanged = _stayOffline != _initialStayOffline;
                Storage.Put("IsCurrentPageChanged", isCurrentPageChanged);
                OnPropertyChanged("StayOffline");
            }
        }

        public float FontSizeMax => 24;
        public float FontSizeMin => 12;
        public float FontSizeValue
        {
            get { return _fontSizeValue; }
            set
            {
                if (_fontSizeValue == value) return;

                _fontSizeValue = value;
                // Math.Round uses its default round-to-even rule, so 15.6 gives 16 and 14.5 gives
                // 14. Slider moves that round to the current size do not reapply it.
                var newFontSize = (int) Math.Round(_fontSizeValue);
                if (newFontSize != Settings.FontSize)
                    Utility.SetFontSize(newFontSize);

                // The size is compared with the one at construction, so sliding away and back to
                // it stores false.
                var isFontChanged = newFontSize != _initialFontSize;
                Storage.Put("IsFontChanged", isFontChanged);
                OnPropertyChanged("FontSizeValue");
            }
        }

	    /// <summary>
	    /// These return the strings "true" or "false", computed on each read.
	    /// </summary>
	    public string IsOpenBookmarksAvailable => ApplicationInstance.Bookmarks.Count > 0 ? "true" : "false";
	    public string IsClearRecentAvailable => ApplicationInstance.Recent.Count > 0 ? "true" : "false";

		public SettingsPageViewModel()
		{
			// The initial values must be captured before the properties are assigned so the
			// setters compare against them. With offline off, the field already holds false and
			// the setter returns early; with it on, the setter runs, reapplies the mode and stores
			// IsCurrentPageChanged as false.
			_initialStayOffline = Settings.StayOffline;
			StayOffline = Settings.StayOffline;

			_initialFontSize = Settings.FontSize;
			// The field starts at 0, so unless the setting is 0 the setter runs. The rounded value
			// equals the current setting, so SetFontSize is skipped and IsFontChanged is stored as
			// false.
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

		void InitCommands()
		{
		    // The command is disabled when there are no recent lookups, and the callback given to
		    // ConfirmAndClearRecent raises the IsClearRecentAvailable notification.
		    ClearRecentCommand = new Command(
		        p =>
		        {
                    Utility.ConfirmAndClearRecent(Page,
                        () =>
                        {
                            OnPropertyChanged("IsClearRecentAvailable");
                        });
		        },
                p => ApplicationInstance.Recent.Count > 0
                );

			OpenBookmarksCommand = new Command<string>(
				p =>
				{
                    Navigation.OpenBookmarks();
				},
				p => ApplicationInstance.Bookmarks.Count > 0);

			// Enabled unless the page saved under CurrentPage is the homepage, and a missing or
			// blank value leaves it enabled. Running it opens the homepage and then calls GoBack.
			OpenHomepageCommand = new Command<string>(
				p =>
			    {
					App.OpenHomepage(false);
					GoBack();
			    },
				p =>
				{
				    var result = true;
				    var currentPage = Storage.Get("CurrentPage", string.Empty);
				    if (!string.IsNullOrWhiteSpace(currentPage))
				    {
				        result = !PageInfo.FromSettingsString(currentPage).IsHomepage();
				    }

				    return result;
				});

			RemoveAdsCommand = new Command(
				() =>
				{
					BuyOrRestoreRemoveAdsProduct();
				});

			ShareAppCommand = new Command(
				() =>
				{
					Utility.ShareApp();
				});

            RateUsCommand = new Command(
                () =>
                {
                    Utility.RateUsNow();
                });

            ShowRecommendedAppsCommand = new Command(
                () =>
                {
                    Utility.OpenRecommendedApps();
                });

            SendFeedbackCommand = new Command(
                () =>
                {
                    Utility.SendFeedback();
                });
        }

        /// <summary>
        /// Offers buying or restoring, matching the choice by its localized text, so Cancel or
        /// dismissing the sheet does nothing.
        /// </summary>
        async void BuyOrRestoreRemoveAdsProduct()
        {
            var option = await Page.DisplayActionSheet(null, GardariaLocalizer.GetString("Cancel"), null, 
                GardariaLocalizer.GetString("RemoveAds"), GardariaLocalizer.GetString("RestorePreviousPurchase"));

            if (option == GardariaLocalizer.GetString("RemoveAds"))
            {
                BuyRemoveAdsProduct();
            }
            else if (option == GardariaLocalizer.GetString("RestorePreviousPurchase"))
            {
                RestoreRemoveAdsProduct();
            }
        }

        /// <summary>
        /// On success the purchase is recorded, the page is adjusted and IsCurrentPageChanged is
        /// set. A false result or an error is only logged.
        /// </summary>
        void BuyRemoveAdsProduct()
        {
            Core.Infrastructure.Purchasing.BuyProduct(Core.Environment.Current.RemoveAdsSku,
                (result) =>
                {
                    if (result)
                    {
                        Utility.RemoveAdsPurchased(true);
                        Page.AdjustIfRemoveAdsBought();
                        Storage.Put("IsCurrentPageChanged", true);
                    }
                    else
                    {
                        Common.SimpleLog.Error("Remove ads bought: fail");
                    }
                },
                (error) =>
                {
                    Common.SimpleLog.Error("Remove ads: Error buying product: " + error);
                });
        }

        /// <summary>
        /// Unlike buying, a false result here shows a failure alert, while errors are still only
        /// logged.
        /// </summary>
        void RestoreRemoveAdsProduct()
        {
            Core.Infrastructure.Purchasing.RestoreProduct(Core.Environment.Current.RemoveAdsSku,
                (result) =>
                {
                    if (result)
                    {
                        Utility.RemoveAdsPurchased(true);
                        Page.AdjustIfRemoveAdsBought();
                        Storage.Put("IsCurrentPageChanged", true);
                        Page.DisplayAlert(GardariaLocalizer.GetString("RemoveAds"),
                            GardariaLocalizer.GetString("PurchaseRestored"), GardariaLocalizer.GetString("Ok"));
                    }
                    else
                    {
                        Page.DisplayAlert(GardariaLocalizer.GetString("RemoveAds"),
                            GardariaLocalizer.GetString("RestoreFailed"), GardariaLocalizer.GetString("Ok"));
                    }
                },
                (error) =>
                {
                    Common.SimpleLog.Error("Remove ads: Error restoring purchase: " + error);
                });
        }
	}
}
