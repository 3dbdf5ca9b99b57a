using Microsoft.Maui.Controls;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.Maui.Graphics;

namespace TORDAFEN.Pages
{
    public partial class SO_8_HandtekeningKlant : ContentPage
    {
    }
}
