/*
 * A XAML markup extension that looks up the Text key in the AppResources resource set of this
 * assembly and returns the localized string, or the key itself when no entry exists. On iOS and
 * Android the culture comes from the platform ILocalize service. Elsewhere ci stays null, so
 * ResourceManager uses the current UI culture. GetStringById does the same lookup from code, but
 * returns null for a missing key instead of the key.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace DalbeTix.DependencyServices
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;

    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "DalbeTix.Resources.AppResources";

        public TranslateExtension()
        {
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
        }
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            var translation = resmgr.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
            }
            return translation;
        }

        public string GetStringById(string value)
        {
            if (value == null)
            {
                return "";
            }

            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            return resmgr.GetString(value, ci);
        }
    }
}
