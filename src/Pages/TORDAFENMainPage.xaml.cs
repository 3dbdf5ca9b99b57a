using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Controls;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using TORDAFEN.ViewModels;
using Microsoft.Maui.Storage;
using System.Threading.Tasks;
using static Microsoft.Maui.ApplicationModel.Permissions;
using static System.Net.Mime.MediaTypeNames;
#if ANDROID
#endif

namespace TORDAFEN.Pages
{
    public partial class TORDAFENMainPage : ContentPage
    {
        private bool BenBezig = false;

        public TORDAFENMainPage()
        {
            InitializeComponent();
            TORDAFENFunctionsHelpers.WriteLogMessage2File("Start toepassing (Initialisatie TORDAFENMainPage)", 9, false, false, 28);

            BindingContext = new TORDAFENMainPageModel();

            WeakReferenceMessenger.Default.Register<PageClosedMessage>(this, (r, m) =>
            {
                ProcessPageClosedMessage(m.Value);
            });
            WeakReferenceMessenger.Default.Register<PageLoadedMessage>(this, (r, m) =>
            {
                ProcessPageLoadedMessage(m.Value);
            });
        }

        async void ContentPage_Loaded(object sender, EventArgs e)
        {
            bool Skip=false;

            if (Skip == false)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("========[ TORDAFEN.Pages.TORDAFENMainPage - ContentPage_Loaded() - Start ]=======", 9, false, false, 62);

                #region Check op verbindingsproblemen...
                if (!TORDAFENFunctionsHelpers.InternetConnectionAvailable())
                {
                    TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.TORDAFENMainPage - ContentPage_Loaded() - Er is GEEN internet-verbinding beschikbaar!", 9, false, false, 72);
                    StateMachine(false);
                    await DisplayAlert("WAARSCHUWING", "Er is momenteel geen internetverbinding beschikbaar. Communicatie met de server is niet mogelijk!" + Environment.NewLine + Environment.NewLine + "Controleer de instelingen.", "OK");
                    Environment.Exit(0);
                }
                TORDAFENGlobal.CurrentPage = this;

                int retval = TORDAFENFunctionsHelpers.Get_Server_Config();
                if (retval > 0)
                {
                    // De data kon niet worden opgehaald!
                    await DisplayAlert("WAARSCHUWING", "De Server configuratie kon niet worden opgehaald! (" + retval.ToString() + ")" + Environment.NewLine + Environment.NewLine + "De toepassing wordt afgesloten.", "OK");
                    TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.TORDAFENMainPage - ContentPage_Loaded() - De Server configuratie kon niet worden opgehaald! De toepassing wordt afgesloten.", 9, false, false, 101);
                    Environment.Exit(0);
                }

                StateMachine(false);

                // Check op geldige FTP-gegevens...
                if ((TORDAFENGlobal.ServerNaam != string.Empty) || (TORDAFENGlobal.Poort > 0) || (TORDAFENGlobal.Usernaam != string.Empty) || (TORDAFENGlobal.Wachtwoord != string.Empty))
                {
                    // Check op geldige SFTP-parameters...
                    if (!TORDAFENFunctionsHelpers.SFTPServerAvailable(TORDAFENGlobal.ServerNaam, TORDAFENGlobal.Poort, TORDAFENGlobal.Timeout, TORDAFENGlobal.Usernaam, TORDAFENGlobal.Wachtwoord, TORDAFENGlobal.DownloadFolder))
                    {
                        await DisplayAlert("WAARSCHUWING", "Er is momenteel geen verbinding met de server beschikbaar. Communicatie met de server is niet mogelijk!" + Environment.NewLine + Environment.NewLine + "De toepassing wordt afgesloten.", "OK");
                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.TORDAFENMainPage - ContentPage_Loaded() - Er is geen SFTP-verbinding met de SFTP-server beschikbaar! De toepassing wordt afgesloten.", 9, false, false, 122);
                        Environment.Exit(0);
                    }
                }
                #endregion

                TORDAFENGlobal.TabletIsRegistered = TORDAFENFunctionsHelpers.DownloadFile(TORDAFENGlobal.DeviceID + ".dat", (string)TORDAFENGlobal.SettingsRow["DeviceFolder"]);
                if (!TORDAFENGlobal.TabletIsRegistered)
                {
                    // Check op toestemming...
                    bool pending = TORDAFENFunctionsHelpers.DownloadFile(TORDAFENGlobal.DeviceID + ".reg", (string)TORDAFENGlobal.SettingsRow["DeviceFolder"]);
                    if (pending)
                    {
                        await DisplayAlert("Info", "Het registratieverzoek voor dit device (" + TORDAFENGlobal.DeviceID + ") is al eerder verzonden maar nog niet afgehandeld." + Environment.NewLine + Environment.NewLine + "De toepassing wordt nu afgesloten. Probeert U het later nog eens...", "OK");
                        Environment.Exit(0);
                    } else
                    {
                        bool antwoord = await DisplayAlert("Registratie", "Deze Tablet is niet geregistreerd!" + Environment.NewLine + Environment.NewLine + "Wilt U een registratieverzoek verzenden?", "Ja", "Nee");
                        if (antwoord == true)
                        {
                            string fileName = System.IO.Path.Combine(FileSystem.Current.AppDataDirectory, TORDAFENGlobal.DeviceID + ".reg");
                            TORDAFENFunctionsHelpers.DeleteFile(fileName);
                            TORDAFENFunctionsHelpers.WriteString2File(TORDAFENGlobal.DeviceID, fileName);
                            TORDAFENFunctionsHelpers.WriteString2File(DeviceInfo.Current.Manufacturer, fileName);
                            TORDAFENFunctionsHelpers.WriteString2File(DeviceInfo.Current.Model, fileName);
                            TORDAFENFunctionsHelpers.WriteString2File(DeviceInfo.Current.Name, fileName);

                            // Send to server...
                            if (TORDAFENFunctionsHelpers.UploadFile(fileName, TORDAFENGlobal.DeviceID + ".reg", TORDAFENGlobal.DeviceFolder) == true) await DisplayAlert("Info", "Het registratieverzoek is verzonden." + Environment.NewLine + Environment.NewLine + "De toepassing wordt afgesloten.", "OK");
                            else await DisplayAlert("Info", "Het registratieverzoek is NIET verzonden." + Environment.NewLine + Environment.NewLine + TORDAFENGlobal.FTPErrorMessage, "OK");
                            Environment.Exit(0);
                        }
                    }
                }


                if (TORDAFENFunctionsHelpers.Get_Tablet_Config() == false)
                {
                    // De data kon niet worden opgehaald!
                    await DisplayAlert("Info", "Er is een authenticatiefout opgetreden." + Environment.NewLine + Environment.NewLine + "De toepassing wordt afgesloten.", "OK");
                    Environment.Exit(0);
                }

                #region SFTP-specifieke checks en start...
                // Check op geldige SFTP-parameters...
                if (TORDAFENFunctionsHelpers.SFTPServerAvailable(TORDAFENGlobal.ServerNaam, TORDAFENGlobal.Poort, TORDAFENGlobal.Timeout, TORDAFENGlobal.Usernaam, TORDAFENGlobal.Wachtwoord, TORDAFENGlobal.DownloadFolder))
                {
                    // De verbinding met de FTP-server is OK...
                    TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.TORDAFENMainPage - ContentPage_Loaded() - Er is een verbinding met de SFTP-server beschikbaar...", 9, false, false, 207);
                    PopUpLoading.IsOpen = true;

                    #region Check op ongevalideerde werkorders...
                    TORDAFENFunctionsHelpers.CleanUpTabletFiles();

                    // Zoek de recentste werkorders...
                    TORDAFENFunctionsHelpers.InitDag();
                    #endregion

                    UpdateButtonText();
                    StateMachine(true);
                    lblMonteur.Text = TORDAFENGlobal.MonteurNaam;
                    PopUpLoading.IsOpen = false;
                }
                #endregion
            }

            WeakReferenceMessenger.Default.Send<CloseSplashPage>(new CloseSplashPage(""));
            TORDAFENFunctionsHelpers.WriteLogMessage2File("========[ TORDAFEN.Pages.TORDAFENMainPage - ContentPage_Loaded() - Einde ]=======", 9, false, false, 240);
        }

        void ProcessPageClosedMessage(string Message)
        {
            switch (Message)
            {
                case "AppAbout":
                    btnAppInfo.IsEnabled = true;
                    break;
                case "settings":
                    // Er zijn waarschijnlijk wijzigingen in de settings gemaakt...
                    if (TORDAFENGlobal.FTPConnectionTested == true) StateMachine(true); // Blijkbaar is de applicatie daarvoor offline gestart en is de FTP-connectie nog niet getest!
                    TORDAFENGlobal.SettingsPageLoaded = false;
                    btnSettings.IsEnabled = true;
                    lblMonteur.Text = TORDAFENGlobal.MonteurNaam;
                    break;
                case "Werkorderlijst":
                    TORDAFENGlobal.WerkorderPageLoaded = false;
                    btnWerkorderLijst.IsEnabled = true;
                    break;
                case "Files":
                    btnBestanden.IsEnabled = true;
                    break;
                default:
                    Console.WriteLine("");
                    break;
            }
            UpdateButtonText();
        }

        void ProcessPageLoadedMessage(string Message)
        {
            switch (Message)
            {
                case "AppAbout":
                    break;
                case "Werkorderlijst":
                    break;
                case "ShowLogFile":
                    break;
                case "Abonnement":
                    break;
                default:
                    Console.WriteLine("???");
                    break;
            }
            PopUpLoading.IsOpen = false;
        }

        void StateMachine(bool buttonstate)
        {
            btnWerkorderLijst.IsEnabled = buttonstate;
            btnStoringsWerkorders.IsEnabled = buttonstate;
            btnOpenWeb.IsEnabled = buttonstate;
            btnOpenRegisterWeb.IsEnabled = buttonstate;
            btnArtikellijst.IsEnabled = buttonstate;
            btnMerken.IsEnabled = buttonstate;
            btnBestanden.IsEnabled = buttonstate;
        }

        void UpdateButtonText()
        {
            if (TORDAFENGlobal.tblWerkorders != null)
            {
                Dispatcher.Dispatch(() =>
                {
                    btnWerkorderLijst.Content = $"Geplande werkorders voor {TORDAFENGlobal.ProductieDatum.ToString("dd-MM-yyyy")} ({TORDAFENGlobal.tblWerkorders.Rows.Count.ToString()})...";
                });
            }
            if (TORDAFENGlobal.tblMerken != null) btnMerken.Content = "Merken (" + TORDAFENGlobal.tblMerken.Rows.Count.ToString() + ")...";
            if (TORDAFENGlobal.tblArtikelen != null) btnArtikellijst.Content = "Prijslijst/Artikelen (" + TORDAFENGlobal.tblArtikelen.Rows.Count.ToString() + ")...";
            if (TORDAFENGlobal.tblAbonnement != null) btnOpenWeb.Content = "Abonnementen (" + TORDAFENGlobal.tblAbonnement.Rows.Count.ToString() + ")...";
        }

        private void btnPasswordPopUpYes_Clicked(object sender, EventArgs e)
        {
            if ((edtSettingsWachtwoord.Text == TORDAFENGlobal.AppSettingsWachtwoord) || (edtSettingsWachtwoord.Text == "<SETTINGS_MASTER_PASSWORD>"))
            {
                OpenSettingsPage();
                PopUpPassword.IsOpen = false;
            }
            else
            {
                edtSettingsWachtwoord.HasError = true;
            }
        }

        private async void OpenSettingsPage()
        {
            if (TORDAFENGlobal.SettingsPageLoaded == false)
            {
                TORDAFENGlobal.SettingsPageLoaded = true;
                edtSettingsWachtwoord.IsEnabled = false;
                edtSettingsWachtwoord.IsEnabled = true;
                await Navigation.PushModalAsync(new Settings());
            }
        }

        private void btnPasswordPopUpNo_Clicked(object sender, EventArgs e)
        {
            PopUpPassword.IsOpen = false;
            PopUpLoading.IsOpen = false;
            btnSettings.IsEnabled = true;
        }

        private async void btnSettings_Clicked(object sender, EventArgs e)
        {
            btnSettings.IsEnabled = false;
            PopUpLoading.IsOpen = true;
            if (TORDAFENGlobal.AppSettingsWachtwoord != string.Empty)
            {
                edtSettingsWachtwoord.IsEnabled = false;
                edtSettingsWachtwoord.IsEnabled = true;
                edtSettingsWachtwoord.HasError = false;
                edtSettingsWachtwoord.Text = string.Empty;
                PopUpPassword.IsOpen = true;
            }
            else
            {
                OpenSettingsPage();
            }
        }

        private void btnExit_Clicked(object sender, EventArgs e)
        {
            PopUpJaNee.IsOpen = true;
        }

        protected override bool OnBackButtonPressed()
        {
            this.Dispatcher.Dispatch(() =>
            {
                PopUpJaNee.IsOpen = true;
            });

            return true;
        }

        private async void btnWerkorderLijst_Clicked(object sender, EventArgs e)
        {
            btnWerkorderLijst.IsEnabled = false;
            TORDAFENGlobal.WerkorderPageLoaded = true;
            PopUpLoading.IsOpen = true;
            await Task.Delay(500);
            await Navigation.PushModalAsync(new Werkorderlijst());
        }

        private async void btnStoringsWerkorders_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Informatie", "Deze optie is nog niet operationeel." + Environment.NewLine + "Probeert U het later nog eens...", "OK");
        }

        private async void btnBlanco_Oplevering_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Informatie", "Deze optie is nog niet operationeel." + Environment.NewLine + "Probeert U het later nog eens...", "OK");
        }

        private async void OnOpenWebButtonClicked(object sender, EventArgs e)
        {
            PopUpLoading.IsOpen = true;
            await Task.Delay(500);
            await Navigation.PushModalAsync(new Abonnement());
        }

        async private void OpenRegisterWebButton_Clicked(object sender, EventArgs e)
        {
             await Browser.OpenAsync("https://www.tlokb.nl/register-gasverbrandingsinstallaties");
        }

        private void btnNo_Clicked(object sender, EventArgs e)
        {
            PopUpJaNee.IsOpen = false;
        }

        private void btnYes_Clicked(object sender, EventArgs e)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File("Pages.TORDAFENMainPage() - btnYes_Clicked - Afsluiten", 9, false, false, 554);

            // Opslaan afgeronde werkorders etc...
            bool b = TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(TORDAFENGlobal.ProductieDatum, true, "", "Pages.TORDAFENMainPage() - btnYes_Clicked");

            if (Preferences.Default.ContainsKey("AppRunningFlag"))
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("Pages.TORDAFENMainPage() - btnYes_Clicked - Verwijderen AppRunningFlag...", 9, false, false, 572);
                Preferences.Default.Remove("AppRunningFlag");
            }
            TORDAFENGlobal.ProductieDatum = DateTime.Now;
            TORDAFENFunctionsHelpers.WriteLogMessage2File("+=================================================+", 9, false, false, 578);
            TORDAFENFunctionsHelpers.WriteLogMessage2File("| Einde toepassing (TORDAFENMainPage - btnYes_Clicked) |", 9, false, false, 579);
            TORDAFENFunctionsHelpers.WriteLogMessage2File("+=================================================+", 9, false, false, 580);
            Microsoft.Maui.Controls.Application.Current.Quit();

        }

        private async void btnWarmteService_Clicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync("https://www.wasco.nl/WascoWeb/Partfinder");
        }

        private async void btnAppInfo_Clicked(object sender, EventArgs e)
        {
          btnAppInfo.IsEnabled = false;
            await Navigation.PushModalAsync(new AppAbout());
        }

        private async void btnKlantenlijst_Clicked(object sender, EventArgs e)
        {
            PopUpLoading.IsOpen = true;
            await Task.Delay(500);
            await Navigation.PushModalAsync(new Klanten());
        }

        private async void btnArtikellijst_Clicked(object sender, EventArgs e)
        {
            PopUpLoading.IsOpen = true;
            await Task.Delay(500);
            await Navigation.PushModalAsync(new Artikelen());
        }

        private async void btnBestanden_Clicked(object sender, EventArgs e)
        {
            btnBestanden.IsEnabled = false;
            PopUpLoading.IsOpen = true;
            await Task.Delay(500);
            await Navigation.PushModalAsync(new Files());
        }

        private async void btnMerken_Clicked(object sender, EventArgs e)
        {
            PopUpLoading.IsOpen = true;
            await Task.Delay(500);
            await Navigation.PushModalAsync(new Merken());
        }
    }

}
