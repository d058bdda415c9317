/*
 * Static helpers that save and read int, string and boolean values by key in one preferences file,
 * plus a check for whether a key exists. Every save commits at once.
 */
using Android.Content;

namespace DalroLio.AndroidApp
{
    /// <summary>
    /// All values share the private "DalroLioPreferences" file.
    /// </summary>
    public static class SharedPreferencesHelper
    {
        private static ISharedPreferences preferences;

        private static ISharedPreferences GetInstance(Context context)
        {
            // Cached after the first call, so only that call's context opens the file and later
            // contexts are ignored.
            return preferences ?? (preferences = context.GetSharedPreferences("DalroLioPreferences", FileCreationMode.Private));
        }

        public static void SaveIntValue(Context context, string preferenceName, int value)
        {
            // Commit writes synchronously, and its success result is discarded.
            GetInstance(context).Edit().PutInt(preferenceName, value).Commit();
        }

        public static int ReadIntValue(Context context, string preferenceName, int defaultValue)
        {
            // The given default is returned when the key is absent.
            return GetInstance(context).GetInt(preferenceName, defaultValue);
        }

        public static void SaveStringValue(Context context, string preferenceName, string value)
        {
            GetInstance(context).Edit().PutString(preferenceName, value).Commit();
        }

        public static string ReadStringValue(Context context, string preferenceName, string defaultValue)
        {
            return GetInstance(context).GetString(preferenceName, defaultValue);
        }

        public static void SaveBooleanValue(Context context, string preferenceName, bool value)
        {
            GetInstance(context).Edit().PutBoolean(preferenceName, value).Commit();
        }

        public static bool ReadBooleanValue(Context context, string preferenceName, bool defaultValue)
        {
            return GetInstance(context).GetBoolean(preferenceName, defaultValue);
        }

        public static bool ContainsKey(Context context, string keyName)
        {
            return GetInstance(context).Contains(keyName);
        }
    }
}
