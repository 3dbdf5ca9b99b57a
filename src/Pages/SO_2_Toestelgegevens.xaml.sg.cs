/*
 * Builds in code a row layout for a data template: a grid pairing a hidden label bound to TypeID
 * with a visible label bound to TypeNaam.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
#nullable disable
namespace TORDAFEN.Pages;

public partial class SOToestelgegevens : global::Microsoft.Maui.Controls.ContentPage
{

	private sealed partial class fc
	{
		internal object LoadDataTemplate()
		{
			// Column 0 keeps its fixed 50-unit width even though its label is hidden, and column 1
			// takes the remaining space.
			var grid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(50.0)),
					new ColumnDefinition(GridLength.Star))
			};

			var typeIdLabel = new Label
			{
				Padding = new Thickness(10.0),
				FontAttributes = FontAttributes.Bold,
				IsVisible = false
			};
			Grid.SetColumn(typeIdLabel, 0);
			// The binding has no source of its own, so it resolves against the BindingContext the
			// grid inherits.
			typeIdLabel.SetBinding(Label.TextProperty, new Binding("TypeID"));
			grid.Children.Add(typeIdLabel);

			var typeNameLabel = new Label
			{
				Padding = new Thickness(10.0),
				FontAttributes = FontAttributes.Bold
			};
			Grid.SetColumn(typeNameLabel, 1);
			typeNameLabel.SetBinding(Label.TextProperty, new Binding("TypeNaam"));
			grid.Children.Add(typeNameLabel);

			return grid;
		}
	}
}
