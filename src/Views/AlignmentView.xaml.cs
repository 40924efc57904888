using Microsoft.Maui.Controls;

namespace DalbeTix.Views;

public partial class AlignmentView : ContentView
{
    public AlignmentView()
	{
        // Builds the XAML content, and the view stays empty without it.
        InitializeComponent();
    }
}
