/*
 * Declares one method, RemoveDiacritics, that maps a string to a string.
 */
using System.Collections.Generic;

namespace Gardaria.Dictionary.Utils
{
	public interface IPlatformUtils
	{
		string RemoveDiacritics(string text);
	}
}
