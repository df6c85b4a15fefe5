/*
 * Shows a font change window that passes an int to a close callback and to a test callback.
 */
using System;

namespace Gardaria.GarbeVex.Utils
{
    public interface IFontChangeWindow
    {
        void ShowFontChangeWindow(Action<int> closeCallback, Action<int> testCallback);
    }
}
