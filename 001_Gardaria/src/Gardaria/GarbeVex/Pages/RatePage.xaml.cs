/*
 * Sets up a rating page with no navigation bar, takes its view model from the binding context
 * after the XAML loads, and fills the rate-us label with a localized format string and the short
 * app title. It passes every size change on to the view model.
 */
using Gardaria.Core;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Gardaria.GarbeVex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatePage 
    {
        public RatePageViewModel ViewModel { get; set; }

        protected ApplicationSettings Settings;

        public RatePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();  

            // This must come after InitializeComponent. The cast throws if the binding context is
            // another type, and gives null if it is unset.
            ViewModel = (RatePageViewModel)BindingContext;
           
            Settings = Environment.Current.ApplicationSettings;

            RateUsTextLabel.Text = string.Format(GardariaLocalizer.GetString("RateUsText"), AutoBuild.AppConfig.AppTitleShort);            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // If ViewModel is null here, this throws on every layout pass.
            ViewModel.OrientationUpdated(width, height);
        }
    }
}
