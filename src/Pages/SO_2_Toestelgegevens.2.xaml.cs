/*
 * Builds a data template row in code: a grid with a fixed 50-unit column holding a hidden bold
 * label bound to MerkID, and a star-sized column showing a bold label bound to MerkNaam.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TORDAFEN.Pages;

public partial class SOToestelgegevens : ContentPage
{
	private sealed partial class fb
	{
		internal object LoadDataTemplate()
		{
			var grid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition(new GridLength(50)),
					new ColumnDefinition(GridLength.Star)
				}
			};

			var merkIdLabel = new Label
			{
				Padding = new Thickness(10)
			};
			Grid.SetColumn(merkIdLabel, 0);
			merkIdLabel.SetBinding(Label.TextProperty, new Binding("MerkID"));
			merkIdLabel.FontAttributes = FontAttributes.Bold;
			// The MerkID label is hidden but stays bound, and its column is a fixed 50 units, so
			// that width is left empty on each row.
			merkIdLabel.IsVisible = false;
			grid.Children.Add(merkIdLabel);

			var merkNaamLabel = new Label
			{
				Padding = new Thickness(10)
			};
			Grid.SetColumn(merkNaamLabel, 1);
			merkNaamLabel.SetBinding(Label.TextProperty, new Binding("MerkNaam"));
			merkNaamLabel.FontAttributes = FontAttributes.Bold;
			grid.Children.Add(merkNaamLabel);

			return grid;
		}
	}
}
