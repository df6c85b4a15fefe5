/*
 * Moves toast requests onto the main thread and leaves the platform-specific display to
 * subclasses.
 */
using Gardaria.Core;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Utils
{
    public abstract class Notifier : IBaseNotifier
    {
        protected abstract void ShowToastMessage(string message);

        public void ShowToast(string message)
        {
            Device.BeginInvokeOnMainThread(() => ShowToastMessage(message));
        }
    }
}
