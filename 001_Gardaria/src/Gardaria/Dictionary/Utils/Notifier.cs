/*
 * Subclasses supply the toast display, and ShowToast queues it on the main thread so callers may
 * use it from any thread.
 */
using Gardaria.Dictionary.Core;
using Xamarin.Forms;

namespace Gardaria.Dictionary.Utils
{
    public abstract class Notifier : IBaseNotifier
    {
        protected abstract void ShowToastMessage(string message);

        public void ShowToast(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ShowToastMessage(message);
            });
        }
    }
}
