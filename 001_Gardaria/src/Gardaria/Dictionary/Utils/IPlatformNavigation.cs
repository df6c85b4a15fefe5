/*
 * Declares one method that wraps a Xamarin.Forms ContentPage in a Page, with optional title and
 * toolbar-hiding arguments.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Gardaria.Dictionary.Utils
{
	public interface IPlatformNavigation
	{
		Page NewPage(ContentPage contentPage, string title = null, bool hideToolbar = false);
	}
}
