using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace TORDAFEN.ViewModels;

class AppAboutViewModel
{
    public string Title => AppInfo.Name;
    public string Version => AppInfo.VersionString;
    public string AboutURL => "https://www.vendor.example";
    /// <summary>
    /// The end year comes from the clock on every read.
    /// </summary>
    public string CopyRight => $"Copyright 2023-{DateTime.Now.Year} Example Software B.V.";

    public ICommand ShowMoreInfoCommand { get; }

    public AppAboutViewModel()
    {
        ShowMoreInfoCommand = new AsyncRelayCommand(ShowMoreInfo);
    }

    private async Task ShowMoreInfo()
    {
        await Launcher.Default.OpenAsync(AboutURL);
    }
}
