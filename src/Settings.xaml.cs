/*
 * Settings page that shows the stored connection, technician and measuring-instrument values from
 * TORDAFENGlobal in editors, lets the user test the server connection, and writes the edited
 * values back on OK. The constructor fills the editors and falls back to defaults when no server
 * name was loaded. It then registers for NewProductionDateMessage and announces the page with
 * PageLoadedMessage. OK checks the required fields in order and refuses to save until
 * btnTestConnectie_Clicked has set TORDAFENGlobal.FTPConnectionTested to true. It then copies the
 * trimmed values back, calls Save_Settings and closes the page, and every closing path sends
 * PageClosedMessage with "settings".
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;
using TORDAFEN.Model;
using TORDAFEN.Resources;
using Microsoft.Maui;

namespace TORDAFEN;

public partial class Settings : ContentPage
{
    public Settings()
    {
        // Local defaults, used only in the fallback block below when no server name was loaded.
        int Poort = 2020;
        int Timeout = 3;

        // InitializeComponent creates the editors from XAML, so it must run before any edt field
        // is touched.
        InitializeComponent();

        // If any global read throws, the catch shows the error, clears all stored Preferences and
        // logs it. Editors assigned before the failure keep their values, and the rest keep their
        // XAML defaults.
        try
        {
            edtServernaam.Text = TORDAFENGlobal.ServerNaam;
            edtPort.Value = TORDAFENGlobal.Poort;
            edtTimeOut.Value = TORDAFENGlobal.Timeout;
            edtGebruikernaam.Text = TORDAFENGlobal.Usernaam;
            edtWachtwoord.Text = TORDAFENGlobal.Wachtwoord;
            edtUploadFolder.Text = TORDAFENGlobal.UploadFolder;
            edtDownloadFolder.Text = TORDAFENGlobal.DownloadFolder;
            edtMonteurCode.Text = TORDAFENGlobal.MonteurCode;
            edtMonteurNaam.Text = TORDAFENGlobal.MonteurNaam;
            edtCOVakNummer.Text = TORDAFENGlobal.MonteurCOVakNummer;
            edtLijndikteHandtekening.Value = TORDAFENGlobal.LijndikteHandtekening;
            edtMerkMeetinstrument.Text = TORDAFENGlobal.MerkMeetinstrument;
            edtTypeMeetinstrument.Text = TORDAFENGlobal.TypeMeetinstrument;
            edtSerienummerMeetinstrument.Text = TORDAFENGlobal.SerienummerMeetinstrument;
            edtDeviceID.Text = TORDAFENGlobal.DeviceID;
        }
        catch (Exception ex)
        {
            // The alert task is discarded because a constructor cannot await, so construction
            // continues while the alert is on screen.
            _ = this.DisplayAlert("TORDAFEN.Settings - Settings()", ex.ToString(), "OK");
            Microsoft.Maui.Storage.Preferences.Default.Clear();
            TORDAFENFunctionsHelpers.WriteLogMessage2File($"Pages.Settings - Settings() {ex.ToString()}", LogTypes.LogError, false, false);
        }

        // An empty server name is treated as unset and triggers the defaults. A null Text does not
        // equal string.Empty, so it would skip this block.
        if (edtServernaam.Text == string.Empty)
        {
            edtServernaam.Text = "203.0.113.10";
            edtPort.Value = Poort;
            edtTimeOut.Value = Timeout;
            edtWachtwoord.Text = "<password>";
            edtUploadFolder.Text = "/SFTP";
            edtDownloadFolder.Text = "/SFTP";
            edtMonteurCode.Text = string.Empty;
            edtMonteurNaam.Text = string.Empty;
            edtCOVakNummer.Text = string.Empty;
            // The line width keeps the current global value instead of a literal, and
            // edtGebruikernaam and edtDeviceID are left as loaded.
            edtLijndikteHandtekening.Value = TORDAFENGlobal.LijndikteHandtekening;
            edtMerkMeetinstrument.Text = string.Empty;
            edtTypeMeetinstrument.Text = string.Empty;
            edtSerienummerMeetinstrument.Text = string.Empty;
        }

        // Receiving a new production date closes this page. The messenger holds the page only
        // weakly.
        WeakReferenceMessenger.Default.Register<Messages.NewProductionDateMessage>(this, (r, m) =>
        {
            ProcessNewProductionDateMessage(m.Value);
        });

        // This is sent when the page is constructed, not when it appears on screen.
        WeakReferenceMessenger.Default.Send(new Messages.PageLoadedMessage("settings"));
    }

    protected override void OnDisappearing()
    {
        // This runs however the page is left, so PageClosedMessage is sent here as well as by the
        // buttons.
        WeakReferenceMessenger.Default.Send(new Messages.PageClosedMessage("settings"));
        base.OnDisappearing();
    }

    private async void ProcessNewProductionDateMessage(DateTime Message)
    {
        TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFEN.Pages.Files.ProcessNewProductionDateMessage() - ProcessNewProductionDateMessage ontvangen - Sluit Page", LogTypes.LogError, false, false);
        await Navigation.PopModalAsync();
    }

    async void btnOK_Clicked(object sender, EventArgs e)
    {
        // Required fields are checked in this order: server name, MonteurCode, MonteurNaam,
        // COVakNummer, MerkMeetinstrument. The first one that is empty or whitespace is flagged
        // and focused, and the method stops there. User name, password, folders, type and serial
        // number are not checked.
        if (string.IsNullOrEmpty(edtServernaam.Text.Trim()))
        {
            edtServernaam.HasError = true;
            edtServernaam.Focus();
            return;
        }
        else
        {
            edtServernaam.HasError = false;
        }

        if (string.IsNullOrEmpty(edtMonteurCode.Text.Trim()))
        {
            edtMonteurCode.HasError = true;
            edtMonteurCode.Focus();
            return;
        }
        else
        {
            edtMonteurCode.HasError = false;
        }

        if (string.IsNullOrEmpty(edtMonteurNaam.Text.Trim()))
        {
            edtMonteurNaam.HasError = true;
            edtMonteurNaam.Focus();
            return;
        }
        else
        {
            edtMonteurNaam.HasError = false;
        }

        if (string.IsNullOrEmpty(edtCOVakNummer.Text.Trim()))
        {
            edtCOVakNummer.HasError = true;
            edtCOVakNummer.Focus();
            return;
        }
        else
        {
            edtCOVakNummer.HasError = false;
        }

        if (string.IsNullOrEmpty(edtMerkMeetinstrument.Text.Trim()))
        {
            edtMerkMeetinstrument.HasError = true;
            edtMerkMeetinstrument.Focus();
            return;
        }
        else
        {
            edtMerkMeetinstrument.HasError = false;
        }

        // The flag becomes true only after a successful test in btnTestConnectie_Clicked, and a
        // failed test resets it. Editing fields after a successful test does not reset it.
        if (TORDAFENGlobal.FTPConnectionTested == false)
        {
            await DisplayAlert("Waarschuwing", "De verbinding met de server is nog niet getest." + Environment.NewLine + Environment.NewLine + "Gebruik de knop 'Verbinding testen' om te controleren of de ingevoerde gegevens correct zijn.", "OK");
            return;
        }

        try
        {
            TORDAFENGlobal.ServerNaam = edtServernaam.Text.Trim();
            // Value is converted through its string form. A value whose text is not a whole
            // number, such as a fractional one, throws FormatException and lands in the catch. In
            // that case globals assigned earlier stay updated but Save_Settings is not reached.
            TORDAFENGlobal.Poort = int.Parse(edtPort.Value.ToString());
            TORDAFENGlobal.Timeout = int.Parse(edtTimeOut.Value.ToString());
            TORDAFENGlobal.Usernaam = edtGebruikernaam.Text.Trim();
            TORDAFENGlobal.Wachtwoord = edtWachtwoord.Text.Trim();
            TORDAFENGlobal.UploadFolder = edtUploadFolder.Text.Trim();
            TORDAFENGlobal.DownloadFolder = edtDownloadFolder.Text.Trim();
            TORDAFENGlobal.LijndikteHandtekening = int.Parse(edtLijndikteHandtekening.Value.ToString());
            TORDAFENGlobal.MonteurCode = edtMonteurCode.Text.Trim();
            TORDAFENGlobal.MonteurNaam = edtMonteurNaam.Text.Trim();
            TORDAFENGlobal.MonteurCOVakNummer = edtCOVakNummer.Text.Trim();
            TORDAFENGlobal.MerkMeetinstrument = edtMerkMeetinstrument.Text.Trim();
            TORDAFENGlobal.TypeMeetinstrument = edtTypeMeetinstrument.Text.Trim();
            TORDAFENGlobal.SerienummerMeetinstrument = edtSerienummerMeetinstrument.Text.Trim();
            // Save_Settings is called only after every global has been assigned without an
            // exception.
            TORDAFENFunctionsHelpers.Save_Settings();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Settings", ex.ToString(), "OK");
            TORDAFENFunctionsHelpers.WriteLogMessage2File($"Pages.Settings - btnOK_Clicked() {ex.ToString()}", LogTypes.LogError, false, false);
        }

        // The page closes even when saving failed, once the error alert has been dismissed.
        await Navigation.PopModalAsync();
        WeakReferenceMessenger.Default.Send(new Messages.PageClosedMessage("settings"));
    }

    void ContentPage_Loaded(object sender, EventArgs e)
    {

    }

    void ContentPage_Unloaded(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Cancel leaves all globals untouched, so edits on this page are dropped.
    /// </summary>
    async void btnCancel_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
        WeakReferenceMessenger.Default.Send(new Messages.PageClosedMessage("settings"));
    }

    protected override bool OnBackButtonPressed()
    {
        // The dialog is dispatched because OnBackButtonPressed must return synchronously. The page
        // is closed only if the user answers "Ja".
        Dispatcher.Dispatch(async () =>
        {
            bool leave = await DisplayAlert("Scherm sluiten?", "De wijzigingen worden niet opgeslagen." + Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
            if (leave)
            {
                await Navigation.PopModalAsync();
            }
        });

        // Prevent the back button from actually closing the page
        return true;
    }

    async void btnTestConnectie_Clicked(object sender, EventArgs e)
    {
        // The 500 ms delay yields to the UI thread so the popup can appear before the test below.
        // FTPTestConnection returns a bool directly and runs on this thread.
        PopUpTestConnection.IsOpen = true;
        await Task.Delay(500);

        // This Android-only code hides the soft keyboard using the focused view's window token. If
        // no view has focus, the token is null.
        var imm = (Android.Views.InputMethods.InputMethodManager)Microsoft.Maui.MauiApplication.Current.GetSystemService(Android.Content.Context.InputMethodService);

        if (imm is not null)
        {
            var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            var wToken = activity.CurrentFocus?.WindowToken;
            imm.HideSoftInputFromWindow(wToken, 0);
        }

        FTP TestConnection = new FTP();
        // The test uses the current editor values, not the saved globals, so the connection can be
        // checked before OK stores anything. Only the upload folder is passed.
        bool success = TestConnection.FTPTestConnection(edtServernaam.Text, int.Parse(edtPort.Value.ToString()), int.Parse(edtTimeOut.Value.ToString()),
                edtGebruikernaam.Text, edtWachtwoord.Text, edtUploadFolder.Text);

        PopUpTestConnection.IsOpen = false;

        if (success == false)
        {
            Console.WriteLine(TORDAFENGlobal.FTPErrorMessage);
            // The text shown here is whatever TORDAFENGlobal.FTPErrorMessage holds after the
            // failed test.
            await DisplayAlert("Foutmelding", $"De verbinding met de server is niet gelukt." + Environment.NewLine + Environment.NewLine + $"{TORDAFENGlobal.FTPErrorMessage}", "OK");
            TORDAFENGlobal.FTPConnectionTested = false;
        }
        else
        {
            string Message = $"De verbinding met de server is geslaagd.";
            // A missing remote folder only adds a warning. The connection still counts as tested,
            // so OK will save.
            if (TestConnection.RemoteFolderExists == false)
            {
                Message = Message + Environment.NewLine + Environment.NewLine + $"Let op: De remote folder {edtUploadFolder.Text} is niet op de server aanwezig!";
            }

            await DisplayAlert("Melding", Message, "OK");
            // FTPConnectionOK is set only here. The failure branch does not reset it.
            TORDAFENGlobal.FTPConnectionTested = true;
            TORDAFENGlobal.FTPConnectionOK = true;
        }
    }
}
