/*
 * A modal page lists client files in a DevExpress grid and lets the user resend one file, resend
 * all files, or delete one file, each after a yes/no question in a shared popup. Taps and button
 * clicks store the chosen file in shared fields and set questionid; btnYes_Clicked then reads
 * questionid to pick the action, so every question must be opened by a handler that sets it first.
 * The page closes itself when a NewProductionDateMessage arrives, and it reports its opening and
 * closing by sending messages named "Files".
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.DataGrid;
using TORDAFEN.Messages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace TORDAFEN.Pages;

public partial class Files : ContentPage
{
    public Files()
    {
        InitializeComponent();
        // The grid and the starting button states both come from this table's row count.
        DataTable dtFilesTBL = TORDAFENFunctionsHelpers.DefineTBL_Client_Files("ClientFiles", "*.*");
        Files_DataGridView.ItemsSource = dtFilesTBL; 
        // An empty table disables all actions. Otherwise only Resend All is switched on here, and
        // Resend and Delete are switched on later by files_Tap or files_DoubleTap.
        if(dtFilesTBL.Rows.Count == 0)
        {
            btnResend.IsEnabled = false;
            btnResendAll.IsEnabled = false;            
            btnDelete.IsEnabled = false;
        }
        else 
        {
            btnResendAll.IsEnabled = true;
        }

        // Closes this modal page when a new production date arrives; the registration is tied to
        // this instance through the weak messenger and ends when the page closes.
        WeakReferenceMessenger.Default.Register<TORDAFEN.Messages.NewProductionDateMessage>(this, (r, m) =>
        {
            ProcessNewProductionDateMessage(m.Value);
        });
        // This pairs with the PageClosedMessage that OnDisappearing sends, and both carry the same
        // page name.
        WeakReferenceMessenger.Default.Send(new TORDAFEN.Messages.PageLoadedMessage("Files"));
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<TORDAFEN.Messages.NewProductionDateMessage>(this);
        WeakReferenceMessenger.Default.Send(new TORDAFEN.Messages.PageClosedMessage("Files"));
        base.OnDisappearing();                 
    }

    async void ProcessNewProductionDateMessage(DateTime Message)
    {
        // The message is logged before the page is popped.
        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.Files.ProcessNewProductionDateMessage() - ProcessNewProductionDateMessage ontvangen - Sluit Page", 9, false, false, 71);

        await Navigation.PopModalAsync();
    }    


    /// <summary>
    /// These fields are shared by the handlers below and read by btnYes_Clicked. questionid 1 means
    /// resend one file, 2 means delete and 3 means resend all. The starting value 0 matches no
    /// action.
    /// </summary>
    int intID = 0;    
    int questionid = 0;
    string? filename = string.Empty;

    private void btnDelete_Clicked(object sender, EventArgs e)
    {        
        Console.WriteLine(Files_DataGridView.SelectedRowHandle);
        // Reads the grid's selected row, not the tapped one; with no selection (after a double
        // tap) there is nothing to delete.
        if (Files_DataGridView.SelectedRowHandle < 0) return;
        // The casts expect the fileID column to hold an int and fileName to hold a string, and
        // they throw if the types differ.
        intID = (int) Files_DataGridView.GetCellValue(Files_DataGridView.SelectedRowHandle, "fileID");        
        filename = (string) Files_DataGridView.GetCellValue(Files_DataGridView.SelectedRowHandle, "fileName");
        questionid = 2;
        QuestionTitle.Text = "Bestand verwijderen?";
        QuestionText.Text = filename + Environment.NewLine + Environment.NewLine + "Wilt U dit bestand verwijderen?";
        PopUpQuestion.IsOpen = true;
    }

    /// <summary>
    /// The stored filename is whatever the last tap, double tap or Delete click left there, because
    /// this handler does not read the grid selection.
    /// </summary>
    private void btnResend_Clicked(object sender, EventArgs e)
    {
        questionid = 1;
        QuestionTitle.Text = "Opnieuw verzenden?";
        QuestionText.Text = "Wilt U dit bestand opnieuw verzenden?";
        PopUpQuestion.IsOpen = true;
    }

    private void btnResendAll_Clicked(object sender, EventArgs e)
    {
        questionid = 3;
        QuestionTitle.Text = "Alles opnieuw verzenden?";
        QuestionText.Text = "Wilt U alle bestanden opnieuw verzenden?";        
        PopUpQuestion.IsOpen = true;
    }

    /// <summary>
    /// OK closes the page without doing anything else.
    /// </summary>
    async private void btnOK_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }

    private void files_Tap(object sender, DataGridGestureEventArgs e)
    {
        // A null Item means the tap was not on a data row, so the stored file stays unchanged.
        if (e.Item == null) return;

        Console.WriteLine(Files_DataGridView.SelectedRowHandle);
        intID = (int)Files_DataGridView.GetCellValue(e.RowHandle, "fileID");
        filename = (string)Files_DataGridView.GetCellValue(e.RowHandle, "fileName");

        if(intID >= 0)
        {
            btnResend.IsEnabled = true;
            btnDelete.IsEnabled = true;
        }
    }


    private void files_DoubleTap(object sender, DataGridGestureEventArgs e)
    {
        // This does the same as files_Tap and then opens the resend question at once. Clearing
        // SelectedItem afterwards leaves no selected row for btnDelete_Clicked.
        if (e.Item == null) return;

        intID = (int)Files_DataGridView.GetCellValue(e.RowHandle, "fileID");
        filename = (string)Files_DataGridView.GetCellValue(e.RowHandle, "fileName");

        if (intID >= 0)
        {
            btnResend.IsEnabled = true;
            btnDelete.IsEnabled = true;

            questionid = 1;
            QuestionTitle.Text = "Opnieuw verzenden?";
            QuestionText.Text = "Wilt U dit bestand opnieuw verzenden?";
            PopUpQuestion.IsOpen = true;

            Files_DataGridView.SelectedItem = null;
        }
    }

    async private void btnYes_Clicked(object sender, EventArgs e)
    {
        // Werkzaamheden om bestanden te verzenden, te verwijderen of opnieuw te verzenden

        PopUpQuestion.IsOpen = false;

        PopUpWaiting.IsOpen = true;

        // The delay gives the waiting popup time to appear, because the work below calls
        // UploadFile synchronously on this thread.
        await Task.Delay(500);

        // Resending happens only if the file exists in the app data folder, and a missing file
        // does nothing.
        if(questionid == 1)
        {
            // Bestand opnieuw naar de server verzenden 
            if (File.Exists(Path.Combine(FileSystem.Current.AppDataDirectory, filename)))
            {
                Boolean success = TORDAFENFunctionsHelpers.UploadFile(filename);
                if(!success)
                {
                    TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files - Verzenden bestand is NIET gelukt!!!", 9, false, false, 177);

                    await DisplayAlert("Fout", ("Het bestand " + filename + " is niet verzonden." + Environment.NewLine + "Probeert U het later nog eens..."), "OK");
                }
            }
        }

        if (questionid == 2)
        {
            // Verwijder het bestand
            Console.WriteLine(Files_DataGridView.SelectedRowHandle);
            // If the file is already gone, nothing is deleted, logged or removed from the grid.
            if (File.Exists(Path.Combine(FileSystem.Current.AppDataDirectory, filename)))
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files - Verwijderen bestand {filename}", 9, false, false, 192);

                File.Delete(Path.Combine(FileSystem.Current.AppDataDirectory, filename));
                if (!File.Exists(Path.Combine(FileSystem.Current.AppDataDirectory, filename)))
                {
                    TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files - Bestand {filename} is verwijderd!", 9, false, false, 204);
                    // The grid row is removed only after the file is confirmed gone from disk. The
                    // selection then moves to handle 0, the first row.
                    Files_DataGridView.DeleteRow(Files_DataGridView.SelectedRowHandle);
                    Files_DataGridView.SelectedRowHandle = 0;
                }

                // The companion schema file is deleted as well, for example "orders.xml" becomes
                // "orders.xsd". Replace changes every ".xml" in the name, and after this step
                // filename keeps the .xsd name.
                filename = filename.Replace(".xml", ".xsd");
                if (File.Exists(Path.Combine(FileSystem.Current.AppDataDirectory, filename)))
                {
                    File.Delete(Path.Combine(FileSystem.Current.AppDataDirectory, filename));
                    await Task.Delay(100);
                }

                // The buttons are disabled once the last row is gone, which matches the
                // empty-table case in the constructor.
                if (Files_DataGridView.VisibleRowCount == 0)
                {
                    btnResend.IsEnabled = false;
                    btnResendAll.IsEnabled = false;
                    btnDelete.IsEnabled = false;
                }

                await Task.Delay(100);                

            }
        }

        if (questionid == 3)
        {            
            try
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files - Alle bestanden opnieuw naar de SFTP-Server verzenden.", 9, false, false, 241);

                // The source is the DataTable assigned in the constructor.
                DataTable dt = (DataTable)Files_DataGridView.ItemsSource;

                // Each row is uploaded in turn; a failed upload shows an alert and the loop
                // continues with the next file. The tapped file (filename) stays as it was.
                int sent = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // Rows whose file no longer exists on disk are skipped and are not counted in
                    // sent.
                    string fullfilename = Path.Combine(FileSystem.Current.AppDataDirectory, dr["fileName"].ToString());
                    if (File.Exists(fullfilename))
                    {
                        Boolean success = TORDAFENFunctionsHelpers.UploadFile(dr["fileName"].ToString());
                        if(!success)
                        {
                            TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files - Verzenden bestand is NIET gelukt!!!", 9, false, false, 252);

                            await DisplayAlert("Fout", ("Het bestand " + dr["fileName"].ToString() + " is niet verzonden." + Environment.NewLine + "Probeert U het later nog eens..."), "OK");
                        }
                        else sent++;
                    }
                }

                // The count is the files that were sent.
                TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files - {sent}-bestanden opnieuw naar de SFTP-Server verzonden.", 9, false, false, 257);

                await DisplayAlert("Info", $"{sent}-bestanden opnieuw naar de SFTP-Server verzonden.", "OK");        
            }
            catch (Exception ex)
            {
                // An exception ends the loop early. Files before it may already have been sent,
                // but their count is not shown.
                await DisplayAlert("Fout", ("Er is een fout opgetreden tijden het verzenden van de bestanden." + Environment.NewLine + "Probeert U het later nog eens..."), "OK");

                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.Files - Fout tijdens bestanden opnieuw naar de SFTP-Server verzenden." + ex.ToString(), 9, false, false, 266);
            }

        }

        // The waiting popup closes after whichever branch ran, and also when questionid matched
        // none of them.
        PopUpWaiting.IsOpen = false;
    }

    private void btnNo_Clicked(object sender, EventArgs e)
    {
        // No only hides the popup, and questionid and filename keep their values for the next
        // question.
        PopUpQuestion.IsOpen = false;
    }

    private void GridSwipeItem_Tap(object sender, SwipeItemTapEventArgs e)
    {
        
    }
}
