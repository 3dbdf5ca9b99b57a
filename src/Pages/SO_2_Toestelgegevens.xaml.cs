/*
 * A modal page for editing the device fields (mrkID, TypeID, serial number, build year, placement
 * date, QR sticker fields, note) of the shared TORDAFENGlobal.SO_record. The constructor fills the
 * controls from that record. Picking an mrkID value reloads TORDAFENGlobal.MerkTypelijst, which
 * feeds the TypeID picker. OK runs Validate, which writes the fields back into the record only
 * when every check passes, then marks the form complete, saves and closes. Cancel and hardware
 * back each ask for confirmation before closing, and each of the three close paths clears
 * SO_2PageLoaded; disappearing sends a WODetailPageClosedMessage naming this page.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Core;
using TORDAFEN.Class;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages;

public partial class SOToestelgegevens : ContentPage
{
    /// <summary>
    /// Last applied mrkID value, with -1 meaning none; mrkID_SelectionChanged compares against it
    /// to skip reloading the type list when the same value is picked again.
    /// </summary>
    private int _MerkID = -1;
    /// <summary>
    /// -1 means no type; it is assigned to TypeID.SelectedValue to clear that picker.
    /// </summary>
    private int _TypeID = -1;

    public SOToestelgegevens()
    {
        this.InitializeComponent();

        mrkID.ItemsSource = TORDAFENGlobal.Merkenlijst;

        // Only a stored value of 1 or more counts as chosen. Its type list is loaded before TypeID
        // gets its ItemsSource, so the stored TypeID set further down can be matched.
        if (TORDAFENGlobal.SO_record.mrkID >= 1)
        {
            _MerkID = TORDAFENGlobal.SO_record.mrkID;

            mrkID.SelectedValue = _MerkID;

            TypeID.IsEnabled = true;
            // The helper refills TORDAFENGlobal.MerkTypelijst for this mrkID, so ItemsSource must
            // be assigned after this call.
            TORDAFENFunctionsHelpers.MerkTypenDataTable2List((int)mrkID.SelectedValue);

            TypeID.ItemsSource = TORDAFENGlobal.MerkTypelijst;
        }
        else
        {
            // With no stored mrkID, TypeID shows whatever MerkTypelijst currently holds but stays
            // disabled until an mrkID is picked.
            TypeID.ItemsSource = TORDAFENGlobal.MerkTypelijst;

            mrkID.SelectedValue = -1;
            TypeID.IsEnabled = false;
        }

        if (TORDAFENGlobal.SO_record.TypeID >= 1)
        {
            _TypeID = TORDAFENGlobal.SO_record.TypeID;

            TypeID.SelectedValue = _TypeID;
        }

        Serienummer.Text = TORDAFENGlobal.SO_record.Serienummer;
        // A Bouwjaar of 0 or less leaves the field empty instead of showing "0".
        if (TORDAFENGlobal.SO_record.Bouwjaar > 0)
        {
            Bouwjaar.Text = TORDAFENGlobal.SO_record.Bouwjaar.ToString();
        }

        DatumGeplaatst1eIngebruikstelling.Date = TORDAFENGlobal.SO_record.DatumGeplaatst1eIngebruikstelling;

        pincodeqrsticker.Text = TORDAFENGlobal.SO_record.PinCodeQRSticker;
        toestelnummerqrsticker.Text = TORDAFENGlobal.SO_record.ToestelnummerQRSticker;

        ToestelNotitie.Text = TORDAFENGlobal.SO_record.ToestelNotitie;
    }

    /// <summary>
    /// MaxDate is taken at load time, which keeps placement dates from lying in the future.
    /// </summary>
    private void ContentPage_Loaded(object sender, EventArgs e)
    {
        // initialize calendar control MaxDate attribute met huidige datum
        DatumGeplaatst1eIngebruikstelling.MaxDate = DateTime.Now;
    }

    protected override void OnDisappearing()
    {
        // Send a message to parent page
        WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_2_Toestelgegevens"));

        base.OnDisappearing();
    }

    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        // Validate returns true on failure. On success it has already copied the fields into
        // SO_record, so the flag and Save below persist those values.
        bool mustreturn = Validate();

        if (mustreturn) return;

        // Marks the Toestelgegevens position in TORDAFENGlobal.FormCompleteFlag with 'J'. The
        // combined flag is then copied onto the record.
        TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Toestelgegevens, Char.Parse("J"));
        TORDAFENGlobal.SO_record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;

        TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_2_Toestelgegevens.cs");

        TORDAFENGlobal.SO_2PageLoaded = false;

        await Navigation.PopModalAsync();


    }

    /// <summary>
    /// Every check runs rather than stopping at the first, so all errors show at once. It returns
    /// true when the caller must stop. TypeID.HasError is not reset here; TypeID_SelectionChanged
    /// clears it.
    /// </summary>
    private bool Validate()
    {
        bool mustreturn = false;
        int calcbouwjaar = 0;

        mrkID.HasError = false;
        Serienummer.HasError = false;
        Bouwjaar.HasError = false;
        DatumGeplaatst1eIngebruikstelling.HasError = false;

        if (mrkID.SelectedIndex < 0)
        {
            mrkID.HasError = true;
            mrkID.ErrorText = "Het merk toestel is verplicht!";
            mustreturn = true;
        }

        if (TypeID.SelectedIndex < 0)
        {
            TypeID.HasError = true;
            TypeID.ErrorText = "Het type toestel is verplicht!";
            mustreturn = true;
        }

        // Validatie op bouwjaar
        if (string.IsNullOrWhiteSpace(Bouwjaar.Text) == false)
        {
            // For example, 1969 fails the first check, and the current year plus one fails the
            // second.
            calcbouwjaar = int.Parse(Bouwjaar.Text);

            if (calcbouwjaar < 1970)
            {
                Bouwjaar.HasError = true;
                Bouwjaar.ErrorText = "Controleer het bouwjaar van het toestel.";
                mustreturn = true;
            }
            else if (calcbouwjaar > DateTime.Now.Year)
            {
                Bouwjaar.HasError = true;
                Bouwjaar.ErrorText = "Het bouwjaar kan niet in de toekomst liggen!";
                mustreturn = true;
            }
        }

        // Validatie op de datum waarop het toestel is geplaatst.
        if (string.IsNullOrWhiteSpace(DatumGeplaatst1eIngebruikstelling.DisplayText) == false)
        {
            // When Bouwjaar is empty, calcbouwjaar stays 0 and any date passes. Only years are
            // compared: with Bouwjaar 2015, a date in 2014 fails and any date in 2015 passes.
            int iDate = DatumGeplaatst1eIngebruikstelling.Date.Value.Year;
            if (iDate < calcbouwjaar)
            {
                DatumGeplaatst1eIngebruikstelling.HasError = true;
                DatumGeplaatst1eIngebruikstelling.ErrorText = "De datum waarop het toestel is geplaatst valt voor het bouwjaar!";
                mustreturn = true;
            }
        }


        // Returning here leaves SO_record untouched whenever any check failed.
        if (mustreturn) return mustreturn;


        // Vul waarden terug in de Global.SO_record
        TORDAFENGlobal.SO_record.mrkID = (int)mrkID.SelectedValue;
        TORDAFENGlobal.SO_record.TypeID = (int)TypeID.SelectedValue;
        // The type's visible text is stored alongside its id.
        TORDAFENGlobal.SO_record.Type = TypeID.DisplayText;
        TORDAFENGlobal.SO_record.Serienummer = Serienummer.Text;
        // An empty Bouwjaar keeps the record's previous value rather than resetting it.
        if (string.IsNullOrWhiteSpace(Bouwjaar.Text) == false)
        {
            TORDAFENGlobal.SO_record.Bouwjaar = int.Parse(Bouwjaar.Text);
        }
        TORDAFENGlobal.SO_record.DatumGeplaatst1eIngebruikstelling = DatumGeplaatst1eIngebruikstelling.Date;
        TORDAFENGlobal.SO_record.PinCodeQRSticker = pincodeqrsticker.Text.Trim();
        TORDAFENGlobal.SO_record.ToestelnummerQRSticker = toestelnummerqrsticker.Text.Trim();
        TORDAFENGlobal.SO_record.ToestelNotitie = ToestelNotitie.Text.Trim();

        return false;
    }

    private async void btnCancel_Clicked(object sender, EventArgs e)
    {
        // Vraag ter bevestiging of het de bedoeling is om intypte gegevens op te geven.
        bool mustleave = await DisplayAlert("Scherm sluiten?",
            "Eventuele wijzigingen worden niet opgeslagen." + Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten",
            "Ja",
            "Nee");

        if (mustleave)
        {
            TORDAFENGlobal.SO_2PageLoaded = false;
            await Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// Returning true cancels the default back navigation. The dialog is dispatched because this
    /// override is synchronous and cannot await it.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(async () => {
            bool mustleave = await DisplayAlert("Scherm sluiten?",
                "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." + Environment.NewLine + Environment.NewLine +
                "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." + Environment.NewLine + Environment.NewLine +
                "Wilt U dit scherm toch sluiten",
                "Ja",
                "Nee");

            if (mustleave)
            {
                TORDAFENGlobal.SO_2PageLoaded = false;
                await Navigation.PopModalAsync();
            }
        });

        return true;
    }

    private async void pincodeqrsticker_EndIconClicked(object sender, EventArgs e)
    {
        // The tapped editor itself is handed to QRCodeScan.
        await Navigation.PushModalAsync(new QRCodeScan((DevExpress.Maui.Editors.TextEdit)sender));
    }

    private void mrkID_SelectionChanged(object sender, EventArgs e)
    {
        try
        {
            // A cleared mrkID resets both stored ids and disables and clears TypeID.
            if (mrkID.SelectedValue is null)        // leeg
            {
                _MerkID = -1;
                _TypeID = -1;
                TypeID.IsEnabled = false;
                TypeID.SelectedValue = _TypeID;
                return;
            }

            mrkID.HasError = false;

            // Change only if the selection is different
            if ((int)mrkID.SelectedValue == _MerkID) return;

            // Reached only for a new mrkID value. It reloads the list, rebinds TypeID and forgets
            // any earlier type choice.
            TORDAFENFunctionsHelpers.MerkTypenDataTable2List((int)mrkID.SelectedValue);

            TypeID.ItemsSource = TORDAFENGlobal.MerkTypelijst;

            _MerkID = (int)mrkID.SelectedValue; // Store the last selected item

            _TypeID = -1;
            // TypeID is enabled only when the new list has entries.
            TypeID.IsEnabled = TORDAFENGlobal.MerkTypelijst.Count > 0;

            TypeID.SelectedValue = _TypeID;

        }
        catch (Exception ex)
        {
            // Exceptions are logged to file and not rethrown, so the page stays open.
            TORDAFENFunctionsHelpers.WriteLogMessage2File("Fout in TORDAFEN.Pages.SOToestelgegevens.mrkID_SelectionChange() " + ex.ToString(), 0, true, false);
        }
    }

    private void TypeID_SelectionChanged(object sender, EventArgs e)
    {
        // Once a type is chosen, the error set by Validate is cleared.
        if (TypeID.SelectedValue is not null)
        {
            TypeID.HasError = false;
        }
    }
}
