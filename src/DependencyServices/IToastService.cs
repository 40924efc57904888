namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// Shows a short message over the screen.
    /// </summary>
    public interface IToastService
    {
        void Show(string message);
    }
}
