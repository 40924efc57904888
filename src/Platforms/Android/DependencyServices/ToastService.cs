/*
 * Android IToastService implementation, registered with DependencyService, that shows a message as
 * a short toast.
 */
using Android.Runtime;
using Android.Widget;

[assembly: Microsoft.Maui.Controls.Dependency(typeof(DalbeTix.Platforms.Android.DependencyServices.ToastService))]

namespace DalbeTix.Platforms.Android.DependencyServices
{
    using global::Android.App;
    using DalbeTix.DependencyServices;

    /// <summary>
    /// Toast service.
    /// </summary>
    public class ToastService : IToastService
    {
        /// <summary>
        /// Show a toast
        /// </summary>
        /// <param name="message">Message.</param>
        public void Show(string message)
        {
            // The toast is built from the application context, so it does not need a reference to
            // the current activity.
            Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
        }
    }
}
