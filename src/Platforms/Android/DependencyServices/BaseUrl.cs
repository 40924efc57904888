[assembly: Microsoft.Maui.Controls.Dependency(typeof(DalbeTix.Platforms.Android.DependencyServices.BaseUrl))]
namespace DalbeTix.Platforms.Android.DependencyServices
{
    using DalbeTix.DependencyServices;

    /// <summary>
    /// BaseUrl.
    /// </summary>
    public class BaseUrl : IBaseUrl
    {
        /// <summary>
        /// Gets the base URL.
        /// </summary>
        /// <returns>The base URL.</returns>
        public string Get()
        {
            // Web content resolves against the app's Android asset folder; the trailing slash lets
            // relative paths be appended directly.
            return "file:///android_asset/Content/";
        }
    }
}
