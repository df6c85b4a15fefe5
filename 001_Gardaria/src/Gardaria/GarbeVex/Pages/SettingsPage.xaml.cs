/*
 * Builds the settings screen from its XAML, links the page to its view model, then removes the
 * stay-offline switch outright and the remove-ads action once that purchase is recorded.
 */
using System;
using Gardaria.GarbeVex.Controls;
using Gardaria.GarbeVex.ViewModels;
using Gardaria.GarbeVex.Localization;
using Xamarin.Forms;
using Gardaria.GarbeVex.Utils;

namespace Gardaria.GarbeVex.Pages
{
    public partial class SettingsPage : ContentPage
    {
		SettingsPageViewModel ViewModel { get; set; }
        public SettingsPage()
        {
            InitializeComponent();
			Title = GardariaLocalizer.GetString("SettingsPageName");
            // Runs after InitializeComponent so a context set in XAML is present; a null context
            // fails on the next line.
            ViewModel = (SettingsPageViewModel)BindingContext;
            ViewModel.Page = this;
            ViewModel.CurrentPage = this;
            
            AdjustForOfflineMode();
            AdjustIfRemoveAdsBought();
        }

        public void AdjustIfRemoveAdsBought(){
            // The Contains check makes repeat calls a no-op once the row is gone.
            if(Utility.IsRemoveAdsBought() && RemoveAdsSection.Contains(RemoveAdsAction)){
                RemoveAdsSection.Remove(RemoveAdsAction); 
            }
        }
        void AdjustForOfflineMode() {
            if (SettingsSection.Contains(StayOfflineSwitcher)) {
                SettingsSection.Remove(StayOfflineSwitcher);
            }
        }

    }
}
