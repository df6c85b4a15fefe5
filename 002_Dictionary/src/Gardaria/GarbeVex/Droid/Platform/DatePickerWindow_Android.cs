/*
 * Shows a modal date chooser on the current activity, seeded with the given page date, and passes
 * the chosen date to the callback when the user confirms.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Gardaria.Core;
using Gardaria.GarbeVex.Localization;
using Gardaria.GarbeVex.Utils;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class DatePickerWindow_Android : IDatePickerWindow {
        public void ShowDatePickerWindow(DateTime currentPageDate, Action<DateTime> callback) {
			AlertDialog.Builder alert = new AlertDialog.Builder(MainActivity.Current);
            alert.SetTitle(GardariaLocalizer.GetString("SelectDate"));

            var datePicker = new DatePicker(MainActivity.Current);
            // Android's picker counts months from zero, so a January date (Month 1) is passed as
            // 0.
            datePicker.UpdateDate(currentPageDate.Year, currentPageDate.Month - 1, currentPageDate.Day);
            alert.SetView(datePicker);
            alert.SetPositiveButton(GardariaLocalizer.GetString("Search"), (o, e) => {
                    // The callback runs before the dialog is dismissed; Cancel below only
                    // dismisses and never calls it.
                    callback(datePicker.DateTime);

                    var dialog = o as Dialog;
                    if (dialog != null) {
                        dialog.Dismiss();
                    }
                }
            );

            alert.SetNegativeButton(GardariaLocalizer.GetString("Cancel"), (o, e) => {
                var dialog = o as Dialog;
                if (dialog != null) {
                    dialog.Dismiss();
                }
            });
            alert.Show();
        }
    }
}
