/*
 * Keeps the app's shared state in static members: the work-order DataSet and its tables, lookup
 * lists, FTP and upload status flags, page-load flags, and the current form mode and page.
 * Settings are typed static properties that read and write columns of the single SettingsRow.
 * Their getters return fixed defaults while that row is null, and their setters write the column
 * and then call AcceptChanges on tblSettings. LineRepository reads the device's log file, whose
 * name comes from DeviceID, into a list of TextLine objects when it is constructed, and records
 * how many lines it got.
 */
using Font = Microsoft.Maui.Font;
using System;
using System.Data;


namespace TORDAFEN.Class
{
    /// <summary>
    /// Holds only static state, apart from the instance field PageLoading. Nothing in this class
    /// loads data, so the tables and SettingsRow stay null until other code assigns them.
    /// </summary>
    internal class TORDAFENGlobal
    {
        #region Public Const
        /// <summary>
        /// This is a static field, not a const, so it can be reassigned at run time.
        /// </summary>
        public static string XMLImportFile = "WO.xml";

        #endregion

        #region Public Static DataSets

        /// <summary>
        /// This stays null until it is assigned elsewhere; nothing in this class fills it.
        /// </summary>
        public static DataSet? dsWO = null;

        #endregion

        #region Public Static DataTabels
        /// <summary>
        /// Every table starts null and can only be used once it has been assigned.
        /// WO_WZH_MAT_Data.LoadDataTable builds tblWerkorderKosten, but only while this field is
        /// still null.
        /// </summary>
        public static DataTable? tblWerkorders = null;
        public static DataTable? tblWerkorderKosten = null;
        public static DataTable? tblWerkorderFotos = null;

        public static DataTable? tblArtikelen = null;
        public static DataTable? tblBetaalwijze = null;
        public static DataTable? tblVerzendwijze = null;
        public static DataTable? tblwoSoort = null;
        public static DataTable? tblMerken = null;
        public static DataTable? tblMerkType = null;
        /// <summary>
        /// Every settings setter calls AcceptChanges on this table, so it must be assigned before
        /// any setter runs.
        /// </summary>
        public static DataTable? tblSettings = null;
        public static DataTable? tblAbonnement = null;
        public static DataTable? tblKlanten = null;


        /// <summary>
        /// This is the one row that every settings property reads and writes. While it is null the
        /// getters return their defaults (empty string, false, 22, 3, 5 or DateTime.MinValue). The
        /// setters dereference it directly, so it must be assigned before any of them runs.
        /// </summary>
        public static DataRow? SettingsRow = null;

        /// <summary>
        /// The lookup lists start empty rather than null, so callers can enumerate them or add to
        /// them before any data is loaded.
        /// </summary>
        public static List<TORDAFENFunctionsHelpers.Merk> Merkenlijst = new List<TORDAFENFunctionsHelpers.Merk>();
        public static List<TORDAFENFunctionsHelpers.MerkType> MerkTypelijst = new List<TORDAFENFunctionsHelpers.MerkType>();
        public static List<TORDAFENFunctionsHelpers.Betaalwijze> Betaalwijzelijst = new List<TORDAFENFunctionsHelpers.Betaalwijze>();
        public static List<TORDAFENFunctionsHelpers.Verzendwijze> Verzendwijzelijst = new List<TORDAFENFunctionsHelpers.Verzendwijze>();
        public static List<TORDAFENFunctionsHelpers.woSoort> woSoortlijst = new List<TORDAFENFunctionsHelpers.woSoort>();
        public static List<TORDAFENFunctionsHelpers.clsAbonnement> clsAbonnement = new List<TORDAFENFunctionsHelpers.clsAbonnement>();
        public static List<TORDAFENFunctionsHelpers.clsJaNee> JaNeelijst = new List<TORDAFENFunctionsHelpers.clsJaNee>();
        public static List<TORDAFENFunctionsHelpers.clsJaNeeNVT> JaNeeNVTlijst = new List<TORDAFENFunctionsHelpers.clsJaNeeNVT>();

        #endregion

        #region Public Static strings
        /// <summary>
        /// This starts empty and keeps whatever text was last assigned; nothing in this class
        /// clears it.
        /// </summary>
        public static string FTPErrorMessage = string.Empty;

        #endregion

        #region Public Static bools

        /// <summary>
        /// Both flags start false and keep their last assigned value until some code sets them
        /// again.
        /// </summary>
        public static bool FTPConnectionOK = false;
        public static bool FTPUploaded = false;

        #endregion

        #region TORDAFEN MAN Xml Export
        public static string XML_RPT_SO_MAN = "RPT_SO_MAN.xml";
        public static string XML_RPT_IB_MAN = "RPT_IS_MAN.xml";
        #endregion

        #region Public Static Const
        //Verstuur Email
        public static int recordID = 0;
        public static int KlantID = 0;
        #endregion

        #region Public Static Classes

        #endregion

        #region Public Static Enums

        /// <summary>
        /// The values count up from AddNew = 0, so Edit is 1 and Delete is 2. Casting integers to
        /// this enum depends on that order.
        /// </summary>
        public enum Enum_FormMode
        {
            AddNew = 0,
            Edit,
            Delete,
        }

        /// <summary>
        /// A static enum field starts at its default value 0, which is AddNew, until some code
        /// assigns it.
        /// </summary>
        public static Enum_FormMode CurrentMode;

        /// <summary>
        /// Most values equal their constant's name, but Settings is "settings" in lower case and
        /// ShowLogfile is "ShowLogFile". Compare against the constants rather than against
        /// hand-typed names.
        /// </summary>
        public static class FormNames
        {
            public const string AppAbout = "AppAbout";
            public const string Artikelen = "Artikelen";
            public const string Abonnement = "Abonnement";
            public const string Files = "Files";
            public const string Merken = "Merken";
            public const string Settings = "settings";

            public const string SO_1 = "SO_1";
            public const string SO_1_Klantgegevens = "SO_1_Klantgegevens";
            public const string SO_2_Toestelgegevens = "SO_2_Toestelgegevens";
            public const string SO_3_Opstellingsruimte = "SO_3_Opstellingsruimte";
            public const string SO_4_Gasverbrandingstoestel = "SO_4_Gasverbrandingstoestel";
            public const string SO_5_AfstellingGasverbrandingstoestel = "SO_5_AfstellingGasverbrandingstoestel";
            public const string SO_6_EindcontroleNaWerkzaamheden = "SO_6_EindcontroleNaWerkzaamheden";
            public const string SO_7_MaterialenEnWerkzaamheden = "SO_7_MaterialenEnWerkzaamheden";
            public const string SO_8_HandtekeningKlant = "SO_8_HandtekeningKlant";
            public const string Werkorderlijst = "Werkorderlijst";
            public const string ShowLogfile = "ShowLogFile";
            public const string MaakFoto = "MaakFoto";
            public const string Klanten = "Klanten";
        }
        /// <summary>
        /// There are nine members, numbered 0 to 8 from Klantgegevens to MaakFoto, and
        /// FormCompleteFlag is also nine characters long. Inserting or reordering members shifts
        /// every later value.
        /// </summary>
        public enum Enum_FormFlagPosition
        {
            Klantgegevens = 0,
            Toestelgegevens,
            Opstellingsruimte,
            Gasverbrandingstoestel,
            Afstelling,
            Eindcontrole,
            MaterialenEnWerkzaamheden,
            Handtekening,
            MaakFoto
        }


        #endregion

        #region Data Settings
        // Wat uit database lezen  in [].value.ToString

        public static DateTime ProductieDatum
        {
            get
            {
                if (SettingsRow != null)
                {
                    // DBNull.ToString() yields an empty string, so a DBNull column also returns
                    // DateTime.MinValue. Any other text goes through DateTime.Parse using the
                    // current culture, and that call throws if the text is not a date.
                    string Xdatum = SettingsRow["ProductieDatum"].ToString();
                    if (string.IsNullOrEmpty(Xdatum))
                    {
                        return DateTime.MinValue;
                    }
                    return DateTime.Parse(Xdatum);
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            set
            {
                SettingsRow["ProductieDatum"] = value;
                // Calling AcceptChanges straight after the write marks the row Unchanged. The new
                // value is then committed in memory: GetChanges no longer reports it and
                // RejectChanges cannot undo it. Every setter below follows the same pattern.
                tblSettings.AcceptChanges();
            }
        }


        public static string MonteurCode
        {
            get
            {
                if (SettingsRow != null)
                {
                    // ToString on a DBNull column yields an empty string. A missing value and a
                    // null row therefore both come back as an empty string, here and in the other
                    // string settings.
                    return SettingsRow["MonteurCode"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["MonteurCode"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string MonteurNaam
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["MonteurNaam"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["MonteurNaam"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string MonteurCOVakNummer
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["MonteurCOVakNummer"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["MonteurCOVakNummer"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string ServerNaam
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["Servernaam"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["Servernaam"] = value;
                tblSettings.AcceptChanges();
            }
        }
        public static int Poort
        {
            get
            {
                if (SettingsRow != null)
                {
                    // The column is parsed through its string form, so it must hold integer text.
                    // A DBNull value becomes an empty string and int.Parse throws. With no row the
                    // port is 22.
                    return int.Parse(SettingsRow["Poort"].ToString());
                }
                else
                {
                    return 22;
                }
            }
            set
            {
                SettingsRow["Poort"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static int Timeout
        {
            get
            {
                if (SettingsRow != null)
                {
                    // This follows the same parse rule as Poort; with no row the value is 3.
                    return int.Parse(SettingsRow["Timeout"].ToString());
                }
                else
                {
                    return 3;
                }
            }
            set
            {
                SettingsRow["Timeout"] = value;
                tblSettings.AcceptChanges();
            }
        }
        public static string Usernaam
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["Usernaam"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["Usernaam"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string Wachtwoord
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["Wachtwoord"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["Wachtwoord"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string UploadFolder
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["UploadFolder"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["UploadFolder"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string DownloadFolder
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["DownloadFolder"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["DownloadFolder"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string AppSettingsFolder
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["AppSettingsFolder"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["AppSettingsFolder"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string AppLogFolder
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["AppLogFolder"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["AppLogFolder"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string DeviceFolder
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["DeviceFolder"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["DeviceFolder"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static bool FTPConnectionTested
        {
            get
            {
                if (SettingsRow != null)
                {
                    // A bool stored in the row turns into "True" or "False" through ToString, and
                    // bool.Parse reads that back. An empty or DBNull column makes bool.Parse
                    // throw.
                    return bool.Parse(SettingsRow["FTPConnectionTested"].ToString());
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // The value is also stored in MAUI Preferences under the same key, which persists
                // across app restarts. The getter reads only the row, never Preferences.
                Preferences.Default.Set("FTPConnectionTested", value);
                SettingsRow["FTPConnectionTested"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static bool CloseAppOnSleep
        {
            get
            {
                if (SettingsRow != null)
                {
                    return bool.Parse(SettingsRow["CloseAppOnSleep"].ToString());
                }
                else
                {
                    return false;
                }
            }
            set
            {
                SettingsRow["CloseAppOnSleep"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static int LijndikteHandtekening
        {
            get
            {
                if (SettingsRow != null)
                {
                    // This uses the same integer parse as Poort; with no row the value is 5.
                    return int.Parse(SettingsRow["LijndikteHandtekening"].ToString());
                }
                else
                {
                    return 5;
                }
            }
            set
            {
                SettingsRow["LijndikteHandtekening"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string MerkMeetinstrument
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["MerkMeetinstrument"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Preferences receives the trimmed text while the row keeps the value as given.
                // For example, setting "  ABC " stores "ABC" in Preferences and "  ABC " in the
                // row, so the getter returns the untrimmed form.
                Preferences.Default.Set("MerkMeetinstrument", value.ToString().Trim());
                SettingsRow["MerkMeetinstrument"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string TypeMeetinstrument
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["TypeMeetinstrument"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["TypeMeetinstrument"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string SerienummerMeetinstrument
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["SerienummerMeetinstrument"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["SerienummerMeetinstrument"] = value;
                tblSettings.AcceptChanges();
            }
        }

        public static string AppSettingsWachtwoord
        {
            get
            {
                if (SettingsRow != null)
                {
                    return SettingsRow["AppSettingsWachtwoord"].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                SettingsRow["AppSettingsWachtwoord"] = value;
                tblSettings.AcceptChanges();
            }
        }
        public static string DeviceID
        {
            get
            {
                // The ID is read afresh from Android's secure settings on every access through the
                // application context. It has no setter and does not depend on SettingsRow.
                Android.Content.Context appContext = Android.App.Application.Context;
                string android_id = Android.Provider.Settings.Secure.GetString(appContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                return android_id;
            }
        }

        #endregion

        #region Public Static forms instancies

        /// <summary>
        /// One shared model instance is created when the class is first used, and every caller sees
        /// that same object.
        /// </summary>
        public static TORDAFEN.Model.OnderhoudStoringModel SO_record = new();
        #endregion
        #region TORDAFEN MAN Form Flags
        // Wanneer alle flags op Y staan is het formulier afgerond
        public static string FormCompleteFlag = "NNNNNNNNN";
        /// <summary>
        /// This starts with the same nine-character value as FormCompleteFlag, one character per
        /// Enum_FormFlagPosition member by count.
        /// </summary>
        public static string DefaultFormCompleteFlag = "NNNNNNNNN";
        /// <summary>
        /// This starts at Klantgegevens, the first enum member (0).
        /// </summary>
        public static Enum_FormFlagPosition SO_Current_Page = Enum_FormFlagPosition.Klantgegevens;

        #endregion

        #region Verstuur Email
        public static int EditNotesFlag = 0;
        #endregion

        /// <summary>
        /// This is an instance field, unlike every other member, so each TORDAFENGlobal instance has
        /// its own value.
        /// </summary>
        public bool PageLoading = false;

        /// <summary>
        /// This is null until some code assigns it, and all callers share it.
        /// </summary>
        public static Microsoft.Maui.Controls.Page? CurrentPage = null;

        #region PageLoaded zodat alleen eerste keer geladen wordt bij Shell.RootShellSwitched van MainPage.xml.cs
        /// <summary>
        /// All of these start false; nothing in this class sets them.
        /// </summary>
        public static bool WerkorderPageLoaded = false;
        public static bool NieuweWerkdag = false;
        public static bool SO_1PageLoaded = false;
        public static bool SO_2PageLoaded = false;
        public static bool SO_3PageLoaded = false;
        public static bool SO_4PageLoaded = false;
        public static bool SO_5PageLoaded = false;
        public static bool SO_6PageLoaded = false;
        public static bool SO_7PageLoaded = false;
        public static bool SO_8PageLoaded = false;
        public static bool SettingsPageLoaded = false;
        public static bool MaakFotoPageLoaded = false;

        #endregion 

        #region Upload XSD 
        /// <summary>
        /// Even gecheckt, is alles goed geupload of er een error opgetreden.
        /// </summary>
        /// 
        public static bool UploadWerkorderXSD = false;
        public static bool UploadWerkorderKostenXSD = false;
        public static bool UploadWerkorderFotosXSD = false;
        public static bool UploadArtikelen = false;
        public static bool UploadMerken = false;
        /// <summary>
        /// UploadFileList is the only upload flag that starts true; the others start false.
        /// </summary>
        public static bool UploadFileList = true;

        #endregion

        #region Tablet is geregistreerd
        /// <summary>
        /// Tablet is geregistreerd qua FTP. Er is mee gereageerd op een bericht.
        /// </summary>
        public static bool TabletIsRegistered = false;
        #endregion 

        #region Capture photo

        /// <summary>
        /// abc is a single shared stream. imageBytes starts as an empty array rather than null, so
        /// its Length can be read before anything is assigned.
        /// </summary>
        public static MemoryStream abc = new MemoryStream();
        public static byte[] imageBytes = [];
        #endregion

        #region Klok
        /// <summary>
        /// The timer is created with the System.Timers.Timer defaults, disabled with a 100 ms
        /// interval, until other code sets its interval and handlers and starts it.
        /// </summary>
        public static System.Timers.Timer Klok = new System.Timers.Timer();
        #endregion
    }

    /// <summary>
    /// A mutable wrapper around one line of text; TheTextLine is null until it is set.
    /// </summary>
    public class TextLine

    {
        private string _TextLine;//@Backing Field
        public TextLine()
        {
        }

        public string TheTextLine
        {
            get { return _TextLine; }
            set { _TextLine = value; }
        }
    }

    /// <summary>
    /// The log file is loaded once, in the constructor. TheList and TextLineCount can both be
    /// replaced from outside afterwards, and nothing keeps them in step with each other.
    /// </summary>
    public class LineRepository
    {
        private List<TextLine> _textlinelist;
        public List<TextLine> TheList
        {
            get { return _textlinelist;  }
            set { _textlinelist = value; }  
        }


        private int _textlinecount = 0;

        /// <summary>
        /// The field has no initializer, so this check always passes and construction always builds
        /// a new list and reads the file. A 12-line log gives TextLineCount 12. No log file gives
        /// an empty list and a count of 0. A read error gives -1, and any lines read before the
        /// error stay in the list.
        /// </summary>
        public LineRepository()
        {
            if (_textlinelist == null)
            {
                //initialize the list if it is null  
                _textlinelist = new List<TextLine>();
                FillLineList();
                // Taken after loading; a read failure keeps the count at -1.
                if (_textlinecount != -1) _textlinecount = _textlinelist.Count;
            }
        }

        public int TextLineCount
        {
            get { return _textlinecount; }
            set { _textlinecount = value; }
        }

        /// <summary>
        /// This appends to the existing list instead of replacing it, so a second call adds the
        /// file's lines again. It changes _textlinecount only when reading fails.
        /// </summary>
        public void FillLineList()
        {
            var line = new TextLine();
            String readLine;


            // The path is AppDataDirectory joined with DeviceID plus "_Log.txt", so each device's
            // log has its own file name. If that file does not exist, the method returns without
            // adding any lines.
            string logPath = System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.DeviceID + "_Log.txt");
            if (System.IO.File.Exists(logPath))
            {
                // Check grootte logbestand
                FileInfo fileInfo = new FileInfo(logPath);
                long fileSize = fileInfo.Length;

                try
                {
                    using (Stream stream = new FileStream(logPath, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            // ReadLine strips the line terminators and returns null at end of
                            // file, so each TextLine holds one line without its newline.
                            while ((readLine = streamReader.ReadLine()) != null)
                            {
                                TextLine line1 = new TextLine();
                                line1.TheTextLine = readLine;
                                _textlinelist.Add(line1);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // -1 signals a read error.
                    _textlinecount = -1;
                }
            }        
        }
    }

    /// <summary>
    /// LogLevel values for WriteLogMessage2File: the lower the level, the sooner it is logged.
    /// </summary>
    internal static class LogTypes
    {
        public const int LogError = 1;
    }
}
