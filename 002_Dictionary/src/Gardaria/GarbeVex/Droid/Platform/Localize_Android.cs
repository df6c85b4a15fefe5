/*
 * Applies the device's default Java locale as the .NET culture of the calling thread.
 */
using System.Globalization;
using System.Threading;
using Gardaria.GarbeVex.Localization;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class Localize_Android : ILocalize {
        public string GetCurrentCultureName() {
            // Java writes locales like en_US; the underscore becomes a hyphen to give the en-US
            // form.
            return Java.Util.Locale.Default.ToString().Replace("_", "-");
        }

        public void SetLocale() {
            // If .NET rejects the name, the catch ignores it and the thread keeps its current
            // culture.
            try {
                var ci = new CultureInfo(GetCurrentCultureName());
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
            } catch {
                
            }
        }
    }
}
