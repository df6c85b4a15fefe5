/*
 * Base view model that takes the running Xamarin.Forms App and the core application settings when
 * it is built, and raises property-change notifications for bindings. To go back, it writes the
 * chosen page to Storage and then pops the app's navigation stack on the main thread.
 */
using Gardaria.Core;
using static Gardaria.Core.Infrastructure;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Utils;
using System;
using System.Net.Http;
using Xamarin.Forms;
using System.ComponentModel;
using AppSettings = Gardaria.Core.ApplicationSettings;

namespace Gardaria.GarbeVex.ViewModels
{
    public class BasePageViewModel : INotifyPropertyChanged
    {
        public BasePageViewModel()
        {
            // The cast throws InvalidCastException if the running application is not an App.
            ApplicationInstance = (App)Xamarin.Forms.Application.Current;
            Settings = Gardaria.Core.Environment.Current.ApplicationSettings;
        }

        protected Navigation Navigation => ApplicationInstance.Navigation;

        protected App ApplicationInstance;

        protected AppSettings Settings;

        public Page CurrentPage { get; set; }

        protected virtual void SetCurrentPageAndReturn(PageInfo page)
        {
            Storage.Put<bool>("IsCurrentPageChanged", true);
            // Both keys are written before the pop is queued, so they are already stored when the
            // previous page comes back.
            Storage.Put("CurrentPage", page.ToSettingString());
            GoBack();
        }

        protected void GoBack()
        {
            // Queues the pop on the UI thread and returns at once, so callers do not wait for it
            // to finish.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ApplicationInstance.Navigation.PopAsync();
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
