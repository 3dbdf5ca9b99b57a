/*
 * Runs the main screen of an "SO" work order: it shows the order's summary fields and opens its
 * sections as modal pages. The constructor either starts a new OnderhoudStoringModel (recordID 0)
 * or loads an existing one into TORDAFENGlobal.SO_record, which the section pages share. Each
 * section button records the section in SO_Current_Page, sets a per-section loaded flag and pushes
 * its page. When a section page sends WODetailPageClosedMessage, SOKlantgegevensPageClosed reads
 * the completion flag for that section, shows its marker, clears the loaded flag and enables the
 * next buttons. OK validates, saves the record and closes; Cancel and the back button close after
 * confirmation.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using TORDAFEN.Model;
using System.Data;

namespace TORDAFEN.Pages;

public partial class SO_1 : ContentPage
{

    #region Constructors-Destructors and Clean-up

    /// <summary>
    /// Expects TORDAFENGlobal.recordID to be set before construction, because it decides between
    /// adding and editing.
    /// </summary>
    public SO_1()
    {
        InitializeComponent();

        // A new record object replaces the global one every time the page is built, so the section
        // pages opened from here work on this instance.
        TORDAFENGlobal.SO_record = new OnderhoudStoringModel();

        if (TORDAFENGlobal.recordID == 0)
        {
            //Nieuw werkobject
            PaginaTitel.Text = PaginaTitel.Text + " (TOEVOEGEN)";

            // For a new record the type is set here, since nothing is loaded.
            TORDAFENGlobal.SO_record.woSoort = "SO";

            //Default waarden
            TORDAFENGlobal.FormCompleteFlag = TORDAFENGlobal.DefaultFormCompleteFlag;

            //Knoppen uitschakelen
            btnToestelgegevens_2.IsEnabled = false;
            // For a new record every section after the first starts disabled.
            // SOKlantgegevensPageClosed enables them in steps: the second button once a customer
            // name exists, the rest once mrkID is zero or more.
            btnOpstellingsruimte_3.IsEnabled = false;
            btnGasverbrandingstoestel_4.IsEnabled = false;
            btnAfstelling_5.IsEnabled = false;
            btnEindcontrole_6.IsEnabled = false;
            btnMaterailenEnWerkzaamheden_7.IsEnabled = false;
            btnHandtekening.IsEnabled = false;
            btnFoto.IsEnabled = false;
        }
        else
        {
            //Bestaande werkorder ( Bewerken )
            TORDAFENGlobal.SO_record.Load();

            PaginaTitel.Text = PaginaTitel.Text + " (BEWERKEN)";

            // Read after Load so the fields show the stored values.
            OnderhoudStoringModel record = TORDAFENGlobal.SO_record;

            //Velden

            woWerkzaamheden.Text = record.woWerkzaamheden;
            woNietThuis.IsChecked = record.woNietThuis;

            //Kleur knoppen obv formCompleteFlag
            x1.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Klantgegevens, char.Parse("J"));
            // Each marker x1..x8 is shown when the matching position of the loaded completion flag
            // is checked against 'J'. In edit mode the section buttons keep their designer state.
            x2.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Toestelgegevens, char.Parse("J"));
            x3.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Opstellingsruimte, char.Parse("J"));
            x4.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Gasverbrandingstoestel, char.Parse("J"));
            x5.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Afstelling, char.Parse("J"));
            x6.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Eindcontrole, char.Parse("J"));
            x7.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.MaterialenEnWerkzaamheden, char.Parse("J"));
            x8.IsVisible = TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Handtekening, char.Parse("J"));
        }

        // Called in both branches so the photo count is right for new and existing orders.
        UpdateFotoButton();

        //Messaging
        WeakReferenceMessenger.Default.Register<WODetailPageClosedMessage>(this,
            (r, m) => { SOKlantgegevensPageClosed(m.Value); });

        // Each page's closed message goes to SOKlantgegevensPageClosed, and each loaded message
        // only closes the waiting popup.
        WeakReferenceMessenger.Default.Register<WODetailPageLoadedMessage>(this,
            (r, m) => { WoDetailPageLoaded(m.Value); });

        btnOK.IsEnabled = true;
        // Announces that this page is ready, after the handlers above are registered.
        WeakReferenceMessenger.Default.Send(new SO_1_PageLoadedMessage("SO_1"));
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    #endregion

    #region Events

    /// <summary>
    /// The loaded flag blocks a second push on a double tap. It is cleared only after the closed
    /// message arrives and this section's flag position is set.
    /// </summary>
    private async void btnKlantgegevens_1_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_1PageLoaded)
        {
            // This waiting popup stays open until a WODetailPageLoadedMessage reaches
            // WoDetailPageLoaded.
            popuptext.Text = "";
            PopUpWaiting.IsOpen = true;

            // The closed-message handler uses SO_Current_Page, not the message text, to pick the
            // section that returned.
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Klantgegevens;
            TORDAFENGlobal.SO_1PageLoaded = true;

            await Navigation.PushModalAsync(new SOKlantgegevens());
        }
    }

    /// <summary>
    /// Same pattern as the first section but without the waiting popup.
    /// </summary>
    private async void btnToestelgegevens_2_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_2PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Toestelgegevens;
            TORDAFENGlobal.SO_2PageLoaded = true;

            await Navigation.PushModalAsync(new SOToestelgegevens());
        }
    }

    private async void btnOpstellingsruimte_3_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_3PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Opstellingsruimte;
            TORDAFENGlobal.SO_3PageLoaded = true;

            await Navigation.PushModalAsync(new SOOpstellingsruimte());
        }
    }

    private async void btnGasverbrandingstoestel_4_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_4PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Gasverbrandingstoestel;
            TORDAFENGlobal.SO_4PageLoaded = true;

            await Navigation.PushModalAsync(new SOGasverbrandingstoestel());
        }
    }

    private async void btnAfstelling_5_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_5PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Afstelling;
            TORDAFENGlobal.SO_5PageLoaded = true;

            await Navigation.PushModalAsync(new SOAfstellingGasverbrandingstoestel());
        }
    }

    private async void btnEindcontrole_6_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_6PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Eindcontrole;
            TORDAFENGlobal.SO_6PageLoaded = true;

            await Navigation.PushModalAsync(new SOEindcontroleNaWerkzaamheden());
        }
    }

    private async void btnMaterailenEnWerkzaamheden_7_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_7PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.MaterialenEnWerkzaamheden;
            TORDAFENGlobal.SO_7PageLoaded = true;

            await Navigation.PushModalAsync(new SOMaterialenEnWerkzaamheden());
        }
    }

    private async void btnHandtekening_Clicked(object sender, EventArgs e)
    {
        if (!TORDAFENGlobal.SO_8PageLoaded)
        {
            TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.Handtekening;
            TORDAFENGlobal.SO_8PageLoaded = true;

            // The signature section uses the eighth loaded flag and marker x8.
            await Navigation.PushModalAsync(new SO_8_HandtekeningKlant());
        }
    }
    
    /// <summary>
    /// Checks run in a fixed order: the work description must be filled, then the customer section
    /// must be complete. Only then does the user choose whether to mark the order finished.
    /// </summary>
    private async void btnOK_Clicked(object sender, EventArgs e)
    {

        // Cleared first so that a corrected field loses its error mark on the next try.
        woWerkzaamheden.HasError = false;

        if (string.IsNullOrWhiteSpace(woWerkzaamheden.Text))
        {
            woWerkzaamheden.HasError = true;
            return;
        }

        // Marker x1 serves as the proof that the customer section is complete; the other sections
        // are not required for saving.
        if (!x1.IsVisible)
        {
            lblPopUpOKTitle.Text = "Melding";
            lblPopUpOKText.Text = "De klantgegevens zijn niet ingevuld.";
            PopUpOK.IsOpen = true;
            return;
        }
        //Vraag om gereedmelding
        bool answer = await DisplayAlert("Scherm sluiten?", "Deze werkorder gereedmelden?", "Ja", "Nee");

        // A "Nee" answer still saves the record; it only leaves woGereed unchanged.
        popuptext.Text = "Opslaan...";
        PopUpWaiting.IsOpen = true;
        // The short delay lets the popup render before the save runs.
        await Task.Delay(500);

        OnderhoudStoringModel record = TORDAFENGlobal.SO_record;

        try
        {
            record.woWerkzaamheden = woWerkzaamheden.Text.Trim();
            record.woNietThuis = woNietThuis.IsChecked.Value;
            // woGereed is only ever set to true here, so a record that was already finished stays
            // finished when the user answers "Nee".
            if (answer == true)
            {
                record.woGereed = true;
            }

            // Copies the shared progress string into the record so the section markers come back
            // on the next edit.
            record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;

            TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_1");


        }
        catch (Exception fout)
        {
            // On a failed save the page stays open and the values already written to the record
            // remain in memory.
            PopUpWaiting.IsOpen = false;

            await DisplayAlert("Fout op pagina SO_1 : ", fout.Message, "OK");
            return;
        }

        PopUpWaiting.IsOpen = false;
        // ClosePage(false) sends the closed message and pops the page, without confirmation.
        ClosePage(false);
        return;
    }
    
    /// <summary>
    /// Cancel asks for confirmation and rolls back pending dataset changes.
    /// </summary>
    private void btnCancel_Clicked(object sender, EventArgs e)
    {
        ClosePage(true, true);
    }

    /// <summary>
    /// Returning true suppresses the default back navigation. ClosePage is not awaited, so this
    /// returns before the user answers. Unlike Cancel, it does not roll back changes.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        ClosePage(true, false);

        return true;
    }

    /// <summary>
    /// With Confirm false the dialog is skipped and leave stays true. The closed message is sent
    /// before any rollback and before the page is popped.
    /// </summary>
    private async void ClosePage(bool Confirm = true, bool DeleteNewRecords = false)
    {

        var leave = true;

        if (Confirm == true)
        {
            leave = await DisplayAlert("Scherm sluiten?", 
                "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." + Environment.NewLine + Environment.NewLine +
                "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." + Environment.NewLine + Environment.NewLine +
                "Wilt U dit scherm toch sluiten", "Ja", "Nee");
        }

        if (leave == true)
        {
            WeakReferenceMessenger.Default.Send(new SO_1_PageClosedMessage("SO_1"));

            if (DeleteNewRecords == true)
            {
                // RejectChanges undoes every pending change in the whole dsWO DataSet, not only
                // those for this order.
                CleanUp();
            }

            await Navigation.PopModalAsync();
        }

    }

    /// <summary>
    /// Closes the popup for any detail page's loaded message, whichever page sent it.
    /// </summary>
    private void WoDetailPageLoaded(string Message)
    {
        PopUpWaiting.IsOpen = false;
    }

    /// <summary>
    /// Builds the filter from recordID. For recordID 42 it is "woID = 42 OR woID=0", which counts
    /// this order's photos plus rows with woID 0. For a new order both parts match woID 0.
    /// </summary>
    private void UpdateFotoButton()
    {
        //Update de tekst op de knop naar aantal aanwezige foto's.
        DataRow[] Rows = TORDAFENGlobal.tblWerkorderFotos.Select("woID = " + TORDAFENGlobal.recordID.ToString() + " OR woID=0");

        if (Rows.Length > 0)
        {
            btnGemaakteFotos.Content = "Gemaakte foto's (" + Rows.Length.ToString() + ")";
            btnGemaakteFotos.IsEnabled = true;
        }
        else
        {
            btnGemaakteFotos.Content = "Gemaakte foto's";
            btnGemaakteFotos.IsEnabled = false;
        }

    }

    /// <summary>
    /// A null dataset is skipped, so Cancel still closes.
    /// </summary>
    private void CleanUp()
    {
        // Niet opgeslagen wijzigingen in de dataset terugdraaien
        if (TORDAFENGlobal.dsWO != null)
        {
            TORDAFENGlobal.dsWO.RejectChanges();
        }
    }

    /// <summary>
    /// Handles every section page's closed message; Message is only written to the log.
    /// </summary>
    private void SOKlantgegevensPageClosed(string Message)
    {

        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.SO_1.SOKlantgegevensPageClosed(" + Message + ")");

        UpdateFotoButton();

        // If the current section's flag position is not set, nothing changes. The loaded flag
        // stays true, so that section's button does nothing on later taps.
        if (TORDAFENFunctionsHelpers.GetFormCompleteFlag(TORDAFENGlobal.SO_Current_Page, char.Parse("J")))
        {
            switch (TORDAFENGlobal.SO_Current_Page)
            {
                case TORDAFENGlobal.Enum_FormFlagPosition.Klantgegevens:

                    TORDAFENGlobal.SO_1PageLoaded = false;
                    x1.IsVisible = true;

                    // An empty or whitespace customer name keeps the second section disabled.
                    btnToestelgegevens_2.IsEnabled = TORDAFENGlobal.SO_record.KlantNaam.ToString().Trim().Length > 0;
                    break;
                case TORDAFENGlobal.Enum_FormFlagPosition.Toestelgegevens:

                    TORDAFENGlobal.SO_2PageLoaded = false;
                    x2.IsVisible = true;
                    btnOpstellingsruimte_3.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0; //Toestel is verplicht! daarom is de btnOpstellingsruimte_3.IsEnabled check op het toestel (mrkID)
                    // The same mrkID check controls every later section, the photo button
                    // included.
                    btnGasverbrandingstoestel_4.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0; 
                    btnAfstelling_5.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0; 
                    btnEindcontrole_6.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0; 
                    btnMaterailenEnWerkzaamheden_7.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0; 
                    btnHandtekening.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0;
                    btnFoto.IsEnabled = TORDAFENGlobal.SO_record.mrkID >= 0;
                    break;

                case TORDAFENGlobal.Enum_FormFlagPosition.Opstellingsruimte:

                    TORDAFENGlobal.SO_3PageLoaded = false;
                    x3.IsVisible = true;
                    break;

                case TORDAFENGlobal.Enum_FormFlagPosition.Gasverbrandingstoestel:

                    TORDAFENGlobal.SO_4PageLoaded = false;
                    x4.IsVisible = true;

                    break;

                case TORDAFENGlobal.Enum_FormFlagPosition.Afstelling:

                    TORDAFENGlobal.SO_5PageLoaded = false;
                    x5.IsVisible = true;

                    break;

                case TORDAFENGlobal.Enum_FormFlagPosition.Eindcontrole:

                    TORDAFENGlobal.SO_6PageLoaded = false;
                    x6.IsVisible = true;

                    break;

                case TORDAFENGlobal.Enum_FormFlagPosition.MaterialenEnWerkzaamheden:

                    TORDAFENGlobal.SO_7PageLoaded = false;
                    x7.IsVisible = true;

                    break;

                case TORDAFENGlobal.Enum_FormFlagPosition.Handtekening:

                    TORDAFENGlobal.SO_8PageLoaded = false;
                    x8.IsVisible = true;

                    break;

                // Set by the photo overview button; only the photo count above is refreshed.
                case TORDAFENGlobal.Enum_FormFlagPosition.MaakFoto:

                    break;
            }


            // Example: when all eight positions hold 'J', the flag equals "JJJJJJJJ" and OK is
            // enabled.
            if (TORDAFENGlobal.FormCompleteFlag == "JJJJJJJJ")
            {
                btnOK.IsEnabled = true;
            }
        }
    }

    /// <summary>
    /// The photo page gets recordID, which is 0 for an order that has not been saved yet.
    /// </summary>
    private async void btnFoto_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushModalAsync(new MaakFoto(TORDAFENGlobal.recordID));
    }

    /// <summary>
    /// Closes the message popup opened by OK's customer-section check.
    /// </summary>
    private void btnPopUpOK_Clicked(object sender, EventArgs e)
    {
        PopUpOK.IsOpen = false;
    }

    /// <summary>
    /// Setting MaakFoto means the closed message from the photo list only refreshes the photo
    /// count.
    /// </summary>
    private async void btnGemaakteFotos_Clicked(object sender, EventArgs e)
    {
        TORDAFENGlobal.SO_Current_Page = TORDAFENGlobal.Enum_FormFlagPosition.MaakFoto;
        await Navigation.PushModalAsync(new WOFotos());
    }

    #endregion
}
