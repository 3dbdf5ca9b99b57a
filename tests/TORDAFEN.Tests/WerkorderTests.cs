/*
 * Drives the work-order screens end to end through TabletApp. Most tests start the app on a reset
 * back office, open the order list from the main menu, and then act by tapping buttons and grid
 * rows or setting editor values. Grid values are read through Read so that they are taken on the
 * main thread, and other controls are read after Act has let the app settle. Results are checked
 * on screen, in the shared tblWerkorders table, and in files the app writes to or removes from the
 * back office's Sftp folders. An alert's answer is queued in TabletApp.Answers before the action
 * that raises that alert.
 */
using DevExpress.Maui.Core;
using DevExpress.Maui.Controls;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using TORDAFEN.Pages;
using TORDAFEN.Class;

namespace TORDAFEN.Tests;

/// <summary>
/// Start clears Alerts and Errors but not Answers, so each queued answer must be consumed by the
/// alert it is meant for, or it stays queued for a later alert.
/// </summary>
public class WerkorderTests
{
    /// <summary>
    /// Until is needed because the pushed list may not yet be on top when Act returns.
    /// </summary>
    static async Task<Werkorderlijst> OpenList()
    {
        var main = await TabletApp.Start();
        await TabletApp.Act(() => TabletApp.Get<DXButton>(main, "btnWerkorderLijst").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is Werkorderlijst);
        return (Werkorderlijst)TabletApp.Top;
    }

    /// <summary>Reads on the main thread, where the app's work runs.</summary>
    static async Task<T> Read<T>(Func<T> read)
    {
        // This default is only a placeholder; the awaited callback assigns the real value before
        // it is returned.
        T value = default!;
        await Android.StandIn.Tablet.RunOnMainThread(() => { value = read(); });
        return value;
    }

    [Fact]
    public async Task List_shows_the_orders_and_deletes_only_new_customers()
    {
        var list = await OpenList();
        var grid = TabletApp.Get<DataGridView>(list, "WOGridView");
        // The seeded back office gives four orders for today.
        Assert.Equal(4, await Read(() => grid.VisibleRowCount));
        // The trailing space is part of the address value the grid is expected to show.
        Assert.Equal("Kerkstraat 12 ", await Read(() => grid.GetCellValue(0, "KlantAdres")));
        Assert.Equal("3511 LX Utrecht", await Read(() => grid.GetCellValue(0, "KlantWPL")));
        // Row 1's name is expected in this colour; the completed order in the add-order test is
        // expected in #00CC00 instead.
        Assert.Equal(Color.FromArgb("#FF5458"), await Read(() => grid.GetCellAppearance(1, "KlantNaam").FontColor));

        // Row 0 is an existing customer, so selecting it enables edit but leaves delete disabled.
        await TabletApp.Act(() => grid.SendTap(0));
        Assert.True(TabletApp.Get<DXButton>(list, "btnEdit").IsEnabled);
        Assert.False(TabletApp.Get<DXButton>(list, "btnDelete").IsEnabled);
        await TabletApp.Act(() => grid.SendTap(2));
        // Row 2 has KlantID 0, and selecting it is what enables delete.
        Assert.Equal(0, await Read(() => grid.GetCellValue(2, "KlantID")));
        Assert.True(TabletApp.Get<DXButton>(list, "btnDelete").IsEnabled);
        // The confirmation alert raised by delete takes this answer; with an empty queue the alert
        // would get null and count as cancelled.
        TabletApp.Answers.Enqueue("Ja");
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnDelete").SendClicked());
        Assert.Equal(3, await Read(() => grid.VisibleRowCount));
        // After the delete no row is selected, so edit is disabled again.
        Assert.False(TabletApp.Get<DXButton>(list, "btnEdit").IsEnabled);

        Assert.False(TabletApp.Get<DXPopup>(list, "PopUpWaiting").IsOpen);
        // Deleting the upload first makes the existence and content checks below prove that this
        // run wrote it.
        var upload = Path.Combine(Backoffice.Sftp, "Upload", $"MC01_{Backoffice.Today}_WO.xml");
        File.Delete(upload);
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is not Werkorderlijst);
        // OK also writes a second file whose name is the upload's base name with _Kosten appended.
        Assert.True(File.Exists(Path.ChangeExtension(upload, null) + "_Kosten.xml"));
        // The deleted order's customer must be gone from the upload, while a kept order's customer
        // remains.
        Assert.DoesNotContain("R. Smit", File.ReadAllText(upload));
        Assert.Contains("J. Jansen", File.ReadAllText(upload));
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Reload_imports_a_new_storing_order_once()
    {
        var list = await OpenList();
        var grid = TabletApp.Get<DataGridView>(list, "WOGridView");
        var download = Path.Combine(Backoffice.Sftp, "Download");
        // An order already imported at start is offered again, next to a new order copied from it
        // with another id and customer name.
        var seeded = File.ReadAllText(Path.Combine(Backoffice.AppData, $"MC01_{Backoffice.Today}_SWO_40213.xml"));
        File.WriteAllText(Path.Combine(download, $"MC01_{Backoffice.Today}_SWO_40213.xml"), seeded);
        var nieuw = Path.Combine(download, $"MC01_{Backoffice.Today}_SWO_40300.xml");
        File.WriteAllText(nieuw, seeded.Replace("40213", "40300").Replace("M. Visser", "K. de Wit"));

        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnReload").SendClicked());
        // Reload runs behind PopUpWaiting, so its closing marks the end of the import.
        await TabletApp.Until(() => !TabletApp.Get<DXPopup>(list, "PopUpWaiting").IsOpen);

        // Four seeded rows plus only 40300: the order offered again must not add a row.
        Assert.Equal(5, await Read(() => grid.VisibleRowCount));
        Assert.Equal("K. de Wit", await Read(() => grid.GetCellValue(4, "KlantNaam")));
        // An imported file is removed from Download.
        Assert.False(File.Exists(nieuw));
        // Single also fails on duplicates, so this proves 40213 was not imported twice.
        Assert.Single(TORDAFENGlobal.tblWerkorders.Select("plnID = 40213"));
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task New_order_through_the_customer_list_is_saved_and_uploaded()
    {
        var list = await OpenList();
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnAdd").SendClicked());
        // Cancel in the type popup closes it without opening a page; a second Add reopens it.
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnPopUpCancel").SendClicked());
        Assert.False(TabletApp.Get<DXPopup>(list, "PopUpSelectType").IsOpen);
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnAdd").SendClicked());
        Assert.True(TabletApp.Get<DXPopup>(list, "PopUpSelectType").IsOpen);
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnStoringOnderhoud").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        var so1 = (SO_1)TabletApp.Top;
        // The title ends in TOEVOEGEN in add mode, and the next section stays disabled until the
        // customer section is saved.
        Assert.EndsWith("(TOEVOEGEN)", TabletApp.Get<Label>(so1, "PaginaTitel").Text);
        Assert.False(TabletApp.Get<DXButton>(so1, "btnToestelgegevens_2").IsEnabled);

        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnOK").SendClicked());
        // With no work description, OK only marks that field in error.
        Assert.True(TabletApp.Get<MultilineEdit>(so1, "woWerkzaamheden").HasError);
        TabletApp.Get<MultilineEdit>(so1, "woWerkzaamheden").Text = "Ketel lekt";
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnOK").SendClicked());
        Assert.True(TabletApp.Get<DXPopup>(so1, "PopUpOK").IsOpen);
        // Once the text is filled in, the missing customer data is reported in PopUpOK rather than
        // in an alert.
        Assert.Equal("De klantgegevens zijn niet ingevuld.", TabletApp.Get<Label>(so1, "lblPopUpOKText").Text);
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnPopUpOK").SendClicked());

        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnKlantgegevens_1").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SOKlantgegevens);
        var klant = (SOKlantgegevens)TabletApp.Top;
        // The end icon of the name field opens Klanten; the row chosen there fills the fields of
        // SOKlantgegevens.
        await TabletApp.Act(() => TabletApp.Get<TextEdit>(klant, "KlantNaam").RaiseEndIconClicked());
        await TabletApp.Until(() => TabletApp.Top is Klanten);
        var klanten = (Klanten)TabletApp.Top;
        var rows = TabletApp.Get<DataGridView>(klanten, "Klanten_DataGridView");
        Assert.Equal("06-34567890", await Read(() => rows.GetCellValue(2, "KlantTelNummer2")));
        await TabletApp.Act(() => rows.SendTap(1));
        await TabletApp.Act(() => TabletApp.Get<DXButton>(klanten, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SOKlantgegevens);
        Assert.Equal("Fam. de Boer", TabletApp.Get<TextEdit>(klant, "KlantNaam").Text);
        // The number is expected as digits only, although the customer grid shows numbers with a
        // dash.
        Assert.Equal("0623456789", TabletApp.Get<TextEdit>(klant, "KlantTelefoonnummer1").Text);
        await TabletApp.Act(() => TabletApp.Get<DXButton>(klant, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        // After the customer section is saved, the button x1 shows and the appliance section
        // unlocks.
        Assert.True(TabletApp.Get<DXButton>(so1, "x1").IsVisible);
        Assert.True(TabletApp.Get<DXButton>(so1, "btnToestelgegevens_2").IsEnabled);

        var upload = Path.Combine(Backoffice.Sftp, "Upload", $"MC01_{Backoffice.Today}_WO.xml");
        File.Delete(upload);
        // The answer is for the alert that OK on SO_1 raises before the order is saved.
        TabletApp.Answers.Enqueue("Ja");
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is Werkorderlijst);
        var row = TORDAFENGlobal.tblWerkorders.Select("KlantNaam = 'Fam. de Boer'").Single();
        // KlantID 102 comes from the customer picked in Klanten, so the link to that customer is
        // stored with the order.
        Assert.Equal(102, row["KlantID"]);
        Assert.True((bool)row["woGereed"]);
        Assert.Equal("Ketel lekt", row["woWerkzaamheden"]);
        // FormCompleteFlag holds one character per section; only the first is checked here.
        Assert.StartsWith("J", (string)row["FormCompleteFlag"]);
        Assert.Contains("Fam. de Boer", File.ReadAllText(upload));
        var grid = TabletApp.Get<DataGridView>(list, "WOGridView");
        Assert.Equal(5, await Read(() => grid.VisibleRowCount));
        // Row 4 is the new order, shown in the completed colour because woGereed was set.
        Assert.Equal(Color.FromArgb("#00CC00"), await Read(() => grid.GetCellAppearance(4, "KlantNaam").FontColor));

        await TabletApp.Act(() => grid.SendTap(4));
        TabletApp.Answers.Enqueue("Ja");
        await TabletApp.Act(() => TabletApp.Get<DXButton>(list, "btnEdit").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        // Editing a completed order raises an alert whose text is checked here; the queued answer
        // lets SO_1 open.
        Assert.Contains("Deze werkorder is al gereed gemeld.", TabletApp.Alerts[^1]);
        so1 = (SO_1)TabletApp.Top;
        Assert.EndsWith("(BEWERKEN)", TabletApp.Get<Label>(so1, "PaginaTitel").Text);
        Assert.True(TabletApp.Get<DXButton>(so1, "x1").IsVisible);
        // For this order only x1 shows, since its appliance section was never filled.
        Assert.False(TabletApp.Get<DXButton>(so1, "x2").IsVisible);
        Assert.Empty(TabletApp.Errors);
    }

    /// <summary>Opens the list, then SO_1 for the order in the given row (double tap).</summary>
    static async Task<SO_1> EditOrder(int row)
    {
        // A double tap opens SO_1 for the row directly, with no alert, unlike select plus btnEdit.
        var list = await OpenList();
        await TabletApp.Act(() => TabletApp.Get<DataGridView>(list, "WOGridView").SendDoubleTap(row));
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        return (SO_1)TabletApp.Top;
    }

    /// <summary>
    /// Taps a section button on SO_1 and waits until the page of type T is on top.
    /// </summary>
    static async Task<T> OpenSection<T>(SO_1 so1, string button) where T : Page
    {
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, button).SendClicked());
        await TabletApp.Until(() => TabletApp.Top is T);
        return (T)TabletApp.Top;
    }

    [Fact]
    public async Task Appliance_needs_a_plausible_build_year_and_placement_date()
    {
        var so1 = await EditOrder(0);
        Assert.EndsWith("(BEWERKEN)", TabletApp.Get<Label>(so1, "PaginaTitel").Text);
        // Row 0 is woID 1, opened in edit mode with its saved values shown.
        Assert.Equal("Jaarlijks onderhoud cv-ketel", TabletApp.Get<MultilineEdit>(so1, "woWerkzaamheden").Text);
        var toestel = await OpenSection<SOToestelgegevens>(so1, "btnToestelgegevens_2");
        var bouwjaar = TabletApp.Get<TextEdit>(toestel, "Bouwjaar");
        Assert.Equal("2016", bouwjaar.Text);
        Assert.Equal("Kombi Kompakt HRE 28/24", TabletApp.Get<ComboBoxEdit>(toestel, "TypeID").DisplayText);

        async Task Ok() => await TabletApp.Act(() => TabletApp.Get<DXButton>(toestel, "btnOK").SendClicked());
        bouwjaar.Text = "1965";
        await Ok();
        // 1965 is refused as a build year.
        Assert.True(bouwjaar.HasError);
        bouwjaar.Text = (DateTime.Now.Year + 1).ToString();
        await Ok();
        // Next year is refused with this message, so the check follows the current date.
        Assert.Equal("Het bouwjaar kan niet in de toekomst liggen!", bouwjaar.ErrorText);
        bouwjaar.Text = "2018";
        await Ok();
        var datum = TabletApp.Get<DateEdit>(toestel, "DatumGeplaatst1eIngebruikstelling");
        Assert.False(bouwjaar.HasError);
        // 2018 passes, but the empty placement date still keeps the page open.
        Assert.True(datum.HasError);
        Assert.Same(toestel, TabletApp.Top);

        // The brand cleared and chosen again offers its types again.
        var merk = TabletApp.Get<ComboBoxEdit>(toestel, "mrkID");
        var type = TabletApp.Get<ComboBoxEdit>(toestel, "TypeID");
        var gekozen = merk.SelectedValue;
        await TabletApp.Act(() => merk.SelectedValue = null);
        // Clearing the brand disables the type box; choosing it again re-enables it, and a type
        // must be picked again.
        Assert.False(type.IsEnabled);
        await TabletApp.Act(() => merk.SelectedValue = gekozen);
        Assert.True(type.IsEnabled);
        await TabletApp.Act(() => type.SelectedIndex = 0);

        // The date follows the build year of 2018 and lets OK close the page.
        datum.Date = new DateTime(2019, 1, 15);
        await Ok();
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        Assert.True(TabletApp.Get<DXButton>(so1, "x2").IsVisible);
        Assert.True(TabletApp.Get<DXButton>(so1, "btnOpstellingsruimte_3").IsEnabled);
        var row = TORDAFENGlobal.tblWerkorders.Select("woID = 1").Single();
        Assert.Equal(2018, row["Bouwjaar"]);
        // The flag's second character marks the appliance section as complete.
        Assert.Equal('J', ((string)row["FormCompleteFlag"])[1]);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Room_refuses_a_safe_answer_with_too_much_CO()
    {
        var so1 = await EditOrder(1);
        var ruimte = await OpenSection<SOOpstellingsruimte>(so1, "btnOpstellingsruimte_3");
        var veilig = TabletApp.Get<ComboBoxEdit>(ruimte, "Gemeten_CO_PPM_Bij_Vollast_Veilig");
        async Task Ok() => await TabletApp.Act(() => TabletApp.Get<DXButton>(ruimte, "btnOK").SendClicked());
        await Ok();
        // With nothing answered, the first OK flags both the safe choice and the dilution check.
        Assert.True(veilig.HasError);
        Assert.True(TabletApp.Get<ComboBoxEdit>(ruimte, "UitmondingVerdunningsfactorGecontroleerd").HasError);

        foreach (var name in new[] { "LuchtToeAfvoerOpeningenAanwezig", "OpstellingsruimteConformVoorschrift", "ToestelMontageConformVoorschrift", "RookAfv_LuchtToev_GecontroleerdEnOK" })
            TabletApp.Get<ComboBoxEdit>(ruimte, name).SelectedIndex = 0;
        // Index 2 of this check is stored as n.v.t., as the row check below shows.
        TabletApp.Get<ComboBoxEdit>(ruimte, "UitmondingVerdunningsfactorGecontroleerd").SelectedIndex = 2;
        var co = TabletApp.Get<NumericEdit>(ruimte, "Gemeten_CO_PPM_Bij_Vollast");
        co.Value = -3;
        // The CO editor clamps a negative value to 0 and accepts 12.
        Assert.Equal(0m, co.Value);
        co.Value = 12;
        Assert.Equal(12m, co.Value);
        co.Value = 5;
        veilig.SelectedIndex = 0;
        await Ok();
        // With 5 ppm, index 0 of the safe choice is refused with this message.
        Assert.Equal("PPM CO is te hoog!", veilig.ErrorText);
        Assert.True(veilig.HasError);

        veilig.SelectedIndex = 1;
        await Ok();
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        Assert.True(TabletApp.Get<DXButton>(so1, "x3").IsVisible);
        var row = TORDAFENGlobal.tblWerkorders.Select("woID = 2").Single();
        // Index 1 is stored as Nee, and together with 5 ppm it is accepted.
        Assert.Equal("Nee", row["GemetenCOPPMBijVollastVeilig"]);
        Assert.Equal("n.v.t.", row["UitmondingVerdunningsfactorGecontroleerd"]);
        // The measurement is stored as a decimal.
        Assert.Equal(5m, row["GemetenCOPPMBijVollast"]);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Model_saves_an_empty_measurement_and_reloads_an_unanswered_check()
    {
        await TabletApp.Start();
        // reloaded is created before recordID is set, so its Load reads record 3 only if Load uses
        // recordID at call time, which the later checks rely on.
        var reloaded = new Model.OnderhoudStoringModel();
        await TabletApp.Act(() =>
        {
            // The model reads the global recordID, so it is set before the record is created and
            // loaded, and all of it runs on the main thread.
            TORDAFENGlobal.recordID = 3;
            var record = new Model.OnderhoudStoringModel();
            Assert.True(record.Load());
            record.GemetenCOPPMBijVollast = null;
            record.LuchtToeAfvoerOpeningenAanwezig = 1;
            record.Save("WerkorderTests");
            Assert.True(reloaded.Load());
        });
        var row = TORDAFENGlobal.tblWerkorders.Select("woID = 3").Single();
        // A null measurement is saved as DBNull rather than as 0.
        Assert.Equal(DBNull.Value, row["GemetenCOPPMBijVollast"]);
        Assert.Equal("?", row["OpstellingsruimteConformVoorschrift"]);
        // An unanswered check is stored as "?" and loaded back as -1, while the answer 1
        // round-trips unchanged.
        Assert.Equal(-1, reloaded.OpstellingsruimteConformVoorschrift);
        Assert.Equal(1, reloaded.LuchtToeAfvoerOpeningenAanwezig);
        Assert.Equal("Onderhoud geiser, nieuwe klant", reloaded.woWerkzaamheden);
    }
}
