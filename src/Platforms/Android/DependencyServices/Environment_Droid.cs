/*
 * Android IEnvironment implementation, registered with DependencyService, that sets the status bar
 * color of the current activity's window and, from API 23 up, picks dark or light status bar
 * icons.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

[assembly: Microsoft.Maui.Controls.Dependency(typeof(DalbeTix.Platforms.Android.DependencyServices.Environment_Droid))]
namespace DalbeTix.Platforms.Android.DependencyServices
{
    using DalbeTix.DependencyServices;

    /// <summary>
    /// Environment_Droid
    /// </summary>
    public class Environment_Droid : IEnvironment
    {
        /// <summary>
        /// SetStatusBarColor.
        /// </summary>
        /// <param name="color">Color.</param>
        /// <param name="darkStatusBarTint">Dark statusbar tint.</param>
        public void SetStatusBarColor(System.Drawing.Color color, bool darkStatusBarTint)
        {
            // The status bar color can only be set from API 21 up, so on older versions the method
            // returns without doing anything.
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                return;

            Window window = (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as Activity).Window;
            // The window must draw the system bar backgrounds and must not be translucent, or the
            // color set below would not show.
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            // clear FLAG_TRANSLUCENT_STATUS flag:
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            // finally change the color
            window.SetStatusBarColor(new global::Android.Graphics.Color(color.R, color.G, color.B));

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var flags = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                // True sets the light-status-bar flag, which gives dark icons on a light bar.
                // False clears every system UI visibility flag, not only that one.
                window.DecorView.SystemUiVisibility = darkStatusBarTint ? flags : 0;
            }
        }
    }
}
