/*
 * Wraps SSH.NET's SftpClient for uploading, downloading, listing, renaming and deleting files on
 * an SFTP server. Server, port, timeout, credentials and folders sit in static fields behind
 * instance properties, so every FTP instance shares one configuration. UploadFile,
 * RemoteFileExists, DownloadFile, DeleteFile and RenameFile use the shared client opened by
 * Connect, so Connect must run first. Upload, Download, FTPTestConnection, SFTPServerFiles and
 * DownloadAll each open and dispose their own client. The SFTP methods log failures, copy the
 * message to TORDAFENGlobal.FTPErrorMessage and return false or null instead of throwing.
 */
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System.Diagnostics;
using System.IO;

namespace TORDAFEN.Class
{
    //https://github.com/sshnet/SSH.NET/blob/develop/docs/usage.md

    public class FTP
    {
        /// <summary>
        /// Stays null until Connect runs. In the methods that use it, a null value raises a
        /// NullReferenceException, which their catch blocks log and turn into a false result.
        /// </summary>
        public static SftpClient? _SftpClient;

        /// <summary>
        /// Each setting is a public static field behind an instance property, so setting it through
        /// any FTP instance changes it for all of them.
        /// </summary>
        public static string _ServerNaam = string.Empty;
        public string ServerNaam
        {
            get { return _ServerNaam; }
            set { _ServerNaam = value; }
        }

        /// <summary>
        /// Defaults to 22, the standard SSH port.
        /// </summary>
        public static int _Port = 22;
        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }

        /// <summary>
        /// Seconds. Upload, SFTPServerFiles and DownloadAll read this value. Connect and Download
        /// take TORDAFENGlobal.Timeout instead, and FTPTestConnection takes its parameter.
        /// </summary>
        public static int _Timeout = 3;
        public int Timeout
        {
            get { return _Timeout; }
            set { _Timeout = value; }
        }

        /// <summary>
        /// Reflects only the shared client from Connect. The clients that the self-contained
        /// methods open in local variables never show here.
        /// </summary>
        public bool IsConnected
        {
            get { return _SftpClient != null && _SftpClient.IsConnected; }
        }

        public static string _UserNaam = string.Empty;
        public string UserNaam
        {
            get { return _UserNaam; }
            set { _UserNaam = value; }
        }

        public static string _Wachtwoord = string.Empty;
        public string Wachtwoord
        {
            get { return _Wachtwoord; }
            set { _Wachtwoord = value; }
        }

        public static string _RemoteFolder = string.Empty;
        public string RemoteFolder
        {
            get { return _RemoteFolder; }
            set { _RemoteFolder = value; }
        }

        /// <summary>
        /// Read-only to callers; only FTPTestConnection writes it, once its connect has succeeded.
        /// </summary>
        public static bool _RemoteFolderExists = false;
        public bool RemoteFolderExists
        {
            get { return _RemoteFolderExists; }
        }

        public static string _LocalFolder = string.Empty;
        public string LocalFolder
        {
            get { return _LocalFolder; }
            set { _LocalFolder = value; }
        }

        public static bool _IsConnected = false;
        /// <summary>
        /// Disposes any earlier shared client before creating the new one, so repeated calls leave
        /// a single live client. Returns the client's connection state; an exception is logged,
        /// copied to FTPErrorMessage and returned as false.
        /// </summary>
        public bool Connect()
        {
            try
            {
                _SftpClient?.Dispose();
                _SftpClient = new SftpClient(ServerNaam, _Port, UserNaam, _Wachtwoord);
                // Uses TORDAFENGlobal.Timeout, not this class's Timeout property, so setting
                // Timeout has no effect on this connection.
                _SftpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(TORDAFEN.Class.TORDAFENGlobal.Timeout);
                _SftpClient.Connect();

                if (_SftpClient.IsConnected)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - Connect() - " + e.Message, 9, false, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true both when the client was already disconnected and after disconnecting it.
        /// The client is not disposed here; the next Connect disposes it. Without an earlier
        /// Connect, the null client throws and the result is false.
        /// </summary>
        public bool DisConnect()
        {
            try
            {
                if (_SftpClient.IsConnected)
                {
                    _SftpClient.Disconnect();
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DisConnect() - " + e.Message, 9, false, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Needs a successful Connect first. It returns false without setting FTPErrorMessage when
        /// the client is disconnected, remotefolder is missing or the local file does not exist;
        /// only the internet check and exceptions set a message.
        /// </summary>
        public bool UploadFile(string sourcefileName, string remotefolder, string remotefilename)
        {
            bool success = false;

            try
            {
                // MAUI's device network status. Local or ConstrainedInternet access counts as no
                // internet here, and the method stops before contacting the server.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = "Er is momenteel geen internet verbinding beschikbaar!";
                    return false;
                }

                if (_SftpClient.IsConnected)
                {
                    if (_SftpClient.Exists(remotefolder))
                    {
                        // This changes the working directory of the shared client, and later calls
                        // on that client keep it. A relative remotefilename then resolves inside
                        // remotefolder.
                        _SftpClient.ChangeDirectory(remotefolder);
                        if (File.Exists(sourcefileName))
                        {
                            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - UploadFile() - " + sourcefileName, 9, false, false);
                            using (var fileStream = File.OpenRead(sourcefileName))
                            {
                                long startingTimestamp = Stopwatch.GetTimestamp();
                                // The true argument lets a remote file of the same name be
                                // overwritten.
                                _SftpClient.UploadFile(fileStream, remotefilename, true);
                                // Logged in whole milliseconds; the long cast truncates, so 12.9
                                // ms is logged as 12.
                                var elapsedTime = Stopwatch.GetElapsedTime(startingTimestamp);
                                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - UploadFile() - File " + sourcefileName + " geupload in " + ((long)elapsedTime.TotalMilliseconds).ToString() + " milliseconden.", 9, false, false);
                                success = true;
                            }
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }

                return success;
            }
            catch (Exception ex)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File(ex.ToString(), 9, false, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = ex.Message;
                return success;
            }
        }

        /// <summary>
        /// Same steps as UploadFile on a client of its own, built from the stored settings and the
        /// Timeout property, so it works without Connect and leaves the shared connection alone.
        /// The local variable named _SftpClient hides the static field inside this method.
        /// </summary>
        public bool Upload(string sourcefileName, string remotefolder, string remotefilename)
        {
            bool success = false;

            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = "Er is momenteel geen internet verbinding beschikbaar!";
                    return false;
                }

                using (SftpClient _SftpClient = new SftpClient(ServerNaam, _Port, UserNaam, _Wachtwoord))
                {
                    _SftpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(_Timeout);
                    _SftpClient.Connect();

                    if (_SftpClient.IsConnected)
                    {
                        if (_SftpClient.Exists(remotefolder))
                        {
                            _SftpClient.ChangeDirectory(remotefolder);
                            if (File.Exists(sourcefileName))
                            {
                                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - Upload() - " + sourcefileName, 9, false, false);
                                using (var fileStream = File.OpenRead(sourcefileName))
                                {
                                    long startingTimestamp = Stopwatch.GetTimestamp();
                                    _SftpClient.UploadFile(fileStream, remotefilename, true);
                                    var elapsedTime = Stopwatch.GetElapsedTime(startingTimestamp);
                                    TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - Upload() - File " + sourcefileName + " geupload in " + ((long)elapsedTime.TotalMilliseconds).ToString() + " milliseconden.", 9, false, false);
                                    success = true;
                                }
                            }
                            // These explicit calls run only when the folder exists; on the other
                            // paths the using block's Dispose closes the client.
                            _SftpClient.Disconnect();
                            _SftpClient.Dispose();
                        }
                        else
                        {
                            success = false;
                        }
                    }
                }

                return success;
            }
            catch (Exception e)
            {
                // Logs the full exception text, stack trace included, and the method returns false
                // rather than the current success value.
                TORDAFENFunctionsHelpers.WriteLogMessage2File("clsFTP - Upload(" + sourcefileName + ")" + e.ToString(), 9, true, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Joins folder and name with a slash, so "/out" and "a.xml" give "/out/a.xml", and checks
        /// that path on the shared client. Returns false when disconnected or when the path is
        /// absent. Device connectivity is not checked first.
        /// </summary>
        public bool RemoteFileExists(string remotefolder, string remotefilename)
        {
            bool success = false;

            try
            {
                string remoteFile = remotefolder + "/" + remotefilename;

                if (_SftpClient.IsConnected)
                {
                    if (_SftpClient.Exists(remoteFile))
                    {
                        Console.WriteLine("=== Remote File is aanwezig");
                        success = true;
                    }
                    else
                    {
                        Console.WriteLine("=== Remote File is NIET aanwezig");
                        success = false;
                    }
                }

                return success;
            }
            catch (Exception e)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - RemoteFileExists() - " + e.Message, 9, false, false);
                TORDAFENGlobal.FTPErrorMessage = e.Message;
                return success;
            }
        }

        /// <summary>
        /// Download een file van de SFTP server naar de lokale opslag van het apparaat/iPad. Deze nieuwe Download procedure kan gebruikt worden
        /// als de FTP class is ge-instantieerd (_SftpClient != null && _SftpClient.IsConnected).
        /// </summary>
        /// <param name="remotefolder">remote folder wanneer remote file staat.</param>
        /// <param name="remotefileName">De naam van de file op de remote server.</param>
        /// <param name="localfolder">De directory op de lokale opslag waar je de remote file wilt plaatsen.</param>
        /// <param name="localfilename">De name van de nieuwe file die de lokale opslag waar je de remote file wilt plaatsen.</param>
        public bool DownloadFile(string remotefolder, string remotefileName, string localfolder, string localfilename)
        {
            bool success = false;

            try
            {
                // Path.Combine returns the second argument alone when it is rooted, so a
                // remotefileName that starts with a slash ignores remotefolder.
                string remoteFileName = Path.Combine(remotefolder, remotefileName);
                string localPath = Path.Combine(localfolder, localfilename);

                if (_SftpClient.IsConnected)
                {
                    if (_SftpClient.Exists(remoteFileName))
                    {
                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DownloadFile() - " + remoteFileName, 9, false, false);
                        // File.Create creates or truncates the local file before the transfer. If
                        // the download throws, an empty or partial file stays behind and the catch
                        // returns false.
                        using (Stream fileStream = System.IO.File.Create(localPath))
                        {
                            long startingTimestamp = Stopwatch.GetTimestamp();
                            _SftpClient.DownloadFile(remoteFileName, fileStream);
                            var elapsedTime = Stopwatch.GetElapsedTime(startingTimestamp);

                            // After the download, the stream length equals the bytes written, and
                            // that count is what gets logged.
                            long totalBytes = fileStream.Length;

                            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DownloadFile() -  File " + localPath + " gedownload. " + totalBytes.ToString() + " bytes in " + ((long)elapsedTime.TotalMilliseconds).ToString() + " milliseconden", 9, false, false);
                            success = true;
                        }
                    }
                    else
                    {
                        TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DownloadFile() === De file " + remoteFileName + " is NIET in de remote folder " + remotefolder + " aanwezig!!!", 9, false, false);
                        success = false;
                    }
                }

                return success;
            }
            catch (Exception e)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DownloadFile() - " + e.Message, 9, false, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return success;
            }

        }

        /// <summary>
        /// Self-contained download that reads from the stored RemoteFolder rather than a folder
        /// parameter. With RemoteFolder "/in" and remotefileName "wo.xml" it fetches "/in/wo.xml"
        /// and writes it to localfilename inside localpath.
        /// </summary>
        public bool Download(string remotefileName, string localpath, string localfilename)
        {
            bool success = false;
            // Cleared first so that afterwards the message describes only this call. It stays
            // empty on success and when Connect returns without throwing but is not connected.
            TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = string.Empty;

            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = "Er is momenteel geen internet verbinding beschikbaar!";
                    return false;
                }

                using (SftpClient _SftpClient = new SftpClient(ServerNaam, _Port, UserNaam, _Wachtwoord))
                {
                    string remotefilename = _RemoteFolder + "/" + remotefileName;
                    string localfilenamepath = System.IO.Path.Combine(localpath, localfilename);

                    // Like Connect, this reads TORDAFENGlobal.Timeout rather than the Timeout
                    // property.
                    _SftpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(TORDAFEN.Class.TORDAFENGlobal.Timeout);
                    _SftpClient.Connect();

                    if (_SftpClient.IsConnected)
                    {
                        if (_SftpClient.Exists(remotefilename))
                        {
                            Console.WriteLine("=== Remote File is aanwezig");
                            using (Stream fileStream = System.IO.File.Create(localfilenamepath))
                            {
                                _SftpClient.DownloadFile(remotefilename, fileStream);
                                success = true;
                            }
                        }
                        else
                        {
                            Console.WriteLine("=== Remote File is NIET aanwezig");
                            TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = "De remote file " + remotefileName + " is niet aamwezig!";
                            success = false;
                        }

                        _SftpClient.Disconnect();
                    }
                    else
                    {
                        Console.WriteLine("=== SFTP CONNECTIE IS NIET GELUKT ===");
                    }

                    _SftpClient.Dispose();
                }
                return success;
            }
            catch (Exception e)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - Download() - " + e.Message, 9, false, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return success;
            }
        }

        /// <summary>
        /// Deletes through the shared client only after remotefilename appears in a listing of
        /// remotefolder. Contains compares names exactly and case-sensitively, so a name with
        /// different casing returns false.
        /// </summary>
        public bool DeleteFile(string remotefolder, string remotefilename)
        {
            bool success = false;
            IEnumerable<ISftpFile> files = Array.Empty<ISftpFile>();

            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = "Er is momenteel geen internet verbinding beschikbaar!";
                    return false;
                }

                if (_SftpClient.IsConnected)
                {
                    if (_SftpClient.Exists(remotefolder))
                    {
                        _SftpClient.ChangeDirectory(remotefolder);
                        files = _SftpClient.ListDirectory(remotefolder);
                        string[] filenames = files.Select(filenames => filenames.Name).ToArray();
                        if (filenames.Contains(remotefilename))
                        {
                            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DeleteFile() - Verwijderen file " + remotefilename, 9, false, false);
                            // The name is relative, so it resolves against the working directory
                            // that ChangeDirectory just set.
                            _SftpClient.Delete(remotefilename);
                            success = true;
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }

                return success;
            }
            catch (Exception ex)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("clsFTP - DeleteFile() - " + ex.ToString(), 9, true, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = ex.Message;
                return success;
            }
        }

        /// <summary>
        /// Follows the same check-then-act pattern as DeleteFile: oldfilename must appear exactly
        /// in the listing of remotefolder, and both names resolve inside that folder after
        /// ChangeDirectory.
        /// </summary>
        public bool RenameFile(string remotefolder, string oldfilename, string newfilename)
        {
            bool success = false;
            IEnumerable<ISftpFile> files = Array.Empty<ISftpFile>();

            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = "Er is momenteel geen internet verbinding beschikbaar!";
                    return false;
                }

                if (_SftpClient.IsConnected)
                {
                    if (_SftpClient.Exists(remotefolder))
                    {
                        _SftpClient.ChangeDirectory(remotefolder);
                        files = _SftpClient.ListDirectory(remotefolder);
                        string[] filenames = files.Select(filenames => filenames.Name).ToArray();
                        if (filenames.Contains(oldfilename))
                        {
                            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Class.FTP - DeleteFile() - hernoemen file " + oldfilename, 9, false, false);
                            _SftpClient.RenameFile(oldfilename, newfilename);
                            success = true;
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }

                return success;
            }
            catch (Exception ex)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("clsFTP - DeleteFile() - " + ex.ToString(), 9, true, false);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = ex.Message;
                return success;
            }
        }

        /// <summary>
        /// Tests the connection settings passed in, not the stored ones, on a throwaway client;
        /// timeout is in seconds. The return value only says whether the connection succeeded, and
        /// whether the folder exists goes to RemoteFolderExists. If Connect throws, the result is
        /// false and RemoteFolderExists keeps its previous value.
        /// </summary>
        public bool FTPTestConnection(string host, int port, int timeout, string username, string password, string remotefolder)
        {
            bool success = false;

            try
            {
                using (SftpClient _SftpClient = new SftpClient(host, port, username, password))
                {
                    string remoteFolder = remotefolder;

                    _SftpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(timeout);
                    _SftpClient.Connect();

                    // Captured before the folder check, so a missing folder still returns true.
                    success = _SftpClient.IsConnected;

                    if (_SftpClient.Exists(remoteFolder))
                    {
                        Console.WriteLine("=== Remote Folder " + remoteFolder + " is aanwezig");
                        _RemoteFolderExists = true;
                    }
                    else
                        _RemoteFolderExists = false;

                    _SftpClient.Disconnect();
                    _SftpClient.Dispose();

                    return success;
                }
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return success;
            }
        }

        /// <summary>
        /// Lists remotefolder on a throwaway client built from the stored settings. Callers must
        /// handle three outcomes: the listing, an empty sequence when the folder does not exist,
        /// and null when any exception occurs, a failed connect included.
        /// </summary>
        public IEnumerable<ISftpFile> SFTPServerFiles(string remotefolder)
        {
            bool success = false;
            
            IEnumerable<ISftpFile> files = Array.Empty<ISftpFile>();

            try
            {
                string remoteFolder = _RemoteFolder;
                string localFolder = _LocalFolder;

                using (SftpClient _SftpClient = new SftpClient(ServerNaam, _Port, UserNaam, _Wachtwoord))
                {

                    _SftpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(_Timeout);
                    _SftpClient.Connect();

                    success = _SftpClient.IsConnected;

                    if (_SftpClient.Exists(remotefolder))
                    {
                        Console.WriteLine("=== Remote folder is aanwezig");
                        
                        files = _SftpClient.ListDirectory(remotefolder);

                        success = true;
                    }

                    _SftpClient.Disconnect();

                    return files;
                }
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Opens a throwaway client from the stored settings and lists remotefolder. Returns the
        /// connection state, or true once the folder has been listed.
        /// </summary>
        public bool DownloadAll(string remotefolder, string MonteurCode)
        {
            bool success = false;

            try
            {
                string remoteFolder = _RemoteFolder;
                string localFolder = _LocalFolder;
                IEnumerable<ISftpFile> files = null;
                String remotefilenaam;


                using (SftpClient _SftpClient = new SftpClient(ServerNaam, _Port, UserNaam, _Wachtwoord))
                {
                    _SftpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(_Timeout);
                    _SftpClient.Connect();

                    success = _SftpClient.IsConnected;

                    if (_SftpClient.Exists(remotefolder))
                    {
                        Console.WriteLine("=== Remote folder is aanwezig");
                        files = _SftpClient.ListDirectory(remotefolder);
                        foreach (var file in files)
                        {
                            remotefilenaam = file.Name;
                            // The underscore keeps codes that share a prefix apart: code "M1"
                            // matches "M1_a.xml" but not "M10_a.xml". This StartsWith overload is
                            // case- and culture-sensitive.
                            if (file.Name.StartsWith(MonteurCode+"_"))
                            {
                            }
                        }
                        success = true;
                    }
                }
                return success;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                TORDAFEN.Class.TORDAFENGlobal.FTPErrorMessage = e.Message;
                return success;
            }
        }

        /// <summary>
        /// Unlike the SFTP methods, this fetches url over HTTP and catches nothing, so network
        /// errors reach the caller. Any status outside 200–299, not only 404, throws an Exception
        /// that reads "File not found". On success the body is streamed into fileName, which
        /// FileInfo.Create creates or overwrites.
        /// </summary>
        public async Task SaveDataIntoLocalFolder(string url, string fileName)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    var stream = await response.Content.ReadAsStreamAsync();
                    var fileInfo = new FileInfo(fileName);

                    using (var fileStream = fileInfo.Create())
                    {
                        await stream.CopyToAsync(fileStream);
                    }
                }
                else
                {
                    throw new Exception("File not found");
                }
            }
        }
    }
}
