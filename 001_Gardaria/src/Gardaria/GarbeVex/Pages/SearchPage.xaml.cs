/*
 * Hosts the search view: the constructor takes the view model from the XAML-set BindingContext and
 * links it back to this page. Each time the page appears, it refreshes search settings, pre-fills
 * the search word from the stored current page unless that page is the homepage, and focuses the
 * search bar.
 */
using Gardaria.GarbeVex.DataModels;
using Xamarin.Forms;
using Gardaria.GarbeVex.Controls;
using Gardaria.GarbeVex.ViewModels;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Common;

namespace Gardaria.GarbeVex.Pages
{
    public partial class SearchPage : ContentPage
    {
        private SearchPageViewModel ViewModel { get; set; }

        public SearchPage()
        {
            InitializeComponent();
            Title = GardariaLocalizer.GetString("Search");

            // After InitializeComponent the BindingContext must be a SearchPageViewModel, or this
            // cast throws and the page cannot be built.
            ViewModel = (SearchPageViewModel) BindingContext;
            ViewModel.Page = this;
            ViewModel.CurrentPage = this;
            TranslationDirectionPanel.IsVisible = false;
        }

        public void SetFocusToSearchBar()
        {
            // On Android the control's own RequestFocus is used; other platforms use the standard
            // Focus call.
            if (Device.RuntimePlatform == Device.Android)
            {
                SearchBarEntry.RequestFocus();
            }
            else
            {
                SearchBarEntry.Focus();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ViewModel.UpdateSearchSettings();
            // An empty or whitespace stored value leaves the search word unchanged.
            var pageSettings = Core.Infrastructure.Storage.Get("CurrentPage", string.Empty);
            if (!string.IsNullOrWhiteSpace(pageSettings))
            {
                var page = PageInfo.FromSettingsString(pageSettings);
                if (!page.IsHomepage())
                    ViewModel.SearchWord = page.Word;
            }

            SetFocusToSearchBar();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.OnDisappearing();
        }

        private void SuggestionsListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The type check also skips null event args and null or other-typed selections.
            if (e?.SelectedItem is GlobalIndex)
                ViewModel.OnSuggestionSelected((GlobalIndex) e.SelectedItem);
        }
    }
}
