namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// Colours the platform's status bar.
    /// </summary>
    public interface IEnvironment
    {
        void SetStatusBarColor(System.Drawing.Color color, bool darkStatusBarTint);
    }
}
