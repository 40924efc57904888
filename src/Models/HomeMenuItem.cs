/*
 * A menu entry that pairs a MenuItemType, either Alignment or ToeIn, with a title and an icon
 * image.
 */
namespace DalbeTix.Models
{
    using Microsoft.Maui.Controls;

    public enum MenuItemType
    {
        Alignment,
        ToeIn
    }

    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }

        public ImageSource IconImageSource { get; set; }
    }
}
