/*
 * Keeps one work order in memory, covering the customer, the appliance, the checklist answers, the
 * measurements and the signatures, and moves it between these fields and the shared DataTable
 * TORDAFENGlobal.tblWerkorders. The constructor fills defaults and copies settings from
 * TORDAFENGlobal, Load reads the row into the fields, and the UI then changes them through the
 * properties. Save writes the fields back into a row from GetDataRow, adds or commits it, and
 * stores the row's woID in TORDAFENGlobal.recordID. It then moves pending cost and photo rows onto
 * that id and passes the tables to Save_WerkOrderDataTables. Answers, work type and reporting
 * choice are ints in memory and text in the row, converted by paired helpers. Callers must set
 * TORDAFENGlobal.recordID before Load or Save, and 0 makes Save create a new row.
 */
using TORDAFEN.Class;
using Renci.SshNet;
using System;
using System.Data;
using System.Linq;

namespace TORDAFEN.Model
{
    /// <summary>
    /// Holds one maintenance or repair work order in memory. Load fills it from
    /// TORDAFENGlobal.tblWerkorders and Save writes it back. The record is chosen by
    /// TORDAFENGlobal.recordID, not by a parameter.
    /// </summary>
    public class OnderhoudStoringModel
    {
        /// <summary>
        /// MonteurCode and the connection settings below are readonly copies taken from
        /// TORDAFENGlobal in the constructor, so a later change to those globals is not seen by an
        /// instance that already exists. Save writes TORDAFENGlobal.MonteurCode directly and not
        /// this copy.
        /// </summary>
        private readonly string MonteurCode;
        private readonly string RemoteFolder;
        private readonly string Host;
        private readonly string User;
        private readonly string Password;
        private readonly int Port;
        private readonly int Timeout;

        /// <summary>
        /// Only the setters of woSoort, woTypeWerkzaamheden, BetaalwijzeID, KlantID,
        /// PinCodeQRSticker and ToestelnummerQRSticker raise this flag, and only when the new value
        /// differs. Load writes the backing fields directly, so loading a record never raises it.
        /// Neither Load nor Save clears it. Only the constructor or a caller through Datachanged
        /// does.
        /// </summary>
        private bool _DataChanged;
        public bool Datachanged
        {
            get { return _DataChanged; }
            set { _DataChanged = value; }
        }

        /// <summary>
        /// Load reads plnID with a direct int cast, so a DBNull cell throws and ends the load. Save
        /// writes no plnID column, so a value set here stays in memory.
        /// </summary>
        private int _plnID = 0;
        public int plnID
        {
            get { return _plnID; }
            set { _plnID = value; }
        }

        /// <summary>
        /// The "SO" preset is replaced by the row value on Load and written back unchanged by Save.
        /// </summary>
        private string _woSoort = "SO";
        public string woSoort
        {
            get { return _woSoort; }
            set
            {
                // String inequality here is ordinal and case-sensitive, so changing only the case,
                // for example "so" for "SO", also counts as a change.
                if (_woSoort != value)
                {
                    _DataChanged = true;
                }
                _woSoort = value;
            }
        }

        private string _woWerkzaamheden = "";
        public string woWerkzaamheden
        {
            get { return _woWerkzaamheden; }
            set { _woWerkzaamheden = value; }
        }

        /// <summary>
        /// Holds 0 or 1 in memory, while the row stores text. Save converts through
        /// TypeWerkzaamheden2String and Load through TypeWerkzaamheden2Int, so any number other
        /// than 1 comes back as 0 after a save and a load.
        /// </summary>
        private int _woTypeWerkzaamheden = 0;
        public int woTypeWerkzaamheden
        {
            get { return _woTypeWerkzaamheden; }
            set
            {
                if (_woTypeWerkzaamheden != value)
                {
                    _DataChanged = true;
                }
                _woTypeWerkzaamheden = value;
            }
        }

        /// <summary>
        /// woNietThuis and woGereed are read with direct bool casts in Load, so a DBNull in either
        /// column ends the load there.
        /// </summary>
        private bool _woNietThuis = false;
        public bool woNietThuis
        {
            get { return _woNietThuis; }
            set { _woNietThuis = value; }
        }

        private bool _woGereed = false;
        public bool woGereed
        {
            get { return _woGereed; }
            set { _woGereed = value; }
        }

        /// <summary>
        /// Save writes this value to both woVoldaanPer and BetaalwijzeID, while Load reads only
        /// BetaalwijzeID. After every save the two columns therefore hold the same number.
        /// </summary>
        private int _BetaalwijzeID = 0;
        public int BetaalwijzeID
        {
            get { return _BetaalwijzeID; }
            set
            {
                if (_BetaalwijzeID != value) 
                {
                    _DataChanged = true;
                }

                _BetaalwijzeID = value;
            }
        }

        private int _KlantID = 0;
        public int KlantID
        {
            get { return _KlantID; }
            set
            {
                // The value is stored only inside the check, which has the same outcome as the
                // other tracked setters: an equal value leaves both the field and the flag
                // untouched.
                if (_KlantID != value)
                {
                    _KlantID = value;
                    _DataChanged = true;
                }
            }
        }

        /// <summary>
        /// Customer text fields default to empty strings. Load casts KlantNaam, KlantStraatnaam,
        /// KlantPostcode and KlantWoonplaats directly, so DBNull there throws. The other customer
        /// text columns go through ToString, which turns a DBNull cell into an empty string.
        /// </summary>
        private string _KlantNaam = "";
        public string KlantNaam
        {
            get { return _KlantNaam; }
            set { _KlantNaam = value; }
        }

        private string _KlantStraatNaam = "";
        public string KlantStaatnaam
        {
            get { return _KlantStraatNaam; }
            set { _KlantStraatNaam = value; }
        }

        /// <summary>
        /// Read with a direct int cast, so a DBNull house number throws and stops the load. The
        /// addition to the number is held separately as text.
        /// </summary>
        private int _KlantHuisnummer = 0;
        public int KlantHuisnummer
        {
            get { return _KlantHuisnummer; }
            set { _KlantHuisnummer = value; }
        }

        private string _KlantHuisnummerToevoeging = "";
        public string KlantHuisnummerToevoeging
        {
            get { return _KlantHuisnummerToevoeging; }
            set { _KlantHuisnummerToevoeging = value; }
        }

        private string _KlantWoonplaats = "";
        public string KlantWoonplaats
        {
            get { return _KlantWoonplaats; }
            set { _KlantWoonplaats = value; }
        }

        private string _KlantPostcode = "";
        public string KlantPostcode
        {
            get { return _KlantPostcode; }
            set { _KlantPostcode = value; }
        }

        private string _KlantEmailadres = "";
        public string KlantEmailadres
        {
            get { return _KlantEmailadres; }
            set { _KlantEmailadres = value; }
        }

        private string _KlantContactpersoon = "";
        public string KlantContactpersoon
        {
            get { return _KlantContactpersoon; }
            set { _KlantContactpersoon = value; }
        }

        private string _KlantTelefoonnummer1Oms = "";
        public string KlantTelefoonnummer1Oms
        {
            get { return _KlantTelefoonnummer1Oms; }
            set { _KlantTelefoonnummer1Oms = value; }
        }

        private string _KlantTelefoonnummer1 = "";
        public string KlantTelefoonnummer1
        {
            get { return _KlantTelefoonnummer1; }
            set { _KlantTelefoonnummer1 = value; }
        }

        private string _KlantTelefoonnummer2Oms = "";
        public string KlantTelefoonnummer2Oms
        {
            get { return _KlantTelefoonnummer2Oms; }
            set { _KlantTelefoonnummer2Oms = value; }
        }

        private string _KlantTelefoonnummer2 = "";
        public string KlantTelefoonnummer2
        {
            get { return _KlantTelefoonnummer2; }
            set { _KlantTelefoonnummer2 = value; }
        }

        private string _KlantTelefoonnummer3Oms = "";
        public string KlantTelefoonnummer3Oms
        {
            get { return _KlantTelefoonnummer3Oms; }
            set { _KlantTelefoonnummer3Oms = value; }
        }

        private string _KlantTelefoonnummer3 = "";
        public string KlantTelefoonnummer3
        {
            get { return _KlantTelefoonnummer3; }
            set { _KlantTelefoonnummer3 = value; }
        }

        private string _KlantNotitie = "";
        public string KlantNotitie
        {
            get { return _KlantNotitie; }
            set { _KlantNotitie = value; }
        }

        /// <summary>
        /// mrkID and TypeID use -1 for no value. Load leaves -1 in place when the column is DBNull,
        /// and Save then writes -1 rather than DBNull, so the row holds -1 from then on.
        /// </summary>
        private int _mrkID = -1;
        public int mrkID
        {
            get { return _mrkID; }
            set { _mrkID = value; }
        }

        private int _TypeID = -1;
        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        /// <summary>
        /// A free-text type, separate from TypeID. It is read with ToString, so a DBNull cell loads
        /// as an empty string.
        /// </summary>
        private string _Type = "";
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Stays empty when the column is DBNull, and Save then writes the empty string, not
        /// DBNull.
        /// </summary>
        private string _Serienummer = "";
        public string Serienummer
        {
            get { return _Serienummer; }
            set { _Serienummer = value; }
        }

        /// <summary>
        /// Keeps 0 when the column is DBNull, and Save writes that 0 back as a number.
        /// </summary>
        private int _Bouwjaar = 0;
        public int Bouwjaar
        {
            get { return _Bouwjaar; }
            set { _Bouwjaar = value; }
        }

        /// <summary>
        /// Nullable, and the constructor leaves it alone, so it stays null until Load finds a date.
        /// Save turns null into DBNull.
        /// </summary>
        private DateTime? _DatumGeplaatst1eIngebruikstelling;
        public DateTime? DatumGeplaatst1eIngebruikstelling
        {
            get { return _DatumGeplaatst1eIngebruikstelling; }
            set { _DatumGeplaatst1eIngebruikstelling = value; }
        }

        /// <summary>
        /// Load reads both QR sticker values with ToString, so a DBNull column gives an empty
        /// string. Because Load skips the setter, this does not count as a change.
        /// </summary>
        private string _PinCodeQRSticker = "";
        public string PinCodeQRSticker
        {
            get { return _PinCodeQRSticker; }
            set
            {
                if (_PinCodeQRSticker != value)
                {
                    _DataChanged = true;
                }
                _PinCodeQRSticker = value;
            }
        }

        private string _ToestelnummerQRSticker = "";
        public string ToestelnummerQRSticker
        {
            get { return _ToestelnummerQRSticker; }
            set
            {
                if (_ToestelnummerQRSticker != value)
                {
                    _DataChanged = true;
                }
                _ToestelnummerQRSticker = value;
            }
        }

        private string _ToestelNotitie = "";
        public string ToestelNotitie
        {
            get { return _ToestelNotitie; }
            set { _ToestelNotitie = value; }
        }

        /// <summary>
        /// Measurements start at 0 rather than null. Load assigns them only when the column holds a
        /// value, so on a fresh instance a DBNull measurement keeps 0 and Save then stores 0.
        /// DBNull is written only when a caller sets the property to null.
        /// </summary>
        private Decimal? _GemetenCOPPMBijVollast = 0;
        public Decimal? GemetenCOPPMBijVollast
        {
            get { return _GemetenCOPPMBijVollast; }
            set { _GemetenCOPPMBijVollast = value; }
        }

        /// <summary>
        /// Answer fields like this one start at -1, meaning unanswered, and hold the codes that
        /// VertaalKeuze turns into row text and Keuze2Int turns back.
        /// </summary>
        private int _GemetenCOPPMBijVollastVeilig = -1;
        public int GemetenCOPPMBijVollastVeilig
        {
            get { return _GemetenCOPPMBijVollastVeilig; }
            set { _GemetenCOPPMBijVollastVeilig = value; }
        }

        private string _OpstellingsRuimteNotitie = "";
        public string OpstellingsRuimteNotitie
        {
            get { return _OpstellingsRuimteNotitie; }
            set { _OpstellingsRuimteNotitie = value; }
        }

        private int _LuchtToeAfvoerOpeningenAanwezig = -1;
        public int LuchtToeAfvoerOpeningenAanwezig
        {
            get { return _LuchtToeAfvoerOpeningenAanwezig; }
            set { _LuchtToeAfvoerOpeningenAanwezig = value; }
        }

        private int _OpstellingsruimteConformVoorschrift = -1;
        public int OpstellingsruimteConformVoorschrift
        {
            get { return _OpstellingsruimteConformVoorschrift; }
            set { _OpstellingsruimteConformVoorschrift = value; }
        }

        private int _ToestelMontageConformVoorschrift = -1;
        public int ToestelMontageConformVoorschrift
        {
            get { return _ToestelMontageConformVoorschrift; }
            set { _ToestelMontageConformVoorschrift = value; }
        }

        private int _RookAfvLuchtToevGecontroleerdEnOK = -1;
        public int RookAfvLuchtToevGecontroleerdEnOK
        {
            get { return _RookAfvLuchtToevGecontroleerdEnOK; }
            set { _RookAfvLuchtToevGecontroleerdEnOK = value; }
        }

        private int _UitmondingVerdunningsfactorGecontroleerd = -1;
        public int UitmondingVerdunningsfactorGecontroleerd
        {
            get { return _UitmondingVerdunningsfactorGecontroleerd; }
            set { _UitmondingVerdunningsfactorGecontroleerd = value; }
        }

        private Decimal? _DrukvalBinneninstMbar3Min = 0;
        public Decimal? DrukvalBinneninstMbar3Min
        {
            get { return _DrukvalBinneninstMbar3Min; }
            set { _DrukvalBinneninstMbar3Min = value; }
        }

        private int _GasdichtheidBinneninstVoldoet = -1;
        public int GasdichtheidBinneninstVoldoet
        {
            get { return _GasdichtheidBinneninstVoldoet; }
            set { _GasdichtheidBinneninstVoldoet = value; }
        }

        private int _GasleidingGecontroleerd = -1;
        public int GasleidingGecontroleerd
        {
            get { return _GasleidingGecontroleerd; }
            set { _GasleidingGecontroleerd = value; }
        }

        private string _OpmerkingControleGasBinnenInst = "";
        public string OpmerkingControleGasBinnenInst
        {
            get { return _OpmerkingControleGasBinnenInst; }
            set { _OpmerkingControleGasBinnenInst = value; }
        }

        private Decimal? _BranderdrukmBarLaaglast = 0;
        public Decimal? BranderdrukmBarLaaglast
        {
            get { return _BranderdrukmBarLaaglast; }
            set { _BranderdrukmBarLaaglast = value; }
        }

        private Decimal? _BranderdrukmBarVollast = 0;
        public Decimal? BranderdrukmBarVollast
        {
            get { return _BranderdrukmBarVollast; }
            set { _BranderdrukmBarVollast = value; }
        }

        private Decimal? _O2PercentageVollast = 0;
        public Decimal? O2PercentageVollast
        {
            get { return _O2PercentageVollast; }
            set { _O2PercentageVollast = value; }
        }

        private Decimal? _CO2PercentageVollast = 0;
        public Decimal? CO2PercentageVollast
        {
            get { return _CO2PercentageVollast; }
            set { _CO2PercentageVollast = value; }
        }

        private Decimal? _COPPMVollast = 0;
        public Decimal? COPPMVollast
        {
            get { return _COPPMVollast; }
            set { _COPPMVollast = value; }
        }

        private Decimal? _O2PercentageLaaglast = 0;
        public Decimal? O2PercentageLaaglast
        {
            get { return _O2PercentageLaaglast; }
            set { _O2PercentageLaaglast = value; }
        }

        private Decimal? _CO2PercentageLaaglast = 0;
        public Decimal? CO2PercentageLaaglast
        {
            get { return _CO2PercentageLaaglast; }
            set { _CO2PercentageLaaglast = value; }
        }

        private Decimal? _COPPMLaaglast = 0;
        public Decimal? COPPMLaaglast
        {
            get { return _COPPMLaaglast; }
            set { _COPPMLaaglast = value; }
        }

        /// <summary>
        /// This backing field is declared public, so it can be assigned directly as well as through
        /// the property. Both paths store the value with no side effect.
        /// </summary>
        public int _AfregelwaardenVoldoenVoorschriftFabrikant = -1;
        public int AfregelwaardenVoldoenVoorschriftFabrikant
        {
            get { return _AfregelwaardenVoldoenVoorschriftFabrikant; }
            set { _AfregelwaardenVoldoenVoorschriftFabrikant = value; }
        }

        private int _COwaardenInRookgasVoldoenWettelijkeEisen = -1;
        public int COwaardenInRookgasVoldoenWettelijkeEisen
        {
            get { return _COwaardenInRookgasVoldoenWettelijkeEisen; }
            set { _COwaardenInRookgasVoldoenWettelijkeEisen = value; }
        }

        private int _WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt = -1;
        public int WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt
        {
            get { return _WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt; }
            set { _WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt = value; }
        }

        private int _OnderdrukInRookgasafvoerIsVoldoende = -1;
        public int OnderdrukInRookgasafvoerIsVoldoende
        {
            get { return _OnderdrukInRookgasafvoerIsVoldoende; }
            set { _OnderdrukInRookgasafvoerIsVoldoende = value; }
        }

        private Decimal? _GemetenCOWaardePPMEindcontrole = 0;
        public Decimal? GemetenCOWaardePPMEindcontrole
        {
            get { return _GemetenCOWaardePPMEindcontrole; }
            set { _GemetenCOWaardePPMEindcontrole = value; }
        }

        /// <summary>
        /// Stored as an answer code of its own. Nothing in this class derives it from
        /// GemetenCOWaardePPMEindcontrole, so it changes only when a caller sets it.
        /// </summary>
        private int _GemetenCOWaardeEindcontroleLager5PPM = -1;
        public int GemetenCOWaardeEindcontroleLager5PPM
        {
            get { return _GemetenCOWaardeEindcontroleLager5PPM; }
            set { _GemetenCOWaardeEindcontroleLager5PPM = value; }
        }

        private int _COMelderCorrectGeplaatst = -1;
        public int COMelderCorrectGeplaatst
        {
            get { return _COMelderCorrectGeplaatst; }
            set { _COMelderCorrectGeplaatst = value; }
        }

        private int _COMelderGeadviseerd = -1;
        public int COMelderGeadviseerd
        {
            get { return _COMelderGeadviseerd; }
            set { _COMelderGeadviseerd = value; }
        }

        private int _GasdichtheidBinneninstVoldoetEindControle = -1;
        public int GasdichtheidBinneninstVoldoetEindControle
        {
            get { return _GasdichtheidBinneninstVoldoetEindControle; }
            set { _GasdichtheidBinneninstVoldoetEindControle = value; }
        }

        private int _OnderhoudskrtRptBGstellingAangebracht = -1;
        public int OnderhoudskrtRptBGstellingAangebracht
        {
            get { return _OnderhoudskrtRptBGstellingAangebracht; }
            set { _OnderhoudskrtRptBGstellingAangebracht = value; }
        }

        private int _GebrHandlAanwInstructieGegeven = -1;
        public int GebrHandlAanwInstructieGegeven
        {
            get { return _GebrHandlAanwInstructieGegeven; }
            set { _GebrHandlAanwInstructieGegeven = value; }
        }

        private int _OntbrekenHandleidingGemeld = -1;
        public int OntbrekenHandleidingGemeld
        {
            get { return _OntbrekenHandleidingGemeld; }
            set { _OntbrekenHandleidingGemeld = value; }
        }

        private int _InstallatieGoedgekeurd = -1;
        public int InstallatieGoedgekeurd
        {
            get { return _InstallatieGoedgekeurd; }
            set { _InstallatieGoedgekeurd = value; }
        }

        private string _OpmerkingenEindControle = "";
        public string OpmerkingenEindControle
        {
            get { return _OpmerkingenEindControle; }
            set { _OpmerkingenEindControle = value; }
        }

        /// <summary>
        /// The signature arrays have no initializer and the constructor leaves them alone, so they
        /// stay null until Load finds data. Save assigns whatever reference is held, null included,
        /// to the column.
        /// </summary>
        private Byte[] _HandtekeningMonteur;
        public Byte[] HandtekeningMonteur
        {
            get { return _HandtekeningMonteur; }
            set { _HandtekeningMonteur = value; }
        }

        private Byte[] _HandtekeningKlant;
        public Byte[] HandtekeningKlant
        {
            get { return _HandtekeningKlant; }
            set { _HandtekeningKlant = value; }
        }

        /// <summary>
        /// 0 stands for Email, 1 for Post and 2 for n.v.t. The value is converted to text by
        /// RapportagePer2String on Save and back by RapportagePer2Int on Load.
        /// </summary>
        private int _RapportagePer = 0;
        public int RapportagePer
        {
            get { return _RapportagePer; }
            set { _RapportagePer = value; }
        }

        /// <summary>
        /// No initializer and no constructor assignment, so this is null until Load reads a
        /// non-DBNull value.
        /// </summary>
        private string _VervolgActie;
        public string VervolgActie
        {
            get { return _VervolgActie; }
            set { _VervolgActie = value; }
        }

        /// <summary>
        /// One character per form section. Load copies it to TORDAFENGlobal.FormCompleteFlag.
        /// </summary>
        private string _FormCompleteFlag = "NNNNNNNNN";
        public string FormCompleteFlag
        {
            get { return _FormCompleteFlag; }
            set { _FormCompleteFlag = value; }
        }

        /// <summary>
        /// Fills the fields from the work-order row whose woID equals TORDAFENGlobal.recordID. It
        /// returns true only when exactly one row matches. With recordID 0 or below it returns
        /// false and leaves TORDAFENGlobal.FormCompleteFlag untouched. When no single row matches,
        /// it resets that flag to the default before returning false. Any exception is logged and
        /// gives false. Fields assigned before the exception keep their new values, so the model
        /// can be half loaded.
        /// </summary>
        public bool Load()
        {
            try
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Start", 0, false, false, 1014);
                // GetDataRow creates a new row for recordID 0, so there is nothing to load for it.
                // Negative ids are refused here as well.
                if (TORDAFENGlobal.recordID > 0)
                {
                    TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Bestaand record. TORDAFENGlobal.recordID = " + TORDAFENGlobal.recordID.ToString(), 0, false, false, 1018);
                    // The filter runs against the rows already held in the in-memory
                    // tblWerkorders, so a work order must be in that table before it can be
                    // loaded.
                    DataRow[] row = TORDAFENGlobal.tblWerkorders.Select("woID = " + TORDAFENGlobal.recordID.ToString());
                    if (row.Length == 1)                                    // Werkorder record gevonden...
                    {
                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Bestaand record gevonden... Inlezen record...", 0, false, false, 1029);

                        DataRow r = row[0];
                        // These core columns are cast without a DBNull check. An empty cell throws
                        // InvalidCastException, the outer catch logs it, and Load returns false
                        // with the fields above already overwritten.
                        _plnID = (int)r["plnID"];
                        _woSoort = (string)r["woSoort"];
                        _woWerkzaamheden = (string)r["woWerkzaamheden"];
                        _woNietThuis = (bool)r["woNietThuis"];
                        _woGereed = (bool)r["woGereed"];
                        // The stored text is mapped to 0 or 1. Any unrecognised text gives 0.
                        _woTypeWerkzaamheden = TypeWerkzaamheden2Int((string)r["woTypeWerkzaamheden"]);
                        _BetaalwijzeID = (int)r["BetaalwijzeID"];

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Klantgegevens...", 0, false, false, 1045);
                        _KlantID = (int)r["KlantID"];
                        _KlantNaam = (string)r["KlantNaam"];
                        _KlantStraatNaam = (string)r["KlantStraatnaam"];
                        _KlantHuisnummer = (int)r["KlantHuisnummer"];
                        // An empty cell comes back from the DataRow indexer as DBNull.Value, whose
                        // ToString() is the empty string, so these columns load as "" when empty.
                        _KlantHuisnummerToevoeging = r["KlantHuisnummerToevoeging"] == null ? string.Empty : r["KlantHuisnummerToevoeging"].ToString();
                        _KlantPostcode = (string)r["KlantPostcode"];
                        _KlantWoonplaats = (string)r["KlantWoonplaats"];
                        _KlantEmailadres = r["KlantEmailadres"] == null ? string.Empty : r["KlantEmailadres"].ToString();
                        _KlantContactpersoon = r["KlantContactpersoon"] == null ? string.Empty : r["KlantContactpersoon"].ToString();
                        _KlantTelefoonnummer1Oms = r["KlantTelefoonnummer1Oms"] == null ? string.Empty : r["KlantTelefoonnummer1Oms"].ToString();
                        _KlantTelefoonnummer1 = r["KlantTelefoonnummer1"] == null ? string.Empty : r["KlantTelefoonnummer1"].ToString();
                        _KlantTelefoonnummer2Oms = r["KlantTelefoonnummer2Oms"] == null ? string.Empty : r["KlantTelefoonnummer2Oms"].ToString();
                        _KlantTelefoonnummer2 = r["KlantTelefoonnummer2"] == null ? string.Empty : r["KlantTelefoonnummer2"].ToString();
                        _KlantTelefoonnummer3Oms = r["KlantTelefoonnummer3Oms"] == null ? string.Empty : r["KlantTelefoonnummer3Oms"].ToString();
                        _KlantTelefoonnummer3 = r["KlantTelefoonnummer3"] == null ? string.Empty : r["KlantTelefoonnummer3"].ToString();
                        _KlantNotitie = r["KlantNotitie"] == null ? string.Empty : r["KlantNotitie"].ToString();

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Toestelgegevens...", 0, false, false, 1065);
                        // Guarded columns keep the field's current value on DBNull. On a fresh
                        // instance that is the constructor default, but an instance reused for
                        // another record keeps what the previous Load stored there.
                        if (!isDBNull(r["mrkID"]))
                        {
                            _mrkID = (int)r["mrkID"];
                        }

                        if (!isDBNull(r["TypeID"]))
                        {
                            _TypeID = (int)r["TypeID"];
                        }

                        _Type = r["Type"] == null ? string.Empty : r["Type"].ToString();

                        if (!isDBNull(r["Serienummer"]))
                        {
                            _Serienummer = (string)r["Serienummer"];
                        }

                        if (!isDBNull(r["Bouwjaar"]))
                        {
                            _Bouwjaar = (int)r["Bouwjaar"];
                        }

                        if (!isDBNull(r["DatumGeplaatst1eIngebruikstelling"]))
                        {
                            _DatumGeplaatst1eIngebruikstelling = (DateTime)r["DatumGeplaatst1eIngebruikstelling"];
                        }

                        _PinCodeQRSticker = r["PinCodeQRSticker"] == null ? string.Empty : r["PinCodeQRSticker"].ToString();
                        _ToestelnummerQRSticker = r["ToestelnummerQRSticker"] == null ? string.Empty : r["ToestelnummerQRSticker"].ToString();
                        _ToestelNotitie = r["ToestelNotitie"] == null ? string.Empty : r["ToestelNotitie"].ToString();

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Opstellingsruimte...", 0, false, false, 1083);
                        // The yes/no/n.a. columns are stored as text. Keuze2Int maps "Ja" to 0,
                        // "Nee" to 1, "?" (unanswered) to -1, and "n.v.t." and any other text to 2.
                        if (!isDBNull(r["GemetenCOPPMBijVollastVeilig"]))
                        {
                            // The cell is cast to string before conversion, so a non-text value
                            // throws and ends the load.
                            _GemetenCOPPMBijVollastVeilig = Keuze2Int((string)r["GemetenCOPPMBijVollastVeilig"]);
                        }

                        if (!isDBNull(r["GemetenCOPPMBijVollast"]))
                        {
                            _GemetenCOPPMBijVollast = (Decimal)r["GemetenCOPPMBijVollast"];
                        }

                        if (!isDBNull(r["LuchtToeAfvoerOpeningenAanwezig"]))
                        {
                            _LuchtToeAfvoerOpeningenAanwezig = Keuze2Int((string)r["LuchtToeAfvoerOpeningenAanwezig"]);
                        }

                        if (!isDBNull(r["OpstellingsruimteConformVoorschrift"]))
                        {
                            _OpstellingsruimteConformVoorschrift = Keuze2Int((string)r["OpstellingsruimteConformVoorschrift"]);
                        }

                        if (!isDBNull(r["ToestelMontageConformVoorschrift"]))
                        {
                            _ToestelMontageConformVoorschrift = Keuze2Int((string)r["ToestelMontageConformVoorschrift"]);
                        }

                        if (!isDBNull(r["RookAfvLuchtToevGecontroleerdEnOK"]))
                        {
                            _RookAfvLuchtToevGecontroleerdEnOK = Keuze2Int((string)r["RookAfvLuchtToevGecontroleerdEnOK"]);
                        }

                        if (!isDBNull(r["UitmondingVerdunningsfactorGecontroleerd"]))
                        {
                            _UitmondingVerdunningsfactorGecontroleerd = Keuze2Int((string)r["UitmondingVerdunningsfactorGecontroleerd"]);
                        }

                        _OpstellingsRuimteNotitie = r["OpstellingsRuimteNotitie"] == null ? string.Empty : r["OpstellingsRuimteNotitie"].ToString();

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Gasverbrandingstoestel...", 0, false, false, 1096);
                        if (!isDBNull(r["DrukvalBinneninstMbar3Min"]))
                        {
                            _DrukvalBinneninstMbar3Min = (Decimal)r["DrukvalBinneninstMbar3Min"];
                        }

                        if (!isDBNull(r["GasdichtheidBinneninstVoldoet"]))
                        {
                            _GasdichtheidBinneninstVoldoet = Keuze2Int((string)r["GasdichtheidBinneninstVoldoet"]);
                        }

                        if (!isDBNull(r["GasleidingGecontroleerd"]))
                        {
                            _GasleidingGecontroleerd = Keuze2Int((string)r["GasleidingGecontroleerd"]);
                        }

                        if (!isDBNull(r["OpmerkingControleGasBinnenInst"]))
                        {
                            _OpmerkingControleGasBinnenInst = (string)r["OpmerkingControleGasBinnenInst"];
                        }

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Afstelling Gasverbrandingstoestel...", 0, false, false, 1105);
                        if (!isDBNull(r["O2PercentageVollast"]))
                        {
                            _O2PercentageVollast = (Decimal)r["O2PercentageVollast"];
                        }

                        if (!isDBNull(r["CO2PercentageVollast"]))
                        {
                            _CO2PercentageVollast = (Decimal)r["CO2PercentageVollast"];
                        }
                        if (!isDBNull(r["COPPMVollast"]))
                        {
                            _COPPMVollast = (Decimal)r["COPPMVollast"];
                        }

                        if (!isDBNull(r["O2PercentageLaaglast"]))
                        {
                            _O2PercentageLaaglast = (Decimal)r["O2PercentageLaaglast"];
                        }

                        if (!isDBNull(r["CO2PercentageLaaglast"]))
                        {
                            _CO2PercentageLaaglast = (Decimal)r["CO2PercentageLaaglast"];
                        }

                        if (!isDBNull(r["COPPMLaaglast"]))
                        {
                            _COPPMLaaglast = (Decimal)r["COPPMLaaglast"];
                        }

                        if (!isDBNull(r["BranderdrukmBarVollast"]))
                        {
                            _BranderdrukmBarVollast = (Decimal)r["BranderdrukmBarVollast"];
                        }

                        if (!isDBNull(r["BranderdrukmBarLaaglast"]))
                        {
                            _BranderdrukmBarLaaglast = (Decimal)r["BranderdrukmBarLaaglast"];
                        }

                        if (!isDBNull(r["AfregelwaardenVoldoenVoorschriftFabrikant"]))
                        {
                            _AfregelwaardenVoldoenVoorschriftFabrikant = Keuze2Int((string)r["AfregelwaardenVoldoenVoorschriftFabrikant"]);
                        }

                        if (!isDBNull(r["COwaardenInRookgasVoldoenWettelijkeEisen"]))
                        {
                            _COwaardenInRookgasVoldoenWettelijkeEisen = Keuze2Int((string)r["COwaardenInRookgasVoldoenWettelijkeEisen"]);
                        }

                        if (!isDBNull(r["WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt"]))
                        {
                            _WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt = Keuze2Int((string)r["WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt"]);
                        }

                        if (!isDBNull(r["GasdichtheidBinneninstVoldoet"]))
                        {
                            // This is the same column read earlier under the gas section, with the
                            // same conversion, so it yields the same value a second time.
                            _GasdichtheidBinneninstVoldoet = Keuze2Int((string)r["GasdichtheidBinneninstVoldoet"]);
                        }

                        if (!isDBNull(r["OnderdrukInRookgasafvoerIsVoldoende"]))
                        {
                            _OnderdrukInRookgasafvoerIsVoldoende = Keuze2Int((string)r["OnderdrukInRookgasafvoerIsVoldoende"]);
                        }

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Eindcontrole...", 0, false, false, 1123);
                        if (!isDBNull(r["GemetenCOWaardePPMEindcontrole"]))
                        {
                            _GemetenCOWaardePPMEindcontrole = (Decimal)r["GemetenCOWaardePPMEindcontrole"];
                        }

                        if (!isDBNull(r["GemetenCOWaardeEindcontroleLager5PPM"]))
                        {
                            _GemetenCOWaardeEindcontroleLager5PPM = Keuze2Int((string)r["GemetenCOWaardeEindcontroleLager5PPM"]);
                        }

                        if (!isDBNull(r["COMelderCorrectGeplaatst"]))
                        {
                            _COMelderCorrectGeplaatst = Keuze2Int((string)r["COMelderCorrectGeplaatst"]);
                        }

                        if (!isDBNull(r["COMelderGeadviseerd"]))
                        {
                            _COMelderGeadviseerd = Keuze2Int((string)r["COMelderGeadviseerd"]);
                        }

                        if (!isDBNull(r["GasdichtheidBinneninstVoldoetEindControle"]))
                        {
                            _GasdichtheidBinneninstVoldoetEindControle = Keuze2Int((string)r["GasdichtheidBinneninstVoldoetEindControle"]);
                        }

                        if (!isDBNull(r["OnderhoudskrtRptBGstellingAangebracht"]))
                        {
                            _OnderhoudskrtRptBGstellingAangebracht = Keuze2Int((string)r["OnderhoudskrtRptBGstellingAangebracht"]);
                        }

                        if (!isDBNull(r["GebrHandlAanwInstructieGegeven"]))
                        {
                            _GebrHandlAanwInstructieGegeven = Keuze2Int((string)r["GebrHandlAanwInstructieGegeven"]);
                        }

                        if (!isDBNull(r["OntbrekenHandleidingGemeld"]))
                        {
                            _OntbrekenHandleidingGemeld = Keuze2Int((string)r["OntbrekenHandleidingGemeld"]);
                        }

                        if (!isDBNull(r["InstallatieGoedgekeurd"]))
                        {
                            _InstallatieGoedgekeurd = Keuze2Int((string)r["InstallatieGoedgekeurd"]);
                        }

                        if (!isDBNull(r["OpmerkingenEindControle"]))
                        {
                            _OpmerkingenEindControle = r["OpmerkingenEindControle"].ToString();
                        }

                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Inlezen Handtekeningen...", 0, false, false, 1138);
                        // Each signature is cast inside its own try, so a cell that is not a byte
                        // array is logged and the load carries on. For the other columns a bad
                        // cast ends the whole load.
                        if (r["HandtekeningKlant"] != DBNull.Value)
                        {
                            try
                            {
                                _HandtekeningKlant = (Byte[])(r["HandtekeningKlant"]);
                            }
                            catch (Exception ex)
                            {
                                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Fout tijdens inlezen handtekening Klant - " + ex.ToString(), 9, true, false, 1148);
                            }
                        }

                        if (r["HandtekeningMonteur"] != DBNull.Value)
                        {
                            try
                            {
                                _HandtekeningMonteur = (Byte[])(r["HandtekeningMonteur"]);
                            }
                            catch (Exception ex)
                            {
                                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Model.OnderhoudStoringModel.Load() - Fout tijdens inlezen handtekening Monteur - " + ex.ToString(), 9, true, false, 1160);
                            }
                        }

                        if (!isDBNull(r["RapportagePer"]))
                        {
                            // Unrecognised text maps to 0, which is Email.
                            _RapportagePer = RapportagePer2Int((string)r["RapportagePer"]);
                        }

                        // The nine-character preset "NNNNNNNNN" stays in place when the column is
                        // DBNull.
                        if (!isDBNull(r["FormCompleteFlag"]))
                        {
                            _FormCompleteFlag = (string)r["FormCompleteFlag"];
                        }

                        if (!isDBNull(r["VervolgActie"]))
                        {
                            _VervolgActie = (string)r["VervolgActie"];
                        }


                        // The global flag is updated only on this success path, after every column
                        // has been read.
                        TORDAFENGlobal.FormCompleteFlag = _FormCompleteFlag;

                        return true;
                    }

                    // Reached when zero or several rows carry this woID.
                    TORDAFENGlobal.FormCompleteFlag = TORDAFENGlobal.DefaultFormCompleteFlag;
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Load never throws to its caller. Every failure shows up only as a false return
                // and a log line.
                TORDAFENFunctionsHelpers.WriteLogMessage2File("Fout in OnderhoudStoringModel.Load() " + ex.ToString(), 0, true, false, 1189);
                return false;
            }
        }

        /// <summary>
        /// Compares against the singleton DBNull.Value by reference, so a real null or any other
        /// object gives false.
        /// </summary>
        private bool isDBNull(object datacol)
        {
            if (datacol == DBNull.Value)
            {
                return true;
            }
            return false;
        }

        private int intDataCol(DataColumn datacol)
        {
            object x = datacol;

            if (x != DBNull.Value)
            {
                return (int)x;
            }

            return 0;
        }

        /// <summary>
        /// Picks the row Save writes into. With recordID 0 it returns a new row from NewRow, which
        /// is detached and not yet in the table. Otherwise it returns the one row whose woID
        /// matches. It returns null when there is no single match or when an exception occurs,
        /// after logging the exception.
        /// </summary>
        private static DataRow GetDataRow()
        {
            try
            {
                // Only exactly 0 creates a row. A negative id goes through Select like any
                // existing id.
                if (TORDAFENGlobal.recordID == 0)
                {
                    return TORDAFENGlobal.tblWerkorders.NewRow();
                }
                else
                {
                    DataRow[] row = TORDAFENGlobal.tblWerkorders.Select("woID = " + TORDAFENGlobal.recordID.ToString());
                    if (row.Length == 1)     // Werkorder record gevonden...
                    {
                        TORDAFENFunctionsHelpers.WriteLogMessage2File("OnderhoudStoringModel.Save() - Bestaand Werkorder record", 0, false, false, 1234);
                        return row[0];
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("OnderhoudStoringModel.GetDataRow() " + ex.ToString(), 0, true, false, 1248);
                return null;
            }
        }

        /// <summary>
        /// Copies every field into the row from GetDataRow, then adds or commits it and stores its
        /// woID in TORDAFENGlobal.recordID. It then attaches pending cost and photo rows and passes
        /// the tables to Save_WerkOrderDataTables. Errors are logged and not rethrown, and the
        /// method returns nothing, so a caller cannot tell whether it worked.
        /// </summary>
        public void Save(string Caller)
        {
            try
            {
                DataRow r = GetDataRow();

                // Without a single matching row Save returns at once, writing and logging nothing
                // and leaving recordID as it was.
                if (r == null)
                {

                    return;
                }

                r["woSoort"] = _woSoort;
                // MonteurCode comes from the global at save time, and woDatum is stamped with the
                // current local time on every save, so saving an existing order again moves its
                // date.
                r["MonteurCode"] = TORDAFENGlobal.MonteurCode;
                r["woDatum"] = DateTime.Now;
                r["woWerkzaamheden"] = _woWerkzaamheden;
                // Only 1 is stored as "Oplossen storing". Every other number is stored as the
                // preventive-maintenance text.
                r["woTypeWerkzaamheden"] = TypeWerkzaamheden2String(_woTypeWerkzaamheden);
                r["woVoldaanPer"] = _BetaalwijzeID;
                r["woNietThuis"] = _woNietThuis;
                r["woGereed"] = _woGereed;

                r["KlantID"] = _KlantID;
                r["KlantNaam"] = _KlantNaam;
                r["KlantStraatnaam"] = _KlantStraatNaam;
                r["KlantHuisnummer"] = _KlantHuisnummer;
                r["KlantHuisnummerToevoeging"] = _KlantHuisnummerToevoeging;
                r["KlantPostcode"] = _KlantPostcode;
                r["KlantWoonplaats"] = _KlantWoonplaats;
                r["KlantEmailadres"] = _KlantEmailadres;
                r["KlantContactpersoon"] = _KlantContactpersoon;
                r["KlantTelefoonnummer1Oms"] = _KlantTelefoonnummer1Oms;
                r["KlantTelefoonnummer1"] = _KlantTelefoonnummer1;
                r["KlantTelefoonnummer2Oms"] = _KlantTelefoonnummer2Oms;
                r["KlantTelefoonnummer2"] = _KlantTelefoonnummer2;
                r["KlantTelefoonnummer3Oms"] = _KlantTelefoonnummer3Oms;
                r["KlantTelefoonnummer3"] = _KlantTelefoonnummer3;
                r["KlantNotitie"] = _KlantNotitie;

                // A -1 in mrkID or TypeID is written as the number -1, not as DBNull.
                r["mrkID"] = _mrkID;
                r["TypeID"] = _TypeID;
                r["Type"] = _Type;
                r["Serienummer"] = _Serienummer;
                r["Bouwjaar"] = _Bouwjaar;
                r["DatumGeplaatst1eIngebruikstelling"] = _DatumGeplaatst1eIngebruikstelling ?? (object)DBNull.Value;
                r["PinCodeQRSticker"] = _PinCodeQRSticker;
                r["ToestelnummerQRSticker"] = _ToestelnummerQRSticker;
                r["ToestelNotitie"] = _ToestelNotitie;

                // Measurement fields are written as decimal, or DBNull when empty.
                r["GemetenCOPPMBijVollast"] = _GemetenCOPPMBijVollast ?? (object)DBNull.Value;
                // -1 (unanswered) is stored as "?", which Keuze2Int later turns back into -1.
                r["GemetenCOPPMBijVollastVeilig"] = VertaalKeuze(_GemetenCOPPMBijVollastVeilig);
                r["LuchtToeAfvoerOpeningenAanwezig"] = VertaalKeuze(_LuchtToeAfvoerOpeningenAanwezig);
                r["OpstellingsruimteConformVoorschrift"] = VertaalKeuze(_OpstellingsruimteConformVoorschrift);
                r["ToestelMontageConformVoorschrift"] = VertaalKeuze(_ToestelMontageConformVoorschrift);
                r["RookAfvLuchtToevGecontroleerdEnOK"] = VertaalKeuze(_RookAfvLuchtToevGecontroleerdEnOK);
                // The property getter is used here instead of the field. It returns the field, so
                // the stored value is the same, and the same holds for the other property reads in
                // this block.
                r["UitmondingVerdunningsfactorGecontroleerd"] = VertaalKeuze(UitmondingVerdunningsfactorGecontroleerd);
                r["OpstellingsRuimteNotitie"] = _OpstellingsRuimteNotitie;

                r["GasdichtheidBinneninstVoldoet"] = VertaalKeuze(GasdichtheidBinneninstVoldoet);
                r["DrukvalBinneninstMbar3Min"] = _DrukvalBinneninstMbar3Min ?? (object)DBNull.Value;
                r["GasleidingGecontroleerd"] = VertaalKeuze(_GasleidingGecontroleerd);
                r["OpmerkingControleGasBinnenInst"] = _OpmerkingControleGasBinnenInst;

                r["BranderdrukmBarLaaglast"] = _BranderdrukmBarLaaglast ?? (object)DBNull.Value;
                r["BranderdrukmBarVollast"] = _BranderdrukmBarVollast ?? (object)DBNull.Value;
                r["O2PercentageVollast"] = _O2PercentageVollast ?? (object)DBNull.Value;
                r["CO2PercentageVollast"] = _CO2PercentageVollast ?? (object)DBNull.Value;
                r["COPPMVollast"] = _COPPMVollast ?? (object)DBNull.Value;
                r["O2PercentageLaaglast"] = _O2PercentageLaaglast ?? (object)DBNull.Value;
                r["CO2PercentageLaaglast"] = _CO2PercentageLaaglast ?? (object)DBNull.Value;
                r["COPPMLaaglast"] = _COPPMLaaglast ?? (object)DBNull.Value;

                r["AfregelwaardenVoldoenVoorschriftFabrikant"] = VertaalKeuze(_AfregelwaardenVoldoenVoorschriftFabrikant);
                r["COwaardenInRookgasVoldoenWettelijkeEisen"] = VertaalKeuze(_COwaardenInRookgasVoldoenWettelijkeEisen);
                r["WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt"] = VertaalKeuze(WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt);
                r["OnderdrukInRookgasafvoerIsVoldoende"] = VertaalKeuze(OnderdrukInRookgasafvoerIsVoldoende);
                r["GemetenCOWaardePPMEindcontrole"] = _GemetenCOWaardePPMEindcontrole ?? (object)DBNull.Value;
                r["GemetenCOWaardeEindcontroleLager5PPM"] = VertaalKeuze(_GemetenCOWaardeEindcontroleLager5PPM);
                r["COMelderCorrectGeplaatst"] = VertaalKeuze(_COMelderCorrectGeplaatst);
                r["COMelderGeadviseerd"] = VertaalKeuze(_COMelderGeadviseerd);
                r["GasdichtheidBinneninstVoldoetEindControle"] = VertaalKeuze(_GasdichtheidBinneninstVoldoetEindControle);
                r["OnderhoudskrtRptBGstellingAangebracht"] = VertaalKeuze(_OnderhoudskrtRptBGstellingAangebracht);
                r["GebrHandlAanwInstructieGegeven"] = VertaalKeuze(_GebrHandlAanwInstructieGegeven);
                r["OntbrekenHandleidingGemeld"] = VertaalKeuze(_OntbrekenHandleidingGemeld);
                r["InstallatieGoedgekeurd"] = VertaalKeuze(_InstallatieGoedgekeurd);
                r["OpmerkingenEindControle"] = _OpmerkingenEindControle;

                r["BetaalwijzeID"] = _BetaalwijzeID;

                // The arrays are written as they are held. A null array is handed to the column
                // unchanged.
                r["HandtekeningMonteur"] = _HandtekeningMonteur;
                r["HandtekeningKlant"] = _HandtekeningKlant;

                // 0 becomes "Email", 1 becomes "Post", and 2 or any other number becomes "n.v.t.".
                r["RapportagePer"] = RapportagePer2String(_RapportagePer);
                r["VervolgActie"] = _VervolgActie;

                r["FormCompleteFlag"] = _FormCompleteFlag;

                // For an existing row the edits are already in the table. AcceptChanges then
                // commits the pending changes of every row in tblWerkorders, not only this one,
                // and marks them all Unchanged.
                if (TORDAFENGlobal.recordID > 0)
                {
                    TORDAFENGlobal.tblWerkorders.AcceptChanges();
                }
                else
                {
                    // The row from NewRow is detached, and this Add is the only step that puts a
                    // new work order into tblWerkorders.
                    TORDAFENGlobal.tblWerkorders.Rows.Add(r);
                }

                // The id is read back from the row once it is in the table, so a new order takes
                // whatever woID the row holds at that point. recordID must be set before the child
                // rows below are relinked, because they copy it.
                TORDAFEN.Class.TORDAFENGlobal.recordID = (int)r["woID"];

                // Cost rows still carrying woID 0 were created before the order had an id, and
                // they are all moved to this order. For example, a new order that ends up with
                // woID 57 and has two cost rows at woID 0 leaves both rows at 57. The same happens
                // on a save of an existing order if such rows are present.
                DataRow[] rowWO = TORDAFEN.Class.TORDAFENGlobal.tblWerkorderKosten.Select("woID = 0");
                if (rowWO.Length > 0)
                {
                    foreach (var rWO in rowWO)
                    {
                        rWO["woID"] = TORDAFENGlobal.recordID;
                    }
                }

                // Photo rows waiting at woID 0 are moved to the current order in the same way.
                DataRow[] rowWOFoto = TORDAFEN.Class.TORDAFENGlobal.tblWerkorderFotos.Select("woID = 0");
                if (rowWOFoto.Length > 0)
                {
                    foreach (var rWOF in rowWOFoto)
                    {
                        rWOF["woID"] = TORDAFENGlobal.recordID;
                    }
                }

                // Persisting is handed to the helper with TORDAFENGlobal.ProductieDatum and the
                // literal arguments shown. It runs only after the work order row and its child
                // rows carry their final woID.
                TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(TORDAFENGlobal.ProductieDatum, true, "", "OnderhoudStoringModel.Save()");
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. Steps already done, such as adding the
                // row or updating recordID, stay done.
                TORDAFENFunctionsHelpers.WriteLogMessage2File("OnderhoudStoringModel.Save() " + ex.ToString(), 0, true, false, 1434);
            }
        }

        /// <summary>
        /// Turns an answer code into the text stored in the row. Every number outside 0 to 2,
        /// including -1, becomes "?". For example, an out-of-range 5 is saved as "?" and comes back
        /// from Keuze2Int as -1.
        /// </summary>
        private string VertaalKeuze(int Waarde)
        {
            string result = string.Empty;

            switch (Waarde)
            {
                case 0:
                    result = "Ja";
                    break;
                case 1:
                    result = "Nee";
                    break;
                case 2:
                    result = "n.v.t.";
                    break;
                default:
                    result = "?";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reverse of VertaalKeuze: "?" (unanswered) gives -1 and unknown text gives 2. The initial
        /// 0 is always overwritten.
        /// </summary>
        private int Keuze2Int(string Keuze)
        {
            int result = 0;

            // A string switch compares ordinally and case-sensitively, so "ja", "Ja " or a null
            // string all fall to the default and become 2.
            switch (Keuze)
            {
                case "Ja":
                    result = 0;
                    break;
                case "Nee":
                    result = 1;
                    break;
                case "n.v.t.":
                    result = 2;
                    break;
                case "?":
                    result = -1;
                    break;
                default:
                    result = 2;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps 1 to "Oplossen storing", and 0 or any other number to "Preventief onderhoud".
        /// </summary>
        private string TypeWerkzaamheden2String(int Waarde)
        {
            string result = string.Empty;

            switch (Waarde)
            {
                case 0:
                    result = "Preventief onderhoud";
                    break;
                case 1:
                    result = "Oplossen storing";
                    break;
                default:
                    result = "Preventief onderhoud";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Needs an exact, case-sensitive match. Any other text, null included, gives 0.
        /// </summary>
        private int TypeWerkzaamheden2Int(string Keuze)
        {
            int result = 0;

            switch (Keuze)
            {
                case "Preventief onderhoud":
                    result = 0;
                    break;
                case "Oplossen storing":
                    result = 1;
                    break;
                default:
                    result = 0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Both 2 and any unlisted number become "n.v.t.", so a value such as 5 reloads as 2.
        /// </summary>
        private string RapportagePer2String(int Waarde)
        {
            string result = string.Empty;

            switch (Waarde)
            {
                case 0:
                    result = "Email";
                    break;
                case 1:
                    result = "Post";
                    break;
                case 2:
                    result = "n.v.t.";
                    break;
                default:
                    result = "n.v.t.";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Unrecognised text gives 0, which is Email, not 2 as in Keuze2Int. An unknown reporting
        /// choice therefore reloads as Email.
        /// </summary>
        private int RapportagePer2Int(string Keuze)
        {
            int result = 0;

            switch (Keuze)
            {
                case "Email":
                    result = 0;
                    break;
                case "Post":
                    result = 1;
                    break;
                case "n.v.t.":
                    result = 2;
                    break;
                default:
                    result = 0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Copies the monteur and connection settings from TORDAFENGlobal, then sets each field to
        /// the same default its initializer gives. An instance therefore starts from known values
        /// before Load or the UI fills it. The signatures, VervolgActie and the commissioning date
        /// are not assigned here and stay null.
        /// </summary>
        public OnderhoudStoringModel()
        {
            MonteurCode = TORDAFENGlobal.MonteurCode;


            RemoteFolder = TORDAFENGlobal.UploadFolder;
            Host = TORDAFENGlobal.ServerNaam;
            User = TORDAFENGlobal.Usernaam;
            Password = TORDAFENGlobal.Wachtwoord;
            Port = TORDAFENGlobal.Poort;
            Timeout = TORDAFENGlobal.Timeout;

            // Clearing the flag here is the only place in this class where _DataChanged is reset
            // to false.
            _DataChanged = false;
            _plnID = 0;

            _woSoort = "SO";
            _woWerkzaamheden = string.Empty;
            _woTypeWerkzaamheden = 0;
            _woNietThuis = false;
            _woGereed = false;
            _BetaalwijzeID = 0;

            _KlantID = 0;
            _KlantNaam = string.Empty;
            _KlantStraatNaam = string.Empty;
            _KlantHuisnummer = 0;
            _KlantHuisnummerToevoeging = string.Empty;
            _KlantWoonplaats = string.Empty;
            _KlantPostcode = string.Empty;
            _KlantEmailadres = string.Empty;
            _KlantContactpersoon = string.Empty;

            _KlantTelefoonnummer1Oms = string.Empty;
            _KlantTelefoonnummer1 = string.Empty;

            _KlantTelefoonnummer2Oms = string.Empty;
            _KlantTelefoonnummer2 = string.Empty;

            _KlantTelefoonnummer3Oms = string.Empty;
            _KlantTelefoonnummer3 = string.Empty;

            _KlantNotitie = string.Empty;

            _mrkID = -1;                                              // Merk toestel
            _TypeID = -1;                                             // Type toestel
            _Type = string.Empty;
            _Serienummer = string.Empty;
            _Bouwjaar = 0;

            _PinCodeQRSticker = string.Empty;                              // Toegangscode Klantenportaal
            _ToestelnummerQRSticker = string.Empty;                   // Toestelnummer Klantenportaal

            _ToestelNotitie = string.Empty;

            // Measurements start at 0 rather than null, which Save stores as a number unless a
            // caller sets null first.
            _GemetenCOPPMBijVollast = 0.0M;
            _GemetenCOPPMBijVollastVeilig = -1;
            _OpstellingsRuimteNotitie = string.Empty;

            _LuchtToeAfvoerOpeningenAanwezig = -1;
            _OpstellingsruimteConformVoorschrift = -1;
            _ToestelMontageConformVoorschrift = -1;
            _RookAfvLuchtToevGecontroleerdEnOK = -1;
            _UitmondingVerdunningsfactorGecontroleerd = -1;
            _DrukvalBinneninstMbar3Min = 0.0M;
            _GasdichtheidBinneninstVoldoet = -1;
            _GasleidingGecontroleerd = -1;
            _OpmerkingControleGasBinnenInst = string.Empty;

            _BranderdrukmBarLaaglast = 0.0M;
            _BranderdrukmBarVollast = 0.0M;
            _O2PercentageVollast = 0.0M;
            _CO2PercentageVollast = 0.0M;
            _COPPMVollast = 0.0M;
            _O2PercentageLaaglast = 0.0M;
            _CO2PercentageLaaglast = 0.0M;
            _COPPMLaaglast = 0.0M;

            _AfregelwaardenVoldoenVoorschriftFabrikant = -1;
            _COwaardenInRookgasVoldoenWettelijkeEisen = -1;
            _WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt = -1;
            _OnderdrukInRookgasafvoerIsVoldoende = -1;

            _GemetenCOWaardePPMEindcontrole = 0.0M;
            _GemetenCOWaardeEindcontroleLager5PPM = -1;
            _COMelderCorrectGeplaatst = -1;
            _COMelderGeadviseerd = -1;
            _GasdichtheidBinneninstVoldoetEindControle = -1;
            _OnderhoudskrtRptBGstellingAangebracht = -1;
            _GebrHandlAanwInstructieGegeven = -1;
            _OntbrekenHandleidingGemeld = -1;
            _InstallatieGoedgekeurd = -1;
            _OpmerkingenEindControle = string.Empty;

            _RapportagePer = 0;

            // Same preset that Load keeps when the column is DBNull, one character per section.
            _FormCompleteFlag = "NNNNNNNNN";
        }
    }
}
