/*
 * Contract for reading the current culture name and applying the locale.
 */
using System.Collections.Generic;

namespace Gardaria.Dictionary.Localization
{
    public interface ILocalize
    {
        string GetCurrentCultureName();
        void SetLocale();
    }
}
