/*
 * Drives the main menu's side screens: settings behind a password, the connection test, articles,
 * brands, files, app info and its log, the side lists, and exit and sleep with resume. Most tests
 * run in process from the main page through Start. Start clears SettingsPageLoaded first, so a
 * flag left by an earlier test cannot block Settings from opening. Results are checked in the
 * backoffice Upload folder and app data files, in the alerts recorded by TabletApp, and in
 * TORDAFENGlobal. One test runs the example host as a child process, so that quitting ends a real
 * process.
 */
using System.Data;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;

namespace TORDAFEN.Tests;

/// <summary>The main menu's side screens, driven from the main page as the technician uses them.</summary>
public class SideScreenTests
{
    /// <summary>
    /// Folder under the backoffice SFTP root where uploaded files land.
    /// </summary>
    static string Upload => Path.Combine(Backoffice.Sftp, "Upload");
    /// <summary>
    /// Name of the day's work-order upload file, built from Backoffice.Today.
    /// </summary>
    static string WoFile => $"MC01_{Backoffice.Today}_WO.xml";

    /// <summary>A fresh app: the start, with no page marked open by an earlier test in this process.</summary>
    static Task<Pages.TORDAFENMainPage> Start()
    {
        TORDAFENGlobal.SettingsPageLoaded = false;
        return TabletApp.Start();
    }

    /// <summary>
    /// Taps inside Act and does not wait for any navigation the tap starts.
    /// </summary>
    static Task Tap(Page page, string button) => TabletApp.Act(() => TabletApp.Get<DXButton>(page, button).SendClicked());

    static async Task<T> Open<T>(Page page, string button) where T : Page
    {
        await Tap(page, button);
        await TabletApp.Until(() => TabletApp.Top is T);
        return (T)TabletApp.Top;
    }

    static async Task<Settings> OpenSettings(Pages.TORDAFENMainPage main)
    {
        await Tap(main, "btnSettings");
        Assert.True(TabletApp.Get<DXPopup>(main, "PopUpPassword").IsOpen);
        // "4321" passes the gate; Settings_password_gate shows that "1234" is refused.
        await TabletApp.Act(() => TabletApp.Get<PasswordEdit>(main, "edtSettingsWachtwoord").Text = "4321");
        return await Open<Settings>(main, "btnPasswordPopUpYes");
    }

    /// <summary>
    /// First throws when no row matches. Equals compares the boxed cell value with the text, so a
    /// cell that does not hold a string never matches.
    /// </summary>
    static int Row(DataGridView grid, string field, string text) =>
        Enumerable.Range(0, grid.VisibleRowCount).First(h => Equals(grid.GetCellValue(h, field), text));

    [Fact]
    public async Task Settings_connection_test_and_save()
    {
        var main = await Start();
        var settings = await OpenSettings(main);
        Assert.Equal(TORDAFENGlobal.DeviceID, TabletApp.Get<TextEdit>(settings, "edtDeviceID").Text);
        Assert.Equal("Pieter de Vries", TabletApp.Get<TextEdit>(settings, "edtMonteurNaam").Text);

        // The queued "OK" dismisses the success alert that the connection test raises.
        TabletApp.Answers.Enqueue("OK");
        await Tap(settings, "btnTestConnectie");
        // The connection test finishes asynchronously, so the test waits for its alert before
        // editing.
        await TabletApp.Until(() => TabletApp.Alerts.Any(a => a.StartsWith("Melding: De verbinding met de server is geslaagd.")));
        await TabletApp.Act(() => TabletApp.Get<TextEdit>(settings, "edtMonteurNaam").Text = "Jan Jansen");
        await Tap(settings, "btnOK");

        await TabletApp.Until(() => TabletApp.Top == main);
        Assert.Equal("Jan Jansen", TabletApp.Get<Label>(main, "lblMonteur").Text);
        // Saving writes settings.xml with the new name and a settings.xsd next to it.
        Assert.Contains("Jan Jansen", File.ReadAllText(Path.Combine(Backoffice.AppData, "settings.xml")));
        Assert.True(File.Exists(Path.Combine(Backoffice.AppData, "settings.xsd")));
        // Settings opens again, and Annuleren closes it without saving.
        settings = await OpenSettings(main);
        await TabletApp.Act(() => TabletApp.Get<TextEdit>(settings, "edtMonteurNaam").Text = "Niet opgeslagen");
        await Tap(settings, "btnCancel");
        await TabletApp.Until(() => TabletApp.Top == main);
        // Annuleren leaves the saved name in the global untouched.
        Assert.Equal("Jan Jansen", TORDAFENGlobal.MonteurNaam);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Settings_require_their_fields_and_a_tested_connection()
    {
        var main = await Start();
        var settings = await OpenSettings(main);
        var naam = TabletApp.Get<TextEdit>(settings, "edtMonteurNaam");
        // A name of only a space counts as empty: OK flags the field, focuses it and keeps the
        // page open.
        await TabletApp.Act(() => naam.Text = " ");
        await Tap(settings, "btnOK");
        Assert.True(naam.HasError && naam.IsFocused);
        Assert.Same(settings, TabletApp.Top);

        await TabletApp.Act(() => naam.Text = "Jan Jansen");
        await Tap(settings, "btnOK");
        Assert.False(naam.HasError);
        // Valid fields are not enough: OK is refused until the connection has been tested.
        Assert.Contains(TabletApp.Alerts, a => a.StartsWith("Waarschuwing: De verbinding met de server is nog niet getest."));
        Assert.Same(settings, TabletApp.Top);

        // A failing test shows the server's error and still refuses OK.
        await TabletApp.Act(() => TabletApp.Get<PasswordEdit>(settings, "edtWachtwoord").Text = "fout");
        await Tap(settings, "btnTestConnectie");
        await TabletApp.Until(() => TabletApp.Alerts.Any(a => a.StartsWith("Foutmelding: De verbinding met de server is niet gelukt.")));
        TabletApp.Alerts.Clear();
        await Tap(settings, "btnOK");
        Assert.Contains(TabletApp.Alerts, a => a.StartsWith("Waarschuwing:"));
        Assert.Same(settings, TabletApp.Top);
        // No refused OK may write the settings file.
        Assert.False(File.Exists(Path.Combine(Backoffice.AppData, "settings.xml")));

        // A missing folder is warned about.
        await TabletApp.Act(() => { TabletApp.Get<PasswordEdit>(settings, "edtWachtwoord").Text = TORDAFENGlobal.Wachtwoord; TabletApp.Get<TextEdit>(settings, "edtUploadFolder").Text = "/SFTP/Nergens"; });
        TabletApp.Answers.Enqueue("OK");
        await Tap(settings, "btnTestConnectie");
        await TabletApp.Until(() => TabletApp.Alerts.Any(a => a.Contains("Let op: De remote folder /SFTP/Nergens is niet op de server aanwezig!")));
    }

    [Fact]
    public async Task Settings_password_gate()
    {
        var main = await Start();
        await Tap(main, "btnSettings");
        var password = TabletApp.Get<PasswordEdit>(main, "edtSettingsWachtwoord");
        await TabletApp.Act(() => password.Text = "1234");
        await Tap(main, "btnPasswordPopUpYes");
        // A wrong password flags the field and keeps the main page on top.
        Assert.True(password.HasError);
        Assert.Same(main, TabletApp.Top);
        // Cancelling closes the popup and leaves the Settings button enabled, so the gate can be
        // passed afterwards.
        await Tap(main, "btnPasswordPopUpNo");
        Assert.False(TabletApp.Get<DXPopup>(main, "PopUpPassword").IsOpen);
        Assert.True(TabletApp.Get<DXButton>(main, "btnSettings").IsEnabled);
        await OpenSettings(main);
    }

    [Fact]
    public async Task Article_edit_is_saved_and_uploaded()
    {
        var main = await Start();
        var page = await Open<Pages.Artikelen>(main, "btnArtikellijst");
        var grid = TabletApp.Get<DataGridView>(page, "Artikelen_DataGridView");
        // The seeded price list holds 10 articles.
        Assert.Equal(10, grid.VisibleRowCount);
        await TabletApp.Act(() => grid.SendTap(Row(grid, "ArtikelOmschrijving", "Thermokoppel")));
        await Tap(page, "btnEdit");
        Assert.True(TabletApp.Get<DXPopup>(page, "PopUpArtikel").IsOpen);
        Assert.Equal("Thermokoppel", TabletApp.Get<TextEdit>(page, "edtOmschrijving").Text);
        // The price 26.50 appears as "26.5" in the uploaded XML.
        await TabletApp.Act(() => TabletApp.Get<NumericEdit>(page, "edtStukprijs").Value = 26.50m);
        await Tap(page, "btnPopUpOK");
        Assert.False(TabletApp.Get<DXPopup>(page, "PopUpArtikel").IsOpen);
        // A failed upload is said and keeps the list open; OK tries again.
        var uploadFolder = TORDAFENGlobal.UploadFolder;
        // Pointing the upload at a missing folder makes the send fail. The folder is restored
        // before the second OK, which retries.
        TORDAFENGlobal.UploadFolder = "/SFTP/Nergens";
        TabletApp.Answers.Enqueue("OK");
        await Tap(page, "btnOK");
        await TabletApp.Until(() => TabletApp.Alerts.Any(a => a.StartsWith("Fout: De prijslijst is niet verzonden.")));
        Assert.Same(page, TabletApp.Top);
        // After the failure the waiting popup must be closed again, not left open.
        Assert.False(TabletApp.Get<DXPopup>(page, "PopUpWaiting").IsOpen);
        TORDAFENGlobal.UploadFolder = uploadFolder;
        await Tap(page, "btnOK");

        await TabletApp.Until(() => TabletApp.Top == main);
        Assert.Contains("26.5", File.ReadAllText(Path.Combine(Upload, "artikelen.xml")));
        Assert.True(File.Exists(Path.Combine(Upload, "artikelen.xsd")));
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Article_popup_validates_and_unchanged_list_is_not_uploaded()
    {
        var main = await Start();
        var page = await Open<Pages.Artikelen>(main, "btnArtikellijst");
        var grid = TabletApp.Get<DataGridView>(page, "Artikelen_DataGridView");
        // A double tap on the first row opens the edit popup for it.
        await TabletApp.Act(() => grid.SendDoubleTap(0));
        var omschrijving = TabletApp.Get<TextEdit>(page, "edtOmschrijving");
        var aantal = TabletApp.Get<NumericEdit>(page, "edtAantal");
        var prijs = TabletApp.Get<NumericEdit>(page, "edtStukprijs");
        // Empty description, zero quantity and no price must each be flagged in one press.
        await TabletApp.Act(() => { omschrijving.Text = ""; aantal.Value = 0; prijs.Value = null; });
        await Tap(page, "btnPopUpOK");
        Assert.True(omschrijving.HasError && aantal.HasError && prijs.HasError);
        Assert.True(TabletApp.Get<DXPopup>(page, "PopUpArtikel").IsOpen);
        // The edit is cancelled, so the list is unchanged, and OK must not upload it.
        await Tap(page, "btnPopUpCancel");
        await Tap(page, "btnOK");

        await TabletApp.Until(() => TabletApp.Top == main);
        Assert.False(File.Exists(Path.Combine(Upload, "artikelen.xml")));
    }

    [Fact]
    public async Task Brand_add_and_delete_are_saved_and_uploaded()
    {
        var main = await Start();
        TORDAFENGlobal.tblMerken = null; // the page loads the brands itself when none are in memory
        var page = await Open<Pages.Merken>(main, "btnMerken");
        var grid = TabletApp.Get<DataGridView>(page, "Merken_DataGridView");
        Assert.Equal(10, grid.VisibleRowCount);

        await Tap(page, "btnAdd");
        var naam = TabletApp.Get<TextEdit>(page, "edtMerknaam");
        // OK with no brand name is refused.
        await Tap(page, "btnPopUpOK");
        Assert.True(naam.HasError);
        await TabletApp.Act(() => naam.Text = "Daikin");
        await Tap(page, "btnPopUpOK");
        Assert.False(TabletApp.Get<DXPopup>(page, "PopUpMerk").IsOpen);
        // The new brand adds a row: 10 becomes 11.
        Assert.Equal(11, grid.VisibleRowCount);

        // A double tap opens the popup with the row's name filled in for editing.
        await TabletApp.Act(() => grid.SendDoubleTap(Row(grid, "MerkNaam", "Bosch")));
        Assert.Equal("Bosch", naam.Text);
        await TabletApp.Act(() => naam.Text = "Bosch Thermotechniek");
        await Tap(page, "btnPopUpOK");

        await TabletApp.Act(() => grid.SendTap(Row(grid, "MerkNaam", "AWB")));
        TabletApp.Answers.Enqueue("Ja");
        await Tap(page, "btnDelete");
        // The confirmed delete brings the count back to 10.
        Assert.Equal(10, grid.VisibleRowCount);
        await Tap(page, "btnOK");

        await TabletApp.Until(() => TabletApp.Top == main);
        var uploaded = File.ReadAllText(Path.Combine(Upload, "merken.xml"));
        Assert.Contains("Daikin", uploaded);
        Assert.Contains("Bosch Thermotechniek", uploaded);
        Assert.DoesNotContain("AWB", uploaded);
        Assert.True(File.Exists(Path.Combine(Upload, "merken.xsd")));
        // The main menu button shows the new brand count.
        Assert.Equal("Merken (10)...", TabletApp.Get<DXButton>(main, "btnMerken").Content);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Files_are_sent_again_and_deleted()
    {
        var main = await Start();
        // The file is deleted from Upload, so its reappearance proves the resend.
        File.Delete(Path.Combine(Upload, WoFile));
        var page = await Open<Pages.Files>(main, "btnBestanden");
        var grid = TabletApp.Get<DataGridView>(page, "Files_DataGridView");
        int rows = grid.VisibleRowCount;
        await TabletApp.Act(() => grid.SendTap(Row(grid, "fileName", WoFile)));
        await Tap(page, "btnResend");
        // Resend asks a question first, and Yes sends the tapped file.
        await Tap(page, "btnYes");
        await TabletApp.Until(() => File.Exists(Path.Combine(Upload, WoFile)));

        TabletApp.Answers.Enqueue("OK");
        await Tap(page, "btnResendAll");
        await Tap(page, "btnYes");
        // Resend all reports how many files it sent, which must equal the number of grid rows.
        await TabletApp.Until(() => TabletApp.Alerts.Contains($"Info: {rows}-bestanden opnieuw naar de SFTP-Server verzonden."));
        // The tapped file is still the one sent again.
        File.Delete(Path.Combine(Upload, WoFile));
        await Tap(page, "btnResend");
        await Tap(page, "btnYes");
        await TabletApp.Until(() => File.Exists(Path.Combine(Upload, WoFile)));
        // A double tap clears the selection: Delete then has nothing to delete.
        await TabletApp.Act(() => grid.SendDoubleTap(0));
        // No dismisses the question that follows the double tap; Delete then opens no question
        // because nothing is selected.
        await Tap(page, "btnNo");
        await Tap(page, "btnDelete");
        Assert.False(TabletApp.Get<DXPopup>(page, "PopUpQuestion").IsOpen);

        await TabletApp.Act(() => grid.SendTap(Row(grid, "fileName", WoFile)));
        await Tap(page, "btnDelete");
        await Tap(page, "btnYes");
        // Deleting removes the row from the grid and the file from the local app data.
        await TabletApp.Until(() => grid.VisibleRowCount == rows - 1);
        Assert.False(File.Exists(Path.Combine(Backoffice.AppData, WoFile)));
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task App_info_uploads_and_shows_the_log()
    {
        var main = await Start();
        var page = await Open<Pages.AppAbout>(main, "btnAppInfo");
        Assert.Contains("Versie", TabletApp.Get<Label>(page, "AppVersion").Text);
        Assert.Contains("Model:", TabletApp.Get<Label>(page, "DisplayDeviceLabel").Text);

        var show = await Open<Pages.ShowLogFile>(page, "btnShowFile");
        // The log viewer is bound to a LineRepository that must have loaded at least one line.
        Assert.True(((LineRepository)show.BindingContext).TextLineCount > 0);
        await TabletApp.Act(() => show.SendBackButtonPressed());
        await TabletApp.Until(() => TabletApp.Top == page);

        // Answers are taken in order: "Ja" confirms the log upload and "OK" dismisses the alert
        // that the log was deleted.
        TabletApp.Answers.Enqueue("Ja");
        TabletApp.Answers.Enqueue("OK");
        await Tap(page, "btnUploadLog");
        await TabletApp.Until(() => TabletApp.Alerts.Contains("Info: De Logfile is verwijderd."));
        // Exactly one uploaded log, named with the device id.
        Assert.Single(Directory.GetFiles(Path.Combine(Upload, "LogFiles"), $"MC01_{TORDAFENGlobal.DeviceID}_*_Log.txt"));
        await Tap(page, "btnOK");
        await TabletApp.Until(() => TabletApp.Top == main);
        Assert.True(TabletApp.Get<DXButton>(main, "btnAppInfo").IsEnabled);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Side_lists_and_web_page_open_from_the_menu()
    {
        var main = await Start();
        var abonnement = await Open<Pages.Abonnement>(main, "btnOpenWeb");
        Assert.Equal($"Abonnementen ({TORDAFENGlobal.tblAbonnement.Rows.Count})", TabletApp.Get<Label>(abonnement, "PageHeader").Text);
        await Tap(abonnement, "btnOK");
        await TabletApp.Until(() => TabletApp.Top == main);
        var klanten = await Open<Pages.Klanten>(main, "btnKlantenlijst");
        await Tap(klanten, "btnOK");
        await TabletApp.Until(() => TabletApp.Top == main);
        await Tap(main, "btnOpenRegisterWeb");
        Assert.Equal("https://www.tlokb.nl/register-gasverbrandingsinstallaties", Android.StandIn.Tablet.LastOpened);
        await Tap(main, "btnStoringsWerkorders");
        Assert.Contains(TabletApp.Alerts, a => a.Contains("nog niet operationeel"));
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Exit_saves_and_uploads_the_day_tables()
    {
        var main = await Start();
        var question = TabletApp.Get<DXPopup>(main, "PopUpJaNee");
        // The back button opens the exit question instead of leaving, and No closes it.
        await TabletApp.Act(() => main.SendBackButtonPressed());
        Assert.True(question.IsOpen);
        await Tap(main, "btnNo");
        Assert.False(question.IsOpen);

        File.Delete(Path.Combine(Upload, WoFile));
        // The change is made inside Act, so exiting must write it to the day's upload file.
        await TabletApp.Act(() => TORDAFENGlobal.tblWerkorders.Rows[0]["woWerkzaamheden"] = "Afsluittest");
        await Tap(main, "btExit");
        await Tap(main, "btnYes"); // Application.Quit: the in-process app has no handler that ends it
        Assert.Contains("Afsluittest", File.ReadAllText(Path.Combine(Upload, WoFile)));
        // Exiting removes the AppRunningFlag preference.
        Assert.False(Microsoft.Maui.Storage.Preferences.Default.ContainsKey("AppRunningFlag"));
    }

    [Fact]
    public void Exit_ends_the_app_in_the_host()
    {
        // This test does not go through Start, so it resets the backoffice fixture itself.
        Backoffice.Reset();
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TORDAFEN.Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true,
            Environment = { ["TORDAFEN_APPDATA"] = Path.Combine(Backoffice.AppData, "host"), ["TORDAFEN_SERVERCONFIGURL"] = Backoffice.ConfigUrl },
        };
        using var host = System.Diagnostics.Process.Start(start)!;
        var screen = host.StandardOutput.ReadToEndAsync();
        // Lines after Ja are never read when the app quits.
        host.StandardInput.Write("tap btExit\ntap btnYes\ntap btnSettings\n");
        host.StandardInput.Close();
        // A host that hangs is killed after 60 seconds; its exit code is then checked anyway.
        if (!host.WaitForExit(60_000)) host.Kill(true);
        Assert.Equal(0, host.ExitCode);
        Assert.Contains("Wil U de applicatie afsluiten?", screen.Result);
        // The missing echo of the third command shows the process ended before reading it.
        Assert.DoesNotContain("after: tap btnSettings", screen.Result);
        // The host's log, named after the device id, records the end of the application.
        Assert.Contains("Einde toepassing", File.ReadAllText(Path.Combine(Backoffice.AppData, "host", TORDAFENGlobal.DeviceID + "_Log.txt")));
    }

    [Fact]
    public async Task Sleep_saves_the_day_tables_and_resume_keeps_or_clears_them()
    {
        var main = await Start();
        // The last window is cast to IWindow so its lifecycle events can be raised directly.
        var window = (IWindow)Application.Current!.Windows[^1];
        File.Delete(Path.Combine(Upload, WoFile));
        await TabletApp.Act(() => TORDAFENGlobal.tblWerkorders.Rows[0]["woWerkzaamheden"] = "Slaaptest");
        // Deactivated then Stopped stands for the tablet going to sleep, which must save and
        // upload the day's tables.
        await TabletApp.Act(() => { window.Deactivated(); window.Stopped(); });
        Assert.Contains("Slaaptest", File.ReadAllText(Path.Combine(Upload, WoFile)));

        // Resuming on the same production day keeps the loaded tables.
        await TabletApp.Act(() => { window.Resumed(); window.Activated(); });
        Assert.NotEmpty(TORDAFENGlobal.tblWerkorders.Rows);
        // Moving the production date to yesterday between stop and resume makes the resume clear
        // the tables and drop dsWO.
        await TabletApp.Act(() => { window.Stopped(); TORDAFENGlobal.ProductieDatum = DateTime.Today.AddDays(-1); window.Resumed(); });
        Assert.Empty(TORDAFENGlobal.tblWerkorders.Rows);
        Assert.Null(TORDAFENGlobal.dsWO);
        Assert.Empty(TabletApp.Errors);
    }
}
