/*
 * Returns a link to this app's listing in the app store.
 */
namespace Gardaria.GarbeVex.Utils
{
    public interface IMarketLink
    {
        string GetAppInAppStoreLink();
    }
}
