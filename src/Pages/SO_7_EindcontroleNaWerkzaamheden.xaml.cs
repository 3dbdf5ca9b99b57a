/*
 * Edits the final-check section of the shared TORDAFENGlobal.SO_record on a modal page. The
 * constructor copies the record's values into the page's controls. OK runs Validate, which marks
 * empty pickers or a negative measured value and, only when every check passes, copies the control
 * values back into the record. After that, OK sets the Eindcontrole completion flag, saves the
 * record, sends a WODetailPageClosedMessage and pops the page. Back and Cancel only ask for
 * confirmation and close without touching the record, and each closing path clears
 * TORDAFENGlobal.SO_6PageLoaded first.
 */
using CommunityToolkit.Mvvm.Messaging;
using TORDAFEN.Class;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages;

public partial class SOEindcontroleNaWerkzaamheden : ContentPage
{
    public SOEindcontroleNaWerkzaamheden()
    {
        InitializeComponent();

        // The controls are filled from the global record when the page is built, so the record
        // must already hold the work order being edited.
        var SOFormRecord = TORDAFENGlobal.SO_record;

        GemetenCOWaardePPMEindcontrole.Value = SOFormRecord.GemetenCOWaardePPMEindcontrole;
        // Picker choices are stored in the record as their SelectedIndex, and -1 means nothing is
        // chosen, which Validate rejects.
        GemetenCOWaardeEindcontroleLager5PPM.SelectedIndex =
            SOFormRecord.GemetenCOWaardeEindcontroleLager5PPM;
        COMelderCorrectGeplaatst.SelectedIndex = SOFormRecord.COMelderCorrectGeplaatst;
        COMelderGeadviseerd.SelectedIndex = SOFormRecord.COMelderGeadviseerd;
        GasdichtheidBinneninstVoldoetEindControle.SelectedIndex =
            SOFormRecord.GasdichtheidBinneninstVoldoetEindControle;
        OnderhoudskrtRptBGstellingAangebracht.SelectedIndex =
            SOFormRecord.OnderhoudskrtRptBGstellingAangebracht;
        GebrHandlAanwInstructieGegeven.SelectedIndex =
            SOFormRecord.GebrHandlAanwInstructieGegeven;
        OntbrekenHandleidingGemeld.SelectedIndex = SOFormRecord.OntbrekenHandleidingGemeld;
        InstallatieGoedgekeurd.SelectedIndex = SOFormRecord.InstallatieGoedgekeurd;
        OpmerkingenEindControle.Text = SOFormRecord.OpmerkingenEindControle;
    }

    protected override bool OnBackButtonPressed()
    {
        // The override is synchronous and cannot await the dialog, so the dialog is dispatched and
        // true is returned at once to stop the default back navigation.
        Dispatcher.Dispatch(async () =>
        {
            bool leave = await DisplayAlert(
                "Scherm sluiten?",
                "Eventuele wijzigingen worden niet opgeslagen als je terug bladert."
                    + Environment.NewLine
                    + Environment.NewLine
                    + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten."
                    + Environment.NewLine
                    + Environment.NewLine
                    + "Wilt U dit scherm toch sluiten",
                "Ja",
                "Nee"
            );
            if (leave)
            {
                // The page-loaded flag is cleared on every path that closes this page, so Back,
                // Cancel and OK all leave it false.
                TORDAFENGlobal.SO_6PageLoaded = false;
                await Navigation.PopModalAsync();
            }
        });
        return true;
    }

    async void btnOK_Clicked(object sender, EventArgs e)
    {
        // test for valid inputdata
        bool result = Validate();
        // Validate returns true when it found errors, so a true result keeps the page open with
        // the faulty fields marked.
        if (result)
        {
            return;
        }

        // 'J' is written at the Eindcontrole position of the global flag string, and that string
        // is then copied into the record so it is saved together with the form.
        TORDAFENFunctionsHelpers.SetFormCompleteFlag(
            TORDAFENGlobal.Enum_FormFlagPosition.Eindcontrole,
            char.Parse("J")
        );
        TORDAFENGlobal.SO_record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;

        // Saving happens only after Validate has copied the control values into the record, so the
        // saved data matches what was validated.
        TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_6_EindcontroleNaWerkzaamheden.xaml.cs");

        // Back to WODetailsPage
        WeakReferenceMessenger.Default.Send(
            new WODetailPageClosedMessage("SO_6_EindcontroleNaWerkzaamheden")
        );
        TORDAFENGlobal.SO_6PageLoaded = false;

        await Navigation.PopModalAsync();
    }

    async void btnCancel_Clicked(object sender, EventArgs e)
    {
        // Unlike the back button, this handler is async and can await the confirmation directly.
        bool leave = await DisplayAlert(
            "Scherm sluiten?",
            "Eventuele wijzigingen worden niet opgeslagen."
                + Environment.NewLine
                + Environment.NewLine
                + "Wilt U dit scherm toch sluiten",
            "Ja",
            "Nee"
        );
        if (leave)
        {
            TORDAFENGlobal.SO_6PageLoaded = false;
            await Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// Ga de velden valideren
    /// </summary>
    private bool Validate()
    {
        // assume no fouts
        bool error = false;

        // Per veld een valuditieroutine
        GemetenCOWaardePPMEindcontrole.HasError = false;
        // All error marks are cleared first, so a field that has been corrected since the last OK
        // loses its earlier error state.
        GemetenCOWaardeEindcontroleLager5PPM.HasError = false;
        COMelderCorrectGeplaatst.HasError = false;
        COMelderGeadviseerd.HasError = false;
        GasdichtheidBinneninstVoldoetEindControle.HasError = false;
        OnderhoudskrtRptBGstellingAangebracht.HasError = false;
        GebrHandlAanwInstructieGegeven.HasError = false;
        OntbrekenHandleidingGemeld.HasError = false;
        InstallatieGoedgekeurd.HasError = false;

        // An empty value passes and only a negative number is flagged: -3 is marked as an error,
        // while 0 or null is accepted.
        if (GemetenCOWaardePPMEindcontrole.Value < 0 && GemetenCOWaardePPMEindcontrole.Value != null)
        {
            GemetenCOWaardePPMEindcontrole.HasError = true;
            error = true;
        }

        // Each picker below follows the same rule: SelectedIndex -1 means no answer was given.
        if (GemetenCOWaardeEindcontroleLager5PPM.SelectedIndex == -1)
        {
            GemetenCOWaardeEindcontroleLager5PPM.HasError = true;
            error = true;
        }

        if (COMelderCorrectGeplaatst.SelectedIndex == -1)
        {
            COMelderCorrectGeplaatst.HasError = true;
            error = true;
        }

        if (COMelderGeadviseerd.SelectedIndex == -1)
        {
            COMelderGeadviseerd.HasError = true;
            error = true;
        }

        if (GasdichtheidBinneninstVoldoetEindControle.SelectedIndex == -1)
        {
            GasdichtheidBinneninstVoldoetEindControle.HasError = true;
            error = true;
        }

        if (OnderhoudskrtRptBGstellingAangebracht.SelectedIndex == -1)
        {
            OnderhoudskrtRptBGstellingAangebracht.HasError = true;
            error = true;
        }

        if (GebrHandlAanwInstructieGegeven.SelectedIndex == -1)
        {
            GebrHandlAanwInstructieGegeven.HasError = true;
            error = true;
        }

        if (OntbrekenHandleidingGemeld.SelectedIndex == -1)
        {
            OntbrekenHandleidingGemeld.HasError = true;
            error = true;
        }

        if (InstallatieGoedgekeurd.SelectedIndex == -1)
        {
            InstallatieGoedgekeurd.HasError = true;
            error = true;
        }

        // Every check runs before this return, so all invalid fields are marked in one pass rather
        // than only the first one.
        if (error)
        {
            return error; // no need to save
        }

        // save only when no errors are present
        var SOFormRecord = TORDAFENGlobal.SO_record;
        SOFormRecord.GemetenCOWaardePPMEindcontrole = GemetenCOWaardePPMEindcontrole.Value;
        SOFormRecord.GemetenCOWaardeEindcontroleLager5PPM =
            GemetenCOWaardeEindcontroleLager5PPM.SelectedIndex;
        SOFormRecord.COMelderCorrectGeplaatst = COMelderCorrectGeplaatst.SelectedIndex;
        SOFormRecord.COMelderGeadviseerd = COMelderGeadviseerd.SelectedIndex;
        SOFormRecord.GasdichtheidBinneninstVoldoetEindControle =
            GasdichtheidBinneninstVoldoetEindControle.SelectedIndex;
        SOFormRecord.OnderhoudskrtRptBGstellingAangebracht =
            OnderhoudskrtRptBGstellingAangebracht.SelectedIndex;
        SOFormRecord.GebrHandlAanwInstructieGegeven =
            GebrHandlAanwInstructieGegeven.SelectedIndex;
        SOFormRecord.OntbrekenHandleidingGemeld = OntbrekenHandleidingGemeld.SelectedIndex;
        SOFormRecord.InstallatieGoedgekeurd = InstallatieGoedgekeurd.SelectedIndex;
        // The remarks are optional and are not checked; the text is trimmed, and a null Text stays
        // null.
        SOFormRecord.OpmerkingenEindControle = OpmerkingenEindControle.Text?.Trim();

        // Execution reaches this line only when error is still false, so the caller goes on to
        // save.
        return error;
    }
}
