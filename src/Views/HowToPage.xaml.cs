/*
 * Modal page that closes itself and then announces this through MessagingCenter.
 */
namespace DalbeTix.Views;

public partial class HowToPage : ContentPage
{
    public HowToPage()
    {
        InitializeComponent();
    }

    async void Close_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PopModalAsync();
        // Sent only after the pop completes.
        MessagingCenter.Send("Closed", "HowToPageCommand");
    }
}
