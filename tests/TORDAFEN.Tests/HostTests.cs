/*
 * Runs the example host as a separate dotnet process so that start-up paths ending in
 * Environment.Exit can be checked without ending the test run. Typed answers go in through
 * standard input, and the screen is read back from standard output and standard error. Each run
 * starts with an empty app data folder and gets its own ANDROID_ID and server config URL through
 * environment variables. The tests then check the exit code, the printed messages and the
 * registration file in the backoffice SFTP folder.
 */
using System.Diagnostics;

namespace TORDAFEN.Tests;

/// <summary>Start-up paths that end in Environment.Exit, run in the example host as a child process.</summary>
public class HostTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly reset
    /// backoffice fixture.
    /// </summary>
    public HostTests() => Backoffice.Reset();

    /// <summary>Runs the example host with a fresh app data folder and the given input; returns its exit code and screen.</summary>
    static (int Exit, string Screen) Host(string input, string androidId, string configUrl = Backoffice.ConfigUrl)
    {
        var appData = Path.Combine(Path.GetTempPath(), "tordafen-host-tests");
        // The shared temp folder is deleted recursively before each run, so nothing from an
        // earlier host run can satisfy the checks.
        if (Directory.Exists(appData)) Directory.Delete(appData, true);
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TORDAFEN.Example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            Environment = { ["ANDROID_ID"] = androidId, ["TORDAFEN_APPDATA"] = appData, ["TORDAFEN_SERVERCONFIGURL"] = configUrl },
        };
        using var host = Process.Start(start)!;
        // Both output streams start reading before any input is written, so a full pipe cannot
        // stall the child while the test waits on it.
        var screen = host.StandardOutput.ReadToEndAsync();
        var errors = host.StandardError.ReadToEndAsync();
        host.StandardInput.Write(input);
        // Closing standard input ends the answer script; the host gets no further input after the
        // given lines.
        host.StandardInput.Close();
        // After 60 seconds the whole process tree is killed and the test fails, showing whatever
        // the host had printed.
        if (!host.WaitForExit(60_000)) { host.Kill(true); Assert.Fail("The host did not exit: " + screen.Result); }
        return (host.ExitCode, screen.Result + errors.Result);
    }

    [Fact]
    public void Unregistered_tablet_sends_a_registration_request_and_a_second_start_finds_it_pending()
    {
        const string id = "0123456789abcdef";
        var reg = Path.Combine(Backoffice.Sftp, "devices", id + ".reg");
        File.Delete(reg);

        // "Ja" answers the registration question and "OK" dismisses the confirmation. The .reg
        // file then holds four lines: the id, then the manufacturer, model and name from
        // DeviceInfo.Current.
        var (exit, screen) = Host("Ja\nOK\n", id);
        Assert.Equal(0, exit);
        Assert.Contains("Deze Tablet is niet geregistreerd!", screen);
        Assert.Contains("Het registratieverzoek is verzonden.", screen);
        Assert.Equal([id, DeviceInfo.Current.Manufacturer, DeviceInfo.Current.Model, DeviceInfo.Current.Name], File.ReadAllLines(reg));

        (exit, screen) = Host("OK\n", id);
        Assert.Equal(0, exit);
        Assert.Contains($"Het registratieverzoek voor dit device ({id}) is al eerder verzonden maar nog niet afgehandeld.", screen);
    }

    [Fact]
    public void Without_settings_dat_the_app_says_so_and_exits()
    {
        // An empty device id and a config URL that points at a missing file make the configuration
        // fetch fail; the host shows message (2) and still exits with 0.
        var (exit, screen) = Host("OK\n", "", "http://127.0.0.1:8080/appdata/missing.dat");
        Assert.Equal(0, exit);
        Assert.Contains("De Server configuratie kon niet worden opgehaald! (2)", screen);
    }
}
