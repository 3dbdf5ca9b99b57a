/*
 * Report form view model in which the toolkit generates change-notifying public properties from
 * the three annotated fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TORDAFEN.ViewModels
{
    public partial class RapportInbedrijfstellenViewmodel : ObservableObject
    {

        /// <summary>
        /// The generated property is Klantnaam, and views bind to that rather than the field.
        /// </summary>
        [ObservableProperty] private string klantnaam;

        [ObservableProperty] private string klantstraatnaam;

        [ObservableProperty] private string text;

        public RapportInbedrijfstellenViewmodel()
        {
            List<string> items = new List<string> { "Ja", "Nee", "n.v.t." };

        }
    }
}
