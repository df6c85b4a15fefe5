/*
 * Declares a single method, GetAppInAppStoreLink, which returns a string.
 */
using System.Collections.Generic;

namespace Gardaria.Dictionary.Utils
{
	public interface IMarketLink
	{
		string GetAppInAppStoreLink();
	}
}
