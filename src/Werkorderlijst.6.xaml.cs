/*
 * Builds a template that shows a phone icon beside a bold black "Telefoonnummer" caption.
 */
using CommunityToolkit.Maui.Camera;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using Plugin.Maui.Audio;
using System.Net.Mail;
using System.Runtime.CompilerServices;
namespace TORDAFEN;

public partial class Werkorderlijst : ContentPage
{
    /// <summary>
    /// Each call returns a new DataTemplate, and its factory lambda creates fresh image, label and
    /// layout instances every time the template is instantiated, so no view is shared between uses.
    /// </summary>
    public DataTemplate LoadDataTemplate() => new DataTemplate(() =>
    {
        Image image = new Image()
        {
            Source = "phone_black_24dp.png",
            VerticalOptions = LayoutOptions.Center
        };
        Label label = new Label()
        {
            Text = "Telefoonnummer",
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Black,
        };
        // Horizontal orientation places the icon left of the caption, both centred vertically.
        return new StackLayout()
        {
            Orientation = StackOrientation.Horizontal,
            Children = { image, label }
        };
    });
}
