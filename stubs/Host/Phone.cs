// Stand-in for the Android phone: boots the app through its own start, MauiProgram.CreateMauiApp(),
// and plays the platform underneath it (main loop, window, handlers, layout, alerts).
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using DalbeTix.DependencyServices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;

namespace DalbeTix.Host;

/// <summary>
/// The phone's settings: its language, its display, and where the app's data folder lies.
/// </summary>
public class PhoneSettings
{
    public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
    // A common phone: 1080 x 2340 pixels at 2.75 pixels per device-independent unit.
    public double Width { get; set; } = 1080;
    public double Height { get; set; } = 2340;
    public double Density { get; set; } = 2.75;
    /// <summary>
    /// The ApplicationData folder (XDG_CONFIG_HOME) that holds the app's database; null keeps the
    /// machine's.
    /// </summary>
    public string DataFolder { get; set; }

    /// <summary>
    /// Reads --culture NAME, --display WIDTHxHEIGHT, --density D and --data FOLDER.
    /// </summary>
    public static PhoneSettings Parse(string[] args)
    {
        var settings = new PhoneSettings();
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            var value = args[i + 1];
            switch (args[i])
            {
                case "--culture": settings.Culture = new CultureInfo(value); break;
                case "--display":
                    var size = value.Split('x');
                    settings.Width = double.Parse(size[0], CultureInfo.InvariantCulture);
                    settings.Height = double.Parse(size[1], CultureInfo.InvariantCulture);
                    break;
                case "--density": settings.Density = double.Parse(value, CultureInfo.InvariantCulture); break;
                case "--data": settings.DataFolder = Path.GetFullPath(value); break;
                default: throw new ArgumentException("unknown setting " + args[i]);
            }
        }
        return settings;
    }
}

public partial class Phone
{
    public static Phone Current { get; private set; }

    readonly MainLoop loop = new();
    readonly PhoneAccelerometer accelerometer = new();
    readonly Thread mainThread = Thread.CurrentThread;
    MauiContext context;

    public Application App { get; private set; }
    public Window Window { get; private set; }
    /// <summary>
    /// The question of the alert that is open, if any.
    /// </summary>
    public AlertArguments Alert { get; internal set; }
    /// <summary>
    /// Everything the phone showed or did beside the screen: toasts, browser requests, status bar.
    /// </summary>
    public List<string> Told { get; } = new();
    public Action<string> OnTold { get; set; }

    public static Phone Boot(PhoneSettings settings)
    {
        // A phone runs one app at a time: the one before is switched off.
        Current?.SwitchOff();
        var phone = Current = new Phone();
        SynchronizationContext.SetSynchronizationContext(phone.loop);
        DispatcherProvider.SetCurrent(new PhoneDispatcherProvider());

        SetDevice(typeof(DeviceInfo), "SetCurrent", new PhoneDeviceInfo());
        SetDevice(typeof(Preferences), "SetDefault", new PhonePreferences());
        SetDevice(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay(new DisplayInfo(
            settings.Width, settings.Height, settings.Density, DisplayOrientation.Portrait, DisplayRotation.Rotation0)));
        SetDevice(typeof(Accelerometer), "SetDefault", phone.accelerometer);
        SetDevice(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        SetDevice(typeof(Browser), "SetDefault", new PhoneBrowser());

        PhoneLocalize.Culture = settings.Culture;
        DependencyService.Register<ILocalize, PhoneLocalize>();
        DependencyService.Register<IToastService, PhoneToast>();
        DependencyService.Register<IEnvironment, PhoneEnvironment>();
        DependencyService.Register<IDisplayInfoService, PhoneDisplayInfoService>();

        if (settings.DataFolder != null)
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", settings.DataFolder);
        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));

        var mauiApp = MauiProgram.CreateMauiApp();
        phone.context = new MauiContext(new PhoneServices(mauiApp.Services, phone));
        phone.App = (Application)mauiApp.Services.GetRequiredService<IApplication>();
        phone.Window = (Window)((IApplication)phone.App).CreateWindow(null);
        phone.Attach(phone.Window);
        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(phone.Window)!;
        alertManager.GetType().GetMethod("Subscribe", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(alertManager, null);
        phone.Settle();
        return phone;
    }

    void SwitchOff()
    {
        accelerometer.Stop();
        while (Mopups.Services.MopupService.Instance.PopupStack.Count > 0)
            Mopups.Services.MopupService.Instance.PopAsync();
        ((IWindow)Window).Destroying();
        loop.RunPending();
        loop.Drop();
    }

    static void SetDevice(Type type, string setter, object implementation) =>
        type.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new[] { implementation });

    internal void Tell(string message)
    {
        Told.Add(message);
        OnTold?.Invoke(message);
    }

    public AccelerometerData Reading
    {
        get => accelerometer.Reading;
        set => accelerometer.Reading = value;
    }

    internal bool IsMainThread => Thread.CurrentThread == mainThread;

    internal void Post(Action action) => loop.Post(_ => action(), null);

    /// <summary>
    /// Runs the work that is waiting on the main loop, then lays out and shows what is on top.
    /// </summary>
    public void Settle()
    {
        accelerometer.Stream();
        loop.RunPending();
        Present();
        loop.RunPending();
    }

    /// <summary>
    /// Lets time pass, running the main loop meanwhile.
    /// </summary>
    public void Wait(int milliseconds)
    {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            accelerometer.Stream();
            loop.RunPending();
            Thread.Sleep(Math.Max(0, Math.Min(10, (int)(end - DateTime.Now).TotalMilliseconds)));
        }
        Settle();
    }

    void Attach(Element element)
    {
        if (element.Handler != null)
            return;
        IElementHandler handler = element is VisualElement ? new PhoneViewHandler() : new PhoneHandler();
        handler.SetMauiContext(context);
        element.Handler = handler;
    }

    class PhoneHandler : ElementHandler<IElement, object>
    {
        public PhoneHandler() : base(new PropertyMapper<IElement, PhoneHandler>()) { }
        protected override object CreatePlatformElement() => new object();
    }

    class PhoneViewHandler : ViewHandler<IView, object>
    {
        public PhoneViewHandler() : base(new PropertyMapper<IView, PhoneViewHandler>()) { }
        protected override object CreatePlatformView() => new object();
    }

    /// <summary>
    /// The app's services, and the alert subscription the platform would serve.
    /// </summary>
    class PhoneServices : IServiceProvider
    {
        static readonly Type alertSubscription = typeof(Window).Assembly.GetType("Microsoft.Maui.Controls.Platform.IAlertManagerSubscription")!;
        readonly IServiceProvider services;
        readonly Phone phone;

        public PhoneServices(IServiceProvider services, Phone phone) => (this.services, this.phone) = (services, phone);

        public object GetService(Type serviceType)
        {
            if (serviceType != alertSubscription)
                return services.GetService(serviceType);
            var proxy = DispatchProxy.Create(alertSubscription, typeof(AlertProxy));
            ((AlertProxy)proxy).Phone = phone;
            return proxy;
        }
    }

    public class AlertProxy : DispatchProxy
    {
        internal Phone Phone;

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == "OnAlertRequested")
                Phone.Alert = (AlertArguments)args[1];
            return null;
        }
    }

    /// <summary>
    /// The main thread's queue: async continuations and delayed work wait here.
    /// </summary>
    class MainLoop : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new();
        readonly List<(DateTime Due, Action Action)> delayed = new();

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        public void PostDelayed(TimeSpan delay, Action action)
        {
            lock (delayed)
                delayed.Add((DateTime.Now + delay, action));
        }

        /// <summary>
        /// Forgets the work still waiting, which the thread's context would otherwise keep.
        /// </summary>
        public void Drop()
        {
            queue.Clear();
            lock (delayed)
                delayed.Clear();
        }

        public void RunPending()
        {
            List<(DateTime Due, Action Action)> due;
            lock (delayed)
            {
                due = delayed.Where(d => d.Due <= DateTime.Now).ToList();
                delayed.RemoveAll(due.Contains);
            }
            foreach (var work in due)
                work.Action();
            while (queue.TryDequeue(out var work))
                work.Item1(work.Item2);
        }
    }

    /// <summary>
    /// Runs work on the main loop of the phone that is on. MAUI keeps dispatchers in static
    /// elements, so it holds no phone of its own.
    /// </summary>
    class PhoneDispatcherProvider : IDispatcherProvider
    {
        readonly PhoneDispatcher dispatcher = new();
        public IDispatcher GetForCurrentThread() => dispatcher;
    }

    class PhoneDispatcher : IDispatcher
    {
        public bool IsDispatchRequired => !Current.IsMainThread;

        public bool Dispatch(Action action)
        {
            if (Current.IsMainThread)
                action();
            else
                Current.Post(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Current.loop.PostDelayed(delay, action);
            return true;
        }

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}
