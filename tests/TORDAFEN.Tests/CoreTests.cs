using Microsoft.Maui.Storage;
using TORDAFEN.Class;

namespace TORDAFEN.Tests;

public class CoreTests
{
    public CoreTests() => Backoffice.Reset();

    [Fact]
    public void Server_configuration_comes_from_settings_dat()
    {
        Assert.Equal(0, TORDAFENFunctionsHelpers.Get_Server_Config());
        Assert.Equal("127.0.0.1", TORDAFENGlobal.ServerNaam);
        Assert.Equal(2222, TORDAFENGlobal.Poort);
        Assert.Equal("/SFTP/devices", TORDAFENGlobal.SettingsRow["DeviceFolder"]);
    }

    [Fact]
    public void Settings_dat_with_the_wrong_line_count_is_refused()
    {
        var lines = File.ReadAllLines(Path.Combine(Backoffice.HttpFolder, "appdata/settings.dat"));
        File.WriteAllLines(Path.Combine(Backoffice.HttpFolder, "appdata/short.dat"), lines.Take(7));
        Preferences.Default.Set("ServerConfigURL", "http://127.0.0.1:8080/appdata/short.dat");
        Assert.Equal(2, TORDAFENFunctionsHelpers.Get_Server_Config());
    }

    [Fact]
    public void Sftp_server_check_follows_the_password()
    {
        TORDAFENFunctionsHelpers.Get_Server_Config();
        Assert.True(TORDAFENFunctionsHelpers.SFTPServerAvailable(TORDAFENGlobal.ServerNaam, TORDAFENGlobal.Poort, TORDAFENGlobal.Timeout, TORDAFENGlobal.Usernaam, TORDAFENGlobal.Wachtwoord, "/SFTP/Download"));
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
        var swo = Directory.GetFiles(Path.Combine(Backoffice.Sftp, "Download"), $"MC01_{Backoffice.Today}_SWO_*.xml").Single();

        Assert.True(TORDAFENFunctionsHelpers.InitDag());

        foreach (var table in new[] { TORDAFENGlobal.tblMerken, TORDAFENGlobal.tblMerkType, TORDAFENGlobal.tblArtikelen, TORDAFENGlobal.tblBetaalwijze, TORDAFENGlobal.tblVerzendwijze, TORDAFENGlobal.tblwoSoort, TORDAFENGlobal.tblAbonnement, TORDAFENGlobal.tblKlanten, TORDAFENGlobal.tblWerkorderKosten })
            Assert.True(table.Rows.Count > 0, table.TableName);
        Assert.Same(TORDAFENGlobal.tblWerkorders, TORDAFENGlobal.dsWO.Tables["Werkorders"]);
        Assert.Equal(4, TORDAFENGlobal.tblWerkorders.Rows.Count);
        Assert.Single(TORDAFENGlobal.tblWerkorders.Select("plnID = " + Path.GetFileNameWithoutExtension(swo).Split('_')[3]));
        Assert.False(File.Exists(swo));
    }

    [Fact]
    public void Day_tables_are_saved_locally_and_uploaded()
    {
        Backoffice.ReadConfiguration();
        TORDAFENFunctionsHelpers.InitDag();
        TORDAFENGlobal.tblWerkorders.Rows[0]["woWerkzaamheden"] = "Ketel gereinigd";

        Assert.True(TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(DateTime.Today));

        var name = $"MC01_{Backoffice.Today}_WO.xml";
        Assert.Contains("Ketel gereinigd", File.ReadAllText(Path.Combine(Backoffice.AppData, name)));
        Assert.Contains("Ketel gereinigd", File.ReadAllText(Path.Combine(Backoffice.Sftp, "Upload", name)));
    }
}
