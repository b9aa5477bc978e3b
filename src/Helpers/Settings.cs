using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Dortanex.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Resolved on every access rather than cached.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Changing these key strings orphans values already saved on devices.
        /// </summary>
        private const string UserKey = "user_key";
        private const string FirebaseTokenKey = "firebase_token";
        private static readonly string UserDefault = string.Empty;
        private static readonly string FirebaseTokenDefault = string.Empty;

        #endregion

        /// <summary>
        /// Reads return the default when nothing is stored. Each set writes straight to platform
        /// storage.
        /// </summary>
        public static string User
        {
            get
            {
                return AppSettings.GetValueOrDefault(UserKey, UserDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UserKey, value);
            }
        }

        /// <summary>
        /// Same storage rules as User, under its own key.
        /// </summary>
        public static string FirebaseToken
        {
            get
            {
                return AppSettings.GetValueOrDefault(FirebaseTokenKey, FirebaseTokenDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(FirebaseTokenKey, value);
            }
        }

    }
}
