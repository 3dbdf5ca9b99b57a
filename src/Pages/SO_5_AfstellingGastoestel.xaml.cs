using TORDAFEN.Models;
using TORDAFEN.Services;
using TORDAFEN.Settings;

namespace TORDAFEN.Pages;

public partial class SOAfstellingGasverbrandingstoestel : ContentPage
{
	/// <summary>
	/// Code-behind only loads the XAML; page logic lives in markup.
	/// </summary>
	public SOAfstellingGasverbrandingstoestel()
	{
		// Must run first so named XAML elements exist before use.
		InitializeComponent();
	}
}
