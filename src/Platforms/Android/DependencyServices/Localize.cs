using System;
using System.Globalization;
using System.Threading;
using Android.Content.Res;
using Android.Views;

using Environment = System.Environment;

[assembly: Microsoft.Maui.Controls.Dependency(typeof(DalbeTix.Platforms.Android.DependencyServices.Localize))]

namespace DalbeTix.Platforms.Android.DependencyServices
{
    using DalbeTix.DependencyServices;

    /// <summary>
    /// Localize.
    /// </summary>
    public class Localize : ILocalize
    {
        /// <summary>
        /// SetLocale.
        /// </summary>
        /// <param name="ci">Culture info.</param>
        public void SetLocale(CultureInfo ci)
        {
            // Sets both the formatting culture and the resource lookup culture, for the calling
            // thread only.
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Get culture info.
        /// </summary>
        /// <returns>The culture info.</returns>
        public CultureInfo GetCurrentCultureInfo()
        {
            // Android locale strings use an underscore, e.g. "en_US", while .NET expects "en-US".
            var androidLocale = Java.Util.Locale.Default;

            var netLanguage = "en";
            netLanguage = AndroidToDotnetLanguage(androidLocale.ToString().Replace("_", "-"));
            System.Globalization.CultureInfo ci = null;
            try
            {
                // CultureInfo throws CultureNotFoundException for identifiers .NET does not know.
                // The catches below try the language part next, then English, so this method never
                // returns null.
                ci = new System.Globalization.CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                // Android locale not valid .NET culture (eg. "en-ES" : English in Spain)
                // fallback to first characters, in this case "en"
                try
                {
                    ci = new System.Globalization.CultureInfo(ToDotnetFallbackLanguage(new PlatformCulture(netLanguage)));
                }
                catch (CultureNotFoundException)
                {
                    // Android language not valid .NET culture, falling back to English
                    ci = new System.Globalization.CultureInfo("en");
                }
            }
            return ci;
        }

        /// <summary>
        /// Androids the type of the to dotnet language.
        /// </summary>
        /// <returns>The to dotnet language.</returns>
        /// <param name="androidLanguage">Android language.</param>
        string AndroidToDotnetLanguage(string androidLanguage)
        {
            // Any code not listed below passes through unchanged.
            var netLanguage = androidLanguage;
            //certain languages need to be converted to CultureInfo equivalent
            switch (androidLanguage)
            {
                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                // Java's Locale still reports the old ISO code "in" for Indonesian.
                case "in-ID":  // "Indonesian (Indonesia)" has different code in  .NET
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
            }
            return netLanguage;
        }

        /// <summary>
        /// To dotnet fallback language.
        /// </summary>
        /// <returns>The dotnet fallback language.</returns>
        /// <param name="platCulture">Plat culture.</param>
        string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);

            // Only "gsw" is remapped here. Any other language code is returned as is; if .NET
            // still rejects it, the caller falls back to English.
            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH"; // equivalent to German (Switzerland) for this app
                    break;
            }

            return netLanguage;
        }
    }
}
