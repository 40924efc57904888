namespace DalbeTix.DependencyServices
{
    /// <summary>
    /// A platform culture name such as "en-US" or "gsw-CH"; LanguageCode is the part before the
    /// dash.
    /// </summary>
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            LanguageCode = platformCultureString.Split('-')[0];
        }

        public string LanguageCode { get; private set; }
    }
}
