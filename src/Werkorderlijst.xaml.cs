/*
 * Shows the work orders in the shared TORDAFENGlobal.tblWerkorders table in a DevExpress grid and
 * lets the user select, delete, edit or add an order. Edit and add push the SO_1 page modally. The
 * chosen order's woID is put in TORDAFENGlobal.recordID first, and add mode is set as CurrentMode
 * AddNew with recordID 0. SO_1 reports back over WeakReferenceMessenger: its loaded message closes
 * the waiting popup, and its closed message re-enables the buttons disabled before it was pushed.
 * OK saves the tables for the global production date, then sends PageClosedMessage and pops this
 * page.
 */
using CommunityToolkit.Mvvm.Messaging;
using TORDAFEN.Class;
using TORDAFEN.Messages;
namespace TORDAFEN;

public partial class Werkorderlijst : ContentPage
{
    /// <summary>
    /// Customer of the last selected row; zero marks an order that may be deleted.
    /// </summary>
    private int intKlantID = 0;
    /// <summary>
    /// Completed flag of the last tapped row; btnEdit_Clicked asks for confirmation when it is
    /// true.
    /// </summary>
    private bool woGereed = false;
	public Werkorderlijst()
	{
        InitializeComponent();
        PopUpWaiting.IsOpen = true;

        // The waiting popup opened before SO_1 is pushed stays open until SO_1 reports it has loaded.
        WeakReferenceMessenger.Default.Register<SO_1_PageLoadedMessage>(this, (r, m) =>
        {
            ProcessPageLoadedMessage(m.Value);
        });

        // Turns Edit and Storing/Onderhoud back on after SO_1 closes, since both are disabled
        // before it is pushed.
        WeakReferenceMessenger.Default.Register<SO_1_PageClosedMessage>(this, (r, m) =>
        {
            ProcessPageClosedMessage(m.Value);
        });

        TORDAFENFunctionsHelpers.ProcessFiles();
        PopUpWaiting.IsOpen = false;

        WOGridView.ItemsSource = TORDAFENGlobal.tblWerkorders;
        // -1 means no order is selected, which is what btnDelete_Clicked checks for, so both
        // buttons start disabled to match.
        TORDAFENGlobal.recordID = -1;
        btnDelete.IsEnabled = false;
        btnEdit.IsEnabled = false;

        WeakReferenceMessenger.Default.Send(new PageLoadedMessage($"Werkorderlijst"));
    }

    void ProcessPageLoadedMessage(string Message)
    {
        PopUpWaiting.IsOpen = false;
    }
    void ProcessPageClosedMessage(string Message)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Werkorderlijst.ProcessPageClosedMessage({Message}))", 9, false);

        // Only "SO_1" is handled; any other page name is logged and ignored.
        switch (Message)
        {
            case "SO_1":
                btnEdit.IsEnabled = true;
                btnStoringOnderhoud.IsEnabled = true;
                break;
        }
    }
    async void ProcessNewProductionDateMessage(DateTime Message)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Werkorderlijst.ProcessNewProductionDateMessage() - ProcessNewProductionDateMessage ontvangen! - Sluit Werkorderlijst", 9, false);

        await Navigation.PopModalAsync();
    }

    void WOGridView_Tap(object sender, DevExpress.Maui.DataGrid.DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // The casts assume these columns hold non-null int and bool values.
            TORDAFENGlobal.recordID = (int)WOGridView.GetCellValue(e.RowHandle, "woID");
            intKlantID = (int)WOGridView.GetCellValue(e.RowHandle, "KlantID");
            woGereed = (bool)WOGridView.GetCellValue(e.RowHandle, "woGereed");

            if (TORDAFENGlobal.recordID >= 0)
            {
                // Only orders without a customer can be deleted, so a row with KlantID 12 disables
                // Delete and a row with KlantID 0 enables it.
                if (intKlantID == 0)
                {
                    btnDelete.IsEnabled = true;
                }
                else
                {
                    btnDelete.IsEnabled = false;
                }

                btnEdit.IsEnabled = true;
            }
        }
    }

    async void WOGridView_DoubleTap(object sender, DevExpress.Maui.DataGrid.DataGridGestureEventArgs e)
    {
        if (e.Item != null)
        {
            // If the user declines the prompt, recordID and the buttons keep the previous
            // selection.
            woGereed = (bool)WOGridView.GetCellValue(e.RowHandle, "woGereed");
            if (woGereed)
            {
                bool ja = await DisplayAlert("Werkorder bewerken?", $"Deze werkorder is al gereed gemeld.{Environment.NewLine}{Environment.NewLine}Wilt U deze toch bewerken?", "Ja", "Nee");
                if (!ja) return;
            }

            TORDAFENGlobal.recordID = (int)WOGridView.GetCellValue(e.RowHandle, "woID");
            intKlantID = (int)WOGridView.GetCellValue(e.RowHandle, "KlantID");
            if (TORDAFENGlobal.recordID >= 0)
            {
                if (intKlantID == 0)
                {
                    btnDelete.IsEnabled = true;
                }

                btnEdit.IsEnabled = true;

                // recordID now holds the double-tapped order's woID for SO_1.
                await Navigation.PushModalAsync(new Pages.SO_1());
            }
        }
    }

    async void btnOK_Clicked(object sender, EventArgs e)
    {
        if (TORDAFENGlobal.tblWerkorders.Rows.Count >= 0)
        {
            popuptext.Text = "Opslaan...";
            PopUpWaiting.IsOpen = true;
            // Awaiting the delay gives the UI a chance to draw the popup before the save runs on
            // the same thread.
            await Task.Delay(500);
            TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(TORDAFENGlobal.ProductieDatum, true, "", "");
            PopUpWaiting.IsOpen = false;
        }
        TORDAFENGlobal.WerkorderPageLoaded = false;
        ClosePage();
    }
    void btnAdd_Clicked(object sender, EventArgs e)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Werkorderlijst.btnAdd_Clicked()", 9, false);

        PopUpSelectType.IsOpen = true;
    }

    async void btnEdit_Clicked(object sender, EventArgs e)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Werkorderlijst.btnEdit_Clicked()", 9, false);

        if (woGereed)
        {
            bool ja = await DisplayAlert("Werkorder bewerken?", $"Deze werkorder is al gereed gemeld.{Environment.NewLine}{Environment.NewLine}Wilt U deze toch bewerken?", "Ja", "Nee");
            if (!ja) return;
        }
        

        // Stays disabled until SO_1 sends its closed message, so a second tap cannot push another
        // SO_1.
        btnEdit.IsEnabled = false;

        await Navigation.PushModalAsync(new Pages.SO_1() { });
    }

    async void btnDelete_Clicked(object sender, EventArgs e)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Werkorderlijst.btnDelete_Clicked()", 9, false);

        if (TORDAFENGlobal.recordID > -1)
        {
            bool retval = await DisplayAlert("Regel verwijderen?", $"Wilt U deze Werkorder verwijderen.", "Ja", "Nee");
            if (retval)
            {
                // Every row with this woID is deleted, and AcceptChanges then removes the deleted
                // rows from the table instead of leaving them marked as deleted.
                var foundRows = TORDAFENGlobal.tblWerkorders.Select($"woID = {TORDAFENGlobal.recordID}");
                foreach (var drow in foundRows)

                {
                    drow.Delete();
                }
                TORDAFENGlobal.tblWerkorders.AcceptChanges();
                TORDAFENGlobal.recordID = -1;

                // No order is selected any more.
                btnDelete.IsEnabled = false;
                btnEdit.IsEnabled = false;


            }
        }
    }

    void btnInbedrijfstellen_Clicked(object sender, EventArgs e)
    {
    }
    async void btnStoringOnderhoud_Clicked(object sender, EventArgs e)
    {
        btnStoringOnderhoud.IsEnabled = false;
        PopUpSelectType.IsOpen = false;
        // This popup stays open until SO_1 sends its loaded message.
        PopUpWaiting.IsOpen = true;

        // Add mode is passed through global state: AddNew together with recordID 0.
        TORDAFENGlobal.CurrentMode = TORDAFENGlobal.Enum_FormMode.AddNew;
        TORDAFENGlobal.recordID = 0;

        await Navigation.PushModalAsync(new Pages.SO_1() { });
    }

    void btnPopUpCancel_Clicked(object sender, EventArgs e)
    {
        // Undoes nothing but the button state, since the type popup only opens from btnAdd.
        btnStoringOnderhoud.IsEnabled = true;
        PopUpSelectType.IsOpen = false;
    }

    protected override bool OnBackButtonPressed()
    {
        ClosePage();
        // Returning true blocks the default back navigation, so ClosePage sends the closed message
        // and pops the page itself.
        return true;
    }
    async void ClosePage()
    {
        // Sent before the pop, so listeners hear of the close first.
        WeakReferenceMessenger.Default.Send(new PageClosedMessage("Werkorderlijst"));
        await Navigation.PopModalAsync(true);
    }

    void WOGridView_CustomCellAppearance(object sender, DevExpress.Maui.DataGrid.CustomCellAppearanceEventArgs e)
    {
        // The green check runs last, so a completed SO order is shown green, not red.
        string sWoSoort = (string)WOGridView.GetCellValue(e.RowHandle, "woSoort");
        if (sWoSoort == "SO")
        {
            e.FontColor = Color.FromArgb("#FF5458");
        }
        bool bWOGereed = (bool)WOGridView.GetCellValue(e.RowHandle, "woGereed");
        if (bWOGereed)
        {
            e.FontColor = Color.FromArgb("#00CC00");
        }

    }

    async void btnReload_Clicked(object sender, EventArgs e)
    {
        popuptext.Text = "Ophalen...";
        PopUpWaiting.IsOpen = true;
        await Task.Delay(500);
        // Runs ProcessFiles again as in the constructor, using the same popup-and-delay pattern as
        // the save.
        TORDAFENFunctionsHelpers.ProcessFiles();
        PopUpWaiting.IsOpen = false;
    }
}
