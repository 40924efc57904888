/*
 * Stores each new carousel item in App.CurrentView and uses its visibility flags to pick a
 * translated camber or toe-in title for the page.
 */
namespace DalbeTix.Views;

public partial class AlignmentBasePage : ContentPage
{
	public AlignmentBasePage()
	{
		InitializeComponent();

        CarouselView.CurrentItemChanged += CarouselView_CurrentItemChanged;
    }

    private void CarouselView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
    {
        App.CurrentView = (Models.ActiveView)e.CurrentItem;
        // If neither flag is set, the title keeps its previous value.
        if (((Models.ActiveView)e.CurrentItem).IsVisibleAlignmentView)
            Title = App.Translate.GetStringById("PELVATOR Camber measurement");
        else if (((Models.ActiveView)e.CurrentItem).IsVisibleToeInView)
            Title = App.Translate.GetStringById("PELVATOR Toe-in measurement");
    }
}
