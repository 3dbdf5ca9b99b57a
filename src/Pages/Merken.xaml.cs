using TORDAFEN.Class;
using TORDAFEN.Messages;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;

namespace TORDAFEN.Pages;

public partial class Merken : ContentPage
{
    /// <summary>
    /// Code-behind for the modal brand list page; it is closed by OK or by a new production date
    /// message.
    /// </summary>
    public Merken()
    {
        InitializeComponent();
        // Load only when the shared table is still null, so reopening the page reuses the list
        // already in memory.
        if (TORDAFENGlobal.tblMerken == null)
        {
            TORDAFENFunctionsHelpers.Load_Merken("Merken",false);
        }
        Merken_DataGridView.ItemsSource = TORDAFENGlobal.tblMerken;

        // The weak messenger does not keep this page alive; any new production date closes it.
        WeakReferenceMessenger.Default.Register<NewProductionDateMessage>(this, (r, m) => {
            ProcessNewProductionDateMessage(m.Value);
        });
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Signals other listeners each time the page appears, not just the first time.
        WeakReferenceMessenger.Default.Send(new PageLoadedMessage("KLAAR!!!"));
    }
    private async void ProcessNewProductionDateMessage(DateTime Message)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.Files.ProcessNewProductionDateMessage() - ProcessNewProductionDateMessage ontvangen - Sluit Page", 9, false, false);
        await Navigation.PopModalAsync();
    }
    private void btnAdd_Clicked(object sender, EventArgs e)
    {

    }
    private void btnEdit_Clicked(object sender, EventArgs e)
    {

    }

    private void btnDelete_Clicked(object sender, EventArgs e)
    {

    }
    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        if (TORDAFENGlobal.UploadMerken)
        {
            popuptext.Text = "Opslaan...";
            PopUpWaiting.IsOpen = true;
            // Gives the waiting popup time to render before the synchronous save blocks the UI
            // thread.
            await Task.Delay(500);
            bool success;
            success = TORDAFENFunctionsHelpers.Save_Merken();
        }
        // Runs whether or not a save happened.
        await Navigation.PopModalAsync();

    }
    private void Merken_DataGridView_Tap(object? sender, DataGridGestureEventArgs e)
    {

    }

    private void Merken_DataGridView_DoubleTap(object? sender, DataGridGestureEventArgs e)
    {

    }

    private void btnPopUpOK_Clicked(object sender, EventArgs e)
    {

    }

    private void btnPopUpCancel_Clicked(object sender, EventArgs e)
    {

    }
        private void btnPopUpCancel_Clicked_1(object sender, EventArgs e)
    {

    }
}
