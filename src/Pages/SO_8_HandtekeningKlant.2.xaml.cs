using TORDAFEN.classes;
using TORDAFEN.CustomControls;
using TORDAFEN.Pages;
using TORDAFEN.Resources;
using TORDAFEN.Resources.Controlstyle;
using TORDAFEN.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Renci.SshNet.Messages.Authentication;
using System.Net.Mail;
using System.Security.Cryptography;

namespace TORDAFEN.Pages;

public partial class SO_8_HandtekeningKlant : ContentPage
{
    private sealed partial class gm
    {
    }
}
