/*
 * Shows the shared brand table TORDAFENGlobal.tblMerken in a DataGrid and lets the user add,
 * rename and delete brands through one popup editor. A grid tap stores the chosen MerkID in intID,
 * which the edit, delete and popup-OK handlers all read; -1 means a new brand. Every change sets
 * TORDAFENGlobal.UploadMerken and calls MerkenDataTable2List. OK saves only while that flag is
 * set, and it closes this modal page once there is nothing left to save. A
 * NewProductionDateMessage also closes the page.
 */
using TORDAFEN.Class;
using TORDAFEN.Messages;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using System.Data;

namespace TORDAFEN.Pages;

public partial class Merken : ContentPage
{
    /// <summary>
    /// Key of the selected brand; -1 when no row is chosen or when the popup is adding a new brand.
    /// </summary>
    int intID = -1;

    public Merken()
    {
        InitializeComponent();
        // The table is loaded once and shared, so a later opening reuses the rows already in
        // memory, including changes that were not saved.
        if (TORDAFENGlobal.tblMerken == null)
        {
            TORDAFENFunctionsHelpers.Load_Merken("Merken",false);
        }
        Merken_DataGridView.ItemsSource = TORDAFENGlobal.tblMerken;

        // The weak messenger does not keep this page alive; any new production date closes it
        // while it is open (OnDisappearing unregisters it).
        WeakReferenceMessenger.Default.Register<NewProductionDateMessage>(this, (r, m) => {
            ProcessNewProductionDateMessage(m.Value);
        });
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        WeakReferenceMessenger.Default.Send(new PageLoadedMessage("KLAAR!!!"));
    }
    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<NewProductionDateMessage>(this);
        WeakReferenceMessenger.Default.Send(new PageClosedMessage("Merken"));
        base.OnDisappearing();
    }
    private async void ProcessNewProductionDateMessage(DateTime Message)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.Files.ProcessNewProductionDateMessage() - ProcessNewProductionDateMessage ontvangen - Sluit Page", 9, false, false);
        await Navigation.PopModalAsync();
    }
    private void btnAdd_Clicked(object sender, EventArgs e)
    {
        // -1 marks a new brand for btnPopUpOK_Clicked.
        intID = -1;
        PopUpTitle.Text = "Merk toevoegen";
        edtMerknaam.Text = string.Empty;
        edtMerknaam.HasError = false;
        PopUpMerk.IsOpen = true;
    }
    private void btnEdit_Clicked(object sender, EventArgs e)
    {
        Edit();
    }

    private async void btnDelete_Clicked(object sender, EventArgs e)
    {
        // With no row tapped, intID is -1, the filter matches nothing and no prompt is shown.
        DataRow[] rows = TORDAFENGlobal.tblMerken.Select("MerkID = " + intID);
        if (rows.Length == 1 && await DisplayAlert("Merk verwijderen?", rows[0]["MerkNaam"] + Environment.NewLine + Environment.NewLine + "Wilt U dit merk verwijderen?", "Ja", "Nee"))
        {
            TORDAFENGlobal.tblMerken.Rows.Remove(rows[0]);
            // The removal exists only in memory until OK runs Save_Merken.
            TORDAFENGlobal.UploadMerken = true;
            TORDAFENFunctionsHelpers.MerkenDataTable2List();
            intID = -1;
            btnEdit.IsEnabled = false;
            btnDelete.IsEnabled = false;
        }
    }
    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        // Adding, renaming and deleting all set this flag; without it OK just closes the page.
        if (TORDAFENGlobal.UploadMerken)
        {
            popuptext.Text = "Opslaan...";
            PopUpWaiting.IsOpen = true;
            // Gives the waiting popup a moment on screen, because Save_Merken is called
            // synchronously and holds the UI thread.
            await Task.Delay(500);
            bool success;
            success = TORDAFENFunctionsHelpers.Save_Merken();
            TORDAFENGlobal.UploadMerken = !success;
            PopUpWaiting.IsOpen = false;
            if (!success)
            {
                // The screen stays open, so OK can be tried again.
                await DisplayAlert("Fout", "De merken zijn niet verzonden." + Environment.NewLine + "Probeert U het later nog eens...", "OK");
                return;
            }
        }
        // Runs after a successful save, or when there was nothing to save.
        await Navigation.PopModalAsync();

    }
    private void Merken_DataGridView_Tap(object? sender, DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // A single tap only selects; edit and delete act on this key until another row is
            // tapped.
            intID = (int)Merken_DataGridView.GetCellValue(e.RowHandle, "MerkID");
            btnEdit.IsEnabled = true;
            btnDelete.IsEnabled = true;
        }
    }

    private void Merken_DataGridView_DoubleTap(object? sender, DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // A double tap selects the row and opens the editor in one step, without enabling the
            // edit and delete buttons.
            intID = (int)Merken_DataGridView.GetCellValue(e.RowHandle, "MerkID");
            Edit();
        }
    }

    private void Edit()
    {
        DataRow[] rows = TORDAFENGlobal.tblMerken.Select("MerkID = " + intID);
        // The editor opens only when a selected key matches exactly one row.
        if (intID > -1 && rows.Length == 1)
        {
            PopUpTitle.Text = "Merk bewerken";
            edtMerknaam.Text = rows[0]["MerkNaam"].ToString();
            edtMerknaam.HasError = false;
            PopUpMerk.IsOpen = true;
        }
    }

    private void btnPopUpOK_Clicked(object sender, EventArgs e)
    {
        // A blank or whitespace-only name flags the editor and keeps the popup open.
        edtMerknaam.HasError = string.IsNullOrWhiteSpace(edtMerknaam.Text);
        if (edtMerknaam.HasError)
        {
            return;
        }
        if (intID == -1)
        {
            // Only MerkNaam is filled here; this page sets no MerkID for the new row.
            DataRow row = TORDAFENGlobal.tblMerken.NewRow();
            row["MerkNaam"] = edtMerknaam.Text.Trim();
            TORDAFENGlobal.tblMerken.Rows.Add(row);
        }
        else
        {
            DataRow[] rows = TORDAFENGlobal.tblMerken.Select("MerkID = " + intID);
            // If the edited row is gone, nothing is renamed, but the flag and list refresh below
            // still run.
            if (rows.Length == 1)
            {
                rows[0]["MerkNaam"] = edtMerknaam.Text.Trim();
            }
        }
        TORDAFENGlobal.UploadMerken = true;
        TORDAFENFunctionsHelpers.MerkenDataTable2List();
        PopUpMerk.IsOpen = false;
    }

    private void btnPopUpCancel_Clicked(object sender, EventArgs e)
    {

    }
        private void btnPopUpCancel_Clicked_1(object sender, EventArgs e)
    {
        // Closing the popup throws away the typed name and leaves the table unchanged.
        PopUpMerk.IsOpen = false;
    }
}
