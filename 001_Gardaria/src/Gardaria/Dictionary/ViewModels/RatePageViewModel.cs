/*
 * Backs the rating prompt. It decides whether the header fits the current screen size and offers
 * three commands. Each command records the user's choice in persisted settings before closing the
 * modal page.
 */
using System;
using System.Windows.Input;
using Gardaria.Dictionary.Core;
using Gardaria.Dictionary.Localization;
using Gardaria.Dictionary.Utils;
using Xamarin.Forms;

namespace Gardaria.Dictionary.ViewModels
{
	public class RatePageViewModel : BasePageViewModel
	{
		bool _showHeader;
		public bool ShowHeader => _showHeader;

	    public void OrientationUpdated(double width, double height)
		{
			var isPortrait = width < height;
			// For example, a phone in landscape at 800x400 hides the header, while 800x500 shows
			// it because the height exceeds 450.
			_showHeader = isPortrait || Device.Idiom == TargetIdiom.Tablet || height > 450;
			OnPropertyChanged("ShowHeader");
		}

		public ICommand CloseWindowCommand { get; protected set; }
		public ICommand RateOpenStoreCommand { get; protected set; }
		public ICommand RateSendFeedbackCommand { get; protected set; }

		public RatePageViewModel()
		{
			CloseWindowCommand = new Command(
			    async () =>
				{
					// Closing counts as a postponement, so the status and the reminder counter are
					// updated before the short delay and the modal pop.
					SetRateStatus(RateStatus.RemindLater);
					Utility.RateRemindCounter++;
					await System.Threading.Tasks.Task.Delay(200);
					await Navigation.PopModalAsync();
				});

			RateOpenStoreCommand = new Command(
				async () =>
				{
					SetRateStatus(RateStatus.Rated);
					await System.Threading.Tasks.Task.Delay(100);
					await Navigation.PopModalAsync();
					// The store opens only after the modal page has been popped.
					Utility.RateUsNow();
				});

			RateSendFeedbackCommand = new Command(
				async () =>
				{
					SetRateStatus(RateStatus.Rated);
					await System.Threading.Tasks.Task.Delay(100);
					await Navigation.PopModalAsync();
					Utility.SendFeedback();
				});
		}

		void SetRateStatus(RateStatus rateStatus)
		{
			Settings.RateStatus = rateStatus;
			Core.Environment.Current.SaveApplicationSettings();
		}
	}
}
