// Stand-in for Mopups' MopupService: shows popups over the current window. As with Mopups, a popup
// lies above the pages rather than on the navigation stacks, so the page under it stays shown.
using Mopups.Pages;

namespace Mopups.Services;

public class MopupService
{
    public static MopupService Instance { get; } = new MopupService();

    readonly List<PopupPage> popups = new();

    /// <summary>
    /// The popups that are open, the top one last.
    /// </summary>
    public IReadOnlyList<PopupPage> PopupStack => popups;

    public Task PushAsync(PopupPage page, bool animate = true)
    {
        page.Parent = Application.Current!.Windows[0];
        popups.Add(page);
        ((IPageController)page).SendAppearing();
        page.SendAppearingAnimationEnd();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Closes the popup on top.
    /// </summary>
    public Task PopAsync(bool animate = true)
    {
        var page = popups[^1];
        popups.RemoveAt(popups.Count - 1);
        ((IPageController)page).SendDisappearing();
        page.Parent = null;
        return Task.CompletedTask;
    }
}
