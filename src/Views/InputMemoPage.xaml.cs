/*
 * Popup that asks for one text value, with the title and starting text supplied by the caller. The
 * entered text goes to the caller's callback only on OK.
 */
using Mopups.Pages;

namespace DalbeTix.Views;

public partial class InputMemoPage : PopupPage
{
    private Action<string> _onOkClick;
    public InputMemoPage()
	{
		InitializeComponent();
	}

    public InputMemoPage(string title, string value, Action<string> onOkClick)
    {
        InitializeComponent();
        lblTitle.Text = title;
        entryMemoValue.Placeholder = title;
        entryMemoValue.Text = value;
        _onOkClick = onOkClick;
    }
    protected override void OnAppearingAnimationEnd()
    {
        base.OnAppearingAnimationEnd();
        // Focus waits until the show animation has finished.
        entryMemoValue.Focus();
    }
    private async void OnOk(object o, EventArgs e)
    {
        // The popup is dismissed before the callback runs; Cancel dismisses it without calling the
        // callback.
        await Mopups.Services.MopupService.Instance.PopAsync(true);
        _onOkClick?.Invoke(entryMemoValue.Text);
    }

    private async void OnCancel(object o, EventArgs e) =>
        await Mopups.Services.MopupService.Instance.PopAsync(true);
}
