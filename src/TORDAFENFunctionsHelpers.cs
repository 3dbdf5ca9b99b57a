using TORDAFEN.Class;
namespace TORDAFEN;

using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Static and top-level because IsNumeric below is declared as an extension method on string, which
/// C# allows only in such a class. It also nests the small list item classes and NumericHelper. Its
/// methods keep no state of their own and share everything through the static members of
/// TORDAFENGlobal.
/// </summary>
static class TORDAFENFunctionsHelpers
{
    /// <summary>
    /// Opslaan foto in DataTable
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="woID"></param>
    /// <param name="columnname"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool Save_ByteArrayToDatatable(DataTable dt, int woID, string columnname, Byte[] data)
    {
        // Adds one new row carrying the photo bytes and returns true. It returns false without
        // touching dt when dt is null or has no column named columnname. The row also writes to
        // the columns woID and woFotoOmschrijving, so a table that lacks either makes the indexer
        // throw, which the catch logs and turns into false.
        try
        {
            if (dt != null)
            {
                if (dt.Columns.Contains(columnname))
                {
                    // The description is built from the current local time to the second, in the
                    // shape foto_yyyyMMdd_HHmmss.jpg. A photo taken at 14:05:09 ends in
                    // _140509.jpg, so two photos stored within the same second receive the same
                    // text.
                    string bestand = $"foto_{System.DateTime.Now:yyyyMMdd_HHmmss}.jpg";
                    var newRow = dt.NewRow();
                    newRow[columnname] = data;
                    newRow["woID"] = woID;
                    newRow["woFotoOmschrijving"] = bestand;
                    // Rows.Add enforces the table's constraints, so a duplicate primary key or a
                    // null in a non-null column throws here and the method returns false with the
                    // row not added.
                    dt.Rows.Add(newRow);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch(Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Save_ByteArrayToDatatable() - {ex.ToString()}", 9, true);
            return false;
        }
    }




    /// <summary>
    /// Simpele methode om een byte[] data-array op te slaan als een bestand
    /// </summary>
    /// <param name="FileName"></param>
    /// <param name="Data"></param>
    /// <returns></returns>
    public static bool SaveByteArrayToFile(string FileName, byte[] Data)
    {
        // Returns false on any exception from creating or writing the file and true otherwise.
        // File.Create truncates an existing file of the same name, so earlier contents are
        // replaced rather than appended to.
        BinaryWriter Writer = null;
        try
        {
            Writer = new BinaryWriter(System.IO.File.Create(FileName));
            Writer.Write(Data);
            Writer.Flush();
            Writer.Close();
        }

        catch
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Imports extra work orders for the current MonteurCode and ProductieDatum from the download
    /// folder. It returns how many were imported, 0 when the SFTP connection fails and -1 when an
    /// exception escapes. A file is imported only when its name matches
    /// MONTEURCODE_YYYYMMDD_SWO_plnID.xml, its plnID is not yet in tblWerkorders, the download
    /// succeeds and the XML reads without error. Only then is the server copy deleted.
    /// </summary>
    public static int ProcessFiles()
    {
        try
        {
            var mySFTP = new TORDAFEN.Class.FTP()
            {
                ServerNaam = TORDAFENGlobal.ServerNaam,
                UserNaam = TORDAFENGlobal.Usernaam,
                Wachtwoord = TORDAFENGlobal.Wachtwoord,
                Port = TORDAFENGlobal.Poort,
                RemoteFolder = TORDAFENGlobal.DownloadFolder,
                Timeout = TORDAFENGlobal.Timeout
            };

            // A failed connection is not logged. The caller simply sees 0, the same value as a run
            // that found nothing new.
            if (!mySFTP.Connect()) return 0;
            IEnumerable<ISftpFile> list = Array.Empty<ISftpFile>();
            // The listing of the remote download folder is taken once and filtered in memory, so a
            // file that arrives on the server during the loop is picked up on a later run.
            list = mySFTP.SFTPServerFiles(TORDAFENGlobal.DownloadFolder);
            string[] filenames = list.Select(filenames => filenames.Name).ToArray(); //SSH

            // Builds the name prefix MonteurCode_YYYYMMDD_ with month and day padded to two
            // digits, so month 3 and day 5 give ...0305_. Only files for this monteur and this
            // production date pass the StartsWith filter below, and that match is case-sensitive.
            string monteurcodedatum = TORDAFENGlobal.MonteurCode + "_" + TORDAFENGlobal.ProductieDatum.Year.ToString() + TORDAFENGlobal.ProductieDatum.Month.ToString().PadLeft(2, '0') + TORDAFENGlobal.ProductieDatum.Day.ToString().PadLeft(2, '0') + "_";
            // Op de SFTP-server staan naast werkorders, instellingenfiles en productie- en foutmeldingen.
            // Alleen de files van de monteur voor de productiedatum worden verwerkt.
            //
            var workOders = list.Where(filenames => filenames.Name.StartsWith(monteurcodedatum)).ToList();
            int WOCount = 0;
            foreach (var wo in workOders)
            {
                var filename = wo.Name;
                // Removing .xml before splitting leaves the last part as the bare plnID. For
                // example, M7_YYYYMMDD_SWO_1234.xml becomes the four parts M7, YYYYMMDD, SWO and
                // 1234.
                filename = filename.Replace(".xml", string.Empty);
                List<string> outputstring = filename.Split('_').ToList();

                // Filename formaat MONTEURCODE_YYYYMMDD_SWO_plnID.xml
                // Index                 0          1     2    3
                if ((outputstring.Count == 4) && IsNumeric(outputstring.ElementAt(3)))
                {
                    // Together with the count check above, this rejects the other files that share
                    // the prefix. A name ending _WO.xml splits into three parts, and names ending
                    // _WO_Kosten.xml or _WO_Fotos.xml split into four parts whose last part is not
                    // numeric. IsNumeric uses double.TryParse with the current culture, so a part
                    // such as 12.5 can also pass.
                    if ((outputstring.ElementAt(2) == "SWO") && IsNumeric(outputstring.ElementAt(3)))
                    {
                        var plnid = outputstring.ElementAt(3);
                        plnid = plnid.Replace(".xml", string.Empty);
                        // Controleren of Werkorder reeds aanwezig is in lokale tblWerkorders.

                        var findrecords = TORDAFENGlobal.tblWerkorders.Select("plnID = " + plnid);
                        // An order that is already present locally is also left untouched on the
                        // server, so later runs see it again and skip it again.
                        if (findrecords.Length == 0)
                        {
                            // An empty local name and an empty local folder make DownloadFile save
                            // the file under its remote name in the app data directory, which is
                            // where CreateDataTableFromXSD_XML looks for it next.
                            var result = DownloadFile(wo.Name, TORDAFENGlobal.DownloadFolder, "", "");
                            if (result)
                            {
                                // No XSD name is passed, so the XML is read into the existing
                                // tblWerkorders with its current schema. The new rows are added to
                                // the orders already there and then accepted as unchanged.
                                var W = CreateDataTableFromXSD_XML("Werkorders", ref TORDAFENGlobal.tblWerkorders, string.Empty, wo.Name);
                                if (W == true)
                                {
                                    WOCount += 1;
                                    // The server copy is removed only after a successful read, so
                                    // a file that failed to download or parse stays on the server
                                    // for the next attempt. The result of the delete is not
                                    // checked.
                                    mySFTP.DeleteFile(TORDAFENGlobal.DownloadFolder, wo.Name);
                                }
                            }
                        }
                    }
                }
            }
            if (WOCount > 0)
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - ProcessFiles() - {WOCount} Storingswerkorder(s) ontvnagen", 9, false, false);
                // Writes the whole tblWerkorders, old and new rows, to the local
                // MonteurCode_yyyyMMdd_WO.xml for ProductieDatum and uploads it, so the server
                // receives the merged day file.
                Save_Werkorder(TORDAFENGlobal.ProductieDatum);
            }

            return WOCount;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - ProcessFiles() - {ex.ToString()}", 9, true, false);
            // -1 separates an unexpected failure from 0, which covers both a failed connection and
            // a run with nothing to import.
            return -1;
        }
    }

    /// <summary>
    /// Extension method on string. It returns true when double.TryParse accepts the text under the
    /// current culture and default float styles, so leading and trailing spaces, a sign, a decimal
    /// point and an exponent are allowed; null or empty text gives false. NumericHelper.IsNumeric
    /// further down uses the invariant culture and NumberStyles.Any instead, so the two can
    /// disagree on the same text.
    /// </summary>
    public static bool IsNumeric(this string text)
    {
        double test;
        return double.TryParse(text, out test);
    }


    /// <summary>
    /// Item for the yes/no list built by VulJaneeLijst. It pairs a numeric answer value with its
    /// display text.
    /// </summary>
    public class clsJaNee
    {
        public int AntwoordWaarde { get; set; }
        public string AntwoordTekst { get; set; }
    }

    /// <summary>
    /// Item for the three-way list built by VulJaneeNVTLijst. It has the same shape as clsJaNee but
    /// is a separate type, so the two lists cannot be mixed.
    /// </summary>
    public class clsJaNeeNVT
    {
        public int AntwoordWaarde { get; set; }
        public string AntwoordTekst { get; set; }
    }

    /// <summary>
    /// List item filled from tblwoSoort by woSoortDataTable2List, one item per row.
    /// </summary>
    public class woSoort
    {
        public int woSoortID { get; set; }
        public string woSoortOmschrijving { get; set; }
    }

    /// <summary>
    /// List item filled from tblAbonnement. AbonnementDataTable2List sets the ID and the
    /// description but leaves AbonnementPrijs at its default of 0.
    /// </summary>
    public class clsAbonnement
    {
        public int AbonnementID { get; set; }
        public string AbonnementOmschrijving { get; set; }
        public decimal AbonnementPrijs { get; set; }
    }

    /// <summary>
    /// List item filled from tblVerzendwijze by VerzendwijzeDataTable2List.
    /// </summary>
    public class Verzendwijze
    {
        public int VerzendwijzeID { get; set; }
        public string VerzendwijzeOmschrijving { get; set; }
    }

    /// <summary>
    /// List item filled from tblBetaalwijze by BetaalwijzeDataTable2List.
    /// </summary>
    public class Betaalwijze
    {
        public int BetaalwijzeID { get; set; }
        public string BetaalwijzeOmschrijving { get; set; }
    }

    /// <summary>
    /// List item for Merkenlijst. It is filled from tblMerken by both Load_Merken and
    /// MerkenDataTable2List.
    /// </summary>
    public class Merk
    {
        public int MerkID { get; set; }
        public string MerkNaam { get; set; }
    }

    /// <summary>
    /// List item for MerkTypelijst. MerkTypenDataTable2List filters rows by MerkID but keeps only
    /// TypeID and TypeNaam, so the brand link is not carried into the list.
    /// </summary>
    public class MerkType
    {
        public int TypeID { get; set; }
        public string TypeNaam { get; set; }
    }

    /// <summary>
    /// Opschonen van werkorder files.
    /// Werkorderfiles van eerdere dagen worden lokaal verwijderd of, indien niet op de SFTP-server aanwezig, eerst verzonden.
    /// </summary>
    public static void CleanUpTabletFiles()
    {
        // Walks this monteur's local work-order files and handles those whose date lies before
        // today. If the server holds a matching copy, the local file is deleted; if not, the file
        // is uploaded first and deleted after a successful upload. Files dated today are left
        // alone, and any exception ends the whole pass with a log entry.
        try
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - ====[ TORDAFENFunctionsHelpers.CleanUpTabletFiles() - Start ]====");

            #region Tabel Files opbouwen

            // DefineTBL_Client_Files puts MonteurCode in front of the mask, so only this monteur's
            // XML files are listed. When none are found, there is nothing to compare and the
            // method ends before connecting.
            var tblFiles = DefineTBL_Client_Files("ClientFiles", "*.xml");

            WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - Aantal files in DataTable tblFiles = {tblFiles.Rows.Count}");
            if (tblFiles.Rows.Count == 0)
            {
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - ====[ TORDAFENFunctionsHelpers.CleanUpTabletFiles() - Geen bestanden met mask *.xml aanwezig. Einde ]====");
                return;
            }
            #endregion
            #region Lijst met files op SFTP-server
            var mySFTP = new TORDAFEN.Class.FTP()
            {
                ServerNaam = TORDAFENGlobal.ServerNaam,
                UserNaam = TORDAFENGlobal.Usernaam,
                Wachtwoord = TORDAFENGlobal.Wachtwoord,
                Port = TORDAFENGlobal.Poort,
                RemoteFolder = TORDAFENGlobal.DownloadFolder,
                Timeout = TORDAFENGlobal.Timeout,
            };

            // When the connection fails, the method returns without a log line and leaves all
            // local files in place.
            if (!mySFTP.Connect())
            {
                return;
            }
            // Creeer een lijst van serverfiles
            //
            IEnumerable<ISftpFile> list = Array.Empty<ISftpFile>();
            // The remote listing is fetched once and is used both for the presence test and for
            // the size and time comparison below.
            list = mySFTP.SFTPServerFiles(TORDAFENGlobal.DownloadFolder);
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - Aantal Files op de SFTP-Server : {list.Count()} ");

            #endregion Lijst met files op SFTP-server

            #region for each tabletfile
            // Lokale lijst uitlopen
            foreach (DataRow file in tblFiles.Rows)
            {
                // The table stores only the bare file name, so the full path is rebuilt against
                // the top of the app data directory.
                var fullfilename = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, file["fileName"].ToString());
                var filenamewithoutpath = file["fileName"].ToString();
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {filenamewithoutpath} ");
                // Only three kinds of file qualify: the day file ending _WO.xml, and the cost and
                // photo files ending WO_Kosten.xml and WO_Fotos.xml. Settings, lookup and log
                // files with the same prefix are skipped.
                if (filenamewithoutpath.StartsWith(TORDAFENGlobal.MonteurCode + "_") && ( filenamewithoutpath.EndsWith("_WO.xml") || filenamewithoutpath.EndsWith("WO_Fotos.xml") || filenamewithoutpath.EndsWith("WO_Kosten.xml")))
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {fullfilename} is een werkorderfile...");

                    // Presence on the server is decided by an exact, case-sensitive name match
                    // against the remote listing.
                    var match = (list.Any(f => f.Name == filenamewithoutpath)); // Werkorder-file op de SFTP-server
                    if (match)
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {fullfilename} is op de SFTP-server aanwezig...");

                        // Werkorder is op server gevonden
                        // Check of werkorderdatum voor huidige systeemdatum is. Indien dat wel het geval is, het tablet-bestand verwijderen
                        //
                        var serverfile = list.FirstOrDefault(f => f.Name == filenamewithoutpath);

                        // The server entry is passed in so the helper object can compare it with
                        // the local file. Its results are read only after Execute has run.
                        var WO = new clsWerkorderFile()
                        {
                            SFTPFile = serverfile,
                            FileName = file["fileName"].ToString(),
                            MonteurCode = TORDAFENGlobal.MonteurCode
                        };

                        WO.Execute();
                        // Files that are not dated before the system date are kept, whatever the
                        // server holds.
                        if (WO.ValtVoorSysteemDatum)
                        {
                            WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - De werkorderdatum (YYYYMMDD) voor file {fullfilename} valt voor de systeemdatum...");

                            // The size and time details are logged only when they differ, so the
                            // log shows why a file was kept.
                            if (WO.FileSizeIsEqual == false)
                            {
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {fullfilename} ; FileSizeIsEqual           : {WO.FileSizeIsEqual}");
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {fullfilename} ; FileSizeDifferenceInBytes : {WO.FileSizeDifferenceInBytes}");
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - De FileSize van de lokale file {fullfilename} is : {WO.LocalFileSize} bytes");
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - De FileSize van de file {fullfilename} op de SFTP-server is : {WO.SFTPFileSize}");
                            }
                            else
                            {
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - De FileSize van de lokale file {fullfilename} is gelijk aan de FilseSize welke aanwezzig is op de SFTP-server. De FileSize voor beide files is : {WO.LocalFileSize} bytes");
                            }

                            if (WO.LastWriteTimeIsEqual == false)
                            {
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {fullfilename} ; LastWriteTimeIsEqual    : {WO.LastWriteTimeIsEqual}");
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - De LastWriteTime van de lokale file {fullfilename} is : {WO.LocalFileLastWriteTime}");
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - De LastWriteTime van de file {fullfilename} op de SFTP-server is : {WO.SFTPFileLastWriteTime}");
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - Het verschil in seconden is : {WO.LastWriteTimeDifference}");
                            }

                            // The local copy is deleted only when it still exists, its size equals
                            // the server copy and the reported time difference is 2 or less. A
                            // difference of 2 deletes the file, while 3 keeps it for the next run.
                            if ((File.Exists(fullfilename)) && (WO.FileSizeIsEqual) && !(WO.LastWriteTimeDifference > 2))
                            {
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - Verwijder lokale File {fullfilename}");
                                try
                                {
                                    // A failed delete is logged and the loop moves on, so one
                                    // locked file does not stop the cleanup of the rest.
                                    File.Delete(fullfilename);
                                }
                                catch (Exception ex)
                                {
                                    WriteLogMessage2File($"EVTATROFunctionHelpers - CleanUpTabletFiles() - De file {fullfilename} kon niet verijderd worden. {ex}");
                                }
                            }
                        }
                    }
                    else
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {filenamewithoutpath} is NIET op de SFTP-server aanwezig...");

                        // Werkorder is niet (meer) in de map op de server. De file wordt eerst verzonden en daarna lokaal verwijderd.
                        // Controle file op server is op volledige bestandsnaam
                        var WO = new clsWerkorderFile()
                        {
                            FileName = file["fileName"].ToString(),
                            MonteurCode = TORDAFENGlobal.MonteurCode
                        };
                        // No SFTPFile is set on this helper, because the server has no copy to
                        // compare. Its result is used only for the file-kind and date checks
                        // below.
                        WO.Execute();
                        // Only an earlier-dated work-order file is uploaded. A file from today
                        // that is missing on the server is left alone.
                        if (WO.IsWerkorderFile && WO.ValtVoorSysteemDatum)
                        {
                            // Uploads to UploadFolder under the same name. The local file is
                            // deleted only when the upload reports success, so a failed transfer
                            // keeps the data on the tablet.
                            if (UploadFile(fullfilename, filenamewithoutpath, TORDAFENGlobal.UploadFolder))
                            {
                                File.Delete(fullfilename);
                                WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - File {filenamewithoutpath} verzonden naar de SFTP-server en lokaal verwijderd!");
                            }
                        }
                        continue;
                    }
                }
            }
            // Einde for each
            #endregion for each tabletfile

            WriteLogMessage2File($"TORDAFENFunctionsHelpers - CleanUpTabletFiles() - ====[ TORDAFENFunctionsHelpers.CleanUpTabletFiles() - Einde ]====");
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - CleanUpTabletFiles()() - {ex.ToString()}", 9, true, false);
        }
    }





    /// <summary>
    /// Definieer datatable met informatie van fysieke files op de tablet.
    /// Het opgegeven mask wordt achter de monteurcode geplaatst.
    /// </summary>
    /// <param name="TableName">Naam van de im-memory datatable</param>
    /// <param name="filemask">Het te gebruiken filemask</param>
    /// <returns>Datatable</returns>
    public static DataTable DefineTBL_Client_Files(string TableName, string filemask)
    {
        // Builds an in-memory table describing this monteur's local files: name, creation time,
        // last write time and size. CleanUpTabletFiles and GetLastProductionDate read only the
        // fileName column.
        WriteLogMessage2File($"TORDAFENFunctionsHelpers - DefineTBL_Client_Files(TableName = {TableName}, FileMask = {filemask})");

        DataTable dt = new DataTable(TableName);

        // Definition of all columns
        dt.Columns.Add(new DataColumn() { ColumnName = "fileID", DataType = Type.GetType("System.Int32"), AutoIncrement = true, AllowDBNull = false, AutoIncrementSeed = 1, AutoIncrementStep = 1 });
        dt.Columns.Add(new DataColumn() { ColumnName = "fileName", DataType = Type.GetType("System.String"), AllowDBNull = true });
        dt.Columns.Add(new DataColumn() { ColumnName = "FileCreationDate", DataType = Type.GetType("System.DateTime"), AllowDBNull = true });
        dt.Columns.Add(new DataColumn() { ColumnName = "FileLastWriteTime", DataType = Type.GetType("System.DateTime"), AllowDBNull = true });
        // FileSize is Int32 while FileInfo.Length is a long, so the value is converted on
        // assignment. A file larger than int.MaxValue bytes would make that assignment throw, and
        // no catch in this method handles it.
        dt.Columns.Add(new DataColumn() { ColumnName = "FileSize", DataType = Type.GetType("System.Int32"), DefaultValue = 0, AllowDBNull = true });

        var monteurcode = TORDAFENGlobal.MonteurCode;
        // The search pattern is MonteurCode followed by the mask, so M7 with *.xml gives M7*.xml.
        // The search also covers subdirectories.
        var paths = Directory.GetFiles(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, monteurcode + filemask, SearchOption.AllDirectories);
        WriteLogMessage2File($"TORDAFENFunctionsHelpers - DefineTBL_Client_Files :  Aantal files in folder {Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory} : {paths.Length}");
        int fileCount = 0;
        foreach (var serverfile in paths)
        {
            // The stricter test with the underscore drops files of another monteur whose code
            // starts the same way. With code M7, a file named M70_... matches the search pattern
            // but is skipped here.
            if (Path.GetFileName(serverfile).StartsWith(monteurcode + "_"))
            {
                var fileLength = new FileInfo(serverfile).Length;
                var lastWriteTime = new FileInfo(serverfile).LastWriteTime;
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - DefineTBL_Client_Files : Registreren File : {serverfile} ({fileLength}-bytes)");
                DataRow dr = dt.NewRow();
                dr["fileName"] = Path.GetFileName(serverfile);
                dr["FileCreationDate"] = File.GetCreationTime(serverfile);
                dr["FileLastWriteTime"] = lastWriteTime;
                dr["FileSize"] = fileLength;
                dt.Rows.Add(dr);
                fileCount++;
            }
        }
        // fileCount equals the number of rows returned, which can be lower than the match count
        // logged above.
        WriteLogMessage2File($"TORDAFENFunctionsHelpers - DefineTBL_Client_Files :  Aantal werkorder files : {fileCount}");
        return dt;
    }

    /// <summary>
    /// Lists the .xml files under the app data directory and its subdirectories, copying the paths
    /// one by one into filenames2.
    /// </summary>
    public static void Test()
    {
        List<string> filenames2 = new List<string>(); ;
        var filenames = Directory.GetFiles(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "*.xml", SearchOption.AllDirectories);
        foreach (var serverfile in filenames)
        {
            filenames2.Add(serverfile);

        }

        // Path.GetExtension keeps the original case, so a file ending .XML or .PNG does not match
        // the lower-case extensions in this filter.
        List<string> resultFiles = Directory.GetFiles(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "*.*", SearchOption.AllDirectories)
            .Where(file => new string[] { ".xml", ".gif", ".png" }
            .Contains(Path.GetExtension(file))).ToList();
}



/// <summary>
/// FormCompleteFlag is a string with one character per Enum_FormFlagPosition value, and this method
/// replaces the character at that position. For example, flag 0000 with position 2 and F '1'
/// becomes 0010. A position past the end of the string makes the StringBuilder indexer throw.
/// </summary>
public static void SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition Position, char F)
    {
        StringBuilder TheFlag = new StringBuilder(TORDAFENGlobal.FormCompleteFlag);
        TheFlag[(int)Position] = F;
        TORDAFENGlobal.FormCompleteFlag = TheFlag.ToString();
    }
    /// <summary>
    /// Returns true when the character at the enum position equals F, so flag 0010 with position 2
    /// and '1' gives true. Like SetFormCompleteFlag, it throws for a position beyond the end of the
    /// string.
    /// </summary>
    public static bool GetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition Position, char F)
    {
        StringBuilder TheFlag = new StringBuilder(TORDAFENGlobal.FormCompleteFlag);
        if (TheFlag[(int)Position] == F)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Saves the three work-order tables to their day files and uploads them when dsWO has pending
    /// changes or ForceSave is set, which is the default. It returns false when dsWO is null, when
    /// there are no changes and ForceSave is false, or on an exception. Otherwise it returns true
    /// without consulting the per-table save results.
    /// </summary>
    public static bool Save_WerkOrderDataTables(DateTime productiedatum, bool ForceSave = true, string ReturnMessage = "", string Caller = "")
    {
        try
        {
            if (TORDAFENGlobal.dsWO == null)
            {
                WriteLogMessage2File("EVTATROFunctionHelpers - Save_WerkOrderDataTables() - Opslaan DataTables in DataSet TORDAFENGlobal.dsWO niet mogelijk! De DataSet dsWO = null");
                return false;
            }
            // The single bar evaluates both sides. With ForceSave true, the block runs even when
            // nothing has changed.
            if (TORDAFENGlobal.dsWO.HasChanges() | ForceSave)
            {
                if (ForceSave)
                {
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() (Aangeroepen door : {Caller}) - DataSet TORDAFENGlobal.dsWO; gegevens worden opgeslagen. (ForceSave)");
                }
                else
                {
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() (Aangeroepen door : {Caller}) - DataSet TORDAFENGlobal.dsWO heeft wijzigingen. Gegevens worden opgeslagen.");
                }

                // GetChanges returns null when the table has no added, modified or deleted rows.
                // Without ForceSave, a table that was not edited is therefore not rewritten.
                var dtWO = TORDAFENGlobal.tblWerkorders.GetChanges();
                if ((dtWO != null) || ForceSave)
                {
                    // An empty table is not saved, so an existing day file from earlier in the day
                    // is not replaced by an empty one.
                    if (TORDAFENGlobal.tblWerkorders.Rows.Count > 0)
                    {
                        WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() - DataSet TORDAFENGlobal.tblWerkorders wordt opgeslagen. Aantal records : {TORDAFENGlobal.tblWerkorders.Rows.Count}");
                        var bResult = TORDAFENFunctionsHelpers.Save_Werkorder(productiedatum);
                    }
                }
                var dtWOKosten = TORDAFENGlobal.tblWerkorderKosten.GetChanges();
                if ((dtWOKosten != null) || ForceSave)
                {
                    if (TORDAFENGlobal.tblWerkorderKosten.Rows.Count > 0)
                    {
                        WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() - DataSet TORDAFENGlobal.tblWerkorderKosten heeft wijzigingen. Werkorderkosten worden opgeslagen.");
                        var bResult = TORDAFENFunctionsHelpers.Save_WerkorderKosten(productiedatum);
                    }
                }
                var dtWOFotos = TORDAFENGlobal.tblWerkorderFotos.GetChanges();
                if ((dtWOFotos != null) || ForceSave)
                {
                    if (TORDAFENGlobal.tblWerkorderFotos.Rows.Count > 0)
                    {
                        WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() - DataSet TORDAFENGlobal.tblWerkorderFotos heeft wijzigingen. Werkorderfoto's worden opgeslagen.");
                        var bResult = TORDAFENFunctionsHelpers.Save_WerkorderFotos(productiedatum);
                    }
                }
                ReturnMessage = "Werkorders, Werkorderkosten en Werkorderfotos opgeslagen zijn opgeslagen en verzonden...";
                // Marks each row in the dataset as unchanged, so the next call without ForceSave
                // finds no changes until further edits are made. The Save_ methods have already
                // accepted their own tables by this point.
                TORDAFENGlobal.dsWO.AcceptChanges();
                return true;
            }
            else
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() - DataSet TORDAFENGlobal.dsWO heeft GEEN wijzigingen. Opslaan gegevens is niet nodig.");
                ReturnMessage = "DataSet heeft geen wijzigingen, verzenden niet nodig!";
                return false;
            }
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderDataTables() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Opslaan van globale instellingen in tblsettings als XML file.
    /// </summary>
    /// <returns>TRUE indien Settings in bestand zijn opgeslagen</returns>
    public static bool Save_Settings()
    {
        // Accepts pending edits, then writes tblSettings as settings.xml and its schema as
        // settings.xsd in the app data directory, replacing earlier copies.
        // Load_Settings_From_File reads the XML back.
        try
        {
            TORDAFENGlobal.tblSettings.AcceptChanges();
            string filenameSettings = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "settings.xml");
            string filenameSettings_XSD = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "settings.xsd");
            TORDAFENGlobal.tblSettings.WriteXml(filenameSettings);
            TORDAFENGlobal.tblSettings.WriteXmlSchema(filenameSettings_XSD);
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Save_Settings() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Inlezen server configuratie file met gegevens over de FTP-server. Deze gegevens worden gebruikt om de tablet configuratie file te downloaden van de server.
    /// </summary>
    /// <returns></returns>
    public static int Get_Server_Config()
    {
        string FileName;
        string input;
        try
        {
            // Result codes are 0 when the server file had the expected 8 lines and the settings
            // were applied, 2 when the file had another line count, 9 when tblSettings could not
            // be defined or no file was obtained, and 999 on an exception. The value 1 is set
            // along the way but is replaced before returning.
            int returncode = 9;
            if (Define_tblSettings("tblSettings"))
            {
                FileName = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "server.dat");
                // Removing the previous copy first means the File.Exists fallback below reflects
                // this download. DeleteFile returns false and keeps the file when it is locked,
                // and in that case the old copy is read.
                DeleteFile(FileName);
                // The address comes from the ServerConfigURL preference, with a built-in default
                // when the preference is unset. An existing file is also accepted when the
                // download call reports failure.
                if ((DownLoadFileFromURL(Microsoft.Maui.Storage.Preferences.Default.Get("ServerConfigURL", "https://config.example/appdata/settings.dat"), FileName)) || File.Exists(FileName))
                {
                    // Bestand met servergegevens opgehaald
                    // Bestand inlezen en uit elkaar trekken
                    //
                    returncode = 1;
                    // File.ReadLines is lazy, so each Count and ElementAt call below reopens and
                    // rereads the file.
                    IEnumerable<string> lines = File.ReadLines(FileName);
                    Console.WriteLine("Aantal regels in de file " + FileName + " : " + lines.Count());
                    // Define_tblSettings has just replaced tblSettings with an empty table, so
                    // this blank row becomes row 0. It starts with the column defaults, such as
                    // Poort 22, Timeout 3 and LijndikteHandtekening 5.
                    var row = TORDAFENGlobal.tblSettings.NewRow();
                    TORDAFENGlobal.tblSettings.Rows.Add(row);
                    TORDAFENGlobal.tblSettings.AcceptChanges();
                    TORDAFENGlobal.SettingsRow = TORDAFENGlobal.tblSettings.Rows[0];
                    // The file must have exactly 8 lines. The first is passed as the first
                    // argument to each DecryptString call, and the following seven give, in order,
                    // server name, port, timeout, user name, password, device folder and
                    // app-settings password.
                    if (lines.Count() == 8)
                    {
                        input = lines.ElementAt(0);
                        TORDAFENGlobal.SettingsRow["Servernaam"] = AesOperation.DecryptString(input, lines.ElementAt(1));
                        // Port and timeout must decrypt to integer text. Otherwise int.Parse
                        // throws and the method returns 999, with the earlier fields already
                        // written to the row.
                        TORDAFENGlobal.SettingsRow["Poort"] = int.Parse(AesOperation.DecryptString(input, lines.ElementAt(2)));
                        TORDAFENGlobal.SettingsRow["Timeout"] = int.Parse(AesOperation.DecryptString(input, lines.ElementAt(3)));
                        TORDAFENGlobal.SettingsRow["Usernaam"] = AesOperation.DecryptString(input, lines.ElementAt(4));
                        TORDAFENGlobal.SettingsRow["Wachtwoord"] = AesOperation.DecryptString(input, lines.ElementAt(5));
                        TORDAFENGlobal.SettingsRow["DeviceFolder"] = AesOperation.DecryptString(input, lines.ElementAt(6));
                        TORDAFENGlobal.SettingsRow["AppSettingsWachtwoord"] = AesOperation.DecryptString(input, lines.ElementAt(7));
                        TORDAFENGlobal.tblSettings.AcceptChanges();
                        // Pushes the row into TORDAFENGlobal. UploadFolder, DownloadFolder and
                        // MonteurCode are not in this file, so they keep their empty defaults
                        // until Get_Tablet_Config supplies them.
                        UpdateSettingsFromDatarow();
                        returncode = 0;
                    }
                    else
                    {
                        // With an unexpected line count, the blank default row stays in place and
                        // UpdateSettingsFromDatarow is not called, so TORDAFENGlobal keeps its
                        // previous values.
                        returncode = 2;
                    }
                }
            }
            return returncode;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Get_Server_Config() - {ex.ToString()}", 9, true);
            return 999;
        }
    }

    /// <summary>
    /// Inlezen tablet configuratie file vanaf de SFTP. De file wordt ingelezen en gebruikt om remote servergegevens en gebruikersnaam / wachtwoord in te vullen
    /// en deze gegevens te bewaren in het lokale bestandssysteem
    /// </summary>
    /// <returns></returns>
    public static bool Get_Tablet_Config()
    {
        string FileName;
        string input;
        

        try
        {
            // Get_Server_Config or Load_Settings must run first. The device folder is read from
            // SettingsRow, and DownloadFile connects with the current global server data. The file
            // is named after DeviceID, so a DeviceID of T01 gives T01.dat.
            FileName = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.DeviceID + ".dat");
            DeleteFile(FileName);
            // A fresh download is used, or failing that, a copy left in the app data directory.
            // DeleteFile above removes the old copy unless it is locked.
            if (DownloadFile(TORDAFENGlobal.DeviceID + ".dat", (string)TORDAFENGlobal.SettingsRow["DeviceFolder"], TORDAFENGlobal.DeviceID + ".dat", Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory) || File.Exists(FileName))
            {
                // Bestand met configuratie van tablet opgehaald
                // Bestand inlezen en uit elkaar trekken
                //
                IEnumerable<string> lines = File.ReadLines(FileName);
                Console.WriteLine("Aantal regels in de file: " + lines.Count());
                // The tablet file must have exactly 14 lines. The first is passed to each
                // DecryptString call, the next seven fill server, port, timeout, user, password,
                // upload folder and download folder in the row, and the last six set the monteur
                // and measuring-instrument fields of TORDAFENGlobal directly.
                if (lines.Count() == 14)
                {
                    input = lines.ElementAt(0);
                    TORDAFENGlobal.SettingsRow["Servernaam"] = AesOperation.DecryptString(input, lines.ElementAt(1));
                    TORDAFENGlobal.SettingsRow["Poort"] = int.Parse(AesOperation.DecryptString(input, lines.ElementAt(2)));
                    TORDAFENGlobal.SettingsRow["Timeout"] = int.Parse(AesOperation.DecryptString(input, lines.ElementAt(3)));
                    TORDAFENGlobal.SettingsRow["Usernaam"] = AesOperation.DecryptString(input, lines.ElementAt(4));
                    TORDAFENGlobal.SettingsRow["Wachtwoord"] = AesOperation.DecryptString(input, lines.ElementAt(5));
                    TORDAFENGlobal.SettingsRow["UploadFolder"] = AesOperation.DecryptString(input, lines.ElementAt(6));
                    TORDAFENGlobal.SettingsRow["DownloadFolder"] = AesOperation.DecryptString(input, lines.ElementAt(7));
                    TORDAFENGlobal.MonteurCode = AesOperation.DecryptString(input, lines.ElementAt(8));
                    TORDAFENGlobal.MonteurNaam = AesOperation.DecryptString(input, lines.ElementAt(9));
                    TORDAFENGlobal.MonteurCOVakNummer = AesOperation.DecryptString(input, lines.ElementAt(10));
                    TORDAFENGlobal.MerkMeetinstrument = AesOperation.DecryptString(input, lines.ElementAt(11));
                    TORDAFENGlobal.TypeMeetinstrument = AesOperation.DecryptString(input, lines.ElementAt(12));
                    TORDAFENGlobal.SerienummerMeetinstrument = AesOperation.DecryptString(input, lines.ElementAt(13));
                    TORDAFENGlobal.tblSettings.AcceptChanges();
                    UpdateSettingsFromDatarow();
                }
                // Returns true whenever the file is present, including when its line count differs
                // from 14 and nothing was applied.
                return (true);
            }
            else
            {
                return (false);
            }
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Get_Tablet_Config() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Laden van globale settings vanuit XML-file
    /// </summary>
    /// <returns>TRUE indien globale settings succesvol zijn geladen</returns>
    public static bool Load_Settings_From_File()
    {
        try
        {
            // Returns true when settings.xml is missing, doing nothing in that case. It returns
            // false only when defining the table or reading the file throws.
            string AppDataFolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            string settingsFile = Path.Combine(AppDataFolder, "settings.xml");
            if (File.Exists(settingsFile))
            {
                if (TORDAFENGlobal.tblSettings == null)
                {
                    Define_tblSettings("tblSettings");
                }
                // ReadXml adds the file's rows to tblSettings. UpdateSettingsFromDatarow then
                // reads through TORDAFENGlobal.SettingsRow, which this method does not reassign,
                // and its success or failure does not change this method's result.
                TORDAFENGlobal.tblSettings.ReadXml(settingsFile);
                UpdateSettingsFromDatarow();
            }
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Load_Settings_From_File() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Laden van de globale instellingen van de server
    /// </summary>
    /// <returns></returns>
    public static bool Load_Settings()
    {
        try
        {
            // Works like Get_Server_Config but writes the downloaded file to tmp.txt and returns a
            // bool. It returns false when tblSettings cannot be defined or on an exception, and
            // true otherwise.
            if (Define_tblSettings("tblSettings"))
            {
                string fileName;
                string input;
                fileName = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "tmp.txt");

                DeleteFile(fileName);
                var result = DownLoadFileFromURL(Microsoft.Maui.Storage.Preferences.Default.Get("ServerConfigURL", "https://config.example/appdata/settings.dat"), fileName);

                // With no download and no leftover tmp.txt, this block is skipped and the new
                // table keeps zero rows. Rows[0] below then throws, and the method returns false.
                if (File.Exists(fileName) || result)
                {
                    IEnumerable<string> lines = File.ReadLines(fileName);
                    Console.WriteLine("Aantal regels in de file: " + lines.Count());
                    // Each line is echoed to the console before parsing.
                    foreach (string line in lines)
                    {
                        Console.WriteLine("========== " + line);
                    }
                    DataRow newRow = TORDAFENGlobal.tblSettings.NewRow();

                    TORDAFENGlobal.tblSettings.Rows.Add(newRow);
                    TORDAFENGlobal.tblSettings.AcceptChanges();

                    TORDAFENGlobal.SettingsRow = TORDAFENGlobal.tblSettings.Rows[0];
                    
                    // Uses the same 8-line layout as Get_Server_Config. With another line count,
                    // the blank default row is kept and is still copied into TORDAFENGlobal below.
                    if (lines.Count() == 8)
                    {
                        input = lines.ElementAt(0);
                        TORDAFENGlobal.SettingsRow["Servernaam"] = AesOperation.DecryptString(input, lines.ElementAt(1));
                        TORDAFENGlobal.SettingsRow["Poort"] = int.Parse(AesOperation.DecryptString(input, lines.ElementAt(2)));
                        TORDAFENGlobal.SettingsRow["Timeout"] = int.Parse(AesOperation.DecryptString(input, lines.ElementAt(3)));
                        TORDAFENGlobal.SettingsRow["Usernaam"] = AesOperation.DecryptString(input, lines.ElementAt(4));
                        TORDAFENGlobal.SettingsRow["Wachtwoord"] = AesOperation.DecryptString(input, lines.ElementAt(5));
                        TORDAFENGlobal.SettingsRow["DeviceFolder"] = AesOperation.DecryptString(input, lines.ElementAt(6));
                        TORDAFENGlobal.SettingsRow["AppSettingsWachtwoord"] = AesOperation.DecryptString(input, lines.ElementAt(7));
                        TORDAFENGlobal.tblSettings.AcceptChanges();
                    }
                }
                // Re-points SettingsRow at row 0 of the current table, then copies it into
                // TORDAFENGlobal whether or not the file was parsed.
                TORDAFENGlobal.SettingsRow = TORDAFENGlobal.tblSettings.Rows[0];
                UpdateSettingsFromDatarow();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Load_Settings() - {ex.ToString()}", 9, true);
            return false;
        }
    }


    /// <summary>
    /// Bijwerken properties TORDAFENGlobal.Settings
    /// </summary>
    /// <returns></returns>
    private static bool UpdateSettingsFromDatarow()
    {
        // Copies each settings column into its TORDAFENGlobal field using direct casts.
        // DataColumnCollection falls back to a case-insensitive match when the name is unique, so
        // Servernaam finds the ServerNaam column. A DBNull or a value of the wrong type throws;
        // the fields assigned before it keep their new values, and the method returns false.
        try
        {
            TORDAFENGlobal.ServerNaam = (string)TORDAFENGlobal.SettingsRow["Servernaam"];
            // Poort and Timeout are non-null Int32 columns with defaults of 22 and 3, so their
            // casts succeed even on a default row.
            TORDAFENGlobal.Poort = (int)TORDAFENGlobal.SettingsRow["Poort"];
            TORDAFENGlobal.Timeout = (int)TORDAFENGlobal.SettingsRow["Timeout"];
            TORDAFENGlobal.Usernaam = (string)TORDAFENGlobal.SettingsRow["Usernaam"];
            TORDAFENGlobal.Wachtwoord = (string)TORDAFENGlobal.SettingsRow["Wachtwoord"];
            TORDAFENGlobal.UploadFolder = (string)TORDAFENGlobal.SettingsRow["UploadFolder"];
            TORDAFENGlobal.DownloadFolder = (string)TORDAFENGlobal.SettingsRow["DownloadFolder"];
            TORDAFENGlobal.DeviceFolder = (string)TORDAFENGlobal.SettingsRow["DeviceFolder"];
            TORDAFENGlobal.MonteurCode = (string)TORDAFENGlobal.SettingsRow["MonteurCode"];
            TORDAFENGlobal.MonteurNaam = (string)TORDAFENGlobal.SettingsRow["MonteurNaam"];
            TORDAFENGlobal.MonteurCOVakNummer = (string)TORDAFENGlobal.SettingsRow["MonteurCOVakNummer"];
            TORDAFENGlobal.MerkMeetinstrument = (string)TORDAFENGlobal.SettingsRow["MerkMeetinstrument"];
            TORDAFENGlobal.TypeMeetinstrument = (string)TORDAFENGlobal.SettingsRow["TypeMeetinstrument"];
            TORDAFENGlobal.SerienummerMeetinstrument = (string)TORDAFENGlobal.SettingsRow["SerienummerMeetinstrument"];
            TORDAFENGlobal.LijndikteHandtekening = (int)TORDAFENGlobal.SettingsRow["LijndikteHandtekening"];
            TORDAFENGlobal.FTPConnectionTested = (bool)TORDAFENGlobal.SettingsRow["FTPConnectionTested"];
            TORDAFENGlobal.AppSettingsWachtwoord = (string)TORDAFENGlobal.SettingsRow["AppSettingsWachtwoord"];
            WriteLogMessage2File("EVTATROFunctionHelpers - UpdateSettingsFromDatarow() - TORDAFENGlobal settings properties zijn bijgewerkt...");
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - UpdateSettingsFromDatarow() - {ex.ToString()}", 9, true);
            return false;
        }
    }





    /// <summary>
    /// Verwijderen van een lokaal bestand
    /// </summary>
    /// <param name="FileName">Het te verwijderen fysieke bestand</param>
    /// <returns>True indien het bestand is verwijderd</returns>
    public static bool DeleteFile(string FileName)
    {
        // Check if the file exists
        if (File.Exists(FileName))
        {
            // Returns true when the file is absent or is gone after File.Delete, and false when it
            // is in use or still present. A file held open elsewhere is not deleted and causes no
            // exception. Other errors, such as a missing permission, propagate, because this
            // method has no catch.
            if (IsFileInUseGeneric(new FileInfo(FileName)))
            {
                Console.WriteLine("File is in use by another process.");
                return false;
            }
            else
            {
                // Attempt to delete the file
                File.Delete(FileName);

                // Check if the file still exists
                if (File.Exists(FileName))
                {
                    // This condition is unlikely to be met, but it's a safeguard.
                    Console.WriteLine("File is NIET verwijderd...");
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }
        else
        {
            // File doesn't exist, consider it as successfully "deleted."
            return true;
        }
    }

    public static bool IsFileInUseGeneric(FileInfo file)
    {
        try
        {
            // Opening with FileShare.None fails with an IOException while another handle is open,
            // and that is read as "in use". FileNotFoundException is also an IOException, so a
            // file that vanished after the caller's existence check is reported as in use. Other
            // exceptions propagate.
            using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // File is not in use
            }
        }
        catch (IOException)
        {
            // File is in use
            return true;
        }

        return false;
    }






    /// <summary>
    /// Lege DataTable voor globale settings
    /// </summary>
    /// <param name="TableName">Naam van de DataTable</param>
    public static bool Define_tblSettings(string TableName)
    {
        try
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Define_tblSettings() - Definiëren DataTable tblSettings. (Start)");
            // Replaces TORDAFENGlobal.tblSettings with a new table that has no rows. A SettingsRow
            // taken earlier still points at a row of the old table.
            DataTable dt = new DataTable(TableName);
            dt.Columns.Add(new DataColumn() { ColumnName = "ProductieDatum", DataType = Type.GetType("System.DateTime"), AllowDBNull = true });
            dt.Columns.Add(new DataColumn() { ColumnName = "ServerNaam", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            // The non-null numeric and boolean columns carry defaults, so a new row starts with
            // port 22, timeout 3, signature line width 5 and both flags false.
            // UpdateSettingsFromDatarow can cast these without hitting DBNull.
            dt.Columns.Add(new DataColumn() { ColumnName = "Poort", DataType = Type.GetType("System.Int32"), AllowDBNull = false, DefaultValue = 22 });
            dt.Columns.Add(new DataColumn() { ColumnName = "Timeout", DataType = Type.GetType("System.Int32"), AllowDBNull = false, DefaultValue = 3 });
            dt.Columns.Add(new DataColumn() { ColumnName = "Usernaam", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "Wachtwoord", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "UploadFolder", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "DownloadFolder", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "FTPConnectionTested", DataType = Type.GetType("System.Boolean"), AllowDBNull = false, DefaultValue = false });
            dt.Columns.Add(new DataColumn() { ColumnName = "MonteurCode", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "MonteurNaam", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "MonteurCOVakNummer", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "MerkMeetinstrument", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "TypeMeetinstrument", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "SerienummerMeetinstrument", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "LijndikteHandtekening", DataType = Type.GetType("System.Int32"), AllowDBNull = false, DefaultValue = 5 });
            dt.Columns.Add(new DataColumn() { ColumnName = "CloseAppOnSleep", DataType = Type.GetType("System.Boolean"), AllowDBNull = false, DefaultValue = false });
            // The three folder columns default to fixed remote paths. DeviceFolder is the one
            // Get_Tablet_Config reads, and Get_Server_Config and Load_Settings overwrite it from
            // the server file.
            dt.Columns.Add(new DataColumn() { ColumnName = "DeviceFolder", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = @"/SFTP/devices" });
            dt.Columns.Add(new DataColumn() { ColumnName = "AppSettingsWachtwoord", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = string.Empty });
            dt.Columns.Add(new DataColumn() { ColumnName = "AppSettingsFolder", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = @"/SFTP/xsd" });
            dt.Columns.Add(new DataColumn() { ColumnName = "AppLogFolder", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = @"/SFTP/Log" });
            TORDAFENGlobal.tblSettings = dt;
            WriteLogMessage2File($"EVTATROFunctionHelpers - Define_tblSettings() - Definiëren DataTable tblSettings (Einde)");
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Define_tblSettings() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    
    /// <summary>
    /// Definieer DataTable met werkorderkosten
    /// </summary>
    /// <param name="TableName">Naam van de DataTable</param>
    /// <param name="reload">TRUE als de DataTable opnieuw wordt gedefinieerd</param>
    /// <returns></returns>
    public static bool DefineTBL_WerkorderKosten(string TableName, bool reload = false)
    {
        // The table is rebuilt only when it is missing or when reload is true. Otherwise the
        // existing table and its rows are kept, and true is returned. There is no try block, so
        // download or ReadXml errors reach the caller.
        if ((TORDAFENGlobal.tblWerkorderKosten == null) || (reload == true))
        {
            DataTable dt = new DataTable(TableName);

            // Eerst de XSD-file downloaden
            string remotefilename = "werkorderkosten.xsd";
            // A downloaded werkorderkosten.xsd defines the columns. When the download fails, a
            // built-in schema with an auto-numbered ID key is used instead.
            var result = DownloadFile(remotefilename, TORDAFENGlobal.DownloadFolder);
            if (result == false)
            {
                dt.Columns.Add(new DataColumn() { ColumnName = "ID", DataType = Type.GetType("System.Int32"), AutoIncrement = true, AllowDBNull = false, AutoIncrementSeed = 1, AutoIncrementStep = 1 });
                dt.Columns.Add(new DataColumn() { ColumnName = "WOID", DataType = Type.GetType("System.Int32"), AutoIncrement = false, DefaultValue = 1, AllowDBNull = true });
                dt.Columns.Add(new DataColumn() { ColumnName = "Omschrijving", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = DBNull.Value, MaxLength = 50 });
                dt.Columns.Add(new DataColumn() { ColumnName = "Aantal", DataType = Type.GetType("System.Decimal"), AllowDBNull = true, DefaultValue = DBNull.Value });
                dt.Columns.Add(new DataColumn() { ColumnName = "Bedrag", DataType = Type.GetType("System.Decimal"), AllowDBNull = true, DefaultValue = DBNull.Value });
                dt.Columns.Add(new DataColumn() { ColumnName = "Totaal", DataType = Type.GetType("System.Decimal"), AllowDBNull = true, DefaultValue = DBNull.Value });
                // Primaire key definieren
                dt.PrimaryKey = new DataColumn[1] { dt.Columns[0] };
            }
            else
            {
                string fileName = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, remotefilename);

                try
                {
                    // An unreadable schema file is ignored, leaving dt without columns for the
                    // ReadXml step below.
                    dt.ReadXmlSchema(fileName);
                }
                catch(Exception)
                { }
            }
            //
            // Nu de data downloaden
            //
            remotefilename = TORDAFENGlobal.MonteurCode + "_" + DateTime.Now.ToString("yyyyMMdd") + "_WO_Kosten.xml";
            // The data file name uses today's date from DateTime.Now, not ProductieDatum. With
            // MonteurCode M7, the file is M7_YYYYMMDD_WO_Kosten.xml for the current day.
            result = DownloadFile(remotefilename, TORDAFENGlobal.DownloadFolder);
            var localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            if (result)
            {
                string fileName = Path.Combine(localfolder, remotefilename);
                dt.ReadXml(fileName);
                Console.WriteLine("Aantal ontvangen Werkorders: " + dt.Rows.Count);
            }
            // The new table replaces the global one even when the data download failed. In that
            // case it holds the schema and no rows.
            TORDAFENGlobal.tblWerkorderKosten = dt;
        }
        return true;
    }

    /// <summary>
    /// Definieer DataTable met standaard artikelen
    /// </summary>
    /// <param name="TableName">Naam van de DataTable</param>
    /// <param name="reload">TRUE als de DataTable opnieuw wordt gedefinieerd</param>
    /// <returns></returns>
    public static bool DefineTBL_Artikelen(string TableName, bool reload = false)
    {
        try
        {
            // The table is built once per process. When tblArtikelen already exists, nothing is
            // downloaded and true is returned.
            if (TORDAFENGlobal.tblArtikelen == null)
            {
                DataTable dt = new DataTable(TableName);

                // Eerst de XSD-file downloaden
                string remotefilename = "artikelen.xsd";
                var result = DownloadFile(remotefilename, TORDAFENGlobal.DownloadFolder);
                if (result == false)
                {
                    // Fallback schema used when artikelen.xsd cannot be fetched. The description
                    // and price are non-null, and the quantity defaults to 1.
                    dt.Columns.Add(new DataColumn() { ColumnName = "ArtikelID", DataType = Type.GetType("System.Int32"), AutoIncrement = true, AllowDBNull = false, AutoIncrementSeed = 1, AutoIncrementStep = 1 });
                    dt.Columns.Add(new DataColumn() { ColumnName = "ArtikelOmschrijving", DataType = Type.GetType("System.String"), AllowDBNull = false, DefaultValue = DBNull.Value });
                    dt.Columns.Add(new DataColumn() { ColumnName = "ArtikelVerkoopPrijsInclBTW", DataType = Type.GetType("System.Decimal"), AllowDBNull = false, DefaultValue = DBNull.Value });
                    dt.Columns.Add(new DataColumn() { ColumnName = "ArtikelStandaardAantal", DataType = Type.GetType("System.Decimal"), AllowDBNull = false, DefaultValue = 1 });
                }
                else
                {
                    string fileName = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
                    string fullfilename = Path.Combine(fileName, remotefilename);
                    dt.ReadXmlSchema(fullfilename);
                }
                //
                // Nu de data downloaden
                //
                remotefilename = "artikelen.xml";
                result = DownloadFile(remotefilename, TORDAFENGlobal.DownloadFolder);
                if (result)
                {
                    string fileName = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
                    string fullfilename = Path.Combine(fileName, remotefilename);
                    dt.ReadXml(fullfilename);
                    Console.WriteLine("Aantal ontvangen Artikelen: " + dt.Rows.Count);
                }
                else
                {
                    // Default rows are added only when the data file is unavailable and the table
                    // is empty. The object arrays fill columns by position, so they follow the
                    // fallback order of ID, description, price and quantity, and their text values
                    // are converted to the column types.
                    if (dt.Rows.Count == 0)
                    {
                        // Set default records
                        //
                        dt.Rows.Add(new object[] { "1", "Uurloon", "60", "1" });
                        dt.Rows.Add(new object[] { "2", "Voorrijkosten zonder abonnement", "50", "1" });
                        dt.Rows.Add(new object[] { "3", "Voorrijkosten met Comfort abonnement", "33", "1" });
                    }
                }
                TORDAFENGlobal.tblArtikelen = dt;
            }
            return true;
        }
        catch(Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - DefineTBL_Artikelen() - {ex.ToString()}", 9, true);
            return false;
        }
    }

/// <summary>
/// Definieer DataTable merken sanitair
/// </summary>
/// <param name="TableName">Naam van de DataTable</param>
/// <returns></returns>
private static bool Define_tblMerken( string TableName)
    {
        // Builds only the column layout of tblMerken, from merken.xsd when it can be downloaded,
        // or a two-column fallback with MerkID as the key. It does nothing when the table already
        // exists. Rows are loaded by Load_Merken.
        try
        {
            if (TORDAFENGlobal.tblMerken == null)
            {
                System.Data.DataTable dt = new System.Data.DataTable(TableName);

                // XSD-file downloaden
                string remotefilename = "merken.xsd";
                var result = DownloadFile(remotefilename, TORDAFENGlobal.DownloadFolder);
                if (result == false)
                {
                    dt.Columns.Add(new DataColumn() { ColumnName = "MerkID", DataType = Type.GetType("System.Int32"), AutoIncrement = true, AllowDBNull = false, AutoIncrementSeed = 1, AutoIncrementStep = 1 });
                    dt.Columns.Add(new DataColumn() { ColumnName = "MerkNaam", DataType = Type.GetType("System.String"), AllowDBNull = true, DefaultValue = DBNull.Value, MaxLength = 50 });
                    // Define primary keys
                    dt.PrimaryKey = new DataColumn[1] { dt.Columns[0] };
                }
                else
                {
                    string fileName = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
                    string fullname = Path.Combine(fileName, "merken.xsd");
                    dt.ReadXmlSchema(fullname);
                }
                TORDAFENGlobal.tblMerken = dt;
            }
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - DefineTBL_Merken() - {ex.ToString()}", 9, true);
            return false;
        }
    }

/// <summary>
/// Inlezen merken.xml van SFTP SFTP
/// </summary>
/// <param name="TableName"></param>
public static bool Load_Merken(string TableName, bool reload = false)
/* In deze routine wordt gekeken of er een XML-file aanwezig is op de SFTP-server welke het aktuele bestand met merken bevat
 * De XML-file wordt gedownload naar het tablet en in tblMerken geplaatst, waarvan de DataColumns
 * door Define_tblMerken (merken.xsd) zijn bepaald.
 * Indien op de SFTP-server niets wordt gevonden, zal de routine een standaardset merken laden.
 */

{
    // The schema is defined first so that ReadXml and the default rows below have columns to fill.
    if (TORDAFENGlobal.tblMerken == null)
    {
        Define_tblMerken(TableName);
    }

    DataTable dt = TORDAFENGlobal.tblMerken;

    //
    // Data downloaden
    //
    var remotefilename = "merken.xml";
    var localfilepath =  Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
    // Downloads merken.xml into the app data directory. DownloadFile reports false when the file
    // is not there afterwards, and that selects the built-in list.
    var result = DownloadFile(remotefilename,TORDAFENGlobal.DownloadFolder);
    if (result)
    {
        string fileName = Path.Combine(localfilepath, "merken.xml");
        // ReadXml adds the file's rows to tblMerken as it stands.
        dt.ReadXml(fileName);
        Console.WriteLine("Aantal ontvangen Merken: " + dt.Rows.Count);
        WriteLogMessage2File($"EVTATROFunctionHelpers - Load_Merken() - ");
    }
    else
    {
        // The built-in list is used only while the table is still empty, so a list loaded earlier
        // is kept when the download fails. It fills 83 rows with MerkID 1 to 83 in order, giving
        // the IDs as text that is converted to the int column type.
        if (dt.Rows.Count == 0)
        {
            // Covers a table that has no columns yet. The two columns added here match the names
            // read back below.
            if (dt.Columns.Count == 0)
            {
                dt.Columns.Add("MerkID", typeof(int));
                dt.Columns.Add("MerkNaam", typeof(string));
            }
            // Set default records
            //
            dt.Rows.Add(new object[] { "1", "A.O. Smith" });
            dt.Rows.Add(new object[] { "2", "ACV" });
            dt.Rows.Add(new object[] { "3", "AGH" });
            dt.Rows.Add(new object[] { "4", "Agpo Ferroli" });
            dt.Rows.Add(new object[] { "5", "Alpha Innotec" });
            dt.Rows.Add(new object[] { "6", "Aqua" });
            dt.Rows.Add(new object[] { "7", "Aqua Heat" });
            dt.Rows.Add(new object[] { "8", "Atag" });
            dt.Rows.Add(new object[] { "9", "AWB" });
            dt.Rows.Add(new object[] { "10", "Baxi (Brötje)" });
            dt.Rows.Add(new object[] { "11", "Baxi (Remeha)" });
            dt.Rows.Add(new object[] { "12", "Benraad" });
            dt.Rows.Add(new object[] { "13", "Bosch" });
            dt.Rows.Add(new object[] { "14", "Brink Climate Systems" });
            dt.Rows.Add(new object[] { "15", "Buderus (Bosch)" });
            dt.Rows.Add(new object[] { "16", "Buva" });
            dt.Rows.Add(new object[] { "17", "ClimaRad" });
            dt.Rows.Add(new object[] { "18", "Clou" });
            dt.Rows.Add(new object[] { "19", "Comfort Line" });
            dt.Rows.Add(new object[] { "20", "Daikin" });
            dt.Rows.Add(new object[] { "21", "Damixa" });
            dt.Rows.Add(new object[] { "22", "Delabie" });
            dt.Rows.Add(new object[] { "23", "Delta" });
            dt.Rows.Add(new object[] { "24", "Dornbracht" });
            dt.Rows.Add(new object[] { "25", "DRU" });
            dt.Rows.Add(new object[] { "26", "Dutch Solar Systems" });
            dt.Rows.Add(new object[] { "27", "Eco Heatings Systems" });
            dt.Rows.Add(new object[] { "28", "Ecoforest" });
            dt.Rows.Add(new object[] { "29", "Elco Rendamax" });
            dt.Rows.Add(new object[] { "30", "Faber" });
            dt.Rows.Add(new object[] { "31", "Geberit" });
            dt.Rows.Add(new object[] { "32", "Grohe" });
            dt.Rows.Add(new object[] { "33", "Haier" });
            dt.Rows.Add(new object[] { "34", "Hansa" });
            dt.Rows.Add(new object[] { "35", "Hansgrohe" });
            dt.Rows.Add(new object[] { "36", "HSF" });
            dt.Rows.Add(new object[] { "37", "Ideal Standard" });
            dt.Rows.Add(new object[] { "38", "Intercal Mercedol" });
            dt.Rows.Add(new object[] { "39", "Intergas" });
            dt.Rows.Add(new object[] { "40", "Inventum" });
            dt.Rows.Add(new object[] { "41", "Itoh Daalderop" });
            dt.Rows.Add(new object[] { "42", "Junkers (Bosch)" });
            dt.Rows.Add(new object[] { "43", "Kemper" });
            dt.Rows.Add(new object[] { "44", "Kludi" });
            dt.Rows.Add(new object[] { "45", "Mark" });
            dt.Rows.Add(new object[] { "46", "Masterwatt" });
            dt.Rows.Add(new object[] { "47", "Mitsubishi Electric" });
            dt.Rows.Add(new object[] { "48", "Nathan" });
            dt.Rows.Add(new object[] { "49", "Nefit (Bosch)" });
            dt.Rows.Add(new object[] { "50", "Nefit Fasto (Bosch)" });
            dt.Rows.Add(new object[] { "51", "Nibe" });
            dt.Rows.Add(new object[] { "52", "Novellini" });
            dt.Rows.Add(new object[] { "53", "Oras" });
            dt.Rows.Add(new object[] { "54", "Orcon" });
            dt.Rows.Add(new object[] { "55", "Panasonic" });
            dt.Rows.Add(new object[] { "56", "Pelgrim" });
            dt.Rows.Add(new object[] { "57", "Rada" });
            dt.Rows.Add(new object[] { "58", "Radson (Bosch)" });
            dt.Rows.Add(new object[] { "59", "Remeha" });
            dt.Rows.Add(new object[] { "60", "Reznor" });
            dt.Rows.Add(new object[] { "61", "Riello" });
            dt.Rows.Add(new object[] { "62", "Rucon" });
            dt.Rows.Add(new object[] { "63", "Sanit" });
            dt.Rows.Add(new object[] { "64", "Schwab" });
            dt.Rows.Add(new object[] { "65", "Schwank" });
            dt.Rows.Add(new object[] { "66", "Sentry" });
            dt.Rows.Add(new object[] { "67", "SFA" });
            dt.Rows.Add(new object[] { "68", "Stiebel Eltron" });
            dt.Rows.Add(new object[] { "69", "Techneco" });
            dt.Rows.Add(new object[] { "70", "Thermorossi" });
            dt.Rows.Add(new object[] { "71", "Universum" });
            dt.Rows.Add(new object[] { "72", "Vaillant" });
            dt.Rows.Add(new object[] { "73", "Vasco" });
            dt.Rows.Add(new object[] { "74", "Venlo" });
            dt.Rows.Add(new object[] { "75", "Viega" });
            dt.Rows.Add(new object[] { "76", "Viessmann" });
            dt.Rows.Add(new object[] { "77", "Villeroy en Bosch" });
            dt.Rows.Add(new object[] { "78", "Vora" });
            dt.Rows.Add(new object[] { "79", "Weishaupt" });
            dt.Rows.Add(new object[] { "80", "Winterwarm" });
            dt.Rows.Add(new object[] { "81", "Wisa" });
            dt.Rows.Add(new object[] { "82", "Wolf" });
            dt.Rows.Add(new object[] { "83", "Zehnder Stork" });
        }
    }
    // Rebuilds Merkenlijst from the table in row order. A row whose MerkID is DBNull makes
    // Convert.ToInt32 throw, and with no try here the exception reaches the caller.
    List<Merk> mylist = new List<Merk>();
    for (int i = 0; i < dt.Rows.Count; i++)
    {
        Merk Merk = new Merk()
        {
            MerkID = Convert.ToInt32(dt.Rows[i]["MerkID"]),
            MerkNaam = dt.Rows[i]["MerkNaam"].ToString()

        };
        mylist.Add(Merk);
    }
    TORDAFENGlobal.Merkenlijst = mylist;
    return true;
}


    public static void VulJaneeLijst()
    {
        List<clsJaNee> janeelst = TORDAFENGlobal.JaNeelijst;
        // Fills the list only when it is null or empty, so repeated calls keep the existing list.
        // The values are 0 for Ja and 1 for Nee.
        if (janeelst == null || !janeelst.Any())
        {
            List<clsJaNee> janeelist = new List<clsJaNee>();
            clsJaNee test = new clsJaNee()
            {
                AntwoordWaarde = 0,
                AntwoordTekst = "Ja"
            };
            janeelist.Add(test);
            test = new clsJaNee()
            {
                AntwoordWaarde = 1,
                AntwoordTekst = "Nee"
            };
            janeelist.Add(test);
            TORDAFENGlobal.JaNeelijst = janeelist;
        }
    }

    public static void VulJaneeNVTLijst()
    {
        List<clsJaNeeNVT> janeenvtlst = TORDAFENGlobal.JaNeeNVTlijst;
        // Uses the same guard as VulJaneeLijst. The third entry gives n.v.t. the value 2.
        if (janeenvtlst == null || !janeenvtlst.Any())
        {
            List<clsJaNeeNVT> janeenvtlist = new List<clsJaNeeNVT>();
            clsJaNeeNVT test = new clsJaNeeNVT()
            {
                AntwoordWaarde = 0,
                AntwoordTekst = "Ja"
            };
            janeenvtlist.Add(test);
            test = new clsJaNeeNVT()
            {
                AntwoordWaarde = 1,
                AntwoordTekst = "Nee"
            };
            janeenvtlist.Add(test);
            test = new clsJaNeeNVT()
            {
                AntwoordWaarde = 2,
                AntwoordTekst = "n.v.t."
            };
            janeenvtlist.Add(test);

            TORDAFENGlobal.JaNeeNVTlijst = janeenvtlist;
        }
    }

    public static bool woSoortDataTable2List()
    {
        // Replaces woSoortlijst with one item per row of tblwoSoort, in row order. A null table,
        // or a missing or null woSoortID, makes the loop throw; the old list then stays and false
        // is returned. A DBNull description becomes an empty string through ToString.
        try
        {
            List<woSoort> mylist = new List<woSoort>();
            for (int i = 0; i < TORDAFENGlobal.tblwoSoort.Rows.Count; i++)
            {
                woSoort zs = new woSoort()
                {
                    woSoortID = Convert.ToInt32(TORDAFENGlobal.tblwoSoort.Rows[i]["woSoortID"]),
                    woSoortOmschrijving = TORDAFENGlobal.tblwoSoort.Rows[i]["woSoortOmschrijving"].ToString()
                };
                mylist.Add(zs);
            }
            TORDAFENGlobal.woSoortlijst = mylist;
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - BetaalwijzeDataTable2List() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    public static bool AbonnementDataTable2List()
    {
        // Same pattern for tblAbonnement, writing to TORDAFENGlobal.clsAbonnement. Only the ID and
        // description are copied.
        try
        {
            List<clsAbonnement> mylist = new List<clsAbonnement>();
            for (int i = 0; i < TORDAFENGlobal.tblAbonnement.Rows.Count; i++)
            {
                clsAbonnement zs = new clsAbonnement()
                {
                    AbonnementID = Convert.ToInt32(TORDAFENGlobal.tblAbonnement.Rows[i]["AbonnementID"]),
                    AbonnementOmschrijving = TORDAFENGlobal.tblAbonnement.Rows[i]["AbonnementOmschrijving"].ToString()
                };
                mylist.Add(zs);
            }
            TORDAFENGlobal.clsAbonnement = mylist;
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - BetaalwijzeDataTable2List() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    public static bool VerzendwijzeDataTable2List()
    {
        // Same pattern for tblVerzendwijze. A failure leaves Verzendwijzelijst unchanged and
        // returns false.
        try
        {
            List<Verzendwijze> mylist = new List<Verzendwijze>();
            for (int i = 0; i < TORDAFENGlobal.tblVerzendwijze.Rows.Count; i++)
            {
                Verzendwijze zs = new Verzendwijze()
                {
                    VerzendwijzeID = Convert.ToInt32(TORDAFENGlobal.tblVerzendwijze.Rows[i]["VerzendwijzeID"]),
                    VerzendwijzeOmschrijving = TORDAFENGlobal.tblVerzendwijze.Rows[i]["VerzendwijzeOmschrijving"].ToString()
                };
                mylist.Add(zs);
            }
            TORDAFENGlobal.Verzendwijzelijst = mylist;
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - VerzendwijzeDataTable2List() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    public static bool BetaalwijzeDataTable2List()
    {
        // Same pattern for tblBetaalwijze, writing to Betaalwijzelijst.
        try
        {
            List<Betaalwijze> mylist = new List<Betaalwijze>();
            for (int i = 0; i < TORDAFENGlobal.tblBetaalwijze.Rows.Count; i++)
            {
                Betaalwijze zs = new Betaalwijze()
                {
                    BetaalwijzeID = Convert.ToInt32(TORDAFENGlobal.tblBetaalwijze.Rows[i]["BetaalwijzeID"]),
                    BetaalwijzeOmschrijving = TORDAFENGlobal.tblBetaalwijze.Rows[i]["BetaalwijzeOmschrijving"].ToString()
                };
                mylist.Add(zs);
            }
            TORDAFENGlobal.Betaalwijzelijst = mylist;
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - BetaalwijzeDataTable2List() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    public static bool MerkenDataTable2List()
    {
        // The same conversion as at the end of Load_Merken, but guarded by a catch. A failure
        // leaves Merkenlijst as it was and returns false.
        try
        {
            List<Merk> mylist = new List<Merk>();
            for (int i = 0; i < TORDAFENGlobal.tblMerken.Rows.Count; i++)
            {
                Merk zs = new Merk()
                {
                    MerkID = Convert.ToInt32(TORDAFENGlobal.tblMerken.Rows[i]["MerkID"]),
                    MerkNaam = TORDAFENGlobal.tblMerken.Rows[i]["MerkNaam"].ToString()
                };
                mylist.Add(zs);
            }
            TORDAFENGlobal.Merkenlijst = mylist;
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - MerkenDataTable2List() - {ex.ToString()}", 9, true);
            return false;
        }
    }
    
    public static bool MerkTypenDataTable2List(int MerkID = -1)
    {
        try
        {
            List<MerkType> mylist = new List<MerkType>();
            mylist.Clear();
            // The default of -1 turns the filter into MerkID >-1, which selects types whose MerkID
            // is 0 or more. Any other value gives an equality filter, so 5 yields MerkID =5.
            string SelectStatement = "=";
            if (MerkID == -1)
            {
                SelectStatement = ">";
            }
            // Select needs tblMerkType to have MerkID, TypeID and TypeNaam columns. A null table
            // or a missing column throws; MerkTypelijst then keeps its old value and false is
            // returned.
            var drs = TORDAFENGlobal.tblMerkType.Select("MerkID " + SelectStatement + MerkID);
            foreach (DataRow dr in drs)
            {
                MerkType zs = new MerkType()
                {
                    TypeID = Convert.ToInt32(dr["TypeID"]),
                    TypeNaam = dr["TypeNaam"].ToString()
                };
                mylist.Add(zs);
            }
            TORDAFENGlobal.MerkTypelijst = mylist;
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - MerkTypenDataTable2List() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Opslaan tblWerkorder datatable en verzenden naar de server
    /// </summary>
    /// <param name="WriteXML">TRUE als de file ook als XML-file moet worden opgeslagen</param>
    /// <returns></returns>
    public static bool Save_Werkorder(DateTime productiedatum, bool WriteXML = true, bool DeleteXMLAferUpload = false)
    {
        try
        {
            // Writes tblWerkorders to MonteurCode_yyyyMMdd_WO.xml for the given date and uploads
            // it. When UploadWerkorderXSD is set, it also writes and uploads the schema. The
            // return value is the outcome of the last upload: the XSD upload when that flag is on,
            // otherwise the XML upload, and false when no local file existed.
            bool result = false;

            // With MonteurCode M7 and a productiedatum in month 3 on day 5, the name is
            // M7_YYYY0305_WO.xml. InitDag and GetLastProductionDate rely on this exact pattern.
            string workorderfilename = TORDAFENGlobal.MonteurCode + "_" + productiedatum.ToString("yyyyMMdd") + "_WO.xml";
            string workorderXSDfilename = TORDAFENGlobal.MonteurCode + "_" + productiedatum.ToString("yyyyMMdd") + "_WO.xsd";

            string fn, fn2;
            var localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            fn = Path.Combine(localfolder, workorderfilename);
            fn2 = Path.Combine(localfolder, workorderXSDfilename);

            // With WriteXML false, the table is not touched and an existing file is uploaded as it
            // is. InitDag uses this to send the previous day's file.
            if (WriteXML == true)
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - TORDAFENGlobal.tblWerkorders.WriteXml({fn})");
                // Eerst wordt het bestand op het tablet opgeslagen en daarna pas op de server. Reden is dat de WriteXML 'klaar'
                // is nadat het bestand lokaal is opgeslagen en niet pas na een succesvolle FTP.
                TORDAFENGlobal.tblWerkorders.AcceptChanges();
                // AcceptChanges just before writing clears the row states. After a save,
                // GetChanges on tblWerkorders returns null, so Save_WerkOrderDataTables without
                // ForceSave no longer sees these edits.
                TORDAFENGlobal.tblWerkorders.WriteXml(fn);
            }
            // Without a local file, nothing is uploaded and result stays false unless the schema
            // upload below succeeds.
            if (File.Exists(fn))
            {
                if (WriteXML == true) WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - Verzenden bestand {workorderfilename} naar de SFTP-server... ({TORDAFENGlobal.tblWerkorders.Rows.Count}-records)");
                else
                {
                    FileInfo fi = new FileInfo(fn);
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - Verzenden bestand {workorderfilename} naar de SFTP-server... (LastWriteTime = {fi.LastWriteTime.ToString()})");
                }
                // The one-argument UploadFile sends the file from the app data directory to
                // UploadFolder under the same name.
                result = UploadFile(workorderfilename);
                if (result == false)
                {
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - Het verzenden van bestand {workorderfilename} naar de SFTP-server is NIET gelukt...");
                }
                else
                {
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - Bestand {workorderfilename} is naar de SFTP-server verzonden...");
                }
                // The local file is removed only on request and only after a successful upload. A
                // failed delete is logged but does not change the result.
                if(DeleteXMLAferUpload && result)
                {
                    if(DeleteFile(fn) == false)
                    {
                        WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - Bestand {fn} kon niet worden verwijderd...");
                    }
                }
            }
            //
            if (TORDAFENGlobal.UploadWerkorderXSD)
            {
                // While the flag is set, the schema is rewritten and uploaded on each call, and
                // its result replaces that of the XML upload.
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorder() - TORDAFENGlobal.tblWerkorders.WriteXmlSchema({fn2})");
                TORDAFENGlobal.tblWerkorders.WriteXmlSchema(fn2);
                WriteLogMessage2File($"Save_tblWerkOrders() - UploadFile : {workorderXSDfilename} naar SFTP-server...");
                result = UploadFile(workorderXSDfilename);
            }
            return result;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrder() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Opslaan tblWerkorderKosten datatable en verzenden naar de server
    /// </summary>
    /// <param name="WriteXML">TRUE als de file ook als XML-file moet worden opgeslagen</param>
    /// <returns></returns>
    public static bool Save_WerkorderKosten(DateTime productiedatum, bool WriteXML = true, bool DeleteXMLAferUpload = false)
    {
        /* Methode slaat tblWerkorderKosten DataTable op als XML file.
         * Op basis van WriteXML beval wordt deze file lokaal opgeslagen.
         * Indien de file aanwezig is wordt deze naar de server verzonden met de naam monteurcode_yyyyMMdd_WO_Kosten.xml.
         */
        try
        {
            // Same flow as Save_Werkorder for tblWerkorderKosten, using the _WO_Kosten.xml and
            // .xsd names. It also logs when the local file is missing, and the XSD step is
            // governed by UploadWerkorderKostenXSD.
            bool result = false;

            string workorderfilename = TORDAFENGlobal.MonteurCode + "_" + productiedatum.ToString("yyyyMMdd") + "_WO_Kosten.xml";
            string workorderXSDfilename = TORDAFENGlobal.MonteurCode + "_" + productiedatum.ToString("yyyyMMdd") + "_WO_Kosten.xsd";

            string fn;
            var localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            fn = Path.Combine(localfolder, workorderfilename);

            // Eerst wordt het bestand op het tablet opgeslagen en daarna pas op de server. Reden is dat de WriteXML 'klaar'
            // is nadat het bestand lokaal is opgeslagen en niet pas na een succesvolle FTP.
            if (WriteXML == true)
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderKosten() - TORDAFENGlobal.tblWerkorderKosten.WriteXml({fn})");
                // Accepting before writing makes the row states match the file, so the next change
                // check in Save_WerkOrderDataTables starts from this save.
                TORDAFENGlobal.tblWerkorderKosten.AcceptChanges();
                TORDAFENGlobal.tblWerkorderKosten.WriteXml(fn);
            }
            if (File.Exists(fn))
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - Verzenden bestand {workorderfilename} naar de SFTP-server... ({TORDAFENGlobal.tblWerkorderKosten.Rows.Count}-records)");
                result = UploadFile(workorderfilename);
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - UploadFile : {workorderfilename}");
                if (result == false) WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - Het verzenden van bestand {workorderfilename} naar de SFTP-server is NIET gelukt...");
                else
                {
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - Bestand {workorderfilename} is naar de SFTP-server verzonden...");
                }
                if (DeleteXMLAferUpload && result)
                {
                    if (DeleteFile(fn) == false)
                    {
                        WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - Bestand {workorderfilename} kon niet worden verwijderd...");
                    }
                }
            }
            else
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - Het bestand {workorderfilename} was niet aanwezig...");
            }
            // Nog de XSD file opslaan op de SFTP-server voor compatibiliteit met XML-file.
            //
            if (TORDAFENGlobal.UploadWerkorderKostenXSD)
            {
                // fn is reused for the schema path, because the data file path is no longer needed
                // at this point.
                fn = Path.Combine(localfolder, workorderXSDfilename);
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_tblWerkorderKosten() - TORDAFENGlobal.tblWerkorderKosten.WriteXmlSchema({fn})");
                TORDAFENGlobal.tblWerkorderKosten.WriteXmlSchema(fn);
                WriteLogMessage2File($"Save_tblWerkorderKosten() - UploadFile : {fn} naar SFTP-server...");
                // As in Save_Werkorder, the result of the schema upload replaces the result of the
                // data upload.
                result = UploadFile(workorderXSDfilename);
                if (result == true)
                {
                    WriteLogMessage2File($"Save_tblWerkorderKosten() - File : {fn} naar SFTP-server verzonden...");
                }

            }
            return result;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkOrderKosten() - {ex.ToString()}", 9, true);
            return false;
        }
    }

    /// <summary>
    /// Opslaan tblWerkorderFotos datatable en verzenden naar de server
    /// </summary>
    /// <param name="WriteXML">TRUE als de file ook als XML-file moet worden opgeslagen</param>
    /// <returns></returns>
    public static bool Save_WerkorderFotos(DateTime productiedatum, bool WriteXML = true, bool DeleteXMLAferUpload = false)
    {
        /* Methode slaat tblWerkorderFotos DataTable op als XML file.
         * Op basis van WriteXML beval wordt deze file lokaal opgeslagen.
         * Indien de file aanwezig is wordt deze naar de server verzonden met de naam monteurcode_yyyyMMdd_WO_Fotos.xml.
         */
        try
        {
            // Same flow again for tblWerkorderFotos, using the _WO_Fotos names and the
            // UploadWerkorderFotosXSD flag. WriteXml writes byte-array columns, such as the one
            // filled by Save_ByteArrayToDatatable, as base64 text.
            bool result = false;

            string workorderfilename = TORDAFENGlobal.MonteurCode + "_" + productiedatum.ToString("yyyyMMdd")  + "_WO_Fotos.xml";
            string workorderfotoXSDfilename = TORDAFENGlobal.MonteurCode + "_" + productiedatum.ToString("yyyyMMdd") + "_WO_Fotos.xsd";

            string fn;
            var localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            fn = Path.Combine(localfolder, workorderfilename);

            // Eerst wordt het bestand op het tablet opgeslagen en daarna pas op de server. Reden is dat de WriteXML 'klaar'
            // is nadat het bestand lokaal is opgeslagen en niet pas na een succesvolle FTP.
            if (WriteXML == true)
            {
                TORDAFENGlobal.tblWerkorderFotos.AcceptChanges();
                TORDAFENGlobal.tblWerkorderFotos.WriteXml(fn);
            }
            if (File.Exists(fn))
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - Verzenden bestand {workorderfilename} naar de SFTP-server... ({TORDAFENGlobal.tblWerkorderFotos.Rows.Count}-records)");
                result = UploadFile(workorderfilename);
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - UploadFile : {workorderfilename}");
                if (result == false) WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - Het verzenden van bestand {workorderfilename} naar de SFTP-server is NIET gelukt...");
                else
                {
                    WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - Bestand {workorderfilename} is naar de SFTP-server verzonden...");
                }
                if (DeleteXMLAferUpload && result)
                {
                    if (DeleteFile(fn) == false)
                    {
                        WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - Bestand {workorderfilename} kon niet worden verwijderd...");
                    }
                }
            }
            else
            {
                WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - Het bestand {workorderfilename} was niet aanwezig...");
            }

            // Nog de XSD file opslaan op de SFTP-server voor compatibiliteit met XML-file.
            //
            if (TORDAFENGlobal.UploadWerkorderFotosXSD)
            {
                fn = Path.Combine(localfolder, workorderfotoXSDfilename);
                TORDAFENGlobal.tblWerkorderFotos.WriteXmlSchema(fn);
                // The result of the schema upload replaces the result of the data upload.
                result = UploadFile(workorderfotoXSDfilename);
            }
            return result;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"EVTATROFunctionHelpers - Save_WerkorderFotos() - {ex.ToString()}", 9, true);
            return false;
        }
    }
    /// <summary>
    /// Opslaan en verzenden DataTable TORDAFENGlobal.tblArtikelen lokaal en naar SFTP-server
    /// </summary>
    /// <returns></returns>
    public static bool Save_Artikelen()
    {
        try
        {
            // Writes the schema and data of tblArtikelen under the fixed names artikelen.xsd and
            // artikelen.xml in the app data directory, and uploads both to UploadFolder. Only the
            // data upload decides the result, because its value replaces that of the schema
            // upload. Exceptions go to the console, not to the log file.
            string remotefilename, dataFileName;
            string localfolder;

            remotefilename = "artikelen.xsd";
            dataFileName = "artikelen.xml";

            localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            string fn = Path.Combine(localfolder, remotefilename);

            TORDAFENGlobal.tblArtikelen.WriteXmlSchema(fn);
            bool result = UploadFile(remotefilename);
            //
            fn = Path.Combine(localfolder, dataFileName);
            TORDAFENGlobal.tblArtikelen.WriteXml(fn);
            result = UploadFile(dataFileName);
            return result;
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Opslaan en verzenden DataTable TORDAFENGlobal.tblMerken lokaal en naar SFTP-server
    /// </summary>
    /// <returns></returns>
    public static bool Save_Merken()
    {
        try
        {
            // Same as Save_Artikelen, for tblMerken with merken.xsd and merken.xml.
            string remotefilename, dataFileName;
            string localfolder;

            remotefilename = "merken.xsd";
            dataFileName = "merken.xml";

            localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            string fn = Path.Combine(localfolder, remotefilename);

            TORDAFENGlobal.tblMerken.WriteXmlSchema(fn);
            bool result = UploadFile(remotefilename);
            //
            fn = Path.Combine(localfolder, dataFileName);
            TORDAFENGlobal.tblMerken.WriteXml(fn);
            result = UploadFile(dataFileName);
            return result;
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Opslaan en verzenden van de lijst met app-files lokaal en naar SFTP-server
    /// </summary>
    /// <returns></returns>
    public static bool Save_Files(ref System.Data.DataTable tbl)
    {
        /* De infofile met naam TORDAFENGlobal.MonteurCode_appfiles.xml wordt hierbij opgeslagen en verzonden.
         */
        try
        {
            // The file names carry MonteurCode, such as M7_appfiles.xml. The table is written and
            // uploaded first, then the schema only when UploadFileList is set, and the result of
            // the last upload is returned.
            string remotefilename = TORDAFENGlobal.MonteurCode + "_appfiles.xml";
            string xsdRemotefilename = TORDAFENGlobal.MonteurCode + "_appfiles.xsd";

             var fn = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            
            string xx = Path.Combine(fn, remotefilename);
            //
            tbl.WriteXml(xx);
            bool result = UploadFile(remotefilename);
            //
            if (TORDAFENGlobal.UploadFileList)
            {
                xx = Path.Combine(fn, xsdRemotefilename);
                //
                tbl.WriteXmlSchema(xx);
                result = UploadFile(xsdRemotefilename);
            }
            return result;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Save_Files() " + ex.ToString(), 9, true);
            return false;
        }
    }

    /// <summary>
    /// Ophalen lijst met remote files
    /// </summary>
    /// <param name="RemoteFolderName">Folder op de SFTP-server</param>
    /// <param name="LocalFolderName">Folder op de lokale tablet</param>
    /// <param name="RemoteFileNames">Array met serverfilenames</param>
    /// <param name="LocalFileNames">Array met filenames zoals deze op de tablet opgeslagen dienen te worden</param>
    /// <param name="DeleteLocalFileBeforeDownload">True indien het lokale bestand, indien het bestaat, moet worden verwijderd voordat het bestand opnieuw wordt opgehaald. Default = true</param>
    /// <param name="DeleteRemoteFileAfterDownload">True indien het remote bestand, na succesvol downloaden moet worden verwijderen van de SFTP-server. Default = false</param>
    /// <returns></returns>
    public static int Download_Files2(string RemoteFolderName, string LocalFolderName, string[] RemoteFileNames, string[] LocalFileNames, bool DeleteLocalFileBeforeDownload = true, bool DeleteRemoteFileAfterDownload = false)
    {
        try
        {
            // Downloads RemoteFileNames[i] to LocalFileNames[i] in LocalFolderName, so both arrays
            // must line up by position. A local array shorter than the remote one throws inside
            // the loop, and the method returns 0 even if some files were already fetched.
            // Otherwise it returns the number of successful downloads, or 0 when the connection
            // fails.
            var mySFTP = new TORDAFEN.Class.FTP()
            {
                ServerNaam = TORDAFENGlobal.ServerNaam,
                Port = TORDAFENGlobal.Poort,
                Timeout = TORDAFENGlobal.Timeout,
                UserNaam = TORDAFENGlobal.Usernaam,
                Wachtwoord = TORDAFENGlobal.Wachtwoord,
                RemoteFolder = RemoteFolderName,
                LocalFolder = LocalFolderName
            };
            int result = 0;
            // y is the shared position in LocalFileNames. It advances after each remote name,
            // whether or not that download succeeded.
            int y = 0;
            if(mySFTP.Connect())
            { 
                foreach (var serverfile in RemoteFileNames)
                {
                    string LocalFileName = Path.Combine(LocalFolderName, LocalFileNames[y]);
                    if ( DeleteLocalFileBeforeDownload == true )
                    { 
                        // The result of the delete is not checked.
                        TORDAFENFunctionsHelpers.DeleteFile(LocalFileName);
                    }
                    var res = mySFTP.DownloadFile(RemoteFolderName, serverfile, LocalFolderName, LocalFileNames[y]);
                    if (res == true)
                    {
                        Console.WriteLine("Download_Files() - File " + LocalFileName + " gedownload...");
                        if(DeleteRemoteFileAfterDownload)
                        {
                            // With DeleteRemoteFileAfterDownload set, the server copy is removed
                            // right after a successful download. Define_DataSet_WO uses this, so
                            // the files it fetches from the xsd folder are removed from the server
                            // by that fetch.
                            mySFTP.DeleteFile(RemoteFolderName, serverfile);
                        }
                        result++;
                    }
                    else
                    {
                        Console.WriteLine("Download_Files() - File " + LocalFileName + " NIET gedownload!!!");
                    }
                    y++;
                }
            }
            return result;
        }
        catch(Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Download_XSD() " + ex.ToString(),9,true);
            return 0;
        }
    }

    /// <summary>
    /// Ophalen lijst met remote files, waarbij de te gebruiken filename te herleiden is uit de parameter FileNames
    /// </summary>
    /// <param name="RemoteFolderName">Folder op de SFTP-server</param>
    /// <param name="LocalFolderName">Folder op de lokale tablet</param>
    /// <param name="FileNames">Array met filenames</param>
    /// <param name="DeleteLocalFileBeforeDownload">True indien het lokale bestand, indien het bestaat, moet worden verwijderd voordat het bestand opnieuw wordt opgehaald. Default = true</param>
    /// <param name="DeleteRemoteFileAfterDownload">True indien het remote bestand, na succesvol downloaden moet worden verwijderen van de SFTP-server. Default = false</param>
    /// <returns>Aantal succesvol gedownloade files. Indien de returnwaarde lager is dan het aantal filenames in de parameter FileNames dan is er ergens een probleem geweest tijdens het ophalen van het bestand</returns>
    public static int Download_Files(string RemoteFolderName, string LocalFolderName, string[] FileNames, bool DeleteLocalFileBeforeDownload = true, bool DeleteRemoteFileAfterDownload = false)
    {
        /* Remote op de SFTP-server aanwezige files ophalen.
         */
        try
        {
            // Same as Download_Files2, but each file keeps its remote name locally. The count lets
            // callers check completeness: InitDag treats any count below FileNames.Length as a
            // failed fetch.
            var mySFTP = new TORDAFEN.Class.FTP()
            {
                ServerNaam = TORDAFENGlobal.ServerNaam,
                Port = TORDAFENGlobal.Poort,
                Timeout = TORDAFENGlobal.Timeout,
                UserNaam = TORDAFENGlobal.Usernaam,
                Wachtwoord = TORDAFENGlobal.Wachtwoord,
                RemoteFolder = RemoteFolderName,
                LocalFolder = LocalFolderName 
            };
            int result = 0;
            if (mySFTP.Connect())
            {
                foreach (var serverfile in FileNames)
                {
                    string LocalFileName = Path.Combine(LocalFolderName, serverfile);

                    if (DeleteLocalFileBeforeDownload == true)
                    {
                        DeleteFile(LocalFileName);
                    }
                    var res = mySFTP.DownloadFile(RemoteFolderName, serverfile, LocalFolderName, serverfile);
                    if (res == true)
                    {
                        Console.WriteLine("Download_Files() - File " + LocalFileName + " gedownload...");
                        if (DeleteRemoteFileAfterDownload)
                        {
                            mySFTP.DeleteFile(RemoteFolderName, serverfile);
                        }
                        result++;
                    }
                    else
                    {
                        Console.WriteLine("Download_Files() - File " + LocalFileName + " NIET gedownload!!!");
                    }
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Download_XSD() " + ex.ToString() , 9, true);
            return 0;
        }
    }

    /// <summary>
    /// Downloaden van een file op de opgegeven SFTP-server. Parameters zijn uit GSGGLobal
    /// </summary>
    /// <param name="RemoteFileName">De naam van de file op de SFTP-server</param>
    /// <param name="LocalFileName">De naam van de te downloaden file op de tablet</param>
    /// <param name="RemoteFolderName">De naam van de folder op de SFTP-server</param>
    /// <param name="LocalFolderName">De te gebruiken folder op de tablet</param>
    /// <returns>TRUE als de download succesvol is</returns>
    public static bool DownloadFile(string RemoteFileName, string RemoteFolderName, string LocalFileName = "", string LocalFolderName = "")
    {
        try
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - DownloadFile(RemoteFileName='{RemoteFileName}, RemoteFolderName='{RemoteFolderName}, LocalFolderName='{LocalFolderName}')");
            // Indien de lokale folder niet is gespecificeerd, wordt de AppDataDirectory gebruikt
            // Indien de lokale bestandsnaam niet is gespecificeerd, wordt de remote bestandsnaam gebruikt
            if (LocalFolderName == string.Empty) LocalFolderName = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            // An empty LocalFolderName means the app data directory, and an empty LocalFileName
            // means the remote name. A null argument is not treated as empty; it makes
            // Path.Combine throw, which returns false.
            var localfolder = LocalFolderName;
            if (LocalFileName == "") LocalFileName = RemoteFileName;
            // Eerst evt. het lokale bestand verwijderen.

            string Destination = Path.Combine(localfolder, LocalFileName);
            // A stale copy is deleted first, so the existence test after the transfer proves the
            // new download. If the delete throws, the catch returns false.
            if (System.IO.File.Exists(Destination))
            {
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - DownloadFile(LocalFileName='{LocalFileName}, RemoteFolderName='{RemoteFolderName}, LocalFolderName='{LocalFolderName}')");
                System.IO.File.Delete(Destination);
                // A file still present after File.Delete only produces a console marker, and the
                // download goes ahead.
                if (System.IO.File.Exists(Destination)) 
                {
                    Console.WriteLine("==========================");
                }
            }
            // Daaronder het bestand van de server ophalen.
            //

            var mySFTP = new TORDAFEN.Class.FTP()
            {
                ServerNaam = TORDAFENGlobal.ServerNaam,
                Port = TORDAFENGlobal.Poort,
                Timeout = TORDAFENGlobal.Timeout,
                UserNaam = TORDAFENGlobal.Usernaam,
                Wachtwoord = TORDAFENGlobal.Wachtwoord,
                RemoteFolder = RemoteFolderName,
                LocalFolder = localfolder
            };

            // The FTP object takes its connection data from TORDAFENGlobal at this moment, so the
            // settings must already be loaded.
            bool result;
            result = mySFTP.Download(RemoteFileName, localfolder, RemoteFileName);
            //
            if (System.IO.File.Exists(Destination))
            {
                // True requires both that the FTP call reports success and that the destination
                // file exists afterwards.
                return result;
            }
            else 
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - DownloadFile(" + RemoteFileName + ") " + ex.ToString(),9,true);
            return false;
        }
    }

    /// <summary>
    /// Methode om lokale files te verzenden naar de SFTP-server, locatie zoals gedefinieerd in TORDAFENGlobal.UploadFolder
    /// </summary>
    /// <param name="FileNames">De namen van de lokaal aanwezige bestanden</param>
    /// <returns>Aantal verzonden bestanden</returns>
    public static int Upload_Files(string[] FileNames)
    {
        try
        {
            // Uploads the named files from the app data directory to UploadFolder and returns how
            // many succeeded. Missing local files are skipped without a log entry, and 0 is
            // returned when the connection fails.
            var folder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            var mySFTP = new TORDAFEN.Class.FTP()
            {
                ServerNaam = TORDAFENGlobal.ServerNaam,
                Port = TORDAFENGlobal.Poort,
                Timeout = TORDAFENGlobal.Timeout,
                UserNaam = TORDAFENGlobal.Usernaam,
                Wachtwoord = TORDAFENGlobal.Wachtwoord,
                RemoteFolder = TORDAFENGlobal.DownloadFolder,
                LocalFolder = folder
            };
            if (mySFTP.Connect())
            {
                int result = 0;
                foreach (var file in FileNames)
                {
                    string LocalFileName = Path.Combine(folder, file);


                    if (File.Exists(LocalFileName))
                    {
                        // Each upload has its own try, so an exception for one file is logged and
                        // the loop continues with the next.
                        try
                        {
                            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Upload_Files() - Verzenden bestand : {LocalFileName}");
                            var res = mySFTP.UploadFile(LocalFileName, TORDAFENGlobal.UploadFolder, file);
                            if (res == true)
                            {
                                result++;
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Upload_Files() -  {ex.ToString()}",9,true);
                        }
                    }
                    mySFTP.DisConnect();
                }
                return result;
            }
            return 0;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionsHelpers - Download_XSD() " + ex.ToString(),9,true);
            return 0;
        }
    }

    /// <summary>
    /// Methode om een lokale file te verzenden naar de SFTP-server, locatie zoals gedefinieerd in TORDAFENGlobal.UploadFolder of de opgegeven folder
    /// </summary>
    /// <param name="LocalFileName">De naam van het lokaal aanwezig bestand</param>
    /// <returns>True indien het bestand is verzonden</returns>
    public static bool UploadFile(string LocalFileName, string remotefilename, string remotefoldername = "")
    {
        try
        {
            if (LocalFileName != null || File.Exists(LocalFileName))
            {
                // The target folder is UploadFolder unless remotefoldername is non-empty.
                // UploadLogFile passes its LogFiles subfolder, and CleanUpTabletFiles passes
                // UploadFolder explicitly. LocalFileName is used as given, so callers pass the
                // full path.
                var upload = TORDAFENGlobal.UploadFolder;
                if (remotefoldername != "")
                {
                    upload = remotefoldername;
                }
                var mySFTP = new TORDAFEN.Class.FTP()
                {
                    ServerNaam = TORDAFENGlobal.ServerNaam,
                    UserNaam = TORDAFENGlobal.Usernaam,
                    Wachtwoord = TORDAFENGlobal.Wachtwoord,
                    Port = TORDAFENGlobal.Poort,
                    Timeout = TORDAFENGlobal.Timeout,
                    RemoteFolder = upload
                };
                //
                var bResult = mySFTP.Upload(LocalFileName, upload, remotefilename);
                // Returns the FTP object's Upload result directly. An exception is written to the
                // console and the log, and gives false.
                return bResult;
            }
            return false;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
            TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFENFunctionsHelpers.UploadFile(" + LocalFileName + ") " + ex.ToString(),9,true);
            return false;
        }
    }

    public static bool UploadFile(string LocalFileName)
    {
        try
        {
            var localfolder = Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory;
            // LocalFileName is a bare name joined to the app data directory and reused as the
            // remote name in UploadFolder. A null name makes Path.Combine throw, which returns
            // false.
            var FileName = Path.Combine(localfolder, LocalFileName);

            if (FileName != null)
            {
                var RemoteFolder = TORDAFENGlobal.UploadFolder;
                //
                TORDAFEN.Class.FTP mySFTP = new TORDAFEN.Class.FTP();
                //
                var bResult = mySFTP.Upload(FileName,RemoteFolder,LocalFileName);
                return bResult;
            }
            return false;
        }
        catch (Exception ex)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFENFunctionsHelpers.UploadFile(" + LocalFileName + ") " + ex.ToString(),9,true);
            return false;
        }
    }

    public static bool RemoveFileFromSFTPServer(string RemoteFileName,string remotefoldername)
    {
        try
        {
            // Passes remotefoldername and RemoteFileName to the FTP object's DeleteFile and
            // returns its result. A null name returns false without creating the FTP object.
            if (RemoteFileName != null)
            {
                var mySFTP = new TORDAFEN.Class.FTP()
                {
                    ServerNaam = TORDAFENGlobal.ServerNaam,
                    UserNaam = TORDAFENGlobal.Usernaam,
                    Wachtwoord = TORDAFENGlobal.Wachtwoord,
                    Port = TORDAFENGlobal.Poort,
                    RemoteFolder = TORDAFENGlobal.UploadFolder,
                    Timeout = TORDAFENGlobal.Timeout
                };
                var bResult = mySFTP.DeleteFile(remotefoldername,RemoteFileName);
                return bResult;
            }
            return false;
        }
        catch (Exception ex)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File($"TORDAFENFunctionsHelpers.UploadFile(" + RemoteFileName + ") " + ex.ToString(), 9, true);
            return false;
        }
    }


    /// <summary>
    /// Verzenden van het logbestand vanuit TORDAFENGlobal.DeviceID
    /// </summary>
    /// <param name="DeleteLogFileAfterUpload">True indien het bestand lokaal moet worden verijderd na het uploaden. Default false</param>
    /// <returns></returns>
    public static bool UploadLogFile(bool DeleteLogFileAfterUpload = false)
    {
        // The local log is DeviceID_Log.txt, the same file that WriteLogMessage2File appends to.
        string LogFilename = TORDAFENGlobal.DeviceID + "_Log.txt";
        string LogFilename2ByUpload = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, LogFilename);
        //
        string logfileserver = TORDAFENGlobal.MonteurCode + "_" + TORDAFENGlobal.DeviceID + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH:mm:ss") + "_Log.txt";
        // The server copy goes to a LogFiles folder under UploadFolder. Its name is built from
        // MonteurCode, DeviceID and the local time to the second, as in
        // M7_T01_YYYY-MM-DD_14:05:09_Log.txt, so two uploads in the same second share a name.
        string logfoldetserver = TORDAFENGlobal.UploadFolder + "/"  + "LogFiles";

        if (File.Exists(LogFilename2ByUpload))
        {
            WriteLogMessage2File($"EVTATROFunctionsHelpers.UploadLogFile() - Verzenden file {LogFilename} naar SFTP-Server");
            // The full local path is passed, and the three-argument UploadFile uses it as is.
            if (UploadFile(LogFilename2ByUpload, logfileserver, logfoldetserver))
            {
                WriteLogMessage2File($"EVTATROFunctionsHelpers.UploadLogFile() - Logfile {LogFilename} is verzonden!");
                if (DeleteLogFileAfterUpload)
                {
                    // After the delete, the next log line finds no file and WriteLogMessage2File
                    // creates a new one, so the log restarts with the message below.
                    File.Delete(LogFilename2ByUpload);
                    WriteLogMessage2File($"EVTATROFunctionsHelpers.UploadLogFile() - Logfile {LogFilename} is verwijderd! (DeleteLogFileAfterUpload=True)");
                }
                return true;
            }
            else
            {
                WriteLogMessage2File($"EVTATROFunctionsHelpers.UploadLogFile() - Logfile : {LogFilename} is NIET verzonden!");
                return false;
            }
        }
        else
        {
            WriteLogMessage2File($"EVTATROFunctionsHelpers.UploadLogFile() - Logfile {LogFilename2ByUpload} is NIET gevonden!");
            return false;
        }
    }

    /// <summary>
    /// Schrijven logregel naar bestands op tablet, bestandsnaam TORDAFENGlobal.DeviceID + "_Log.txt". De regel wordt voorzien van tijdstip uitvoering en eventueel regelnummer
    /// </summary>
    /// <param name="logMessage">De te registreren loginformatie</param>
    /// <param name="LogLevel">De versie van het logbestand. Hoe hoger het LogLevel hoe uitgebreider het logbestand</param>
    /// <param name="IsExceptionError">Geeft aan dat het een van een foutmelding betreft. Regel 'begint' met exceptionerror en wordt afgesloten met EndErrorBlock</param>
    /// <param name="IsError">Geeft aan dat de logmessage aangemerkt wordt als een foutregel, deze begint met het woord Error. Andere informatie kan hieraan worden toegevoegd</param>
    /// <param name="lineNumber">Het regelnummer in de code van de routine waar de schrijfopdracht wordt gegeven.</param>
    public static void WriteLogMessage2File(string logMessage, int LogLevel = 9, bool IsExceptionError = false, bool IsError = false, [CallerLineNumber] int lineNumber = 0)
    {
        /* Geef mee of het om een Error gaat, deze wordt in het logbestand aangemerkt met de tekts [ Error ]
         * Het regelnummer waar de schrijfopdracht vandaan komt kan ook worden meegegeven
         */
        try
        {
            // Prefixes the message with the current local time and the caller's line number padded
            // to six digits, so lineNumber 55 becomes [Regel-000055]. When both IsExceptionError
            // and IsError are set, IsExceptionError takes precedence.
            string todaysdate = DateTime.Now.ToString();
            // The file name depends on TORDAFENGlobal.DeviceID at call time. A null DeviceID
            // yields _Log.txt.
            string logfilename =   Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.DeviceID + "_Log.txt"); 
            if (IsExceptionError == true)
            {
                // An exception entry spans three lines: a header line, the message itself (callers
                // in this class pass ex.ToString() with its stack trace), and a closing separator
                // with the same timestamp.
                logMessage = todaysdate + " : " + "[Regel-" + lineNumber.ToString().PadLeft(6, Convert.ToChar("0")) + "] ====[ ExceptionError ]=====" + Environment.NewLine + logMessage + Environment.NewLine + todaysdate + " : =====================";
            }
            else if (IsError == true)
            {
                logMessage = todaysdate + " : " + "[Regel-" + lineNumber.ToString().PadLeft(6, Convert.ToChar("0")) + "] " + "[ Error ] : " + logMessage;
            }
            else
            {
                logMessage = todaysdate + " : " + "[Regel-" + lineNumber.ToString().PadLeft(6, Convert.ToChar("0")) + "] : " + logMessage;
            }
            //
            if (File.Exists(logfilename))
            {
                StreamWriter StreamWrter = null;
                // The writer is closed after each line, so the log file is not held open between
                // calls and the Append branch adds each line at the end.
                var fs = System.IO.File.Open(logfilename, FileMode.Append, FileAccess.Write);
                StreamWrter = new StreamWriter(fs, System.Text.Encoding.UTF8);
                StreamWrter.WriteLine(logMessage);
                StreamWrter.Close();
                StreamWrter = null;
                fs = null;
            }
            else
            {
                // Any failure while logging is swallowed by the empty catch below, so logging does
                // not raise errors into the caller. A lost line leaves no trace.
                StreamWriter StreamWrter = null;
                FileStream fsCreate = new FileStream(logfilename, FileMode.Create, FileAccess.Write);
                StreamWrter = new StreamWriter(fsCreate, Encoding.UTF8);
                StreamWrter.WriteLine(logMessage);
                StreamWrter.Close();
                StreamWrter = null;
                fsCreate = null;
            }
        }
        catch (Exception)
        {
            // On this method? ... cannot log an exception;
        }
    }

    /// <summary>
    /// Wegschrijven string naar een bestand. Het bestand wordt indien aanwezig 'uitgebreid'
    /// </summary>
    /// <param name="string2write">De string welke naar het bestand wordt weggeschreven</param>
    /// <param name="filename">De naam van het bestand (incl path)</param>
    public static void WriteString2File(string string2write, string filename)
    {
        // Appends one line, with a line break, to filename in UTF-8, creating the file when it is
        // absent. Errors are swallowed, and the caller gets no indication.
        try
        {
            if (File.Exists(filename))
            {
                StreamWriter StreamWrter = null;
                var fs = File.Open(filename, FileMode.Append, FileAccess.Write);
                StreamWrter = new StreamWriter(fs, System.Text.Encoding.UTF8);
                StreamWrter.WriteLine(string2write);
                StreamWrter.Close();
                StreamWrter = null;
                fs = null;
            }
            else
            {
                StreamWriter StreamWrter = null;
                FileStream fsCreate = new FileStream(filename, FileMode.Create, FileAccess.Write);
                StreamWrter = new StreamWriter(fsCreate, Encoding.UTF8);
                StreamWrter.WriteLine(string2write);
                StreamWrter.Close();
                StreamWrter = null;
                fsCreate = null;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Testen of er een internetconnectie beschikbaar is
    /// </summary>
    /// <returns>True indien er internet beschikbaar is</returns>
    public static bool InternetConnectionAvailable()
    {
        try
        {
            // Only NetworkAccess.Internet counts. ConstrainedInternet, Local, None and Unknown
            // return false.
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet) return (false);
                        return (true);
        }
        catch (Exception ex)
        {
            WriteLogMessage2File("EVTATROFunctionHelpers - InternetAvailable() - " + ex.ToString(), 9, true);
            return false;
        }
    }
    public static bool SFTPServerAvailable(string ServerName, int Port, int TimeOut, string UserName, string Password, string RemoteFolder)
    {
        /*
         * Methode om te kijken indien de SFTP-server bereikbaar is voor de opgegeven parameters 
         */
        try
        {
            // Tests with the parameters given rather than with TORDAFENGlobal, so values can be
            // checked before they are stored as settings. An exception counts as unreachable.
            var mySFTP = new TORDAFEN.Class.FTP();

            //Test the remote connection
            bool result = mySFTP.FTPTestConnection(ServerName, Port, TimeOut, UserName, Password, RemoteFolder);
            if (result == true)
            {
                return true;
            }
            else return false;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File("TORDAFENFunctionHelpers - SFTPServerAvailable() - " + ex.ToString(), 9, true);
            return false;
        }
    }

    /// <summary>
    /// Start-up routine.
    /// In deze methode wordt gekeken naar de stand van zaken op het tablet.
    /// Indien het eerste werkorderbestand nog niet is opgehaald van de SFTP-server, dan zal de DataTable tblWerkOrder leeg zijn.
    /// Werkorders voor de day zijn dan op het tablet van een vorige keer nog aanwezig (Lijst tblWerkorder).
    /// De XSD files om de werkorder in te lezen zijn nodig voor uitbreidingen in de werkorders. Nieuwe files worden ingelezen.
    /// </summary>
    /// <returns></returns>
    public static bool InitDag()
    {
        try
        {
            WriteLogMessage2File($"========[ TORDAFENFunctionHelpers - InitDag() - Start ]=======");
            // Runs the start-of-day sequence: build dsWO, find the last production date from local
            // file names, close off an earlier day by uploading its files, load today's data from
            // the server or from local files, then import extra orders through ProcessFiles. It
            // returns false when dsWO cannot be built or on an exception, and true otherwise.
            short DSReturnCode = 0;

            var defineTables = TORDAFENFunctionsHelpers.Define_DataSet_WO(ref DSReturnCode);
            // Define_DataSet_WO sets 1 when dsWO already exists and 2 when a table failed, and
            // either value stops InitDag here. The rest therefore runs on the call that creates
            // dsWO. An exception inside Define_DataSet_WO leaves the code at 0, and the sequence
            // continues.
            if (DSReturnCode > 0)
            {
                WriteLogMessage2File($"========[ TORDAFENFunctionHelpers - InitDag() - Er is een fout opgetreden tijdens het initialiseren va de DataSet ds_WO.");
                return false;
            }
            /* 
             * Ophalen werkorders dient op basis van datum van de werkorderfile te gebeuren.
             * De nieuwste workorderfile bepaald de productiedatum.
            */


            TORDAFENGlobal.ProductieDatum = TORDAFENFunctionsHelpers.GetLastProductionDate();
            // Year 1800 is the sentinel GetLastProductionDate returns when there is no local
            // _WO.xml file. Any other date that is not today counts as a new working day, so a
            // latest file from yesterday causes yesterday's files to be sent before today's are
            // fetched.
            if (TORDAFENGlobal.ProductieDatum.Year == 1800 || System.DateTime.Now.Date != TORDAFENGlobal.ProductieDatum.Date) // Eerste keer run of nieuwe werkdag
            {
                if (TORDAFENGlobal.ProductieDatum.Year == 1800)
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Nieuwe werkdag! Laatste werkdag NIET bepaald. Geen Werkorder bestand gevonden of 1e run App...");
                }
                else
                {
                    // Uploads and deletes the log, then sends the previous day's three files as
                    // they are on disk (WriteXML false). Each file is deleted locally once its
                    // upload succeeds (DeleteXMLAferUpload true).
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Nieuwe werkdag! (Laatste werkdag was {TORDAFENGlobal.ProductieDatum.ToString("dd-MM-yyyy")}) Verzenden Werkorder-bestanden...");
                    //
                    UploadLogFile(true);
                    //
                    var result = Save_Werkorder(TORDAFENGlobal.ProductieDatum, false, true);
                    if (result == true)
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Werkorderbestand verzonden...");
                    }
                    bool resultKosten = Save_WerkorderKosten(TORDAFENGlobal.ProductieDatum, false, true);
                    if (resultKosten == true)
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - WerkorderKostenbestand verzonden...");
                    }
                    bool resultFotos = Save_WerkorderFotos(TORDAFENGlobal.ProductieDatum, false, true);
                    if (resultFotos == true)
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Werkorderfotobestand verzonden...");
                    }
                }
                //
                // Clear onderstaande tabellen
                ClearTable(TORDAFENGlobal.tblWerkorderKosten);
                // The three work-order tables are emptied so that today's rows are not mixed with
                // the previous day's. A null table is skipped.
                ClearTable(TORDAFENGlobal.tblWerkorders);
                ClearTable(TORDAFENGlobal.tblWerkorderFotos);
                // Werkorders en werkorderkosten voor de nieuwe dag ophalen van de SFTP-server en inlezen
                // 
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Ophalen Werkorders & Werkorderkosten voor nieuwe productiedatum {System.DateTime.Now.ToString("dd-MM-yyyy")}...");
                // Today's names use DateTime.Now, as in M7_YYYYMMDD_WO.xml and
                // M7_YYYYMMDD_WO_Kosten.xml. No photo file is fetched.
                string[] RemoteFileNames = new string[] { TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO.xml", TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Kosten.xml" };
                // Local copies are deleted first and server copies are kept. The returned count
                // must equal 2 for either file to be read.
                int ReturnCode = TORDAFENFunctionsHelpers.Download_Files(TORDAFENGlobal.DownloadFolder, Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, RemoteFileNames,true,false);
                // Downloads zonder succes (false) wordt niet gerapporteerd.
                if (ReturnCode == RemoteFileNames.Length)
                {
                    // Alle xml-files voor de nieuwe dag inlezen (Xsd is lokaal nu al aangemaakt)
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Werkorders & Werkorderkosten voor productiedatum {System.DateTime.Now.ToString("dd-MM-yyyy")} zijn opgehaald...");
                    //
                    var res = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("Werkorders", ref TORDAFENGlobal.tblWerkorders, string.Empty, RemoteFileNames[0]);
                    // Both files are read into the cleared tables with no XSD name, so the schemas
                    // set up by Define_DataSet_WO stay in force.
                    var res2 = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("WerkorderKosten", ref TORDAFENGlobal.tblWerkorderKosten, string.Empty, RemoteFileNames[1]);
                    if (res == true) // Werkorders voor productiedatum succesvol ingelezen
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Werkorders voor productiedatum {System.DateTime.Now.ToString("dd-MM-yyyy")} zijn ingelezen...");
                        // Accepting the freshly loaded rows keeps them from counting as changes in
                        // Save_WerkOrderDataTables.
                        TORDAFENGlobal.dsWO.AcceptChanges();
                    }
                    if (res2 == true) // Werkorderkosten voor productiedatum succesvol ingelezen
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Werkorderkosten voor productiedatum {System.DateTime.Now.ToString("dd-MM-yyyy")} zijn ingelezen...");
                    }
                }
                else // Niet alle werkorder-files zijn ingelezen
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De Werkorder en WerkorderKosten files voor productiedatum productiedatum {System.DateTime.Now.ToString("dd-MM-yyyy")} zijn NIET ingelezen cq niet op de SFTP-server aanwezig!!!");
                }
                // ProductieDatum becomes today at midnight even when the downloads failed, so
                // ProcessFiles below and later saves use today's file names.
                var d = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                TORDAFENGlobal.ProductieDatum = d;
            }
            else // Werkorder is van vandaag. Kijken naar soort start-up.
            {
                // On the same day, the tables are reloaded from today's local files, which hold
                // the edits made earlier that day. A missing file is only logged.
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - Zelfde werkdag");
                // Wat is er in de lokale bestemming 'gedownload'
                if(File.Exists(Path.Combine( Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory,  TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO.xml")))
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De lokale file {Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO.xml")} is aanwezig. Werkorders worden ingelezen uit lokale storage.");
                    // A full path is passed as xml_filename. Path.Combine inside
                    // CreateDataTableFromXSD_XML returns a rooted second argument unchanged, so
                    // the same path is read.
                    TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("Werkorders", ref TORDAFENGlobal.tblWerkorders, string.Empty, Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO.xml"));
                }
                else
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De lokale file {Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO.xml")} is niet aanwezig!");
                }
                if (File.Exists(Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Kosten.xml")))
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De lokale file {Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Kosten.xml")} is aanwezig. Werkorderkosten worden ingelezen uit lokale storage.");
                    TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("WerkorderKosten", ref TORDAFENGlobal.tblWerkorderKosten, string.Empty, Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Kosten.xml"));
                }
                else
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De lokale file {Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Kosten.xml")} is niet aanwezig!");
                }
                if (File.Exists(Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Fotos.xml")))
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De lokale file {Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Fotos.xml")} is aanwezig. Werkorderfots worden ingelezen uit lokale storage.");
                    TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("WerkorderFotos", ref TORDAFENGlobal.tblWerkorderFotos, string.Empty, Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Fotos.xml"));
                }
                else
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - InitDag() - De lokale file {Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, TORDAFENGlobal.MonteurCode + "_" + System.DateTime.Now.ToString("yyyyMMdd") + "_WO_Fotos.xml")} is niet aanwezig!");
                }
            }
            // Runs after either branch to import extra SWO orders for ProductieDatum. Its count,
            // or -1, does not affect InitDag's result.
            ProcessFiles();
            WriteLogMessage2File($"========[ TORDAFENFunctionHelpers - InitDag() - Einde ]=======");
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionHelpers - InitDag() - " + ex.ToString(),9, true);
            return false;
        }
    }

    /// <summary>
    /// Verwijderen van alle records in een datatable als in memory database
    /// </summary>
    /// <param name="table">De naam van de te verwijderen DataTable</param>
    private static void ClearTable(DataTable table)
    {
        // Removes all rows from the table and leaves its columns and schema. A null table is
        // ignored, and a DataException, such as one from a relation constraint, is logged instead
        // of thrown. Other exceptions still propagate.
        try
        {
            if (table != null)
            {
                WriteLogMessage2File("Verwijder inhoud DataTable : " + table.TableName + " (Aantal records in de DataTable : " + table.Rows.Count + ")");
                table.Clear();
                WriteLogMessage2File("Inhoud DataTable : " + table.TableName + " verwijderd. (Aantal records in de DataTable : " + table.Rows.Count + ")");
            }
        }
        catch (DataException ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionHelpers - ClearTable() - " + ex.ToString(),9,true);
        }
    }

    /// <summary>
    /// Lezen XSD en XML-files
    /// </summary>
    /// <param name="tablename">Naam om aan de DataTable mee te geven</param>
    /// <param name="dt">De naam van de DataTable zoals deze is gedefinieerd</param>
    /// <param name="xsd_filename">De naam van de op te halen XSD file</param>
    /// <param name="xml_filename">De naam van de op te halen XML file</param>
    /// <returns></returns>
    private static bool CreateDataTableFromXSD_XML(string tablename, ref DataTable dt, string xsd_filename, string xml_filename)
    {
        // Reads an optional schema file and an optional data file from the app data directory into
        // dt; an empty name skips that part. It returns true unless an exception occurs, so a
        // missing or zero-length file is only logged and still counts as success.
        string xsdfilename = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, xsd_filename);
        string xmlfilename = Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, xml_filename);
        try
        {
            // ======[ XSD-file ]======
            if (xsd_filename != string.Empty && File.Exists(xsdfilename))
            {
                var length = new System.IO.FileInfo(xsdfilename).Length;
                if (length > 0)
                {
                    // DataSchema worden overschreven, indien aanwezig
                    if (dt == null)
                    {
                        // dt is created only in this branch. A call with a null dt and no usable
                        // XSD therefore reaches ReadXml with null and returns false.
                        dt = new DataTable(tablename);
                    }
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CreateDataTableFromXSD_XML() - Inlezen DataTable definitie {tablename} o.b.v. XSD-file : {xsdfilename} ({length}-bytes)");
                    // ReadXmlSchema loads the column layout from the file. Because dt is passed by
                    // ref, a newly created table is stored in the caller's field, such as a
                    // TORDAFENGlobal table.
                    dt.ReadXmlSchema(xsdfilename);
                }
                else
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CreateDataTableFromXSD_XML() - XSD-File {xsdfilename} is {length} bytes groot!");
                }
            }
            else
            {
                if (xsd_filename != string.Empty && !File.Exists(xsdfilename))
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CreateDataTableFromXSD_XML() - XSD-File {xsdfilename} is niet gevonden!");
                }
            }
            // =======================
            // =====[ XML-file ]======
            // =======================
            if (xml_filename != string.Empty && File.Exists(xmlfilename))
            {
                var length = new System.IO.FileInfo(xmlfilename).Length;
                if (length > 0)
                {
                    // ReadXml adds the file's rows to those already in dt, and AcceptChanges then
                    // marks them unchanged, so a fresh load does not count as edits.
                    dt.ReadXml(xmlfilename);
                    dt.AcceptChanges();
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CreateDataTableFromXSD_XML() - Inlezen records in DataTable : {tablename} (Aantal ingelezen records = " + dt.Rows.Count + ")");
                }
                else
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CreateDataTableFromXSD_XML() - XSD-File {xmlfilename} is {length} bytes groot!");
                }
            }
            else
            {
                if (xml_filename != string.Empty && !File.Exists(xmlfilename))
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - CreateDataTableFromXSD_XML() - xml_filename-File {xmlfilename} is niet aanwezig!");
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionHelpers - CreateDataTableFromXSD_XML() - " + ex.ToString(),9,true);
            return false;
        }
    }

    /// <summary>
    /// Maak hetr for-update dataset dsWO binnen het beeld van applicatie
    /// </summary>
    /// <param name="returncode">1 indien de DataSet al bestond</param>
    /// <returns>True als alle stappen goed zijn uitgevoerd</returns>
    private static bool Define_DataSet_WO(ref short returncode)
    {
        try
        {
            /* 
             * Bij eerste keer opstarten worden de 'lege' basis-tabellen ingelezen van de SFTP-Bestanden de zijn bestemd voor 'Menu WORKORDERS'
             */
            if (TORDAFENGlobal.dsWO == null)
            {
                // Runs only when dsWO is null. It downloads the lookup and work-order schema
                // files, builds each DataTable into its TORDAFENGlobal field, fills the matching
                // lists, and groups ten tables in a new dsWO. returncode is set to 1 when dsWO
                // already exists and to 2 when a table failed, and both cases return false.
                WriteLogMessage2File("TORDAFENFunctionsHelpers - Define_DataSet_WO() - De DataSet dsWO is niet geïnitialiseerd! Download de XSD-files van de SFTP-server...");
                //
                // Halen van serverbestanden en opslag lokaal en te samen met aanmaak datatables
                //
                string[] FileNames = new string[] { TORDAFENGlobal.MonteurCode + "_merken.xsd" , TORDAFENGlobal.MonteurCode + "_merken.xml", TORDAFENGlobal.MonteurCode + "_merktype.xsd", TORDAFENGlobal.MonteurCode + "_merktype.xml", TORDAFENGlobal.MonteurCode + "_artikelen.xsd", TORDAFENGlobal.MonteurCode + "_artikelen.xml", TORDAFENGlobal.MonteurCode + "_betaalwijze.xsd", TORDAFENGlobal.MonteurCode + "_betaalwijze.xml",TORDAFENGlobal.MonteurCode + "_verzendwijze.xsd", TORDAFENGlobal.MonteurCode + "_verzendwijze.xml", TORDAFENGlobal.MonteurCode + "_wosoort.xsd", TORDAFENGlobal.MonteurCode + "_wosoort.xml", TORDAFENGlobal.MonteurCode + "_abonnement.xsd", TORDAFENGlobal.MonteurCode + "_abonnement.xml", TORDAFENGlobal.MonteurCode + "_klanten.xsd", TORDAFENGlobal.MonteurCode + "_klanten.xml", TORDAFENGlobal.MonteurCode + "_werkorder.xsd" };
                // Download_Files2 fetches these from the xsd subfolder without deleting local
                // copies first, and removes each server copy after download. The two FileNames2
                // schemas come from the download folder itself and stay on the server.
                string[] LocalFileNames = new string[] { "merken.xsd", "merken.xml", "merktype.xsd", "merktype.xml","artikelen.xsd", "artikelen.xml", "betaalwijze.xsd", "betaalwijze.xml", "verzendwijze.xsd", "verzendwijze.xml", "wosoort.xsd", "wosoort.xml","abonnement.xsd", "abonnement.xml", "klanten.xsd", "klanten.xml", "werkorder.xsd" };
                //
                string[] FileNames2 = new string[] {  "werkorderkosten.xsd", "werkorderfoto.xsd" };
                //
                var ReturnCode = TORDAFENFunctionsHelpers.Download_Files2(TORDAFENGlobal.DownloadFolder + "/xsd/", Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, FileNames, LocalFileNames, false, true);
                //
                var ReturnCode2 = TORDAFENFunctionsHelpers.Download_Files(TORDAFENGlobal.DownloadFolder, Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, FileNames2, true, false);
                //
                bool resultMerken = CreateDataTableFromXSD_XML("Merken", ref TORDAFENGlobal.tblMerken, "merken.xsd", "merken.xml");
                // Each lookup table is followed by its list conversion. CreateDataTableFromXSD_XML
                // reports false only on an exception.
                if (resultMerken)
                {
                    MerkenDataTable2List();
                }
                bool resultMerkType = CreateDataTableFromXSD_XML("MerkType", ref TORDAFENGlobal.tblMerkType, "merktype.xsd", "merktype.xml");
                if (resultMerkType)
                {
                    MerkTypenDataTable2List();
                }
                bool resultBetaalwijze = CreateDataTableFromXSD_XML("Betaalwijze", ref TORDAFENGlobal.tblBetaalwijze, "betaalwijze.xsd", "betaalwijze.xml");
                if (resultBetaalwijze)
                {
                    BetaalwijzeDataTable2List();
                }
                bool resultVerzendwijze = CreateDataTableFromXSD_XML("Verzendwijze", ref TORDAFENGlobal.tblVerzendwijze, "verzendwijze.xsd", "verzendwijze.xml");
                if (resultVerzendwijze)
                {
                    VerzendwijzeDataTable2List();
                }
                bool resultwoSoort = CreateDataTableFromXSD_XML("Werkordersoort", ref TORDAFENGlobal.tblwoSoort, "wosoort.xsd", "wosoort.xml");
                if (resultwoSoort)
                {
                    woSoortDataTable2List();
                }
                bool result1 = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("Artikelen", ref TORDAFENGlobal.tblArtikelen, "artikelen.xsd", "artikelen.xml");
                // The three work-order tables get only their schema here. Their rows are loaded
                // later by InitDag.
                bool result2 = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("Werkorders", ref TORDAFENGlobal.tblWerkorders, "werkorder.xsd", string.Empty);
                bool result3 = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("WerkorderKosten", ref TORDAFENGlobal.tblWerkorderKosten, "werkorderkosten.xsd", string.Empty);
                bool result4 = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("WerkorderFotos", ref TORDAFENGlobal.tblWerkorderFotos, "werkorderfoto.xsd", string.Empty);
                // The Abonnement and Klanten results are not part of the success test below.
                if (CreateDataTableFromXSD_XML("Abonnement", ref TORDAFENGlobal.tblAbonnement, "abonnement.xsd", "abonnement.xml"))
                {
                    AbonnementDataTable2List();
                }
                bool result5 = TORDAFENFunctionsHelpers.CreateDataTableFromXSD_XML("Klanten", ref TORDAFENGlobal.tblKlanten, "klanten.xsd", "klanten.xml");

                // Nine results decide whether dsWO is created. tblwoSoort is built and turned into
                // a list, but it is not added to the dataset.
                if (resultMerken && resultMerkType && resultBetaalwijze && resultVerzendwijze && resultwoSoort && result1 && result2 && result3 && result4)
                {
                    // For-update-dataset definiëren
                    TORDAFENGlobal.dsWO = new System.Data.DataSet();
                    WriteLogMessage2File("TORDAFENFunctionsHelpers - Define_DataSet_WO() - Definieer DataSet WO...");
                    // DataSet.Tables.Add throws for a null table or for one that already belongs
                    // to another DataSet. The catch then returns false, with returncode still 0.
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblArtikelen));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblAbonnement));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblBetaalwijze));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblKlanten));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblMerken));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblMerkType));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblVerzendwijze));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblWerkorders));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblWerkorderKosten));
                    TORDAFENGlobal.dsWO.Tables.Add((TORDAFENGlobal.tblWerkorderFotos));
                    // Marks all loaded lookup rows unchanged, so HasChanges on dsWO starts out
                    // false.
                    TORDAFENGlobal.dsWO.AcceptChanges();
                    WriteLogMessage2File("TORDAFENFunctionsHelpers - Define_DataSet_WO() - De DataSet dsWO bevat " + TORDAFENGlobal.dsWO.Tables.Count + " DataTables.");
                    foreach (System.Data.DataTable dt in TORDAFENGlobal.dsWO.Tables)
                    {
                        WriteLogMessage2File($"TORDAFENFunctionsHelpers - Define_DataSet_WO() - DataTable : {dt.TableName} ; Aantal records : {dt.Rows.Count.ToString()}");
                    }
                }
                else
                {
                    WriteLogMessage2File("TORDAFENFunctionsHelpers - Define_DataSet_WO() - Er is een fout opgetreden tijdens het definieren van een de DataTable(s) (" + resultMerken + ")(" + resultMerkType + ")(" + resultBetaalwijze + ")(" + resultVerzendwijze + ")(" + resultwoSoort + ")");
                    returncode = 2;
                    return false;
                }
            }
            else
            {
                WriteLogMessage2File($"TORDAFENFunctionsHelpers - Define_DataSet_WO() - De DataSet TORDAFENGlobal.dsWO bestaat al en hoeft dus niet te worden gedefinieerd!");
                WriteLogMessage2File("TORDAFENFunctionsHelpers - Define_DataSet_WO() - De DataSet dsWO bevat " + TORDAFENGlobal.dsWO.Tables.Count + " DataTables.");
                foreach (System.Data.DataTable dt in TORDAFENGlobal.dsWO.Tables)
                {
                    WriteLogMessage2File($"TORDAFENFunctionsHelpers - Define_DataSet_WO() - DataTable : {dt.TableName} ; Aantal records : {dt.Rows.Count.ToString()}");
                }
                returncode = 1; // Dataset bestaat al en hoeft niet te worden gedefinieerd
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionHelpers - Define_DataSet_WO() - " + ex.ToString(),9,true);
            return false;
        }
    }

    /// <summary>
    /// Methode om de laatste productiedatum te bepalen. De methode kijkt naar de werkorderfiles op de tablet aanwezig zijn.
    /// De opbouw van de werkorderfiles is bekend en uit de bestandsnaam kan de laatste productiedatum worden herleid.
    /// </summary>
    /// <param name="reset">Default is false, false geeft aan dat de werkorders, werkorderkosten en werkorderfoto's NIET worden verwijderd. True geeft destructive actie</param>
    /// <returns>De datum van de laatste productiedag. Indien geen werkorders gevonden op het tablet zal productiedatum op 1800-01-01 worden gezet</returns>
    public static DateTime GetLastProductionDate(bool reset = false)
    //
    // Bepaal de productiedatum op basis van de datum in de bestandsnaam van de werkorders
    // Indien geen werkorders aanwezig is de productiedatum 1800-01-01
    // 
    {
        // Returns the latest date found in local MonteurCode_yyyyMMdd_WO.xml names, or the 1800
        // sentinel when there is none. With reset true, the matching day files are deleted instead
        // and the sentinel is returned. On a parse error, the catch returns the latest date found
        // up to that point.
        DateTime result = new DateTime(1800, 1, 1);
        try
        {
            var FilenamesLastUpdatedLocal_DS = TORDAFENFunctionsHelpers.DefineTBL_Client_Files("ClientFiles", "*.xml");
            // Both the code and the file names are upper-cased, so the match ignores case.
            string MonteurCode = TORDAFENGlobal.MonteurCode.ToUpper();
            if (FilenamesLastUpdatedLocal_DS.Rows.Count > 0)
            {
                foreach (DataRow dr in FilenamesLastUpdatedLocal_DS.Rows)
                {
                    var fn = dr["fileName"].ToString().ToUpper();
                    if (fn.StartsWith(MonteurCode) && fn.EndsWith("_WO.XML"))
                    {
                        if (reset == true) // Verwijder alle werkorderfiles ook lokaal aanwezig
                        {
                            // Deletes the day's WO, WO_Kosten and WO_Fotos files. The replacements
                            // work on the original-case name, so for a name that does not end
                            // exactly in _WO.xml, x and y stay equal to it and the same file is
                            // targeted again.
                            TORDAFENFunctionsHelpers.DeleteFile(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory + '/' + dr["fileName"].ToString());
                            string x = dr["fileName"].ToString();
                            x = x.Replace("_WO.xml", "_WO_Kosten.xml");
                            TORDAFENFunctionsHelpers.DeleteFile(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory + '/' + x);
                            string y = x.Replace("_WO_Kosten.xml", "_WO_Fotos.xml");
                            TORDAFENFunctionsHelpers.DeleteFile(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory + '/' + y);
                        }
                        else
                        {
                            // Stripping the prefix and the suffix leaves the date part, so
                            // M7_YYYYMMDD_WO.XML becomes YYYYMMDD. That part is sliced into four,
                            // two and two characters and parsed with the invariant culture; a
                            // remainder that is not a valid date makes ParseExact throw.
                            fn = fn.Replace(MonteurCode + "_", string.Empty);
                            fn = fn.Replace("_WO.XML", string.Empty);
                            var yyyy = fn.Substring(0, 4);
                            var mm = fn.Substring(4, 2);
                            var dd = fn.Substring(6, 2);
                            IFormatProvider culture = CultureInfo.InvariantCulture;
                            var format = "yyyy-MM-dd";
                            var s = yyyy + "-" + mm + "-" + dd;
                            DateTime itemDate = DateTime.ParseExact(s, format, culture);
                            // Keeps the maximum, so the newest day file decides the production
                            // date.
                            if (itemDate > result)
                            {
                                result = itemDate;
                            }
                        }
                    }
                }
                return result;
            }

            WriteLogMessage2File("TORDAFENFunctionsHelpers - GetLastProdDate() - Geen XML-files gevonden op basis waarvan de laatste productiedatum kan worden bepaald.");
            return result;
        }

        catch (Exception ex)
        {
            WriteLogMessage2File("TORDAFENFunctionsHelpers - GetLastProdDate() - " + ex.ToString(),9,true);
            return result;
        }
    }

    public static string GetNumbers(string input)
    {
        // Keeps only the characters for which char.IsDigit is true, so A1B23 gives 123. This
        // includes digits from other scripts, and a null input throws.
        return new string(input.Where(char.IsDigit).ToArray());
    }

    public static DateTime GetDate(string input)
    {
        // Reads the first eight characters as yyyyMMdd and ignores the rest. A shorter input
        // throws ArgumentOutOfRangeException and an invalid date throws FormatException, and
        // neither is caught here.
        var yyyy = input.Substring(0, 4);
        var mm = input.Substring(4, 2);
        var dd = input.Substring(6, 2);
        IFormatProvider culture = CultureInfo.InvariantCulture;
        var format = "yyyy-MM-dd";
        var s = yyyy + "-" + mm + "-" + dd;
        DateTime itemDate = DateTime.ParseExact(s, format, culture);
        return itemDate;
    }

        /// <summary>
    /// Methode om een file te downloaden van een URL
    /// </summary>
    /// <param name="remotefileurl">URL van het te downloaden bestand</param>
    /// <param name="localfile">Naam van het te lokaal op te slaan en te creeeren bestand.</param>
    /// <returns>True indien de file succesvol is opgeslagen op de tablet</returns>
    public static bool DownLoadFileFromURL(string remotefileurl, string localfile)
    {

        try
        {
            // Blocks on the request through Result, so the calling thread waits for the whole
            // transfer. A failed request or a non-success status surfaces as an exception and
            // gives false.
            using (HttpClient client = new HttpClient())
            {
                using (var s = client.GetStreamAsync(remotefileurl))
                {
                    // The file is opened with OpenOrCreate before the response is awaited. A
                    // failed request can therefore leave an empty file behind, and an existing
                    // longer file keeps its trailing bytes. The callers in this class delete the
                    // target first.
                    using (var fs = new FileStream(localfile, FileMode.OpenOrCreate))
                    {
                        using (var response = s.Result) response.CopyTo(fs);
                    }
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            WriteLogMessage2File($"TORDAFENFunctionHelpers - DownLoadFileFromURL() - " + ex.ToString(),9,true);
            return false;
        }
    }

    /// <summary>
    /// Posts the raw file bytes as the request body. EnsureSuccessStatusCode throws on a
    /// non-success status, and with no catch here the exception reaches the awaiting caller.
    /// </summary>
    public static async Task UploadFileAsync(Uri uri, string filename)
    {

        using (FileStream stream = File.OpenRead(filename))
        {
            var client = new HttpClient();
            var response = await client.PostAsync(uri, new StreamContent(stream));
            response.EnsureSuccessStatusCode();
            if (response.IsSuccessStatusCode)
            {
                Console.WriteLine("goed");
            }
            else
            {
                Console.WriteLine("fout");
            }

        }
    }

    public static class NumericHelper
    {
        public static bool IsNumeric(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Uses NumberStyles.Any with the invariant culture, so spaces, a sign, thousands
            // separators, a currency symbol and parentheses are accepted; (1,000.5) returns true.
            // Null or blank input returns false.
            return double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out _);
        }
    }

}
