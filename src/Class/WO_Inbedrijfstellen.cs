/*
 * A plain data holder for a customer's ID, name and address parts, with no behaviour.
 */
namespace TORDAFEN.Class
{
    internal class WO_Inbedrijfstellen
    {
        public int KlantID { get; set; }
        public string? KlantNaam { get; set; }
        public string? KlantStaatnaam { get; set; }
        public string? KlantHuisnummer { get; set; }
        public string? KlantHuisnummerToevoeging { get; set; }
    }
}
