/*
 * Reports the current culture name and applies the locale through an implementing service.
 */
namespace Gardaria.GarbeVex.Localization
{
    public interface ILocalize
    {
        string GetCurrentCultureName();
        void SetLocale();
    }
}
