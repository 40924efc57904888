// Stand-in for the Android phone: the app's DependencyService interfaces that Platforms/Android
// serves with Android APIs.
using System.Globalization;
using DalbeTix.DependencyServices;
using Microsoft.Maui.Devices;

namespace DalbeTix.Host;

/// <summary>
/// The phone's language: the culture setting, else the machine's.
/// </summary>
class PhoneLocalize : ILocalize
{
    public static CultureInfo Culture = CultureInfo.CurrentCulture;

    public CultureInfo GetCurrentCultureInfo() => Culture;

    public void SetLocale(CultureInfo ci)
    {
        Thread.CurrentThread.CurrentCulture = ci;
        Thread.CurrentThread.CurrentUICulture = ci;
    }
}

class PhoneToast : IToastService
{
    public void Show(string message) => Phone.Current.Tell("toast: " + message);
}

class PhoneEnvironment : IEnvironment
{
    public void SetStatusBarColor(System.Drawing.Color color, bool darkStatusBarTint) =>
        Phone.Current.Tell($"status bar: {color.Name}, {(darkStatusBarTint ? "dark" : "light")} icons");
}

/// <summary>
/// The whole display's height in device-independent units; the stand-in has no system bars.
/// </summary>
class PhoneDisplayInfoService : IDisplayInfoService
{
    public double GetAvailableScreenHeight() =>
        DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
}
