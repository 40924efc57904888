namespace DalbeTix
{
    /// <summary>
    /// The app's start: the platform calls CreateMauiApp.
    /// </summary>
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<App>();
            return builder.Build();
        }
    }
}
