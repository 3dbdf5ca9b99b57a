/*
 * Compares one remote work-order file with its copy in the app data directory. A caller sets
 * FileName, MonteurCode and optionally SFTPFile, then calls Execute. Execute checks that the name
 * matches MonteurCode and, if so, fills the size, time and date properties. Until then the numeric
 * results stay at -1 and the dates at their defaults. WerkorderDatum comes from the second
 * underscore-separated token of the file name.
 */
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TORDAFEN.Class
{
    public class clsWerkorderFile
    {
        private string _FileName = string.Empty;
        private ISftpFile _SFTPFile;

        private string _MonteurCode = string.Empty;

        private DateTime _WerkorderDatum;
        private bool _ValtVoorSysteemDatum = false;
        private bool _IsWerkorderFile = false;
        private bool _FileSizeIsEqual = false;
        private bool _LastWriteTimeIsEqual = false;
        private long _LastWriteTimeDifference = -1;
        private long _FileSizeDifferenceInBytes = -1;
        private long _LocalFileSize = -1;
        private DateTime _LocalFileLastWriteTime;
        private long _SFTPFileSize = -1;
        private DateTime _SFTPFileLastWriteTime;

        public ISftpFile SFTPFile
        {
            get { return _SFTPFile; }
            set { _SFTPFile = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public string MonteurCode
        {
            get { return _MonteurCode; }
            set { _MonteurCode = value; }
        }

        public DateTime WerkorderDatum
        {
            get { return _WerkorderDatum; }
        }

        /// <summary>
        /// Computed on every read against today's date, so the answer changes at midnight. Before a
        /// date is parsed, WerkorderDatum is DateTime.MinValue and this returns true.
        /// </summary>
        public bool ValtVoorSysteemDatum
        {
            get
            {
                DateTime today = DateTime.Now.Date;
                return _WerkorderDatum < today;
            }
        }

        public bool IsWerkorderFile
        {
            get { return _IsWerkorderFile; }
        }

        public bool FileSizeIsEqual
        {
            get { return _FileSizeIsEqual; }
        }

        public bool LastWriteTimeIsEqual
        {
            get { return _LastWriteTimeIsEqual; }
        }

        public long LastWriteTimeDifference
        {
            get { return _LastWriteTimeDifference; }
        }

        public long FileSizeDifferenceInBytes
        {
            get { return _FileSizeDifferenceInBytes; }
        }

        public long LocalFileSize
        {
            get { return _LocalFileSize; }
        }

        public DateTime LocalFileLastWriteTime
        {
            get { return _LocalFileLastWriteTime; }
        }

        public long SFTPFileSize
        {
            get { return _SFTPFileSize; }
        }

        public DateTime SFTPFileLastWriteTime
        {
            get { return _SFTPFileLastWriteTime; }
        }

        public bool Execute()
        {
            // Case-insensitive through ToUpper on both sides, and an empty MonteurCode matches
            // every .xml name. Because the name ends in .XML, swapping dots for underscores always
            // gives at least two tokens: "AB_<digits>.xml" splits into AB, the digits and xml, so
            // ElementAt(1) stays in range.
            if (_FileName.ToUpper().StartsWith(_MonteurCode.ToUpper()) && _FileName.ToUpper().EndsWith(".XML"))
            {
                string newFilenaam = _FileName.Replace(".", "_");
                List<string> lijst = newFilenaam.Split('_').ToList<string>();

                if (TORDAFENFunctionsHelpers.IsNumeric(lijst.ElementAt(1)))
                {
                    FileInfo localfile = new FileInfo(Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, _FileName));
                    // A missing local file gives size -1, so the byte difference becomes the
                    // remote length plus one and the sizes never count as equal.
                    _LocalFileSize = localfile.Exists ? localfile.Length : -1;

                    if (_SFTPFile != null)
                    {
                        _SFTPFileSize = _SFTPFile.Length;
                        // Positive when the remote copy is larger: remote 2048 bytes and local
                        // 2000 give 48.
                        _FileSizeDifferenceInBytes = _SFTPFile.Length - _LocalFileSize;
                        _LastWriteTimeIsEqual = _SFTPFile.LastWriteTime == localfile.LastWriteTime;
                        _FileSizeIsEqual = _SFTPFile.Length == _LocalFileSize;

                        TimeSpan ts = _SFTPFile.LastWriteTime - localfile.LastWriteTime;
                        // Whole seconds, truncated toward zero, and positive when the remote file
                        // was written later: a 90.7-second gap gives 90.
                        _LastWriteTimeDifference = (long)ts.TotalSeconds;
                        _SFTPFileLastWriteTime = _SFTPFile.LastWriteTime;
                    }

                    // Reached only when the second token is numeric. Otherwise Execute still marks
                    // the file as a work order and returns true, but the date and comparison
                    // fields keep their defaults.
                    _WerkorderDatum = BepaalWerkorderDatum(lijst.ElementAt(1));
                    _LocalFileLastWriteTime = localfile.LastWriteTime;
                }

                _IsWerkorderFile = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads year, month and day from the first eight characters and ignores any beyond them.
        /// Fewer than eight characters make Substring throw ArgumentOutOfRangeException, and an
        /// impossible date such as month 13 makes ParseExact throw FormatException; both propagate
        /// out of Execute.
        /// </summary>
        private DateTime BepaalWerkorderDatum(string yyyymmdd)
        {
            string jaar = yyyymmdd.Substring(0, 4);
            string maand = yyyymmdd.Substring(4, 2);
            string dag = yyyymmdd.Substring(6, 2);

            short intJaar = 0;
            short intMaand = 0;
            short intDag = 0;

            if (Int16.TryParse(jaar, out intJaar)) { }
            if (Int16.TryParse(maand, out intMaand)) { }
            if (Int16.TryParse(dag, out intDag)) { }


            var culture = CultureInfo.InvariantCulture;
            string yyyymmdd2 = jaar + "-" + maand + "-" + dag;
            DateTime datum = DateTime.ParseExact(yyyymmdd2, "yyyy-MM-dd", culture);


            return datum;
        }

    }
}
