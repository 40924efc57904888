/*
 * Persists the theme choice as an int under the "Theme" preference key, with 0 as the default;
 * TheTheme.SetTheme maps 0, 1 and 2 to unspecified, light and dark.
 */
using Microsoft.Maui.Storage;

namespace DalbeTix.Libs
{
    /// <summary>
    /// シンプルな永続化データ
    /// </summary>
    public static class Settings
    {
        private const int theme = 0;

        // AppTheme.Unspecified = 0,
        // AppTheme.Light = 1,
        // AppTheme.Dark = 2

        public static int Theme
        {
            get
            {
                return Preferences.Get("Theme", theme);
            }
            set
            {
                Preferences.Set("Theme", value);
            }
        }
    }
}
