using System.Globalization;

namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// The device's language, served per platform.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
