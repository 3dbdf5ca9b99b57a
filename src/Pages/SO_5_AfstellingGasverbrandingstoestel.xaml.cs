/*
 * Edits the burner-adjustment part of the shared SO record in a modal page. The constructor fills
 * the yes/no/n.a. pickers and copies the record's stored measurements and choices into the
 * editors. Validate checks every editor and marks failing ones with HasError, and only when all
 * pass does it write the editor values back into TORDAFENGlobal.SO_record. OK then marks the
 * Afstelling position of the form-complete flag, saves the record, sends a close message through
 * WeakReferenceMessenger and pops the page. Each exit path, whether OK, Cancel or the back button,
 * clears TORDAFENGlobal.SO_5PageLoaded before popping.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using TORDAFEN.Class;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages;

public partial class SOAfstellingGasverbrandingstoestel : ContentPage
{
    public SOAfstellingGasverbrandingstoestel()
    {
        InitializeComponent();
        // The shared lists are filled before any picker binds to them; only the yes/no/n.a. list
        // is used on this page.
        TORDAFENFunctionsHelpers.VulJaneeLijst();
        TORDAFENFunctionsHelpers.VulJaneeNVTLijst();


        // ItemsSource is set before SelectedIndex below, so the stored index points into a
        // populated list.
        AfregelwaardenVoldoenVoorschriftFabrikant.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        COwaardenInRookgasVoldoenWettelijkeEisen.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
        OnderdrukInRookgasafvoerIsVoldoende.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;

        // Editors are loaded straight from the shared record; the record itself is only changed by
        // Validate.
        var rec = TORDAFENGlobal.SO_record;
        O2PercentageVollast.Value = rec.O2PercentageVollast;
        CO2PercentageVollast.Value = rec.CO2PercentageVollast;

        COPPMVollast.Value = rec.COPPMVollast;
        O2PercentageLaaglast.Value = rec.O2PercentageLaaglast;
        CO2PercentageLaaglast.Value = rec.CO2PercentageLaaglast;

        COPPMLaaglast.Value = rec.COPPMLaaglast;
        BranderdrukmBarVollast.Value = rec.BranderdrukmBarVollast;
        BranderdrukmBarLaaglast.Value = rec.BranderdrukmBarLaaglast;

        // The record stores the picker position, not the text, so a stored 2 selects the third
        // entry of JaNeeNVTlijst; reordering that list changes the meaning of saved answers.
        AfregelwaardenVoldoenVoorschriftFabrikant.SelectedIndex = rec.AfregelwaardenVoldoenVoorschriftFabrikant;
        COwaardenInRookgasVoldoenWettelijkeEisen.SelectedIndex = rec.COwaardenInRookgasVoldoenWettelijkeEisen;
        WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt.SelectedIndex = rec.WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt;



        OnderdrukInRookgasafvoerIsVoldoende.SelectedIndex = rec.OnderdrukInRookgasafvoerIsVoldoende;

    }

    /// <summary>
    /// Returning true stops the default back navigation. The confirm dialog runs asynchronously
    /// through the Dispatcher because this override must return synchronously, and the page is
    /// popped only if the user answers Ja.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {

        Dispatcher.Dispatch(async () =>
        {
            bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." +
            System.Environment.NewLine + System.Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." +
            System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
            if (leave)
            {
                TORDAFENGlobal.SO_5PageLoaded = false;

                await Navigation.PopModalAsync();
            }
        });

        return true;
    }

    /// <summary>
    /// Validate returns true when something failed, so the page stays open with the marked fields;
    /// on false it has already copied the editors into SO_record.
    /// </summary>
    async void btnOK_Clicked(object sender, EventArgs e)
    {
        bool result = Validate();
        if (result) return;

        TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Afstelling, 'J');
        // The global flag is copied after SetFormCompleteFlag updates it and before Save, so the
        // saved record includes the Afstelling mark.
        TORDAFENGlobal.SO_record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;
        TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_5_AfstellingGasverbrandingstoestel.xaml.cs");
        // Sent only after the record is saved; the string identifies which detail page closed.
        WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_5_AfstellingGasverbrandingstoestel"));
        TORDAFENGlobal.SO_5PageLoaded = false;


        await Navigation.PopModalAsync();
    }

    /// <summary>
    /// Unlike OK, cancelling writes nothing back because Validate is never called, so edits in the
    /// editors are discarded with the page.
    /// </summary>
    async void btnCancel_Clicked(object sender, EventArgs e)
    {
        bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen." +
        System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
        if (leave)
        {
            TORDAFENGlobal.SO_5PageLoaded = false;

            await Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// Returns true when any field fails, the reverse of a usual IsValid. All HasError marks are
    /// cleared first, so a field fixed since the last attempt loses its error. Every check runs
    /// without stopping early, so all failing fields are marked at once.
    /// </summary>
    bool Validate()
    {
        int minVollast = -100;
        int maxVollast = 100;
        int minLaaglast = -1000;
        bool error = false;

        O2PercentageVollast.HasError = false;
        O2PercentageLaaglast.HasError = false;
        COPPMVollast.HasError = false;
        O2PercentageLaaglast.HasError = false;
        CO2PercentageVollast.HasError = false;
        CO2PercentageLaaglast.HasError = false;
        COPPMLaaglast.HasError = false;
        BranderdrukmBarVollast.HasError = false;
        BranderdrukmBarLaaglast.HasError = false;

        AfregelwaardenVoldoenVoorschriftFabrikant.HasError = false;
        COwaardenInRookgasVoldoenWettelijkeEisen.HasError = false;
        WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt.HasError = false;
        OnderdrukInRookgasafvoerIsVoldoende.HasError = false;

        // Range is inclusive: -100 and 100 pass, -100.1 and 100.1 are flagged, an empty value too
        // (every measurement is required). The same bounds apply to O2 and CO2 at both loads.
        if (!(O2PercentageVollast.Value >= minVollast && O2PercentageVollast.Value <= maxVollast))
        {
            O2PercentageVollast.HasError = true;
            error = true;
        }

        if (!(CO2PercentageVollast.Value >= minVollast && CO2PercentageVollast.Value <= maxVollast))
        {
            CO2PercentageVollast.HasError = true;
            error = true;
        }

        if (!(O2PercentageLaaglast.Value >= minVollast && O2PercentageLaaglast.Value <= maxVollast))
        {
            O2PercentageLaaglast.HasError = true;
            error = true;
        }

        if (!(CO2PercentageLaaglast.Value >= minVollast && CO2PercentageLaaglast.Value <= maxVollast))
        {
            CO2PercentageLaaglast.HasError = true;
            error = true;
        }

        // CO ppm and burner pressure have only a lower bound: -1000 passes, -1000.5 fails, and any
        // large positive value passes.
        if (!(COPPMVollast.Value >= minLaaglast))
        {
            COPPMVollast.HasError = true;
            error = true;
        }

        if (!(COPPMLaaglast.Value >= minLaaglast))
        {
            COPPMLaaglast.HasError = true;
            error = true;
        }

        if (!(BranderdrukmBarVollast.Value >= minLaaglast))
        {
            BranderdrukmBarVollast.HasError = true;
            error = true;
        }

        if (!(BranderdrukmBarLaaglast.Value >= minLaaglast))
        {
            BranderdrukmBarLaaglast.HasError = true;
            error = true;
        }

        // A negative index means nothing is chosen in the picker. Each of the four questions must
        // be answered, and n.a. counts as a valid answer.
        if (AfregelwaardenVoldoenVoorschriftFabrikant.SelectedIndex < 0)
        {
            AfregelwaardenVoldoenVoorschriftFabrikant.HasError = true;
            error = true;
        }


        if (COwaardenInRookgasVoldoenWettelijkeEisen.SelectedIndex < 0)
        {
            COwaardenInRookgasVoldoenWettelijkeEisen.HasError = true;
            error = true;

        }

        if (WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt.SelectedIndex < 0)
        {
            WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt.HasError = true;
            error = true;

        }

        if (OnderdrukInRookgasafvoerIsVoldoende.SelectedIndex < 0)
        {
            OnderdrukInRookgasafvoerIsVoldoende.HasError = true;
            error = true;
        }

        // On failure the record is left untouched, so a half-corrected form never reaches
        // SO_record.
        if (error) return error;

        var rec = TORDAFENGlobal.SO_record;
        rec.O2PercentageVollast = O2PercentageVollast.Value;
        rec.CO2PercentageVollast = CO2PercentageVollast.Value;
        rec.COPPMVollast = COPPMVollast.Value;

        rec.O2PercentageLaaglast = O2PercentageLaaglast.Value;
        rec.CO2PercentageLaaglast = CO2PercentageLaaglast.Value;
        rec.COPPMLaaglast = COPPMLaaglast.Value;

        rec.BranderdrukmBarVollast = BranderdrukmBarVollast.Value;
        rec.BranderdrukmBarLaaglast = BranderdrukmBarLaaglast.Value;

        rec.AfregelwaardenVoldoenVoorschriftFabrikant = AfregelwaardenVoldoenVoorschriftFabrikant.SelectedIndex;
        rec.COwaardenInRookgasVoldoenWettelijkeEisen = COwaardenInRookgasVoldoenWettelijkeEisen.SelectedIndex;
        rec.WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt = WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt.SelectedIndex;
        rec.OnderdrukInRookgasafvoerIsVoldoende = OnderdrukInRookgasafvoerIsVoldoende.SelectedIndex;

        // False here means success, reached only after all twelve values are in the record.
        return false;
    }
}
