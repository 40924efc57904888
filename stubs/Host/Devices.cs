// Stand-in for the Android phone: the device services Essentials would take from Android.
using System.Collections.Concurrent;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Storage;

namespace DalbeTix.Host;

class PhoneDeviceInfo : IDeviceInfo
{
    public string Model => "Stand-in phone";
    public string Manufacturer => "DalbeTix.Host";
    public string Name => "Stand-in phone";
    public string VersionString => "14";
    public Version Version => new Version(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

/// <summary>
/// Preferences kept in memory for the run.
/// </summary>
class PhonePreferences : IPreferences
{
    readonly ConcurrentDictionary<(string, string), object> values = new();

    public bool ContainsKey(string key, string sharedName) => values.ContainsKey((sharedName, key));
    public void Remove(string key, string sharedName) => values.TryRemove((sharedName, key), out _);
    public void Clear(string sharedName)
    {
        foreach (var key in values.Keys.Where(k => k.Item1 == sharedName))
            values.TryRemove(key, out _);
    }
    public void Set<T>(string key, T value, string sharedName) => values[(sharedName, key)] = value;
    public T Get<T>(string key, T defaultValue, string sharedName) =>
        values.TryGetValue((sharedName, key), out var value) ? (T)value : defaultValue;
}

class PhoneDisplay : IDeviceDisplay
{
    public PhoneDisplay(DisplayInfo info) => MainDisplayInfo = info;
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; }
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

/// <summary>
/// Streams the reading the person last tilted to, at the requested sensor speed, while started.
/// Readings are raised on the phone's main loop whenever it runs.
/// </summary>
class PhoneAccelerometer : IAccelerometer
{
    TimeSpan period;
    DateTime next;

    public AccelerometerData Reading { get; set; } = new AccelerometerData(0, 0, 1);
    public bool IsSupported => true;
    public bool IsMonitoring { get; private set; }
    public event EventHandler<AccelerometerChangedEventArgs> ReadingChanged;
    public event EventHandler ShakeDetected { add { } remove { } }

    public void Start(SensorSpeed sensorSpeed)
    {
        if (IsMonitoring)
            throw new InvalidOperationException("Accelerometer has already been started.");
        // Android's sensor delays for each speed.
        period = TimeSpan.FromMilliseconds(sensorSpeed switch { SensorSpeed.Fastest => 5, SensorSpeed.Game => 20, SensorSpeed.UI => 60, _ => 200 });
        next = DateTime.Now + period;
        IsMonitoring = true;
    }

    public void Stop() => IsMonitoring = false;

    /// <summary>
    /// Raises the reading when the next one is due.
    /// </summary>
    public void Stream()
    {
        if (!IsMonitoring || DateTime.Now < next)
            return;
        next = DateTime.Now + period;
        ReadingChanged?.Invoke(this, new AccelerometerChangedEventArgs(Reading));
    }
}

class PhoneAppInfo : IAppInfo
{
    public string PackageName => "com.dalbetix.app";
    public string Name => "DalbeTix";
    /// <summary>
    /// The app's own version from its build file, without the source revision.
    /// </summary>
    public string VersionString => typeof(DalbeTix.App).Assembly
        .GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false)
        .Cast<System.Reflection.AssemblyInformationalVersionAttribute>().First().InformationalVersion.Split('+')[0];
    public Version Version => typeof(DalbeTix.App).Assembly.GetName().Version;
    public string BuildString => Version.ToString();
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

/// <summary>
/// Tells the person which address the app asked the browser to open.
/// </summary>
class PhoneBrowser : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        Phone.Current.Tell("browser: " + uri);
        return Task.FromResult(true);
    }
}
