namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// The screen height left for the app, in device-independent units.
    /// </summary>
    public interface IDisplayInfoService
    {
        double GetAvailableScreenHeight();
    }
}
