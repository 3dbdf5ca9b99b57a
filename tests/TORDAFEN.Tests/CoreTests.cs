using Microsoft.Maui.Storage;
using TORDAFEN.Class;

namespace TORDAFEN.Tests;

public class CoreTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test, including
    /// the default ServerConfigURL being set again.
    /// </summary>
    public CoreTests() => Backoffice.Reset();

    [Fact]
    public void Server_configuration_comes_from_settings_dat()
    {
        // A result of 0 means the settings were read. The asserts below expect the host, port 2222
        // and device folder that the seeded settings.dat holds.
        Assert.Equal(0, TORDAFENFunctionsHelpers.Get_Server_Config());
        Assert.Equal("127.0.0.1", TORDAFENGlobal.ServerNaam);
        Assert.Equal(2222, TORDAFENGlobal.Poort);
        Assert.Equal("/SFTP/devices", TORDAFENGlobal.SettingsRow["DeviceFolder"]);
    }

    [Fact]
    public void Settings_dat_with_the_wrong_line_count_is_refused()
    {
        var lines = File.ReadAllLines(Path.Combine(Backoffice.HttpFolder, "appdata/settings.dat"));
        // Serves only the first seven lines, a count Get_Server_Config refuses with code 2.
        File.WriteAllLines(Path.Combine(Backoffice.HttpFolder, "appdata/short.dat"), lines.Take(7));
        // This overrides the URL for this test only, because the next Reset points it back at
        // settings.dat.
        Preferences.Default.Set("ServerConfigURL", "http://127.0.0.1:8080/appdata/short.dat");
        Assert.Equal(2, TORDAFENFunctionsHelpers.Get_Server_Config());
    }

    [Fact]
    public void Sftp_server_check_follows_the_password()
    {
        // The return value is ignored. The call is needed only to fill ServerNaam, Poort, Timeout
        // and the login for the checks below.
        TORDAFENFunctionsHelpers.Get_Server_Config();
        Assert.True(TORDAFENFunctionsHelpers.SFTPServerAvailable(TORDAFENGlobal.ServerNaam, TORDAFENGlobal.Poort, TORDAFENGlobal.Timeout, TORDAFENGlobal.Usernaam, TORDAFENGlobal.Wachtwoord, "/SFTP/Download"));
        // Same server and folder with the wrong password "fout": the test requires false, not an
        // exception.
        Assert.False(TORDAFENFunctionsHelpers.SFTPServerAvailable(TORDAFENGlobal.ServerNaam, TORDAFENGlobal.Poort, TORDAFENGlobal.Timeout, TORDAFENGlobal.Usernaam, "fout", "/SFTP/Download"));
    }

    [Fact]
    public void Tablet_configuration_is_read_from_the_device_folder()
    {
        Backoffice.ReadConfiguration();
        Assert.Equal("MC01", TORDAFENGlobal.MonteurCode);
        Assert.Equal("Pieter de Vries", TORDAFENGlobal.MonteurNaam);
        Assert.Equal("/SFTP/Download", TORDAFENGlobal.DownloadFolder);
        Assert.Equal("63840117", TORDAFENGlobal.SerienummerMeetinstrument);
    }

    [Fact]
    public void InitDag_loads_the_reference_lists_and_todays_orders_and_imports_the_SWO_order()
    {
        Backoffice.ReadConfiguration();
        // Single fails the test unless the seeded Download folder holds exactly one SWO file for
        // MC01 today. The part at index 3 of the name is the plan ID, so
        // MC01_<yyyyMMdd>_SWO_123.xml gives 123.
        var swo = Directory.GetFiles(Path.Combine(Backoffice.Sftp, "Download"), $"MC01_{Backoffice.Today}_SWO_*.xml").Single();

        Assert.True(TORDAFENFunctionsHelpers.InitDag());

        // The table name is the failure message, so it says which reference list came out empty.
        foreach (var table in new[] { TORDAFENGlobal.tblMerken, TORDAFENGlobal.tblMerkType, TORDAFENGlobal.tblArtikelen, TORDAFENGlobal.tblBetaalwijze, TORDAFENGlobal.tblVerzendwijze, TORDAFENGlobal.tblwoSoort, TORDAFENGlobal.tblAbonnement, TORDAFENGlobal.tblKlanten, TORDAFENGlobal.tblWerkorderKosten })
            Assert.True(table.Rows.Count > 0, table.TableName);
        // Same instance, not a copy, so edits to tblWerkorders are edits to dsWO.
        Assert.Same(TORDAFENGlobal.tblWerkorders, TORDAFENGlobal.dsWO.Tables["Werkorders"]);
        Assert.Equal(4, TORDAFENGlobal.tblWerkorders.Rows.Count);
        // Exactly one row with the SWO plan ID: the order was imported once, not duplicated.
        Assert.Single(TORDAFENGlobal.tblWerkorders.Select("plnID = " + Path.GetFileNameWithoutExtension(swo).Split('_')[3]));
        // Importing removes the SWO file from the server's Download folder.
        Assert.False(File.Exists(swo));
    }

    [Fact]
    public void Day_tables_are_saved_locally_and_uploaded()
    {
        Backoffice.ReadConfiguration();
        TORDAFENFunctionsHelpers.InitDag();
        // A distinctive text that can be found in both written files.
        TORDAFENGlobal.tblWerkorders.Rows[0]["woWerkzaamheden"] = "Ketel gereinigd";

        // The file name is built from the monteur code and the date passed, giving
        // MC01_<yyyyMMdd>_WO.xml both in app data and in SFTP Upload.
        Assert.True(TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(DateTime.Today));

        var name = $"MC01_{Backoffice.Today}_WO.xml";
        Assert.Contains("Ketel gereinigd", File.ReadAllText(Path.Combine(Backoffice.AppData, name)));
        Assert.Contains("Ketel gereinigd", File.ReadAllText(Path.Combine(Backoffice.Sftp, "Upload", name)));
    }

    [Fact]
    public void InitDag_stops_when_a_reference_list_cannot_be_defined()
    {
        Backoffice.ReadConfiguration();
        // Without this schema the wosoort list cannot be defined.
        File.Delete(Path.Combine(Backoffice.Sftp, "Download/xsd/MC01_wosoort.xsd"));

        Assert.False(TORDAFENFunctionsHelpers.InitDag());
        // Reset nulled dsWO, so null here shows InitDag stopped before assigning a dataset.
        Assert.Null(TORDAFENGlobal.dsWO);
        Assert.False(File.Exists(Path.Combine(Backoffice.AppData, $"MC01_{Backoffice.Today}_WO.xml")));
    }

    [Fact]
    public void A_new_day_sends_the_last_days_files_and_keeps_them_when_sending_fails()
    {
        var gisteren = DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
        string[] names = { $"MC01_{gisteren}_WO.xml", $"MC01_{gisteren}_WO_Kosten.xml", $"MC01_{gisteren}_WO_Fotos.xml" };
        // The failing pass runs first. The Reset inside the loop gives each pass a clean server
        // and app data, so the second pass does not see files left by the first.
        foreach (var fails in new[] { true, false })
        {
            Backoffice.Reset();
            Backoffice.ReadConfiguration();
            // Yesterday's three day files as leftovers, each with an empty dataset as its body.
            foreach (var name in names) File.WriteAllText(Path.Combine(Backoffice.AppData, name), "<NewDataSet />");
            // Set after ReadConfiguration, which would otherwise overwrite it. The server has no
            // such folder, so sending fails.
            if (fails) TORDAFENGlobal.UploadFolder = "/SFTP/Nergens";

            // A failed send does not stop the new day: InitDag still succeeds and loads the four
            // orders.
            Assert.True(TORDAFENFunctionsHelpers.InitDag());

            Assert.Equal(4, TORDAFENGlobal.tblWerkorders.Rows.Count);
            foreach (var name in names)
            {
                // fails = true: the files stay local and none reach Upload. fails = false: each
                // file is gone locally and present in Upload.
                Assert.Equal(fails, File.Exists(Path.Combine(Backoffice.AppData, name)));
                Assert.Equal(!fails, File.Exists(Path.Combine(Backoffice.Sftp, "Upload", name)));
            }
        }
    }

    [Fact]
    public void Cleanup_sends_earlier_days_orders_and_keeps_todays_and_changed_ones()
    {
        Backoffice.ReadConfiguration();
        string Local(string name) => Path.Combine(Backoffice.AppData, name);
        string Upload(string name) => Path.Combine(Backoffice.Sftp, "Upload", name);
        var gisteren = DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
        var eerder = DateTime.Today.AddDays(-2).ToString("yyyyMMdd");
        // Not on the server: the earlier day's file is sent and removed, today's stays.
        File.WriteAllText(Local($"MC01_{gisteren}_WO.xml"), "<NewDataSet />");
        // Today's file must stay on the tablet and must not be uploaded, even though it is not on
        // the server.
        File.WriteAllText(Local($"MC01_{Backoffice.Today}_WO_Fotos.xml"), "<NewDataSet />");
        // On the server: an unchanged copy is removed; one that differs in size, or that the office
        // wrote a minute after the tablet's copy, stays.
        var time = DateTime.Today.AddHours(7);
        // Writes a local copy and a server Download copy with the same time, shifted on the server
        // by serverLater seconds.
        void OnBoth(string name, string local, string server, int serverLater)
        {
            File.WriteAllText(Local(name), local);
            File.WriteAllText(Path.Combine(Backoffice.Sftp, "Download", name), server);
            File.SetLastWriteTime(Local(name), time);
            File.SetLastWriteTime(Path.Combine(Backoffice.Sftp, "Download", name), time.AddSeconds(serverLater));
        }
        // Same size and same time: the local copy counts as unchanged and is removed.
        OnBoth($"MC01_{eerder}_WO.xml", "<NewDataSet />", "<NewDataSet />", 0);
        // The local body is longer, so the sizes differ and the local copy is kept.
        OnBoth($"MC01_{eerder}_WO_Kosten.xml", "<NewDataSet><Kosten /></NewDataSet>", "<NewDataSet />", 0);
        // Same content but 61 s later on the server, which is more than a minute, so the local
        // copy is kept.
        OnBoth($"MC01_{eerder}_WO_Fotos.xml", "<NewDataSet />", "<NewDataSet />", 61);

        TORDAFENFunctionsHelpers.CleanUpTabletFiles();

        Assert.False(File.Exists(Local($"MC01_{gisteren}_WO.xml")));
        Assert.True(File.Exists(Upload($"MC01_{gisteren}_WO.xml")));
        Assert.True(File.Exists(Local($"MC01_{Backoffice.Today}_WO_Fotos.xml")));
        Assert.False(File.Exists(Upload($"MC01_{Backoffice.Today}_WO_Fotos.xml")));
        Assert.False(File.Exists(Local($"MC01_{eerder}_WO.xml")));
        Assert.True(File.Exists(Local($"MC01_{eerder}_WO_Kosten.xml")));
        Assert.True(File.Exists(Local($"MC01_{eerder}_WO_Fotos.xml")));
    }
}
