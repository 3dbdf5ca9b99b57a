/*
 * Builds a header template that places a home icon beside a bold black "Straat" caption in a
 * horizontal row, both vertically centred.
 */
using DevExpress.Maui.DataGrid;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TORDAFEN
{
    public partial class Werkorderlijst : ContentPage
    {
        private static DataTemplate CreateStraatHeaderTemplate()
        {
            // The lambda runs each time the template is instantiated, so every header gets its own
            // layout, image and label.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                layout.Children.Add(new Image
                {
                    Source = ImageSource.FromFile("home_icon.png"),
                    VerticalOptions = LayoutOptions.Center
                });

                // The leading space in the text separates the caption from the icon.
                layout.Children.Add(new Label
                {
                    Text = " Straat",
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Colors.Black
                });

                return layout;
            });
        }
    }
}
