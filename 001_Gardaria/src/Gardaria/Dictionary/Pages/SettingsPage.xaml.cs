/*
 * Sets up the settings page with a localized title, hands this page to the view model taken from
 * its binding context, and hides the remove-ads action once that purchase is recorded.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Gardaria.Dictionary.ViewModels;
using Gardaria.Dictionary.Localization;
using Gardaria.Dictionary.Utils;

namespace Gardaria.Dictionary.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        SettingsPageViewModel ViewModel { get; set; }

        public SettingsPage()
        {
            InitializeComponent();
            Title = GardariaLocalizer.GetString("SettingsPageName");
            // BindingContext must already hold a SettingsPageViewModel after InitializeComponent,
            // or this cast throws InvalidCastException.
            ViewModel = (SettingsPageViewModel)BindingContext;
            ViewModel.Page = this;
            ViewModel.CurrentPage = this;

            AdjustForOfflineMode();
            AdjustIfRemoveAdsBought();
        }

        public void AdjustIfRemoveAdsBought()
        {
            // The Contains check makes repeated calls harmless after the action has already been
            // removed.
            if (Utility.IsRemoveAdsBought() && RemoveAdsSection.Contains(RemoveAdsAction))
            {
                RemoveAdsSection.Remove(RemoveAdsAction);
            }
        }


        void AdjustForOfflineMode()
        {

        }
    }
}
