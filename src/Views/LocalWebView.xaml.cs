/*
 * Shows caller-supplied HTML as a modal page in a WebView, with Android zoom enabled and a base
 * URL for relative links taken from the registered IBaseUrl service. An optional callback runs
 * when the page closes, whether from the close button or the back button.
 */
namespace DalbeTix.Views;

public partial class LocalWebView : ContentPage
{
    Action? _closeCommand;
    public LocalWebView(string title, string html, Action? closeCommand)
    {
        InitializeComponent();

        // Optional close action
        if (closeCommand is not null)
            _closeCommand = closeCommand;

        Title = title;

        // Initialize WebView settings
        Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WebView.EnableZoomControls(webView.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>(), true);
        // Together with the previous line, this turns on pinch zoom and the on-screen zoom
        // buttons, on Android only.
        Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WebView.DisplayZoomControls(webView.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>(), true);

        // Assign local HTML content
        webView.Source = new HtmlWebViewSource
        {
            Html = html,
            BaseUrl = DependencyService.Get<DalbeTix.DependencyServices.IBaseUrl>().Get()
        };
    }

    // Close button
    private async void Close_Clicked(object sender, EventArgs e)
    {
        // The modal is removed first, so the callback runs after the page has left the stack.
        await Navigation.PopModalAsync();

        if (_closeCommand is not null)
            _closeCommand();  // execute close command if provided
    }

    // Handle back press
    protected override bool OnBackButtonPressed()
    {
        // The callback runs before the base back handling decides what happens next.
        if (_closeCommand is not null)
            _closeCommand();
        return base.OnBackButtonPressed();
    }
}
