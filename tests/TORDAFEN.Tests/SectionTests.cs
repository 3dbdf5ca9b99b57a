/*
 * Checks SO_1's form sections through the running app: gas appliance, adjustment, final check,
 * materials and work with its price list, and the cost lines of a new order. Most tests open a
 * seeded order (woID 2 by default) from the work-order list, tap a section button, fill DevExpress
 * editors inside Act and press OK. They then check either the validation flags on the page or the
 * values saved in the order row found through TORDAFENGlobal.recordID. OkAndBack ends a section:
 * it requires a return to SO_1, a visible tick and no recorded errors. Cost lines are read back
 * from tblWerkorderKosten for the current order.
 */
using System.Data;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;
using TORDAFEN.Pages;

namespace TORDAFEN.Tests;

public class SectionTests
{
    /// <summary>Starts the app, opens the work-order list and the order (seeded woID 2: two cost lines) in SO_1.</summary>
    static async Task<SO_1> OpenOrder(int woID = 2)
    {
        var main = await TabletApp.Start();
        await TabletApp.Act(() => TabletApp.Get<DXButton>(main, "btnWerkorderLijst").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is Werkorderlijst);
        var list = TabletApp.Get<DataGridView>(TabletApp.Top, "WOGridView");
        // Single throws unless exactly one visible row carries the woID, so the seed must list
        // each order once.
        await TabletApp.Act(() => list.SendDoubleTap(Enumerable.Range(0, list.VisibleRowCount).Single(h => (int)list.GetCellValue(h, "woID")! == woID)));
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        return (SO_1)TabletApp.Top;
    }

    /// <summary>Taps SO_1's section button and returns the section page it opens.</summary>
    static async Task<T> OpenSection<T>(SO_1 so1, string button) where T : Page
    {
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, button).SendClicked());
        // The click may push the page later, so the test waits until the expected type is on top
        // before casting.
        await TabletApp.Until(() => TabletApp.Top is T);
        return (T)TabletApp.Top;
    }

    /// <summary>
    /// Looks the control up on whatever page is on top at the moment of the call, so after
    /// navigation it finds controls on the new page.
    /// </summary>
    static T Get<T>(string name) => TabletApp.Get<T>(TabletApp.Top, name);

    /// <summary>
    /// Re-read on every access using the current recordID, so after a save it shows the stored
    /// values. Indexing [0] throws when no row matches.
    /// </summary>
    static DataRow Order => TORDAFENGlobal.tblWerkorders.Select("woID = " + TORDAFENGlobal.recordID)[0];

    static async Task OkAndBack(SO_1 so1, string tick)
    {
        await TabletApp.Act(() => Get<DXButton>("btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top == so1);
        // tick names the section's marker button on SO_1, such as x4 or x7, which OK must make
        // visible.
        Assert.True(TabletApp.Get<DXButton>(so1, tick).IsVisible);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task Gas_appliance_saves_the_pressure_drop_and_answers()
    {
        var so1 = await OpenOrder();
        await OpenSection<SOGasverbrandingstoestel>(so1, "btnGasverbrandingstoestel_4");
        await TabletApp.Act(() =>
        {
            // Clearing the required pressure value makes OK refuse: the editor gets its error flag
            // and the section stays open.
            Get<NumericEdit>("DrukvalBinneninstMbar3Min").Value = null;
            Get<DXButton>("btnOK").SendClicked();
        });
        Assert.True(Get<NumericEdit>("DrukvalBinneninstMbar3Min").HasError);

        await TabletApp.Act(() =>
        {
            Get<NumericEdit>("DrukvalBinneninstMbar3Min").Value = 0.4m;
            // Index 0 is saved as "Ja" and index 2 as "n.v.t."; the remark's trailing space must
            // be trimmed when it is stored.
            Get<ComboBoxEdit>("GasdichtheidBinneninstVoldoet").SelectedIndex = 0;
            Get<ComboBoxEdit>("GasleidingGecontroleerd").SelectedIndex = 2;
            Get<MultilineEdit>("OpmerkingControleGasBinnenInst").Text = "Leiding in orde ";
        });
        await OkAndBack(so1, "x4");
        Assert.Equal(0.4m, Order["DrukvalBinneninstMbar3Min"]);
        // The combo answers are stored as their display text, not as their index.
        Assert.Equal(new object[] { "Ja", "n.v.t." }, new[] { Order["GasdichtheidBinneninstVoldoet"], Order["GasleidingGecontroleerd"] });
        Assert.Equal("Leiding in orde", Order["OpmerkingControleGasBinnenInst"]);
        // The character at the gas appliance position of FormCompleteFlag becomes 'J' after a
        // valid OK.
        Assert.Equal('J', ((string)Order["FormCompleteFlag"])[(int)TORDAFENGlobal.Enum_FormFlagPosition.Gasverbrandingstoestel]);

        // Reopened it shows the saved values; Annuleren asks and closes.
        await OpenSection<SOGasverbrandingstoestel>(so1, "btnGasverbrandingstoestel_4");
        Assert.Equal(0.4m, Get<NumericEdit>("DrukvalBinneninstMbar3Min").Value);
        Assert.Equal(2, Get<ComboBoxEdit>("GasleidingGecontroleerd").SelectedIndex);
        // Annuleren asks for confirmation, and the queued "Ja" lets the section close.
        TabletApp.Answers.Enqueue("Ja");
        await TabletApp.Act(() => Get<DXButton>("btnCancel").SendClicked());
        await TabletApp.Until(() => TabletApp.Top == so1);
    }

    /// <summary>
    /// The order matters: value 10 + i is written by index, and the expected arrays follow this
    /// list.
    /// </summary>
    static readonly string[] Measurements = { "O2PercentageVollast", "CO2PercentageVollast", "COPPMVollast", "O2PercentageLaaglast",
        "CO2PercentageLaaglast", "COPPMLaaglast", "BranderdrukmBarVollast", "BranderdrukmBarLaaglast" };
    static readonly string[] AdjustmentAnswers = { "AfregelwaardenVoldoenVoorschriftFabrikant", "COwaardenInRookgasVoldoenWettelijkeEisen",
        "WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt", "OnderdrukInRookgasafvoerIsVoldoende" };

    [Fact]
    public async Task Adjustment_checks_the_ranges_and_saves_the_twelve_values()
    {
        var so1 = await OpenOrder();
        await OpenSection<SOAfstellingGasverbrandingstoestel>(so1, "btnAfstelling_5");
        await TabletApp.Act(() =>
        {
            // Gives 10 to O2PercentageVollast, 11 to CO2PercentageVollast and so on up to 17 for
            // BranderdrukmBarLaaglast, before four of them are overridden below.
            for (int i = 0; i < Measurements.Length; i++) Get<NumericEdit>(Measurements[i]).Value = 10m + i;
            foreach (var answer in AdjustmentAnswers) Get<ComboBoxEdit>(answer).SelectedIndex = 1;
            // 100.1, -100.1 and -1000.1 lie just past 100, -100 and -1000, which the second pass
            // shows are accepted; a null value is missing.
            Get<NumericEdit>("O2PercentageVollast").Value = 100.1m;
            Get<NumericEdit>("CO2PercentageLaaglast").Value = -100.1m;
            Get<NumericEdit>("COPPMVollast").Value = -1000.1m;
            Get<NumericEdit>("BranderdrukmBarLaaglast").Value = null;
            // Index -1 means no answer, which must raise the combo's error.
            Get<ComboBoxEdit>("OnderdrukInRookgasafvoerIsVoldoende").SelectedIndex = -1;
            Get<DXButton>("btnOK").SendClicked();
        });
        // The expected names follow the order of Measurements, which lists COPPMVollast before
        // CO2PercentageLaaglast.
        Assert.Equal(new[] { "O2PercentageVollast", "COPPMVollast", "CO2PercentageLaaglast", "BranderdrukmBarLaaglast" },
            Measurements.Where(m => Get<NumericEdit>(m).HasError).ToArray());
        Assert.True(Get<ComboBoxEdit>("OnderdrukInRookgasafvoerIsVoldoende").HasError);
        Assert.IsType<SOAfstellingGasverbrandingstoestel>(TabletApp.Top);

        await TabletApp.Act(() =>
        {
            Get<NumericEdit>("O2PercentageVollast").Value = 100m;
            Get<NumericEdit>("CO2PercentageLaaglast").Value = -100m;
            Get<NumericEdit>("COPPMVollast").Value = -1000m;
            Get<NumericEdit>("BranderdrukmBarLaaglast").Value = 17m;
            Get<ComboBoxEdit>("OnderdrukInRookgasafvoerIsVoldoende").SelectedIndex = 2;
        });
        await OkAndBack(so1, "x5");
        // Traced values: 100 (overridden), 11, -1000 (overridden), 13, -100 (overridden), 15, 16
        // and 17 (set in the second pass).
        Assert.Equal(new object[] { 100m, 11m, -1000m, 13m, -100m, 15m, 16m, 17m }, Measurements.Select(m => Order[m]).ToArray());
        // Index 1 is saved as "Nee" for the first three answers, and index 2 as "n.v.t." for the
        // last.
        Assert.Equal(new object[] { "Nee", "Nee", "Nee", "n.v.t." }, AdjustmentAnswers.Select(a => Order[a]).ToArray());
    }

    static readonly string[] FinalAnswers = { "COMelderCorrectGeplaatst", "COMelderGeadviseerd", "GasdichtheidBinneninstVoldoetEindControle",
        "OnderhoudskrtRptBGstellingAangebracht", "GebrHandlAanwInstructieGegeven", "OntbrekenHandleidingGemeld", "InstallatieGoedgekeurd" };

    [Fact]
    public async Task Final_check_requires_every_answer_and_saves_them()
    {
        var so1 = await OpenOrder();
        await OpenSection<SOEindcontroleNaWerkzaamheden>(so1, "btnEindcontrole_6");
        await TabletApp.Act(() =>
        {
            // Every answer left unselected must be flagged in one OK, not just the first one
            // found.
            Get<ComboBoxEdit>("GemetenCOWaardeEindcontroleLager5PPM").SelectedIndex = -1;
            foreach (var answer in FinalAnswers) Get<ComboBoxEdit>(answer).SelectedIndex = -1;
            Get<DXButton>("btnOK").SendClicked();
        });
        Assert.True(Get<ComboBoxEdit>("GemetenCOWaardeEindcontroleLager5PPM").HasError);
        Assert.All(FinalAnswers, a => Assert.True(Get<ComboBoxEdit>(a).HasError, a));

        await TabletApp.Act(() =>
        {
            Get<NumericEdit>("GemetenCOWaardePPMEindcontrole").Value = 2m;
            Get<ComboBoxEdit>("GemetenCOWaardeEindcontroleLager5PPM").SelectedIndex = 0;
            // i % 3 cycles through 0, 1 and 2 ("Ja", "Nee", "n.v.t."), which gives the seven
            // values checked below.
            for (int i = 0; i < FinalAnswers.Length; i++) Get<ComboBoxEdit>(FinalAnswers[i]).SelectedIndex = i % 3;
            // The last answer, at index 6 (6 % 3 = 0), is cleared again so that it is the only
            // remaining error.
            Get<ComboBoxEdit>("InstallatieGoedgekeurd").SelectedIndex = -1;
            Get<MultilineEdit>("OpmerkingenEindControle").Text = "CO-melder geadviseerd";
            Get<DXButton>("btnOK").SendClicked();
        });
        Assert.Equal(new[] { "InstallatieGoedgekeurd" }, FinalAnswers.Where(a => Get<ComboBoxEdit>(a).HasError).ToArray());

        // Index 0 makes the last answer "Ja", matching the final entry of the expected array.
        await TabletApp.Act(() => Get<ComboBoxEdit>("InstallatieGoedgekeurd").SelectedIndex = 0);
        await OkAndBack(so1, "x6");
        Assert.Equal(2m, Order["GemetenCOWaardePPMEindcontrole"]);
        Assert.Equal("Ja", Order["GemetenCOWaardeEindcontroleLager5PPM"]);
        Assert.Equal(new object[] { "Ja", "Nee", "n.v.t.", "Ja", "Nee", "n.v.t.", "Ja" }, FinalAnswers.Select(a => Order[a]).ToArray());
        Assert.Equal("CO-melder geadviseerd", Order["OpmerkingenEindControle"]);
    }

    /// <summary>
    /// Sorted by ID, so Last() returns the line with the highest ID.
    /// </summary>
    static DataRow[] CostLines => TORDAFENGlobal.tblWerkorderKosten.Select("WOID = " + TORDAFENGlobal.recordID, "ID");

    [Fact]
    public async Task Materials_and_work_adds_edits_and_deletes_the_order_cost_lines()
    {
        var so1 = await OpenOrder();
        await OpenSection<SOMaterialenEnWerkzaamheden>(so1, "btnMaterailenEnWerkzaamheden_7");
        var grid = Get<DataGridView>("WO_WZH_MAT_DataGridView");
        int seeded = CostLines.Length;
        Assert.True(seeded > 0);
        // The grid shows exactly the order's cost lines from the table.
        Assert.Equal(seeded, grid.VisibleRowCount);

        // A new line: the description is required, Totaal = Aantal x Bedrag.
        await TabletApp.Act(() =>
        {
            Get<DXButton>("btnAdd_MAT").SendClicked();
            // Totaal is derived on save: 3 x 12.5 = 37.5.
            Get<NumericEdit>("edtAantal").Value = 3m;
            Get<NumericEdit>("edtStukprijs").Value = 12.5m;
            Get<TextEdit>("edtOmschrijving").Text = "Expansievat";
            Get<DXButton>("btnCloseWZHMATPopUp").SendClicked();
        });
        Assert.Equal(37.5m, CostLines.Single(r => (string)r["Omschrijving"] == "Expansievat")["Totaal"]);

        // Add after tapping a row starts a new line; Edit changes the tapped one.
        int handle = Enumerable.Range(0, grid.VisibleRowCount).Single(h => (string)grid.GetCellValue(h, "Omschrijving")! == "Expansievat");
        await TabletApp.Act(() =>
        {
            // After a row has been tapped, Add must still open an empty line; closing it with no
            // description raises the description error.
            grid.SendTap(handle);
            Get<DXButton>("btnAdd_MAT").SendClicked();
            Get<DXButton>("btnCloseWZHMATPopUp").SendClicked();
        });
        Assert.True(Get<TextEdit>("edtOmschrijving").HasError);
        await TabletApp.Act(() =>
        {
            Get<TextEdit>("edtOmschrijving").Text = "Arbeidsloon";
            Get<NumericEdit>("edtAantal").Value = 2m;
            Get<NumericEdit>("edtStukprijs").Value = 60m;
            Get<DXButton>("btnCloseWZHMATPopUp").SendClicked();
        });
        // Two lines were added, so the seeded count grows by two.
        Assert.Equal(seeded + 2, CostLines.Length);
        handle = Enumerable.Range(0, grid.VisibleRowCount).Single(h => (string)grid.GetCellValue(h, "Omschrijving")! == "Expansievat");
        await TabletApp.Act(() =>
        {
            grid.SendTap(handle);
            Get<DXButton>("btnEdit_MAT").SendClicked();
        });
        Assert.Equal("Expansievat", Get<TextEdit>("edtOmschrijving").Text);
        await TabletApp.Act(() =>
        {
            // Only the quantity changes on the edited line, so Totaal becomes 2 x 12.5 = 25.
            Get<NumericEdit>("edtAantal").Value = 2m;
            Get<DXButton>("btnCloseWZHMATPopUp").SendClicked();
        });
        Assert.Equal(25m, CostLines.Single(r => (string)r["Omschrijving"] == "Expansievat")["Totaal"]);
        // The grid's first total summary must match the sum of Totaal over the order's lines.
        Assert.Equal(CostLines.Sum(r => (decimal)r["Totaal"]), grid.GetTotalSummaryValue(grid.TotalSummaries[0]));

        // The Omschrijving header switches the sort order.
        string First() => (string)grid.GetCellValue(0, "Omschrijving")!;
        var ascending = First();
        // The header tap reverses the sort, so the first row then holds the largest description in
        // string order.
        await TabletApp.Act(() => grid.SendColumnHeaderTap(grid.Columns["Omschrijving"]));
        Assert.Equal(CostLines.Max(r => (string)r["Omschrijving"]), First());
        Assert.NotEqual(ascending, First());

        // Delete by button and by the swipe.
        handle = Enumerable.Range(0, grid.VisibleRowCount).Single(h => (string)grid.GetCellValue(h, "Omschrijving")! == "Arbeidsloon");
        // The delete confirmation takes the queued "Ja".
        TabletApp.Answers.Enqueue("Ja");
        await TabletApp.Act(() =>
        {
            grid.SendTap(handle);
            Get<DXButton>("btnDelete_MAT").SendClicked();
        });
        Assert.DoesNotContain(CostLines, r => (string)r["Omschrijving"] == "Arbeidsloon");
        handle = Enumerable.Range(0, grid.VisibleRowCount).Single(h => (string)grid.GetCellValue(h, "Omschrijving")! == "Expansievat");
        TabletApp.Answers.Enqueue("Ja");
        // The first end swipe item on the row deletes it after the same kind of confirmation.
        await TabletApp.Act(() => grid.SendSwipeItemTap(grid.EndSwipeItems[0], handle));
        // Both deletions bring the table and the grid back to the seeded count.
        Assert.Equal(seeded, CostLines.Length);
        Assert.Equal(seeded, grid.VisibleRowCount);

        await OkAndBack(so1, "x7");
    }

    [Fact]
    public async Task Price_list_pick_adds_a_line_with_the_article_price()
    {
        var so1 = await OpenOrder();
        await OpenSection<SOMaterialenEnWerkzaamheden>(so1, "btnMaterailenEnWerkzaamheden_7");
        var prijslijst = Get<DataGridView>("Artikelen_DataGridView");
        await TabletApp.Act(() => Get<DXButton>("btnAdd_Prijslijst").SendClicked());
        Assert.True(Get<DevExpress.Maui.Controls.DXPopup>("PopUpPrijslijst").IsOpen);
        // The price list opens with its close button disabled and shows every article row.
        Assert.False(Get<DXButton>("btnClosePrijslijstPopUp").IsEnabled);
        Assert.Equal(TORDAFENGlobal.tblArtikelen.Rows.Count, prijslijst.VisibleRowCount);

        int handle = Enumerable.Range(0, prijslijst.VisibleRowCount).Single(h => (string)prijslijst.GetCellValue(h, "ArtikelOmschrijving")! == "Ontstekingselektrode");
        await TabletApp.Act(() =>
        {
            prijslijst.SendTap(handle);
            // The article price 18.5 becomes the line's Bedrag, and Totaal = 2 x 18.5 = 37.
            Get<NumericEdit>("edtPrijslijstAantal").Value = 2m;
            Get<DXButton>("btnClosePrijslijstPopUp").SendClicked();
        });
        var line = CostLines.Last();
        Assert.Equal("Ontstekingselektrode", line["Omschrijving"]);
        Assert.Equal(18.5m, line["Bedrag"]);
        Assert.Equal(37m, line["Totaal"]);
        // Confirming the pick closes the price list popup.
        Assert.False(Get<DevExpress.Maui.Controls.DXPopup>("PopUpPrijslijst").IsOpen);
        await OkAndBack(so1, "x7");
    }

    [Fact]
    public async Task Cost_lines_of_a_new_order_belong_to_the_order_SO_1_saves()
    {
        var main = await TabletApp.Start();
        await TabletApp.Act(() => TabletApp.Get<DXButton>(main, "btnWerkorderLijst").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is Werkorderlijst);
        // Add followed by the repair or maintenance choice opens SO_1 on a new, unsaved order.
        await TabletApp.Act(() => Get<DXButton>("btnAdd").SendClicked());
        await TabletApp.Act(() => Get<DXButton>("btnStoringOnderhoud").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        var so1 = (SO_1)TabletApp.Top;

        // The customer from the customer list, as section 1 takes it.
        var klant = await OpenSection<SOKlantgegevens>(so1, "btnKlantgegevens_1");
        // The end icon of the customer name field opens the customer list. Tapping row 1 and
        // pressing OK returns to the same section page.
        await TabletApp.Act(() => Get<TextEdit>("KlantNaam").RaiseEndIconClicked());
        await TabletApp.Until(() => TabletApp.Top is Klanten);
        await TabletApp.Act(() => Get<DataGridView>("Klanten_DataGridView").SendTap(1));
        await TabletApp.Act(() => Get<DXButton>("btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top == klant);
        await OkAndBack(so1, "x1");

        // The appliance section is left out here: enable the button as its OK would.
        TabletApp.Get<DXButton>(so1, "btnMaterailenEnWerkzaamheden_7").IsEnabled = true;
        await OpenSection<SOMaterialenEnWerkzaamheden>(so1, "btnMaterailenEnWerkzaamheden_7");
        await TabletApp.Act(() =>
        {
            Get<DXButton>("btnAdd_MAT").SendClicked();
            Get<TextEdit>("edtOmschrijving").Text = "Thermostaat";
            Get<NumericEdit>("edtStukprijs").Value = 80m;
            Get<DXButton>("btnCloseWZHMATPopUp").SendClicked();
        });
        Assert.Equal(1, Get<DataGridView>("WO_WZH_MAT_DataGridView").VisibleRowCount);
        await OkAndBack(so1, "x7");

        TabletApp.Get<MultilineEdit>(so1, "woWerkzaamheden").Text = "Thermostaat vervangen";
        // "Nee" answers the question SO_1's OK asks before it returns to the list.
        TabletApp.Answers.Enqueue("Nee");
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is Werkorderlijst);
        var order = TORDAFENGlobal.tblWerkorders.Select("woWerkzaamheden = 'Thermostaat vervangen'").Single();
        // The cost line carries the woID that the saved order received, so lines added before the
        // first save end up on that order.
        Assert.Equal(order["woID"], TORDAFENGlobal.tblWerkorderKosten.Select("Omschrijving = 'Thermostaat'").Single()["WOID"]);
        // A zero id would mean the new order never received its own id.
        Assert.NotEqual(0, order["woID"]);
        Assert.Empty(TabletApp.Errors);
    }
}
