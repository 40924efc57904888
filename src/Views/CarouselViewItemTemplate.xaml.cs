/*
 * Code-behind for a content view that only loads its XAML layout.
 */
namespace DalbeTix.Views;

public partial class CarouselViewItemTemplate : ContentView
{
	public CarouselViewItemTemplate()
	{
		InitializeComponent();
	}
}
