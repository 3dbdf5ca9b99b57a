/*
 * Starts the app through TabletApp and checks the main page's controls, read by field name, and
 * that no unhandled exception was recorded.
 */
using TORDAFEN.Class;

namespace TORDAFEN.Tests;

public class StartTests
{
    [Fact]
    public async Task Registered_tablet_starts_on_the_main_menu()
    {
        var main = await TabletApp.Start();

        var werkorders = TabletApp.Get<DevExpress.Maui.Core.DXButton>(main, "btnWerkorderLijst");
        Assert.Contains(DateTime.Today.ToString("dd-MM-yyyy"), (string)werkorders.Content);
        // The expected count comes live from tblWerkorders, so it follows whatever the seeded back
        // office loaded.
        Assert.Contains($"({TORDAFENGlobal.tblWerkorders.Rows.Count})", (string)werkorders.Content);
        Assert.True(werkorders.IsEnabled);
        Assert.Equal("Pieter de Vries", TabletApp.Get<Label>(main, "lblMonteur").Text);
        Assert.Empty(TabletApp.Errors);
    }
}
