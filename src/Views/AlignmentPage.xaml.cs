/*
 * Page with no code-behind logic; InitializeComponent builds it from its XAML.
 */
namespace DalbeTix.Views;

public partial class AlignmentPage : ContentPage
{
    public AlignmentPage()
    {
        InitializeComponent();
    }
}
