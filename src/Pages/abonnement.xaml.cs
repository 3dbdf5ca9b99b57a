/*
 * Shows the shared global subscription table in a grid with its row count in the header. It
 * announces itself by name when built and again before it closes, then leaves the modal stack
 * through the OK button.
 */
using DevExpress.Maui.DataGrid;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using CommunityToolkit.Mvvm.Messaging;

namespace TORDAFEN.Pages;

public partial class Abonnement : ContentPage
{
	public Abonnement()
	{
		InitializeComponent();

		Abonnement_DataGridView.ItemsSource = TORDAFENGlobal.tblAbonnement;

		// The count is read once here, so the header does not follow later changes to the table.
		PageHeader.Text = "Abonnementen (" + TORDAFENGlobal.tblAbonnement.Rows.Count.ToString() + ")";

		WeakReferenceMessenger.Default.Send(new PageLoadedMessage("Abonnement"));
	}

	#region Page and Control EventHandlers

	private void Abonnement_DataGridView_DoubleTap(object sender, DataGridGestureEventArgs e)
	{
	}

	private void btnOK_Clicked(object sender, EventArgs e)
	{
		ClosePage();
	}

	#endregion

	#region Overridden main Page Events

	protected override void OnAppearing()
	{
		base.OnAppearing();
	}

	#endregion

	#region Page Methods

	private async void ClosePage()
	{
		// Uses the same page name as the loaded message so listeners can pair the two.
		WeakReferenceMessenger.Default.Send(new PageClosedMessage("Abonnement"));
		// Removes the topmost modal page, so this page is expected to have been pushed modally.
		await Navigation.PopModalAsync(true);
	}

	#endregion
}
