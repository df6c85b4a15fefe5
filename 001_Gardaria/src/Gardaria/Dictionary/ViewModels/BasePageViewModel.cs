/*
 * Base view model for pages. It takes the running App and the shared settings when it is
 * constructed, and it raises property-change notifications. Subclasses can leave a page in two
 * ways: store a chosen page in Storage and then pop, or just pop. Switching the translation
 * direction flips LangFrom between the two configured languages and then notifies the bound
 * LangFrom and LangTo properties.
 */
using System;
using System.ComponentModel;
using Gardaria.Dictionary.Core.Infrastructure;
using Gardaria.Dictionary.Utils;
using Xamarin.Forms;
using Environment = Gardaria.Dictionary.Core.Environment;

namespace Gardaria.Dictionary.ViewModels
{
    public class BasePageViewModel : INotifyPropertyChanged
    {
        protected App ApplicationInstance;
        protected Core.ApplicationSettings Settings;
        protected Navigation Navigation => ApplicationInstance.Navigation;

        public Page CurrentPage { get; set; }

        public BasePageViewModel()
        {
            // The cast throws InvalidCastException if the running application is not an App.
            ApplicationInstance = (App)Application.Current;
            Settings = Environment.Current.ApplicationSettings;
        }

        protected virtual void SetCurrentPageAndReturn(Common.PageInfo page)
        {
            // The flag and the page are stored before popping, so they are already saved when the
            // previous page reappears.
            Storage.Put("IsCurrentPageChanged", true);
            Storage.Put("CurrentPage", page.ToSettingString());

            GoBack();
        }

        protected void GoBack()
        {
            // The pop is queued on the main thread and not awaited here, so GoBack returns before
            // navigation finishes.
            Device.BeginInvokeOnMainThread(async () => await ApplicationInstance.Navigation.PopAsync());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string LangFrom => string.Empty;
        public string LangTo => string.Empty;

        protected void OnTranslationDirectionChanged()
        {
            OnPropertyChanged(nameof(LangFrom));
            OnPropertyChanged(nameof(LangTo));
        }

        protected virtual void SwitchTranslationDirection(bool needPageReopen)
        {
            // Only the first two AvailableLangs entries are used: any LangFrom other than entry 0
            // switches to entry 0.
            Utility.SetLangFromAndSaveSettings(AutoBuild.AppConfig.AvailableLangs[0] == Settings.LangFrom
                ? AutoBuild.AppConfig.AvailableLangs[1]
                : AutoBuild.AppConfig.AvailableLangs[0]);

            OnTranslationDirectionChanged();
        }

        public virtual void OnTranslationPanelTapped(object sender, EventArgs e)
        {
            SwitchTranslationDirection(true);
        }
    }
}
