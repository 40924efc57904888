using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Devices;

[assembly: Microsoft.Maui.Controls.Dependency(typeof(DalbeTix.Platforms.Android.DependencyServices.DisplayInfoService))]
namespace DalbeTix.Platforms.Android.DependencyServices
{
    using DalbeTix.DependencyServices;
    
    /// <summary>
    /// DisplayInfoService.
    /// </summary>
    public class DisplayInfoService : IDisplayInfoService
    {
        /// <summary>
        /// Gets the available screen height.
        /// </summary>
        /// <returns>The available screen height.</returns>
        public double GetAvailableScreenHeight()
        {
            // Needs a current activity whose decor view is attached to a window, since
            // RootWindowInsets is null until then.
            Window window = (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity as Activity).Window;
            int statusBarHeight = window.DecorView.RootWindowInsets.StableInsetTop;

            int navigationHeight = window.DecorView.RootWindowInsets.StableInsetBottom;

            // MainDisplayInfo.Height and the stable top and bottom insets are in pixels; the
            // difference divided by Density gives device-independent units.
            return (DeviceDisplay.MainDisplayInfo.Height - (statusBarHeight + navigationHeight)) / DeviceDisplay.MainDisplayInfo.Density;
        }
    }
}
