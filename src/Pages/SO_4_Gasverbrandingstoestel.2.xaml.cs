/*
 * Builds the row template for a list of answers: each row is a two-column grid whose labels show
 * the AntwoordWaarde and AntwoordTekst properties of the row's bound item, with the value kept
 * hidden.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace TORDAFEN.Pages;

public partial class SOGasverbrandingstoestel : ContentPage
{
        DataTemplate LoadDataTemplate()
        {
            // The factory runs for each realized row, so every row gets its own grid and labels.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(GridLength.Star)
                }
                };

                // The value label is hidden, but its column is a fixed 50 units, so the text still
                // starts 50 units in.
                var waardeLabel = new Label
                {
                    Padding = new Thickness(10),
                    FontAttributes = FontAttributes.Bold,
                    IsVisible = false
                };
                Grid.SetColumn(waardeLabel, 0);
                waardeLabel.SetBinding(
                    Label.TextProperty,
                    "AntwoordWaarde");
                grid.Children.Add(waardeLabel);

                var tekstLabel = new Label
                {
                    Padding = new Thickness(10),
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetColumn(tekstLabel, 1);
                // The string paths resolve against each row's BindingContext, which is the list
                // item.
                tekstLabel.SetBinding(
                    Label.TextProperty,
                    "AntwoordTekst");
                grid.Children.Add(tekstLabel);

                return grid;

            });
        }
    }
