/*
 * Code-behind that builds the page's XAML-defined content on construction.
 */
namespace TORDAFEN;

public partial class NewPage1 : ContentPage
{
	public NewPage1()
	{
		InitializeComponent();
	}
}
