/*
 * Tabbed page with no code-behind logic; InitializeComponent builds it from its XAML.
 */
namespace DalbeTix.Views;

public partial class AlignmentTabbedPagePage : TabbedPage
{
    public AlignmentTabbedPagePage()
    {
        InitializeComponent();
    }
}
