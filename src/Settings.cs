/*
 * Two plain data classes whose attributes drive DevExpress DataForm editors: one holds FTP
 * connection settings, the other holds customer address entry under the group "Klantgegevens".
 * Labels, editor kinds, widths, row placement and validation messages all come from attributes.
 * The properties are bare auto-properties with no logic of their own.
 */
using System.ComponentModel.DataAnnotations;
using DevExpress.Maui.DataForm;
using static System.Net.Mime.MediaTypeNames;

namespace TORDAFEN
{

    #region AppSettings 

    /// <summary>
    /// FTP connection settings, each labeled by its LabelText; no item positions or groups are set
    /// here.
    /// </summary>
    class clsAppSettings
    {
        [DataFormDisplayOptions( LabelText = "FTP Server:")]
        public string ServerNaam { get; set; }

        [DataFormDisplayOptions(LabelText = "Gebruikernaam:")]
        public string Gebruikernaam { get; set; }

        /// <summary>
        /// Entered through a password editor, but the property still holds the value as an ordinary
        /// string.
        /// </summary>
        [DataFormPasswordEditor]
        [DataFormDisplayOptions(LabelText = "Wachtwoord:")]
        public string Wachtwoord { get; set; }

        [DataFormDisplayOptions(LabelText = "Upload folder:")]
        public string UploadFolder { get; set; }

        [DataFormDisplayOptions(LabelText = "Download folder:")]
        public string DownloadFolder { get; set; }
    }

    #endregion

    #region Inbedrijfstellen

    /// <summary>
    /// RowOrder and ItemOrderInRow place items on a grid: row 3 holds street, house number and
    /// addition side by side, and row 4 holds postcode and town.
    /// </summary>
    class clsInbedrijfstellen
    {

        #region Klant

        /// <summary>
        /// As a non-nullable int, KlantID can never be empty and carries no Required rule; an
        /// untouched form shows 0.
        /// </summary>
        [DataFormItemPosition(RowOrder = 1, ItemOrderInRow = 1)]
        [DataFormTextEditor(InplaceLabelText = "KlantID")]
        [DataFormDisplayOptions(LabelWidth = "50", GroupName = "Klantgegevens")]
        public int KlantID
        {
            get; set;
        }

        /// <summary>
        /// Required rejects a null, empty or whitespace-only name and shows the given message.
        /// </summary>
        [DataFormItemPosition(RowOrder = 2, ItemOrderInRow = 1)]
        [DataFormTextEditor(InplaceLabelText = "Klantnaam", Placeholder = "Klant naam")]
        [DataFormDisplayOptions(LabelWidth = "50", GroupName = "Klantgegevens")]
        [Required(ErrorMessage = "De klantnaam is verplcht!")]
        public string KlantNaam
        {
            get; set;
        }

        [DataFormItemPosition(RowOrder = 3, ItemOrderInRow = 1)]
        [DataFormTextEditor(InplaceLabelText = "Straatnaam")]
        [DataFormDisplayOptions(LabelWidth = "50", GroupName = "Klantgegevens", EditorWidth = "400")]
        [Required(ErrorMessage = "De straatnaam is verplcht!")]
        public string KlantStraatnaam
        {
            get; set;
        }


        /// <summary>
        /// Shares row 3 with the street name and the addition; as a number it can hold no letters,
        /// which go in KlantHuisnummerToevoeging. Nullable, so that Required fails when it is empty.
        /// </summary>
        [DataFormDisplayOptions(LabelText = "Huisnummer", GroupName = "Klantgegevens", EditorWidth = "100")]
        [DataFormItemPosition(RowOrder = 3, ItemOrderInRow = 2)]
        [Required(ErrorMessage = "Het huisnummer is verplcht!")]
        public int? KlantHuisnummer
        {
            get; set;
        }

        /// <summary>
        /// This field has no Required rule, so it may stay empty.
        /// </summary>
        [DataFormItemPosition(RowOrder = 3, ItemOrderInRow = 3)]
        [DataFormDisplayOptions(LabelText = "Toevoeging", GroupName = "Klantgegevens", LabelWidth = "50", LabelMaxWidth = 100, EditorWidth = "100")]
        public string KlantHuisnummerToevoeging
        {
            get; set;
        }

        /// <summary>
        /// The editor turns typed letters into uppercase, so the stored postcode is uppercase;
        /// Required then checks the result.
        /// </summary>
        [DataFormItemPosition(RowOrder = 4, ItemOrderInRow = 1)]
        [DataFormDisplayOptions(LabelText = "Postcode", GroupName = "Klantgegevens", EditorWidth = "400")]
        [Required(ErrorMessage = "De postcode is verplcht!")]
        [DataFormTextEditor(CharacterCasing = DevExpress.Maui.Editors.CharacterCasing.Upper)]
        public string KlantPostcode
        {
            get; set;
        }

        /// <summary>
        /// This field is optional and follows the postcode on row 4.
        /// </summary>
        [DataFormItemPosition(RowOrder = 4, ItemOrderInRow = 2)]
        [DataFormDisplayOptions(LabelText = "Woonplaats", GroupName = "Klantgegevens")]
        public string KlantPlaatsnaam
        {
            get; set;
        }
        #endregion
    }
    #endregion
}
