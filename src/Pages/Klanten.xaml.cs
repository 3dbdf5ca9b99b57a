/*
 * Shows the shared customer table in a grid on a modal page and announces the page's opening
 * through the messenger. Tapping or double-tapping a row stores that row's KlantID in a shared
 * global. Closing through OK or the back button sends a closed message and then pops the modal.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.DataGrid;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using System;
using DevExpress.Maui.Controls;
using Microsoft.Maui.Devices;


namespace TORDAFEN.Pages;

public partial class Klanten : ContentPage
{
    public Klanten()
	{
		InitializeComponent();

        // Link tblKlanten aan eigen properties

        Klanten_DataGridView.ItemsSource = TORDAFENGlobal.tblKlanten;

        // Zend PageLoaded Message
        WeakReferenceMessenger.Default.Send(new PageLoadedMessage("Klanten"));
    }

    protected override bool OnBackButtonPressed()
    {
        // Hier code om terug te gaan
        ClosePage();
        // Returning true cancels the default back navigation, so the page only closes through
        // ClosePage.
        return true;
    }

    private void Klanten_DataGridView_Tap(object sender, DevExpress.Maui.DataGrid.DataGridGestureEventArgs e)
    {

        // Only a tap that lands on an item changes the shared KlantID; otherwise the previous
        // selection stays.
        if (e.Item != null)
        {
            TORDAFENGlobal.KlantID = (int)Klanten_DataGridView.GetCellValue(e.RowHandle, "KlantID");
        }
    }

    private void Klanten_DataGridView_DoubleTap(object sender, DevExpress.Maui.DataGrid.DataGridGestureEventArgs e)
    {

        if (e.Item != null)
        {
            TORDAFENGlobal.KlantID = (int)Klanten_DataGridView.GetCellValue(e.RowHandle, "KlantID");
        }
    }

    private void btnOK_Clicked(object sender, EventArgs e)
    {
        // Hier code voor knop OK 
        ClosePage();
    }

    private async void ClosePage()
    {
        // The message is sent before the pop, so receivers run while this page is still on the
        // modal stack.
        WeakReferenceMessenger.Default.Send(new KlantenPageClosedMessage("Klanten"));
        await Navigation.PopModalAsync(true);
    }
}
