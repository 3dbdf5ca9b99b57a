/*
 * An "about" page, shown modally, that fills labels with the app name, version and build and with
 * a summary of the device, and offers buttons to upload, delete or view the log file. The
 * constructor registers this page with the weak-reference messenger for production-date and
 * page-loaded messages, then broadcasts its own page-loaded message. A new production date closes
 * the page. The OK button and the hardware back button close it and broadcast a page-closed
 * message. Viewing the log opens a loading popup that stays open until a page-loaded message
 * arrives.
 */
using System.Runtime.CompilerServices;
using TORDAFEN.Messages;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using TORDAFEN.Class;
using System.Text;

namespace TORDAFEN.Pages;

public partial class AppAbout : ContentPage
{
    #region Page_Load
    public AppAbout()
    {
        InitializeComponent();
        WeakReferenceMessenger.Default.Register<NewProductionDateMessage>(this, (r, m) =>
        {
            ProcessNewProductionDateMessage(m.Value);
        });

        WeakReferenceMessenger.Default.Register<PageLoadedMessage>(this, (r, m) =>
        {
            ProcessPageLoadedMessage(m.Value);
        });
        // Sent after both registrations, so this page's own handler also receives "AppAbout",
        // takes the default branch and closes the loading popup.
        WeakReferenceMessenger.Default.Send(new PageLoadedMessage("AppAbout"));
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
    }
    #endregion
    /// <summary>
    /// Any new production date closes this modal page; the date value itself is not used.
    /// </summary>
    private async void ProcessNewProductionDateMessage(DateTime Message)
    {
        await this.Navigation.PopModalAsync();
    }

    private void ContentPage_Loaded(object sender, EventArgs e)
    {
        AppName.Text = AppInfo.Name;
        // For example, version "1.2" and build "5" give "Versie 1.2 (Build 5)".
        AppVersion.Text = "Versie " + AppInfo.VersionString + " (Build " + AppInfo.BuildString + ")";
        PrintIdiom();
        ReadDeviceInfo();
    }

    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        await this.Navigation.PopModalAsync();
        WeakReferenceMessenger.Default.Send(new PageClosedMessage("AppAbout"));
    }
    /// <summary>
    /// Writes only to the console; any idiom other than desktop, phone or tablet produces no
    /// output.
    /// </summary>
    private void PrintIdiom()
    {
        if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop)
            Console.WriteLine("The current device is a desktop");
        else if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
            Console.WriteLine("The current device is a phone");
        else if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            Console.WriteLine("The current device is a Tablet");

    }
    private void ReadDeviceInfo()
    {
        StringBuilder strData = new StringBuilder();
        strData.AppendLine($"Model: {DeviceInfo.Current.Model}");
        strData.AppendLine($"Manufacturer: {DeviceInfo.Current.Manufacturer}");
        strData.AppendLine($"Name: {DeviceInfo.Current.Name}");
        strData.AppendLine($"OS Version: {DeviceInfo.Current.VersionString}");
        strData.AppendLine($"Idiom: {DeviceInfo.Current.Idiom}");
        strData.AppendLine($"Platform: {DeviceInfo.Current.Platform}");
        // Unknown device types fall through to the discard arm and are reported as not virtual.
        var isVirtual = DeviceInfo.Current.DeviceType switch
        {
            DeviceType.Virtual => true,
            DeviceType.Physical => false,
            _ => false
        };
        strData.AppendLine($"Virtual device: {isVirtual}");
        // Each AppendLine ends its entry with a newline, so the label shows seven lines ending in
        // a trailing line break.
        DisplayDeviceLabel.Text = strData.ToString();
    }
    private async void btnUploadLog_Clicked(object sender, EventArgs e)
    {

        // The same path is used both for deleting the file and in the failure message.
        var fileName = System.IO.Path.Combine(FileSystem.Current.AppDataDirectory,
            TORDAFENGlobal.DeviceID + "_Log.txt");
        // Deleting is offered only after a successful upload, and the file is removed only if the
        // user answers "Ja" and the file exists.
        if (TORDAFENFunctionsHelpers.UploadLogFile(false))
        {
            var antwoord = await this.DisplayAlert("Info?", "De Logfile is verzonden."
                + Environment.NewLine + Environment.NewLine + "Wilt U de huidige logfile verwijderen", "Ja", "Nee");
            if (antwoord)
            {
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                    // The confirmation appears only if the file is really gone after Delete.
                    if (!System.IO.File.Exists(fileName))
                    {
                        await this.DisplayAlert("Info", "De Logfile is verwijderd.", "OK");
                    }
                }
            }
        }
        else
        {
            // On failure the path is shown twice: once on its own line and again inside the
            // sentence.
            await this.DisplayAlert("Info",
                fileName + Environment.NewLine +
                Environment.NewLine + "De Logfile " +
                fileName + " is NIET verzonden!", "OK");
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true stops the default back navigation; the queued pop and the page-closed
        // broadcast run on the dispatcher after this method returns.
        Dispatcher.Dispatch(async () =>
        {
            await this.Navigation.PopModalAsync();
            WeakReferenceMessenger.Default.Send(new PageClosedMessage("AppAbout"));
        });
        return true;
    }

    private async void btnShowFile_Clicked(object sender, EventArgs e)
    {
        PopUpLoading.IsOpen = true;
        // The page is pushed 500 ms after the popup opens; ProcessPageLoadedMessage closes the
        // popup when a page-loaded message arrives.
        await System.Threading.Tasks.Task.Delay(500);
        await this.Navigation.PushModalAsync(new ShowLogFile());
    }

    private void ProcessPageLoadedMessage(string Message)
    {
        switch (Message)
        {
            case "ShowLogFile":
                PopUpLoading.IsOpen = false;
                break;
            case "Werkorderlijst":
                break;
            default:
                Console.WriteLine("");
                break;
        }
        // This runs after the switch, so the popup is closed whatever page name arrives.
        PopUpLoading.IsOpen = false;
    }

    private void ProcessPageClosedMessage(string Message)
    {
        switch (Message)
        {
            case "AppAbout":
                break;
            case "Werkorderlijst":
                break;
            default:
                Console.WriteLine("");
                break;
        }
    }
}
