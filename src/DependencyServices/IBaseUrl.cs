namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// The base address that local web content resolves against.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
