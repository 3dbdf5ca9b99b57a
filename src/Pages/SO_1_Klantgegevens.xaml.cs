/*
 * Shows and edits the customer details of the shared work record TORDAFENGlobal.SO_record in a
 * modal page. The constructor copies the record into the editors, sets up the phone-description
 * suggestion lists and registers for page messages. OK validates the required fields, writes the
 * trimmed values back, saves the record and closes the page. The name field's end icon opens the
 * customer list, and the "Klanten" closed message fills the form from TORDAFENGlobal.tblKlanten.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel.DataAnnotations;
using System.Numerics;
using System.Linq;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using TORDAFEN.Model;
using TORDAFEN.Pages;
using System.Data;
using System.Text.RegularExpressions;
namespace TORDAFEN.Pages;

public partial class SOKlantgegevens
{
    private int _KlantID = 000000;
    private string _KlantNaam = string.Empty;
    private string _KlantAchternaam = string.Empty;
    private string _KlantStraatnaam = string.Empty;



    public List<string> TelNummerOms { get; }

    #region Validation

    /// <summary>
    /// The editor runs the delegate placed in e.Request later. Matching is a case-insensitive
    /// prefix test, so "mo" offers "Mobiel", "Mobiel-2" and "Mobiel-3".
    /// </summary>
    private void AsyncItemsSourceProvider_SuggestionsRequested(object sender, ItemsRequestEventArgs e)
    {
        e.Request = () => TelNummerOms.Where(i => i.StartsWith(e.Text, StringComparison.CurrentCultureIgnoreCase)).ToList();
    }



    public List<TelefoonOmschrijving> TelefoonOmschrijvingen { get; }


    /// <summary>
    /// Suggestions work as in the handler above, but over TelefoonOmschrijving objects matched on
    /// Omschrijving. The try only covers assigning the delegate, not running it later.
    /// </summary>
    private void OnDelegateRequested(object sender, ItemsRequestEventArgs e)
    {

        try
        {
            e.Request = () => TelefoonOmschrijvingen.Where(i => i.Omschrijving.StartsWith(e.Text, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }
        catch (Exception excp)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - RemoteFileExists() - " + excp.Message);
        }

    }

    /// <summary>
    /// Pairs a phone description with a one-letter code; the suggestion filter only looks at
    /// Omschrijving.
    /// </summary>
    public class TelefoonOmschrijving
    {
        public string Omschrijving { get; set; }
        public string Abbr { get; set; }
    }



    #endregion Validation

    #region Constructor

    /// <summary>
    /// InitializeComponent must run first, because every following step writes to the named editors
    /// it creates.
    /// </summary>
    public SOKlantgegevens()
	{
        InitializeComponent();

        var record = TORDAFENGlobal.SO_record;
        // When plnID is positive the end icon is hidden, so the customer list cannot be opened
        // from the name field.
        if (record.plnID > 0)
        {
            KlantNaam.IsEndIconVisible = false;
        }

        edtKlantID.Value = (decimal)record.KlantID;
        KlantNaam.Text = record.KlantNaam;
        KlantStraatnaam.Text = record.KlantStaatnaam;
        // The house number goes through its string form into a decimal because the numeric editor
        // holds decimal values.
        KlantHuisnummer.Value = decimal.Parse(record.KlantHuisnummer.ToString());
        KlantHuisnummerToevoeging.Text = record.KlantHuisnummerToevoeging;
        KlantPostcode.Text = record.KlantPostcode;
        KlantWoonplaats.Text = record.KlantWoonplaats;

        KlantTelefoonnummer1Oms.Text = record.KlantTelefoonnummer1Oms;
        KlantTelefoonnummer1.Text = record.KlantTelefoonnummer1;

        KlantTelefoonnummer2Oms.Text = record.KlantTelefoonnummer2Oms;
        KlantTelefoonnummer2.Text = record.KlantTelefoonnummer2;

        KlantTelefoonnummer3Oms.Text = record.KlantTelefoonnummer3Oms;
        KlantTelefoonnummer3.Text = record.KlantTelefoonnummer3;

        KlantEmailadres.Text = record.KlantEmailadres;
        KlantContactpersoon.Text = record.KlantContactpersoon;
        KlantNotitie.Text = record.KlantNotitie;


        // The get-only suggestion lists can only be set here in the constructor.
        TelNummerOms = new List<string> { "Mobiel", "Mobiel-2", "Mobiel-3", "Thuis", "Werk", "Fax" };


        TelefoonOmschrijvingen = new()
        {
            new() { Omschrijving = "Vast",             Abbr = "A" },
            new() { Omschrijving = "Thuis",            Abbr = "B" },
            new() { Omschrijving = "Werk",             Abbr = "C" },
            new() { Omschrijving = "Mobiel",           Abbr = "D" },
            new() { Omschrijving = "Contactpersoon",   Abbr = "E" },
            new() { Omschrijving = "Buren",            Abbr = "F" }
        };


        // The messenger holds this page weakly, so the registrations do not keep a closed page
        // alive.
        WeakReferenceMessenger.Default.Register<KlantenPageClosedMessage>(this, (r, m) =>
        {
            this.ProcessPageClosedMessage(m.Value);
        });


        WeakReferenceMessenger.Default.Register<KlantenPageLoadedMessage>(this, (r, m) =>
        {
            this.ProcessPageLoadedMessage(m.Value);
        });

        // Announces the page to other listeners once the fields and handlers are ready.
        WeakReferenceMessenger.Default.Send(new WODetailPageLoadedMessage("SO_1_Klantgegevens"));
    }

    #endregion Constructor



    #region Override Events

    /// <summary>
    /// Returning true cancels the default back navigation. The confirmation is dispatched because
    /// this override cannot await, and only a "Ja" answer closes the page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(async () =>
        {
            bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." + System.Environment.NewLine +
                System.Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." +
                System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
            if (leave)
            {
                ClosePage();
            }
        });

        return true;
    }

    #endregion Override events

    #region Screen Events

    /// <summary>
    /// Returns true when at least one required field is missing, so true means "not valid".
    /// Example: a house number of null or 0 marks that editor and returns true.
    /// </summary>
    private bool Validate()
    {
        // De error-status wordt gereset fot er opnieuw gecontroleerd wordt.
        KlantNaam.HasError = false;
        KlantStraatnaam.HasError = false;
        KlantHuisnummer.HasError = false;
         KlantPostcode.HasError = false;
        KlantWoonplaats.HasError = false;
        KlantTelefoonnummer1.HasError = false;

        bool ret = false;
        if (string.IsNullOrWhiteSpace(KlantNaam.Text)) { KlantNaam.HasError = true; ret = true; }
        if (string.IsNullOrWhiteSpace(KlantStraatnaam.Text)) { KlantStraatnaam.HasError = true; ret = true; }
        if ((KlantHuisnummer.Value ?? 0) == 0) { KlantHuisnummer.HasError = true; ret = true; }
        if (string.IsNullOrWhiteSpace(KlantPostcode.Text )) { KlantPostcode.HasError = true; ret = true; }
        if (string.IsNullOrWhiteSpace(KlantWoonplaats.Text )) { KlantWoonplaats.HasError = true; ret = true; }

        // The short-number check only marks the field and sets its message; the returned value
        // comes solely from the five required fields above.
        if (KlantTelefoonnummer1.Text.Length > 0 && KlantTelefoonnummer1.Text.Length < 10)
        {
            KlantTelefoonnummer1.HasError = true;
            KlantTelefoonnummer1.ErrorText = "Ongeldig telefoonnummer";
        }
        if (ret) { return ret; } else return false;
    }


    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        bool valid = Validate();
        if (valid) { return; }
        TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Klantgegevens, char.Parse("J"));
        try
        {
            var record = TORDAFENGlobal.SO_record;
            record.KlantNaam = KlantNaam.Text.Trim();
            // The double .Value throws if an editor is empty. Validate ensures a house number, and
            // any exception ends in the alert below, leaving the page open.
            record.KlantID = (int)edtKlantID.Value.Value;
            record.KlantStaatnaam = KlantStraatnaam.Text?.Trim();
            record.KlantHuisnummer = (int)KlantHuisnummer.Value.Value;
            record.KlantHuisnummerToevoeging = KlantHuisnummerToevoeging.Text?.Trim();
            record.KlantPostcode = KlantPostcode.Text.Trim();
            record.KlantWoonplaats = KlantWoonplaats.Text.Trim();
            record.KlantTelefoonnummer1Oms = KlantTelefoonnummer1Oms.Text?.Trim();
            record.KlantTelefoonnummer1 = KlantTelefoonnummer1.Text?.Trim();
            record.KlantTelefoonnummer2Oms = KlantTelefoonnummer2Oms.Text?.Trim();
            record.KlantTelefoonnummer2 = KlantTelefoonnummer2.Text?.Trim();
            record.KlantTelefoonnummer3Oms = KlantTelefoonnummer3Oms.Text?.Trim();
            record.KlantTelefoonnummer3 = KlantTelefoonnummer3.Text?.Trim();

            record.KlantEmailadres = KlantEmailadres.Text?.Trim();
            record.KlantContactpersoon = KlantContactpersoon.Text?.Trim();
            record.KlantNotitie = KlantNotitie.Text?.Trim();

            record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;

            TORDAFENGlobal.SO_1PageLoaded = false;

            // The string passed to Save names this file as the caller.
            record.Save("TORDAFEN.Pages.SO_1_Klantgegevens.xaml.cs");

            ClosePage();

        } 
        catch (Exception fout)
        {
            await DisplayAlert("Fout op pagina SO_1 : ", fout.Message, "OK");
            return;
        }

    }

    /// <summary>
    /// Sends the closed message before popping, so listeners know SO_1_Klantgegevens has closed. It
    /// also clears SO_1PageLoaded, as the OK path does.
    /// </summary>
    private async void ClosePage()
    {
        WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_1_Klantgegevens"));
        TORDAFENGlobal.SO_1PageLoaded = false;
        await Navigation.PopModalAsync(true);
    }

    private async void btnCancel_Clicked(object sender, EventArgs e)
    {

        bool ret = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen." + System.Environment.NewLine +
           System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
        if (ret)
        {
            ClosePage();

        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Fills in the description only when it is empty and the number begins with "06". Example:
    /// "0612345678" with an empty description becomes "Mobiel".
    /// </summary>
    private void KlantTelefoonnummer1_Completed(object sender, EventArgs e)
    {
        if (KlantTelefoonnummer1Oms.Text.Trim() == string.Empty)
        {
            if (KlantTelefoonnummer1.Text.StartsWith("06") == true)
            {
                KlantTelefoonnummer1Oms.Text = "Mobiel";
            }
        }
    }

    /// <summary>
    /// Does the same as the Completed handler, so the description is also filled in when focus
    /// simply leaves the field.
    /// </summary>
    private void KlantTelefoonnummer1_Unfocused(object sender, FocusEventArgs e)
    {
        if (KlantTelefoonnummer1Oms.Text.Trim() == string.Empty)
        {
            if (KlantTelefoonnummer1.Text.StartsWith("06") == true)
            {
                KlantTelefoonnummer1Oms.Text = "Mobiel";
            }
        }
    }

    /// <summary>
    /// Restores name and street from the private fields, replacing whatever the editors hold.
    /// </summary>
    private void btnCloseKlantenlijstPopUp_Clicked(object sender, EventArgs e)
    {
        KlantNaam.Text = _KlantNaam;
        KlantStraatnaam.Text = _KlantStraatnaam;
    }

    private void btnCancelPrijslijstPopUp_Clicked(object sender, EventArgs e)
    {
    }

    #endregion

    #region Messages

    private void ProcessPageLoadedMessage(string Message)
    {
    }

    /// <summary>
    /// Reacts only to "Klanten"; other page names are ignored.
    /// </summary>
    private void ProcessPageClosedMessage(string Message)
    {
        switch (Message)
        {
            case "Klanten":
                {
                    // The customer list reports its choice through TORDAFENGlobal.KlantID. Only an
                    // exact single match fills the form; zero or several rows leave the fields as
                    // they were.
                    DataRow[] Row = TORDAFENGlobal.tblKlanten.Select("KlantID = " + TORDAFENGlobal.KlantID);
                    if (Row.Length == 1)
                    {
                        edtKlantID.Value = TORDAFENGlobal.KlantID;
                        KlantNaam.Text = Row[0]["KlantNaam"].ToString();
                        KlantStraatnaam.Text = Row[0]["Klantstraatnaam"].ToString();
                        // The cast requires the column to hold a boxed int.
                        KlantHuisnummer.Value = (int)Row[0]["KlantHuisnummer"];
                        KlantHuisnummerToevoeging.Text = Row[0]["KlantHuisnummerToevoeging"].ToString();

                        KlantPostcode.Text = Row[0]["KlantPostcode"].ToString();
                        KlantWoonplaats.Text = Row[0]["KlantWoonplaats"].ToString();
                        KlantEmailadres.Text = Row[0]["KlantEmailadres"].ToString();
                        KlantContactpersoon.Text = Row[0]["KlantContactpersoon"].ToString();

                        KlantTelefoonnummer1Oms.Text = Row[0]["KlantTelNummer1Oms"].ToString();
                        // Only digits are kept. Example: "06-1234 5678" becomes "0612345678", ten
                        // characters, which passes the length check in Validate.
                        KlantTelefoonnummer1.Text = Regex.Replace(Row[0]["KlantTelNummer1"].ToString(), @"[^0-9]", "");

                        KlantTelefoonnummer2Oms.Text = Row[0]["KlantTelNummer2Oms"].ToString();
                        KlantTelefoonnummer2.Text = Regex.Replace(Row[0]["KlantTelNummer2"].ToString(), @"[^0-9]", "");

                        KlantTelefoonnummer3Oms.Text = Row[0]["KlantTelNummer3Oms"].ToString();
                        KlantTelefoonnummer3.Text = Regex.Replace(Row[0]["KlantTelNummer3"].ToString(), @"[^0-9]", "");

                    }
                    // Closes the waiting popup opened by KlantNaam_EndIconClicked, whether or not
                    // a customer row was found.
                    PopUpWaiting.IsOpen = false;
                    break;
                }
        }
    }

    /// <summary>
    /// Shows the waiting popup and waits half a second before pushing the customer list modally.
    /// The popup stays open until the "Klanten" closed message is handled.
    /// </summary>
    private async void KlantNaam_EndIconClicked(System.Object sender, System.EventArgs e)
    {
        TORDAFENGlobal.KlantID = -1; // zoeken zonder te filteren op de geselecteerde klant
        PopUpWaiting.IsOpen = true;

        await Task.Delay(500);
        await Navigation.PushModalAsync(new Klanten());

    }

    #endregion Messages

}
