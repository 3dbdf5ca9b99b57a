/*
 * Manages the material and labour cost lines of the current work order, kept in the shared
 * TORDAFENGlobal.tblWerkorderKosten table, with the grid filtered to TORDAFENGlobal.recordID.
 * Lines are entered or edited in one popup (description, quantity, unit price), taken from the
 * article price list in a second popup, or deleted after confirmation. Every stored line gets
 * Totaal as quantity times price. The intID field carries the tapped row's ID from the grid to the
 * edit, delete and popup-OK handlers. The OK button marks this form section complete, saves
 * SO_record, sends a closed message and pops the modal page.
 */
using System.Data.Common;
using System.Data;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using TORDAFEN.Model;
using Microsoft.Maui.Storage;

namespace TORDAFEN.Pages;

public partial class SOMaterialenEnWerkzaamheden : ContentPage
{
    /// <summary>
    /// ID of the cost line last tapped in the grid, or -1 when a new line is being entered.
    /// btnCloseWZHMATPopUp_Clicked inserts when it is -1 and updates otherwise.
    /// </summary>
    int intID = -1;

    decimal Uurtarief = 0;

    /// <summary>
    /// Set from the tapped article in Artikelen_DataGridView_Tap and read when a price-list line is
    /// added.
    /// </summary>
    string ArtikelOmschrijving = string.Empty;

    decimal ArtikelVerkoopPrijsInclBTW = 0;

    public SOMaterialenEnWerkzaamheden()
    {
        InitializeComponent();

        // Read once per page instance and parsed with the current culture; an absent preference
        // gives 0, and a non-numeric stored value makes decimal.Parse throw here.
        Uurtarief = decimal.Parse(Preferences.Get("StandaardUurtarief", "0"));

        Artikelen_DataGridView.ItemsSource = TORDAFENGlobal.tblArtikelen;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The shared table is defined on first use so the grid below has something to bind to.
        if(TORDAFENGlobal.tblWerkorderKosten == null)
        {
            TORDAFENFunctionsHelpers.DefineTBL_WerkorderKosten("WerkorderKosten", false);
        }

        WO_WZH_MAT_DataGridView.ItemsSource = TORDAFENGlobal.tblWerkorderKosten;
        // Set on every appearance so the grid follows the current recordID.
        WO_WZH_MAT_DataGridView.FilterString = "woID=" + TORDAFENGlobal.recordID.ToString();

        // No row is selected after appearing, so edit and delete stay disabled until a grid tap.
        btnDelete_MAT.IsEnabled = false;
        btnEdit_MAT.IsEnabled = false;
    }

    protected override bool OnBackButtonPressed()
    {
        // OnBackButtonPressed must return synchronously, so the awaited dialog runs through the
        // dispatcher and the page pops later, only on "Ja".
        Dispatcher.Dispatch(async () =>
        {
            bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." +
                Environment.NewLine + Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." +
                Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");

            if (leave == true)
            {
                TORDAFENGlobal.SO_7PageLoaded = false;

                await Navigation.PopModalAsync();
            }
        });

        // Always return true because this method doesn't actually disable the physical back button.
        // Instead, it just informs the MAUI app that we're handling the back button.
        return true;
    }

    private void btnEdit_MAT_Clicked(object sender, EventArgs e)
    {
        if (intID > -1)
        {
            // Exactly one match is expected; with none, the popup does not open.
            DataRow[] foundRows = TORDAFENGlobal.tblWerkorderKosten.Select("ID = " + intID.ToString());

            if (foundRows.Length == 1)
            {
                DataRow target = foundRows[0];

                // The popup opens with intID still set, so its OK handler updates this row instead
                // of adding one.
                edtOmschrijving.Text = (string)target["Omschrijving"];
                edtAantal.Value = (decimal?)target["Aantal"];
                edtStukprijs.Value = (decimal?)target["Bedrag"];

                WO_WZH_Mat_PopUp.IsOpen = true;
            }
        }
    }

    private async void btnDelete_MAT_Clicked(object sender, EventArgs e)
    {
        if (intID > -1)
        {
            bool retval = await DisplayAlert("Regel verwijderen?", "Wilt U deze regel verwijderen.", "Ja", "Nee");

            if(retval == true)
            {
                DataRow[] foundRows = TORDAFENGlobal.tblWerkorderKosten.Select("ID = " + intID.ToString());

                foreach (DataRow drow in foundRows)
                {
                    // Delete only marks the row; AcceptChanges then removes it from the table. It
                    // also commits every other pending change in the table.
                    drow.Delete();
                }

                TORDAFENGlobal.tblWerkorderKosten.AcceptChanges();

                intID = -1;

                // Rows.Count covers all work orders in the shared table, not just the filtered
                // rows shown.
                if (TORDAFENGlobal.tblWerkorderKosten.Rows.Count == 0)
                {
                    btnDelete_MAT.IsEnabled = false;
                    btnEdit_MAT.IsEnabled = false;
                }
            }
        }
    }

    private void btnAdd_MAT_Clicked(object sender, EventArgs e)
    {
        int intaantal = 1;

        // A new line, not the one tapped before.
        intID = -1;

        // Description and price are not reset here, so they show whatever the last close or edit
        // left in them.
        edtAantal.Value = intaantal;

        WO_WZH_Mat_PopUp.IsOpen = true;
    }

    private void btnCancelWZHMATPopUp_Clicked(object sender, EventArgs e)
    {
        edtOmschrijving.HasError = false;
        edtAantal.HasError = false;
        edtStukprijs.HasError = false;

        WO_WZH_Mat_PopUp.IsOpen = false;
    }

    private void btnCloseWZHMATPopUp_Clicked(object sender, EventArgs e)
    {
        int intaantal = 1;

        #region ===== Vaild =====
        edtOmschrijving.HasError = false;
        edtAantal.HasError = false;
        edtStukprijs.HasError = false;

        bool hasAlert = false;

        if (string.IsNullOrWhiteSpace(edtOmschrijving.Text))
        {
            edtOmschrijving.HasError = true;
            hasAlert = true;
        }

        // A zero quantity is refused. A zero price is allowed, but an empty one is not.
        if ((edtAantal.Value == null) || (edtAantal.Value == 0.0m))
        {
            edtAantal.HasError = true;
            hasAlert = true;
        }

        if (edtStukprijs.Value == null)
        {
            edtStukprijs.HasError = true;
            hasAlert = true;
        }
        #endregion ==== Validation ====

        // On any error the popup stays open with the failing fields flagged.
        if (hasAlert == true)
        {
            return;
        }

        if (intID == -1)
        {
            DataRow row = TORDAFENGlobal.tblWerkorderKosten.NewRow();

            row["WOID"] = TORDAFENGlobal.recordID;
            row["Omschrijving"] = edtOmschrijving.Text;
            row["Aantal"] = edtAantal.Value;
            row["Bedrag"] = edtStukprijs.Value;
            // Both values are non-null after validation. Example: Aantal 2.5 and Bedrag 12.00 give
            // Totaal 30.00.
            row["Totaal"] = edtAantal.Value * edtStukprijs.Value;

            TORDAFENGlobal.tblWerkorderKosten.Rows.Add(row);
        }
        else
        {
            // If the row is gone, nothing is written but the popup still closes.
            DataRow[] foundRows = TORDAFENGlobal.tblWerkorderKosten.Select("ID = " + intID.ToString());

            if (foundRows.Length == 1)
            {
                DataRow target = foundRows[0];

                target["Omschrijving"] = edtOmschrijving.Text;
                target["Aantal"] = edtAantal.Value;
                target["Bedrag"] = edtStukprijs.Value;
                target["Totaal"] = edtAantal.Value * edtStukprijs.Value;
            }
        }

        WO_WZH_Mat_PopUp.IsOpen = false;

        edtOmschrijving.HasError = false;
        edtAantal.HasError = false;
        edtStukprijs.HasError = false;

        // Set the default value of edtAantal to 1
        edtAantal.Value = intaantal; 

        // === snelle oplossingen ===
        edtOmschrijving.Text = string.Empty;
        edtStukprijs.Value = 0;

        // The buttons can be enabled while intID is -1; pressing them then does nothing, because
        // of their intID > -1 guard.
        if (TORDAFENGlobal.tblWerkorderKosten.Rows.Count > 0)
        {
            btnDelete_MAT.IsEnabled = true;
            btnEdit_MAT.IsEnabled = true;
        }
    }

    private void WO_WZH_MAT_DataGridView_Tap(object sender, DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // Only a selection is recorded here; the edit and delete buttons act on it.
            intID = (int)WO_WZH_MAT_DataGridView.GetCellValue(e.RowHandle, "ID");

            Console.WriteLine("===========================  " + intID.ToString());

            if(intID >= 0)
            {
                btnEdit_MAT.IsEnabled = true;
                btnDelete_MAT.IsEnabled = true;
            }
        }
    }

    private void SwipeItem_Tap(object sender, SwipeItemTapEventArgs e)
    {
    }

    private void SwipeItem_Tap_1(object sender, SwipeItemTapEventArgs e)
    {
        // The Delete swipe removes its own row, as the delete button does for the tapped row.
        intID = (int)WO_WZH_MAT_DataGridView.GetCellValue(e.RowHandle, "ID");
        // Reuses the button handler, so the confirmation dialog still appears. The async handler
        // is started without being awaited.
        btnDelete_MAT_Clicked(sender, e);
    }

    private void omschrijving_SW_Tapped(object sender, TappedEventArgs e)
    {
        // A tap on the Omschrijving header switches that column's sort order.
        var column = WO_WZH_MAT_DataGridView.Columns["Omschrijving"];
        // Any order other than Ascending, including none, becomes Ascending.
        column.SortOrder = column.SortOrder == DataSortOrder.Ascending ? DataSortOrder.Descending : DataSortOrder.Ascending;
    }

    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        // The flag must be set before the next lines copy TORDAFENGlobal.FormCompleteFlag into the
        // record, or the record would miss this section's 'J'.
        TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.MaterialenEnWerkzaamheden, 'J');

        OnderhoudStoringModel record = TORDAFENGlobal.SO_record;

        record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;

        TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_7_MaterialenEnWerkzaamheden.xaml.cs");

        // Sent before the pop so listeners learn which detail page closed.
        WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_7_MaterialenEnWerkzaamheden"));

        TORDAFENGlobal.SO_7PageLoaded = false;

        await Navigation.PopModalAsync();
    }

    private async void btnCancel_Clicked(object sender, EventArgs e)
    {
        bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." +
                Environment.NewLine + Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." +
                Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");

        if (leave == true)
        {
            TORDAFENGlobal.SO_7PageLoaded = false;

            await Navigation.PopModalAsync();
        }
    }

    private void btnAdd_Prijslijst_Clicked(object sender, EventArgs e)
    {
        int intaantal = 1;

        edtPrijslijstAantal.Value = intaantal;

        // OK stays disabled until an article is tapped in this opening, so stale article values
        // from an earlier tap cannot be added unnoticed.
        btnClosePrijslijstPopUp.IsEnabled = false;

        PopUpPrijslijst.IsOpen = true;
    }

    private void btnCancelPrijslijstPopUp_Clicked(object sender, EventArgs e)
    {
        PopUpPrijslijst.IsOpen = false;
    }

    private void Artikelen_DataGridView_Tap(object sender, DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // This local intID hides the field, so picking an article leaves the cost-line
            // selection untouched.
            int intID = (int)Artikelen_DataGridView.GetCellValue(e.RowHandle, "ArtikelID");

            ArtikelOmschrijving = (string)Artikelen_DataGridView.GetCellValue(e.RowHandle, "ArtikelOmschrijving");

            ArtikelVerkoopPrijsInclBTW = (decimal)Artikelen_DataGridView.GetCellValue(e.RowHandle, "ArtikelVerkoopPrijsInclBTW");

            Console.WriteLine("===========================  " + intID.ToString());

            if (intID >= 0)
            {
                btnClosePrijslijstPopUp.IsEnabled = true;
            }
        }
    }

    private void btnClosePrijslijstPopUp_Clicked(object sender, EventArgs e)
    {
        // As for manual lines, an empty or zero quantity is refused.
        edtPrijslijstAantal.HasError = (edtPrijslijstAantal.Value == null) || (edtPrijslijstAantal.Value == 0.0m);
        if (edtPrijslijstAantal.HasError) return;

        DataRow row = TORDAFENGlobal.tblWerkorderKosten.NewRow();

        row["WOID"] = TORDAFENGlobal.recordID;
        row["Omschrijving"] = ArtikelOmschrijving;
        row["Aantal"] = edtPrijslijstAantal.Value;
        row["Bedrag"] = ArtikelVerkoopPrijsInclBTW;
        // Example: quantity 3 at 4.95 gives Totaal 14.85.
        row["Totaal"] = edtPrijslijstAantal.Value * ArtikelVerkoopPrijsInclBTW;

        TORDAFENGlobal.tblWerkorderKosten.Rows.Add(row);

        // Unlike the manual popup, this path does not enable the edit and delete buttons.
        PopUpPrijslijst.IsOpen = false;
    }
}
