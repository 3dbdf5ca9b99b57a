using System.Diagnostics;
using Microsoft.Maui.Storage;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TORDAFEN.Tests;

/// <summary>
/// The stand-in back office (stubs/server) and a tablet with a fresh app data folder, as the tests share them.
/// </summary>
static class Backoffice
{
    public const string ConfigUrl = "http://127.0.0.1:8080/appdata/settings.dat";
    public static readonly string State = Environment.GetEnvironmentVariable("TORDAFEN_BACKOFFICE_DIR") ?? "/srv/tordafen-backoffice";
    public static string Sftp => Path.Combine(State, "chroot/SFTP");
    public static string HttpFolder => Path.Combine(State, "http");
    public static string Today => DateTime.Now.ToString("yyyyMMdd");
    public static readonly string Repo = FindRepo();
    public static readonly string AppData = Path.Combine(Path.GetTempPath(), "tordafen-tests");

    static Backoffice()
    {
        Environment.SetEnvironmentVariable("TORDAFEN_APPDATA", AppData);
        Android.StandIn.Tablet.Install();
    }

    static string FindRepo()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "test.sh"))) dir = dir.Parent!;
        return dir.FullName;
    }

    /// <summary>Seeds the back office anew, empties the tablet's app data and points the app at the local server.</summary>
    public static void Reset()
    {
        var p = Process.Start(new ProcessStartInfo("bash", $"{Repo}/stubs/server/server.sh reseed") { RedirectStandardOutput = true })!;
        p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
        foreach (var f in Directory.GetFiles(AppData, "*", SearchOption.AllDirectories))
            if (!f.EndsWith("preferences.json")) File.Delete(f);
        Preferences.Default.Set("ServerConfigURL", ConfigUrl);
        // A fresh start of the app: no day tables in memory yet.
        foreach (var f in typeof(TORDAFEN.Class.TORDAFENGlobal).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            if (f.FieldType == typeof(System.Data.DataTable) || f.FieldType == typeof(System.Data.DataSet)) f.SetValue(null, null);
    }

    /// <summary>Settings, SFTP folders and tablet configuration as the start-up reads them.</summary>
    public static void ReadConfiguration()
    {
        Assert.Equal(0, TORDAFENFunctionsHelpers.Get_Server_Config());
        Assert.True(TORDAFENFunctionsHelpers.Get_Tablet_Config());
    }
}
