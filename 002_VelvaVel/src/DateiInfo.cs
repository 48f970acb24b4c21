/*
 * Describes one file of an installation by relative name, size, UTC write time and optional
 * version. It moves such descriptions between a scanned folder, DataRows of a "Files" table and
 * version-info XML. OrdnerAblesen scans a folder into DateiInfo objects, GibTableFiles turns a
 * list into the table GetDataTable defines, and VersInfoAblesen reads that table back from XML
 * written with its schema. The comparison operators decide which of two entries for the same file
 * is newer: by version when both have one, otherwise by calendar day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace VelvaVel
{
    public class DateiInfo
    {
        /// <summary>
        /// Format provider for the DataRow conversions here and in SettingsInfo.
        /// </summary>
        public readonly static CultureInfo ci = new CultureInfo("de-DE");

        /// <summary>
        /// Column names shared by GetDataTable and the DataRow constructor; a file whose table
        /// lacks one of them fails to load.
        /// </summary>
        private const string dcFileNameName = "FileName";
        private const string dcSizeName = "Size";
        private const string dcDateTimeName = "DateTime";
        private const string dcVersionName = "Version";

        internal const string FilesTableName = "Files";

        public string FileName { get; private set; }
        public long FileSize { get; set; }
        public Version FileVersion { get; private set; }
        public DateTime DatumUtc { get; private set; }

        /// <summary>
        /// Returned by VersText when no version parsed; nothing here assigns it, so that text is
        /// empty.
        /// </summary>
        private string text = "";

        /// <summary>
        /// A version string Version cannot parse, such as "abc", is dropped and leaves FileVersion
        /// null, so comparisons with this entry fall back to the date.
        /// </summary>
        public DateiInfo(string fileName, long Size, DateTime dateTime, string version)
        {
            FileName = fileName;
            FileSize = Size;
            DatumUtc = dateTime;
            if (version != null)
            {
                try { FileVersion = new Version(version); }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Each value is taken only when the cell already has the expected type, so DBNull leaves
        /// the default (null, 0 or DateTime.MinValue). A row lacking one of the four columns makes
        /// the indexer throw; only the version parse is guarded.
        /// </summary>
        public DateiInfo(DataRow filesDR)
        {
            if (filesDR != null)
            {
                if (filesDR[dcFileNameName] is string) FileName = Convert.ToString(filesDR[dcFileNameName], ci);
                if (filesDR[dcSizeName] is long) FileSize = Convert.ToInt64(filesDR[dcSizeName], ci);
                if (filesDR[dcDateTimeName] is DateTime) DatumUtc = Convert.ToDateTime(filesDR[dcDateTimeName], ci);
                try { if (filesDR[dcVersionName] is string) FileVersion = new Version(Convert.ToString(filesDR[dcVersionName], ci)); }
                catch { }
            }
        }
        /// <summary>
        /// This column order fixes the positional order GibTableFiles relies on when adding rows.
        /// </summary>
        internal static DataTable GetDataTable()
        {
            DataTable dt = new DataTable(FilesTableName);
            dt.Columns.Add(new DataColumn(dcFileNameName, typeof(string)));
            dt.Columns.Add(new DataColumn(dcDateTimeName, typeof(DateTime)));
            dt.Columns.Add(new DataColumn(dcVersionName, typeof(string)));
            dt.Columns.Add(new DataColumn(dcSizeName, typeof(long)));
            return dt;
        }

        /// <summary>
        /// Versions compare numerically per component, so 1.2 &lt; 1.10. If either side lacks a
        /// version only the UTC date is compared, and two times on the same day are neither less
        /// nor greater. Null operands throw.
        /// </summary>
        public static bool operator <(DateiInfo di1, DateiInfo di2)
        {
            if (di1.FileVersion != null && di2.FileVersion != null)
            {
                return di1.FileVersion < di2.FileVersion;
            }
            else
            {
                return di1.DatumUtc.Date < di2.DatumUtc.Date;
            }
        }
        public static bool operator >(DateiInfo di1, DateiInfo di2)
        {
            if (di1.FileVersion != null && di2.FileVersion != null)
            {
                return di1.FileVersion > di2.FileVersion;
            }
            else
            {
                return di1.DatumUtc.Date > di2.DatumUtc.Date;
            }
        }
        /// <summary>
        /// Defined as negations, so entries equal by those rules satisfy both &lt;= and &gt;=.
        /// </summary>
        public static bool operator <=(DateiInfo di1, DateiInfo di2) { return !(di1 > di2); }
        public static bool operator >=(DateiInfo di1, DateiInfo di2) { return !(di1 < di2); }
        /// <summary>
        /// Yields the summed byte count, not a DateiInfo.
        /// </summary>
        public static long operator +(DateiInfo di1, DateiInfo di2) { return di1.FileSize + di2.FileSize; }

        public string VersText { get { return (FileVersion != null ? FileVersion.ToString() : text); } }
        public string DatumText { get { return DatumUtc.ToShortDateString(); } }
        public string FileSizeText { get { return GetFileSizeText(FileSize); } }
        /// <summary>
        /// The unit switches at 1,000,000 bytes while dividing by 1024 or 1048576: 999,999 gives
        /// 976.56kB and 1,000,000 gives 0.95MB, formatted in the current culture.
        /// </summary>
        public static string GetFileSizeText(long fileSize)
        {
            if (fileSize < 1000000) return (fileSize / 1024d).ToString("F2") + "kB";
            else return (fileSize / 1048576d).ToString("F2") + "MB";
        }

        /// <summary>
        /// Values go in by position in GetDataTable's column order; an entry without a version is
        /// stored as an empty string, not DBNull.
        /// </summary>
        public static DataTable GibTableFiles(IEnumerable<DateiInfo> dis)
        {
            DataTable dt = GetDataTable();
            foreach (var di in dis)
            {
                dt.Rows.Add(new object[] { di.FileName, di.DatumUtc, di.VersText, di.FileSize });
            }
            return dt;
        }

        #region ordner ablesen
        /// <summary>
        /// Recurses into every subfolder when asked, applying the filter at each level; a null or
        /// missing folder yields an empty array.
        /// </summary>
        static FileInfo[] DateiFinden(DirectoryInfo dirInf, string suchFilter, bool auchUnterordner)
        {
            List<FileInfo> FileInfos = new List<FileInfo>();
            if (dirInf != null && dirInf.Exists)
            {
                if (suchFilter != null) FileInfos.AddRange(dirInf.GetFiles(suchFilter));
                else FileInfos.AddRange(dirInf.GetFiles());
                if (auchUnterordner)
                {
                    DirectoryInfo[] dirInfs = dirInf.GetDirectories();
                    foreach (var d in dirInfs)
                    {
                        FileInfos.AddRange(DateiFinden(d, suchFilter, true));
                    }
                }
            }
            return FileInfos.ToArray();
        }
        /// <summary>
        /// Returns null when the folder does not exist. Hidden files and the version info file,
        /// matched by name in any subfolder ignoring case, are skipped; files inside hidden folders
        /// still count.
        /// </summary>
        public static List<DateiInfo> OrdnerAblesen(string directory)
        {
            var dirInf = new DirectoryInfo(directory);
            if (dirInf.Exists)
            {
                List<DateiInfo> list = new List<DateiInfo>();
                var fis = DateiFinden(dirInf, null, true);

                foreach (var f in fis)
                {
                    bool istVersInfoFile = string.Compare(f.Name, SM_Libr.LocVersInfoFileNam, true) == 0;
                    if ((f.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && !istVersInfoFile)
                    {
                        // The trailing separator makes the prefix removal leave a relative name:
                        // root C:\App and file C:\App\sub\a.dll give sub\a.dll.
                        if (!directory.EndsWith(Path.DirectorySeparatorChar.ToString())) directory += Path.DirectorySeparatorChar;
                        string fileName = f.FullName.Replace(directory, "");
                        string vers = null;
                        // Only .exe and .dll files get a version from their version resource;
                        // others keep null and compare by date.
                        if (string.Compare(f.Extension, ".exe", true) == 0 || string.Compare(f.Extension, ".dll", true) == 0)
                            vers = FileVersionInfo.GetVersionInfo(f.FullName).FileVersion;
                        list.Add(new DateiInfo(fileName, f.Length, f.LastWriteTimeUtc, vers));
                    }
                }
                return list;
            }
            else return null;
        }
        #endregion

        #region VersInfo ablesen
        /// <summary>
        /// A missing file, a missing Files table or a missing column yields null; an empty table
        /// gives an empty list.
        /// </summary>
        public static List<DateiInfo> VersInfoAblesen(string versInfoFilePfad)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ds.ReadXml(versInfoFilePfad, XmlReadMode.ReadSchema);
                    List<DateiInfo> di = new List<DateiInfo>();

                    foreach (DataRow fileDR in ds.Tables[FilesTableName].Rows)
                    {
                        di.Add(new DateiInfo(fileDR));
                    }
                    return di;
                }
                catch (Exception) { }
            }
            return null;
        }
        #endregion

        #region others
        public static string[] GibFileNamen(IEnumerable<DateiInfo> dateiInfos)
        {
            List<string> fileNames = new List<string>();
            foreach (var dif in dateiInfos)
            {
                fileNames.Add(dif.FileName);
            }
            return fileNames.ToArray();
        }

        public static string[] GibUrls(SettingsInfo settInfo, IEnumerable<DateiInfo> dateiInfos)
        {
            List<string> urlList = new List<string>();
            foreach (var dif in dateiInfos)
            {
                urlList.Add(SM_Libr.GibFileURL(settInfo, dif.FileName));
            }
            return urlList.ToArray();
        }
        #endregion
    }
}
