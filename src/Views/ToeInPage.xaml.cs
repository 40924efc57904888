/*
 * A MAUI content page whose constructor builds the interface declared in its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using DalbeTix.Models;
using DalbeTix.ExtentionMethod;
using DalbeTix.DependencyServices;
using Microsoft.Maui.Controls.Shapes;

namespace DalbeTix.Views
{
    public partial class ToeInPage : ContentPage

    {
        public ToeInPage()
        {
            // Creates the XAML-declared elements, so code placed after this call can use them.
            InitializeComponent();
        }
    }
}
