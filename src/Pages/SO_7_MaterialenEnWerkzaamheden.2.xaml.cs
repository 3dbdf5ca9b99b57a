/*
 * Builds a reusable column-header template that shows a price-list icon followed by a bold black
 * label in one horizontal row.
 */
using Microsoft.Maui.Controls;

namespace TORDAFEN.Pages;

public partial class SOMaterialenEnWerkzaamheden : ContentPage
{
    // Kopsjabloon met prijslijst-icoon voor de kolom artikelomschrijving
    private static DataTemplate CreateArtikelomschrijvingHeaderTemplate()
    {
        // The factory lambda runs each time the template is instantiated, so every header gets its
        // own layout, image and label.
        return new DataTemplate(() =>
        {
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(new Image
            {
                Source = ImageSource.FromFile("euro_price_list_icon_24dp.png"),
                VerticalOptions = LayoutOptions.Center
            });
            // The leading space in the text separates the words from the icon.
            header.Children.Add(new Label
            {
                Text = " Artikelomschrijving",
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Colors.Black
            });
            return header;
        });
    }
}
