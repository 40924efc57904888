/*
 * Popup that asks for an optional decimal, prefilled from the caller's value, and passes the
 * parsed number or null to a callback on OK.
 */
using Mopups.Pages;

namespace DalbeTix.Views;

public partial class InputToePage : PopupPage
{
    private Action<decimal?> _onOkClick;
	public InputToePage()
	{
		InitializeComponent();
	}

    public InputToePage(string title, decimal? value, Action<decimal?> onOkClick)
    {
        InitializeComponent();
        lblTitle.Text = title;
        entryToeValue.Placeholder = title;
        // A null value shows an empty box, which parses back to null on OK.
        entryToeValue.Text = value.HasValue ? value.ToString() : String.Empty;
        _onOkClick = onOkClick;
    }

    protected override void OnAppearingAnimationEnd()
    {
        base.OnAppearingAnimationEnd();
        entryToeValue.Focus();
    }

    private async void OnOk(object o, EventArgs e)
    {
        await Mopups.Services.MopupService.Instance.PopAsync(true);
        // Empty or unparsable text, such as "abc", gives null instead of an error; parsing uses
        // the current culture.
        if (decimal.TryParse(entryToeValue.Text, out var toeValue))
            _onOkClick?.Invoke(toeValue);
        else
            _onOkClick?.Invoke(null);
    }

    private async void OnCancel(object o, EventArgs e) =>
        await Mopups.Services.MopupService.Instance.PopAsync(true);
}
