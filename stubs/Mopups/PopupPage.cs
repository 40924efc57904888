// Stand-in for Mopups' PopupPage: a page that MopupService shows over the current window.
using Mopups.Services;

namespace Mopups.Pages;

public class PopupPage : ContentPage
{
    /// <summary>
    /// Called once the popup is shown.
    /// </summary>
    protected virtual void OnAppearingAnimationEnd()
    {
    }

    internal void SendAppearingAnimationEnd() => OnAppearingAnimationEnd();

    /// <summary>
    /// The back button closes the popup.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        MopupService.Instance.PopAsync();
        return true;
    }
}
