/*
 * Android's launcher activity, using MAUI's no-action-bar theme; the listed configuration changes,
 * such as rotation, don't recreate it.
 */
using Android.App;
using Android.Content.PM;

namespace DalbeTix.Platforms.Android
{
    [Activity(Theme = "@style/Maui.MainTheme.NoActionBar", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
