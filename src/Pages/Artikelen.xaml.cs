/*
 * Shows a price list of articles in a data grid bound to a shared table in TORDAFENGlobal, loading
 * that table through a helper only if it has not been loaded yet. Tapping a row stores its
 * ArtikelID, and the popup editor writes changes straight into the shared table and marks the list
 * for upload. The OK button then saves through Save_Artikelen and closes the modal page, while the
 * back button asks for confirmation first. Messages announce when the page loads and when it
 * disappears.
 */
using CommunityToolkit.Mvvm.Messaging;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using Microsoft.Maui.Controls;
using System.Data;

namespace TORDAFEN.Pages;

public partial class Artikelen : ContentPage
{
    /// <summary>
    /// ArtikelID of the selected grid row. The value -1 means the popup is adding a new article. It
    /// starts at 0, so Edit looks up ArtikelID 0 and opens nothing unless such a row exists.
    /// </summary>
    int intID = 0;

    public Artikelen()
    {
        InitializeComponent();

        // The table is shared and loaded once, so reopening the page shows the rows already in
        // memory, including earlier edits.
        if (TORDAFENGlobal.tblArtikelen == null)
        {
            if (!TORDAFENFunctionsHelpers.DefineTBL_Artikelen("Artikelen", false))
            {
                DisplayAlert("Fout", "Er is een fout opgetreden tijdens het ophalen van de Artikelem/Prijslijst", "OK");
            }
        }

        Artikelen_DataGridView.ItemsSource = TORDAFENGlobal.tblArtikelen;
        PageHeader.Text = "Prijslijst" + " (" + TORDAFENGlobal.tblArtikelen.Rows.Count.ToString() + ")";

        // Both buttons start hidden, so btnAdd_Clicked and btnDelete_Clicked are not reachable
        // from these buttons until they are shown.
        btnAdd.IsVisible = false;
        btnDelete.IsVisible = false;

        // Sent under the same page name as the PageClosedMessage in OnDisappearing.
        WeakReferenceMessenger.Default.Send(new PageLoadedMessage("Artikelen"));
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Send(new PageClosedMessage("Artikelen"));
        base.OnDisappearing();
    }

    protected override bool OnBackButtonPressed()
    {
        // The override must return at once, so the confirmation dialog runs later on the
        // dispatcher.
        Dispatcher.Dispatch(async () =>
        {
            bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." + Environment.NewLine + Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." + Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");

            if (leave)
            {
                await Navigation.PopModalAsync();
            }
        });
        // Returning true stops the default back navigation. The page closes only through
        // PopModalAsync after "Ja".
        return true;
    }

    //Artikelen
    private void btnAdd_Clicked(System.Object sender, System.EventArgs e)
    {
        int LangstePlanornummer;

        LangstePlanornummer = 1;
        // Tells btnPopUpOK_Clicked to add a new row instead of updating one.
        intID = -1;

        edtOmschrijving.Text = string.Empty;
        edtAantal.Value = LangstePlanornummer;
        edtStukprijs.Value = 0;


        PopUpArtikel.IsOpen = true;
    }

    private void btnEdit_Clicked(System.Object sender, System.EventArgs e)
    {
        if (intID > -1)
        {
            Edit();
        }
    }

    private void btnDelete_Clicked(System.Object sender, System.EventArgs e)
    {
    }

    private async void btnOK_Clicked(System.Object sender, System.EventArgs e)
    {
        if (TORDAFENGlobal.UploadArtikelen)
        {
            popuptext.Text = "Opslaan...";
            PopUpWaiting.IsOpen = true;
            // Gives the waiting popup time to appear before Save_Artikelen is called on this
            // thread.
            await Task.Delay(500);

            var success = TORDAFENFunctionsHelpers.Save_Artikelen();
            // The flag stays set only when the save failed, so the next OK tries again.
            TORDAFENGlobal.UploadArtikelen = !success;
            PopUpWaiting.IsOpen = false;
            if (!success)
            {
                // The screen stays open, so OK can be tried again.
                await DisplayAlert("Fout", "De prijslijst is niet verzonden." + Environment.NewLine + "Probeert U het later nog eens...", "OK");
                return;
            }
        }

        // The screen closes after a successful save, or when there was nothing to save.
        await Navigation.PopModalAsync();
    }

    private async void btnCancel_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PopModalAsync();
    }

    private void btnPopUpOK_Clicked(object sender, EventArgs e)
    {
        // Error marks from an earlier attempt are cleared before checking again.
        edtOmschrijving.HasError = false;
        edtAantal.HasError = false;
        edtStukprijs.HasError = false;

        var error = false;

        if (string.IsNullOrWhiteSpace(edtOmschrijving.Text))
        {
            edtOmschrijving.HasError = true;
            error = true;
        }

        // A quantity of 0 is rejected, but a price of 0 is accepted. Only a missing price is an
        // error.
        if (edtAantal.Value == null || edtAantal.Value == 0)
        {
            edtAantal.HasError = true;
            error = true;
        }

        if (edtStukprijs.Value == null)
        {
            edtStukprijs.HasError = true;
            error = true;
        }

        if (error)
        {
            return;
        }
        else
        {
            // For example, after btnAdd intID is -1, so a new row is added. After tapping the row
            // with ArtikelID 7, that row is updated instead.
            if (intID == -1)
            {
                DataRow row = TORDAFENGlobal.tblArtikelen.NewRow();

                row["ArtikelOmschrijving"] = edtOmschrijving.Text;
                row["ArtikelStandaardAantal"] = edtAantal.Value;
                row["ArtikelVerkoopPrijsInclBTW"] = edtStukprijs.Value;

                TORDAFENGlobal.tblArtikelen.Rows.Add(row);
            }
            else
            {
                // If no row or more than one row matches, nothing is changed, but the flag below
                // is still set and the popup closes.
                DataRow[] rows = TORDAFENGlobal.tblArtikelen.Select("ArtikelID = " + intID);

                if (rows.Length == 1)
                {
                    DataRow row = rows[0];
                    row["ArtikelOmschrijving"] = edtOmschrijving.Text;
                    row["ArtikelStandaardAantal"] = edtAantal.Value;
                    row["ArtikelVerkoopPrijsInclBTW"] = edtStukprijs.Value;
                }
            }

            // Any accepted popup marks the list for upload, and btnOK_Clicked acts on this flag.
            TORDAFENGlobal.UploadArtikelen = true;
            PopUpArtikel.IsOpen = false;
        }
    }

    private void btnPopUpCancel_Clicked(object sender, EventArgs e)
    {
        PopUpArtikel.IsOpen = false;
    }

    private void Artikelen_DataGridView_Tap(object sender, DevExpress.Maui.DataGrid.DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // The ID stays stored after the tap, so the Edit button acts on the last tapped row.
            intID = (int)Artikelen_DataGridView.GetCellValue(e.RowHandle, "ArtikelID");

            if (intID >= 0)
            {
                btnDelete.IsEnabled = true;
                btnEdit.IsEnabled = true;
            }
        }
    }

    private void Artikelen_DataGridView_DoubleTap(object sender, DevExpress.Maui.DataGrid.DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            intID = (int)Artikelen_DataGridView.GetCellValue(e.RowHandle, "ArtikelID");

            Edit();
        }
    }

    /// <summary>
    /// Fills the popup from the row with ArtikelID intID. The casts expect a string and decimal
    /// values in these columns.
    /// </summary>
    private void Edit()
    {
        if (intID > -1)
        {
            DataRow[] rows = TORDAFENGlobal.tblArtikelen.Select("ArtikelID = " + intID);

            if (rows.Length == 1)
            {
                DataRow row = rows[0];
                edtOmschrijving.Text = (string)row["ArtikelOmschrijving"];
                edtAantal.Value = (decimal?)row["ArtikelStandaardAantal"];
                edtStukprijs.Value = (decimal?)row["ArtikelVerkoopPrijsInclBTW"];

                PopUpArtikel.IsOpen = true;
            }
        }
    }
}
