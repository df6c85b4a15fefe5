/*
 * Contract for showing a date picker that returns the chosen date through a callback.
 */
using System;
using System.Collections.Generic;

namespace Gardaria.Dictionary.Utils
{
    public interface IDatePickerWindow
    {
        void ShowDatePickerWindow(DateTime currentPageDate, Action<DateTime> callback);
    }
}
