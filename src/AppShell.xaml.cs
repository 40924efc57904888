/*
 * Handlers for the Shell flyout menu, which act on whichever page is showing. Save and History
 * branch on whether the current page is AlignmentPage or ToeInPage. Save broadcasts a command over
 * MessagingCenter and then reloads the matching history data store. Shopping and How-to pick "ja"
 * or "en" from the device culture. Shopping then opens a web page, and How-to opens a help image
 * in a modal web view.
 */
using DalbeTix.Services;
using DalbeTix.Views;
using DalbeTix.DependencyServices;
using DalbeTix.Database;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace DalbeTix
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Registering the route lets Shell navigation reach AlignmentPage by the name
            // "AlignmentPage".
            Routing.RegisterRoute("AlignmentPage", typeof(DalbeTix.Views.AlignmentPage));

            // Shell画面がcodebehindのProperty Bindingに対応していないため、ViewModelをContextに
            BindingContext = App.AppInstance.AppShellViewModel;
        }

        // 保存
        private async void OnClickSave(System.Object sender, System.EventArgs e)
        {
            Shell.Current.FlyoutIsPresented = false;

            if (CurrentPage is AlignmentPage)
            {
                // The sender argument carries the command name, and "MainPageCommand" is the
                // message, so subscribers to that message tell commands apart by the sender
                // string.
                MessagingCenter.Send("SaveAlignment", "MainPageCommand");
                // The reload runs after Send returns, so the history store is refreshed once the
                // subscribers have handled the save command.
                await DependencyService.Get<IDataStore<MeasurementHistoryItem>>().ReLoadAsync();
            }
            else if (CurrentPage is ToeInPage)
            {
                MessagingCenter.Send("SaveToeIn", "MainPageCommand");
                await DependencyService.Get<IDataStore<ToeInHistoryItem>>().ReLoadAsync();
            }
            // The toast is shown whichever branch ran, including when neither page is current.
            DependencyService.Get<IToastService>().Show(App.Translate.GetStringById("Saved"));
        }

        private async void OnClickHistory(System.Object sender, System.EventArgs e)
        {
            Shell.Current.FlyoutIsPresented = false;

            // If the current page is neither type, no history page is opened.
            if (CurrentPage is AlignmentPage)
            {
                await Navigation.PushModalAsync(new NavigationPage(new MeasurementHistoryPage()));
            }
            else if (CurrentPage is ToeInPage)
            {
                await Navigation.PushModalAsync(new NavigationPage(new ToeInHistoryPage()));
            }
        }

        private async void OnClickShopping(System.Object sender, System.EventArgs e)
        {
            Shell.Current.FlyoutIsPresented = false;

            var lang = "en";
            // A culture name such as "ja-JP" yields "ja", while "en-US" or "de-DE" stays "en".
            if (DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name.StartsWith("ja"))
            {
                lang = "ja";
            }
            string url = "https://www.shop.example/";
            // Non-Japanese users get the base address with "english_top" appended.
            if (lang != "ja")
            {
                url = url + "english_top";
            }
            var options = new BrowserLaunchOptions() { LaunchMode = BrowserLaunchMode.SystemPreferred, TitleMode = BrowserTitleMode.Show };
            await Browser.OpenAsync(url, options);
        }

        private async void OnClickHowTo(System.Object sender, System.EventArgs e)
        {
            var lang = "en";
            if (DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name.StartsWith("ja"))
            {
                lang = "ja";
            }
            string html = string.Empty;
            // On iOS the image is a bundled file whose name starts with the language, for example
            // "en_help_all.png". On Android it sits under a per-language asset folder. On any
            // other platform the html stays empty.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // iOS
                html = "<html>\r\n" +
                    "    <head>\r\n" +
                    "        <meta name='viewport' content='initial-scale=1.0' user-scalable=1>\r\n" +
                    "    </head>\r\n" +
                    "    <body>\r\n" +
                    "        <img src='" + lang + "_help_all.png' width='100%'>\r\n" +
                    "    </body>\r\n" +
                    "</html>";
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                // Android
                html = "<html>\r\n" +
                    "    <head>\r\n" +
                    "        <meta name=\"viewport\" content=\"width=device-width, initial-scale=1, user-scalable=yes\">\r\n" +
                    "    </head>\r\n" +
                    "    <body>\r\n" +
                    "        <img src='file:///android_asset/Resources/HowTo/" + lang + "/help_all.png' width='100%'>\r\n" +
                    "    </body>\r\n" +
                    "</html>";
            }
            // The close callback posts "Closed" under "HowToPageCommand" so that subscribers learn
            // the help view was dismissed.
            await Navigation.PushModalAsync(new NavigationPage(new LocalWebView(App.Translate.GetStringById("How to"), html, () => 
            {
                MessagingCenter.Send("Closed", "HowToPageCommand");
            })));
        }

        private void OnClickVersion(System.Object sender, System.EventArgs e)
        {
            Shell.Current.FlyoutIsPresented = false;
            // The version string of the app is shown as a toast.
            DependencyService.Get<IToastService>().Show(AppInfo.VersionString);
        }
    }
}
