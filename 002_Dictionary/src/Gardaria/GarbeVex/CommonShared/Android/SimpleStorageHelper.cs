using Android.Content;
using Gardaria.Core;

namespace Gardaria.GarbeVex.CommonShared.Android
{
    /// <summary>
    /// Infrastructure.Storage's backend on Android: the values live in the app's SharedPreferences,
    /// so they last between starts.
    /// </summary>
    public class SimpleStorageHelper : IStorageBackend
    {
        private const string PreferencesName = "GardariaSettings";

        private static ISharedPreferences _preferences;

        public static void SetContext(Context context)
        {
            _preferences = context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);
        }

        public string Get(string key)
        {
            return _preferences.Contains(key) ? _preferences.GetString(key, null) : null;
        }

        public void Put(string key, string value)
        {
            _preferences.Edit().PutString(key, value).Apply();
        }
    }
}
