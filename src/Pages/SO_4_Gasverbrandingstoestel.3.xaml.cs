/*
 * Builds the row layout for an answer list: a two-column grid with a hidden value label and a
 * visible text label, bound to each item's AntwoordWaarde and AntwoordTekst.
 */
namespace TORDAFEN.Pages;


using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

public partial class SOGasverbrandingstoestel : ContentPage
{
    internal static DataTemplate CreateAntwoordTemplate()
    {
        // MAUI runs this factory for each item it shows, so every row gets its own grid and
        // labels.
        return new DataTemplate(() =>
        {
            // The first column is fixed at 50 units, so it keeps that space even while its label
            // is hidden.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(GridLength.Star),
                },
            };

            var waardeLabel = new Label
            {
                Padding = new Thickness(10),
                FontAttributes = FontAttributes.Bold,
                IsVisible = false,
            };
            Grid.SetColumn(waardeLabel, 0);
            // The path resolves against each row's BindingContext; a misspelled property name
            // leaves the label empty rather than throwing.
            waardeLabel.SetBinding(Label.TextProperty, new Binding("AntwoordWaarde"));
            grid.Children.Add(waardeLabel);

            var tekstLabel = new Label
            {
                Padding = new Thickness(10),
                FontAttributes = FontAttributes.Bold,
            };
            Grid.SetColumn(tekstLabel, 1);
            tekstLabel.SetBinding(Label.TextProperty, new Binding("AntwoordTekst"));
            grid.Children.Add(tekstLabel);

            return grid;
        });
    }
}
