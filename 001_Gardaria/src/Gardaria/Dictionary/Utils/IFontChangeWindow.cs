/*
 * Declares one method that opens a window and takes two callbacks, each receiving an int.
 */
using System;
using System.Collections.Generic;

namespace Gardaria.Dictionary.Utils
{
	public interface IFontChangeWindow
	{
		void ShowFontChangeWindow(Action<int> closeCallback, Action<int> testCallback);
	}
}
