/*
 * Edits one section of the shared record TORDAFENGlobal.SO_record. The constructor binds the
 * pickers to global yes/no lists and loads the current record values into the controls. The OK
 * button validates the input and copies the controls back into that same record. It then marks
 * this section complete, saves the record, notifies listeners and closes the modal page. Cancel
 * and the hardware back button close the page only after confirmation, without saving, and every
 * exit path clears TORDAFENGlobal.SO_3PageLoaded.
 */
using CommunityToolkit.Mvvm.Messaging;
using TORDAFEN.Class;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages;

public partial class SOOpstellingsruimte : ContentPage
{
    public SOOpstellingsruimte()
    {
        InitializeComponent();

        // These helpers run before the ItemsSource assignments below, which read
        // TORDAFENGlobal.JaNeelijst and JaNeeNVTlijst.
        TORDAFENFunctionsHelpers.VulJaneeLijst();
        TORDAFENFunctionsHelpers.VulJaneeNVTLijst();

        // Only this picker uses the list without the NVT option; the other five share
        // JaNeeNVTlijst.
        Gemeten_CO_PPM_Bij_Vollast_Veilig.ItemsSource = TORDAFENGlobal.JaNeelijst;
        LuchtToeAfvoerOpeningenAanwezig.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        OpstellingsruimteConformVoorschrift.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        ToestelMontageConformVoorschrift.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        RookAfv_LuchtToev_GecontroleerdEnOK.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        UitmondingVerdunningsfactorGecontroleerd.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;


        // The controls are filled from the global record itself, so the page has no separate copy
        // of the data to edit.
        Model.OnderhoudStoringModel record = TORDAFENGlobal.SO_record;

        Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedValue = record.GemetenCOPPMBijVollastVeilig;
        Gemeten_CO_PPM_Bij_Vollast.Value = record.GemetenCOPPMBijVollast;
        LuchtToeAfvoerOpeningenAanwezig.SelectedValue = record.LuchtToeAfvoerOpeningenAanwezig;
        OpstellingsruimteConformVoorschrift.SelectedValue = record.OpstellingsruimteConformVoorschrift;
        ToestelMontageConformVoorschrift.SelectedValue = record.ToestelMontageConformVoorschrift;
        RookAfv_LuchtToev_GecontroleerdEnOK.SelectedValue = record.RookAfvLuchtToevGecontroleerdEnOK;
        UitmondingVerdunningsfactorGecontroleerd.SelectedValue = record.UitmondingVerdunningsfactorGecontroleerd;
        OpstellingsRuimteNotitie.Text = record.OpstellingsRuimteNotitie;
    }

    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        // Validate returns true when there is an error, not when the input is valid, and it has
        // already written into the record on success.
        bool error = Validate();

        if (error)
            return;

        // The helper sets the page's flag in TORDAFENGlobal.FormCompleteFlag, which is then copied
        // onto the record so the save below includes it.
        TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Opstellingsruimte, 'J');
        TORDAFENGlobal.SO_record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;

        TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_3_Opstellingsruimte.xaml.cs");

        WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_3_Opstellingsruimte"));

        // This is cleared on every exit path: OK, Cancel and the confirmed back press.
        TORDAFENGlobal.SO_3PageLoaded = false;

        await Navigation.PopModalAsync();
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        // This runs whenever the page disappears, so it is sent alongside the
        // WODetailPageClosedMessage after OK and also after Cancel or back.
        WeakReferenceMessenger.Default.Send(new PageClosedMessage("SO_3_Opstellingsruimte"));
        base.OnDisappearing();
    }

    bool Validate()
    {

        // Threshold for the measured CO value: at 5 or above, choosing the first entry of the safe
        // picker is rejected.
        int overzuur = 5;

        bool error = false;

        // All error flags are reset first, so markings from an earlier failed attempt disappear
        // once corrected.
        Gemeten_CO_PPM_Bij_Vollast_Veilig.HasError = false;
        Gemeten_CO_PPM_Bij_Vollast.HasError = false;
        LuchtToeAfvoerOpeningenAanwezig.HasError = false;
        OpstellingsruimteConformVoorschrift.HasError = false;
        ToestelMontageConformVoorschrift.HasError = false;
        RookAfv_LuchtToev_GecontroleerdEnOK.HasError = false;
        UitmondingVerdunningsfactorGecontroleerd.HasError = false;
        RookAfv_LuchtToev_GecontroleerdEnOK.HasError = false;
        UitmondingVerdunningsfactorGecontroleerd.HasError = false;

        //Verplichte velden
        if (Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedIndex < 0)
        {
            Gemeten_CO_PPM_Bij_Vollast_Veilig.HasError = true;
            error=true;
        }

        Model.OnderhoudStoringModel record;

        // Only true when the value is negative and the first entry is chosen, in which case the
        // same error text as the threshold check is shown.
        if (Gemeten_CO_PPM_Bij_Vollast.Value < 0 && Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedIndex == 0)
        {
            if (Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedIndex == 0)
            { 
                Gemeten_CO_PPM_Bij_Vollast_Veilig.HasError = true;
                Gemeten_CO_PPM_Bij_Vollast_Veilig.ErrorText = "PPM CO is te hoog!";
                error=true;
            }
        }

        // Example: a value of 7 with the first entry selected sets the error, while 4 passes this
        // check whatever is selected.
        if (Gemeten_CO_PPM_Bij_Vollast.Value >= overzuur)
        { 
            if (Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedIndex == 0)
            {
                Gemeten_CO_PPM_Bij_Vollast_Veilig.HasError = true;
                Gemeten_CO_PPM_Bij_Vollast_Veilig.ErrorText = "PPM CO is te hoog!";
                error=true;
            }
        }

        if (LuchtToeAfvoerOpeningenAanwezig.SelectedIndex < 0)
        {
            LuchtToeAfvoerOpeningenAanwezig.HasError = true;
            error=true;
        }

        if (OpstellingsruimteConformVoorschrift.SelectedIndex < 0)
        {
            OpstellingsruimteConformVoorschrift.HasError = true;
            error=true;
        }

        if (ToestelMontageConformVoorschrift.SelectedIndex < 0)
        {
            ToestelMontageConformVoorschrift.HasError = true;
            error = true;
        }

        if (RookAfv_LuchtToev_GecontroleerdEnOK.SelectedIndex < 0)
        {
            RookAfv_LuchtToev_GecontroleerdEnOK.HasError = true;
            error = true;
        }

        if (UitmondingVerdunningsfactorGecontroleerd.SelectedIndex < 0)
        {
            UitmondingVerdunningsfactorGecontroleerd.HasError = true;
            error = true;
        }

        if (RookAfv_LuchtToev_GecontroleerdEnOK.SelectedIndex < 0)
        {
            RookAfv_LuchtToev_GecontroleerdEnOK.HasError = true;
            error = true;
        }

        if (UitmondingVerdunningsfactorGecontroleerd.SelectedIndex < 0)
        {
            UitmondingVerdunningsfactorGecontroleerd.HasError = true;
            error = true;
        }

        // Returning here leaves the record untouched whenever any field failed.
        if (error == true)
            return error;

       //Zet alles in het record

        record = TORDAFENGlobal.SO_record;

        // The pickers are stored as their selected index, so the record depends on the list order
        // from the helpers.
        record.GemetenCOPPMBijVollast = Gemeten_CO_PPM_Bij_Vollast.Value;
        record.GemetenCOPPMBijVollastVeilig = Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedIndex;
        record.LuchtToeAfvoerOpeningenAanwezig = LuchtToeAfvoerOpeningenAanwezig.SelectedIndex;
        record.OpstellingsruimteConformVoorschrift = OpstellingsruimteConformVoorschrift.SelectedIndex;
        record.ToestelMontageConformVoorschrift = ToestelMontageConformVoorschrift.SelectedIndex;
        record.RookAfvLuchtToevGecontroleerdEnOK = RookAfv_LuchtToev_GecontroleerdEnOK.SelectedIndex;
        record.UitmondingVerdunningsfactorGecontroleerd = UitmondingVerdunningsfactorGecontroleerd.SelectedIndex;
        record.OpstellingsRuimteNotitie = OpstellingsRuimteNotitie.Text;

        // False signals success to btnOK_Clicked.
        return false;
    }

    private async void btnCancel_Clicked(object sender, EventArgs e)
    {
        // DisplayAlert returns true for the "Ja" button, so only that answer closes the page.
        bool leave = await this.DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen." + Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");

        if (leave == true)
        {
            TORDAFENGlobal.SO_3PageLoaded = false;
            await Navigation.PopModalAsync();
        }
    }
    protected override bool OnBackButtonPressed()
    {
        // OnBackButtonPressed must return synchronously, so the awaited dialog runs through the
        // dispatcher instead.
        Dispatcher.Dispatch(async () =>
        {
            bool leave = await this.DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." + Environment.NewLine + Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om het scherm te sluiten." + Environment.NewLine + Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");

            if (leave == true)
            {
                TORDAFENGlobal.SO_3PageLoaded = false;
                await Navigation.PopModalAsync();
            }
        });
        // Returning true consumes the back press, so the page closes only if the user confirms in
        // the dialog.
        return true;
    }
}
