/*
 * Shows a date picker that opens at the given date and passes the chosen date to the callback.
 */
using System;

namespace Gardaria.GarbeVex.Utils
{
    public interface IDatePickerWindow
    {
        void ShowDatePickerWindow(DateTime currentPageDate, Action<DateTime> callback);
    }
}
