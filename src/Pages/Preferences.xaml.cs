using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.Maui.DataForm;
using TORDAFEN.Resources.Strings;
using TORDAFEN.Views;
using TORDAFEN.Shared;
using Microsoft.Maui.ApplicationModel;
using Plugin.Maui.Audio;
using System.Net.NetworkInformation;


namespace TORDAFEN.Pages;

public partial class Preferences : ContentPage
{
	public Preferences()
	{
		InitializeComponent();
	}
    /// <summary>
    /// Wired to Loaded in the XAML; it does nothing yet.
    /// </summary>
    private void ContentPage_Loaded(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Wired to Unloaded in the XAML; it does nothing yet.
    /// </summary>
    private void ContentPage_Unloaded(object sender, EventArgs e)
    {

    }
}
