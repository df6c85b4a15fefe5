/*
 * View model for the rate prompt. Each command stores a rate status in settings, saves the
 * settings and closes the modal page. After that it may open the store or the feedback screen.
 * ShowHeader is recomputed whenever the page reports a new size through OrientationUpdated.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Gardaria.Core;
using Gardaria.GarbeVex.Utils;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.ViewModels
{
    public class RatePageViewModel : BasePageViewModel
    {
        private bool _showHeader;
        public bool ShowHeader => _showHeader;

        public void OrientationUpdated(double width, double height)
        {
            bool isOrientationPortrait = width < height;
            // Example: an 800x400 landscape phone hides the header, while a height of 500 or any
            // tablet shows it.
            _showHeader = isOrientationPortrait || Device.Idiom == TargetIdiom.Tablet || height > 450;
            OnPropertyChanged("ShowHeader");
        }

        public ICommand CloseWindowCommand { get; protected set; }
        public ICommand RateOpenStoreCommand { get; protected set; }
        public ICommand RateSendFeedbackCommand { get; protected set; }

        public RatePageViewModel()
        {
            CloseWindowCommand = new Command(async () =>
            {
                SetRateStatus(RateStatus.System | RateStatus.Local);
                // Closing without rating only raises the remind counter; the two rating commands
                // add UserRated instead.
                Utility.RateRemindCounter++;

                await Task.Delay(200);
                await Navigation.PopModalAsync();
            });

            RateOpenStoreCommand = new Command(async () =>
            {
                SetRateStatus(RateStatus.System | RateStatus.UserRated | RateStatus.Local);
                await Task.Delay(100);
                // The modal is dismissed before the store or feedback action starts.
                await Navigation.PopModalAsync();
                Utility.RateUsNow();
            });

            RateSendFeedbackCommand = new Command(async () =>
            {
                SetRateStatus(RateStatus.System | RateStatus.UserRated | RateStatus.Local);
                await Task.Delay(100);
                await Navigation.PopModalAsync();
                Utility.SendFeedback();
            });
        }

        private void SetRateStatus(RateStatus rateStatus)
        {
            // Settings are saved straight after each status change.
            Settings.RateStatus = rateStatus;
            Environment.Current.SaveApplicationSettings();
        }
    }
}
