/*
 * Holds the download base URL, updater file name and start file, and converts them to and from the
 * one-row Settings table of a version-info XML file.
 */
using System;
using System.Data;

namespace VelvaVel
{
    public class SettingsInfo
    {
        internal const string SettingsTableName = "Settings";
        /// <summary>
        /// The updater file name is stored under the column named UpdaterURL.
        /// </summary>
        internal static string dCUpdaterURLName = "UpdaterURL";
        internal static string dCFilesURLName = "FilesURL";
        internal static string dCStartFile = "StartFile";

        internal static DataTable GetDataTable()
        {
            DataTable dt = new DataTable(SettingsTableName);
            dt.Columns.Add(new DataColumn(dCUpdaterURLName, typeof(string)));
            dt.Columns.Add(new DataColumn(dCFilesURLName, typeof(string)));
            dt.Columns.Add(new DataColumn(dCStartFile, typeof(string)));
            return dt;
        }

        public string UpdaterFileName { get; set; }
        public string FilesURL { get; set; }
        public string StartFile { get; set; }

        /// <summary>
        /// Parameter order differs from column order: the files URL comes first.
        /// </summary>
        public SettingsInfo(string filesURL, string updaterFileName, string startFile)
        {
            FilesURL = filesURL;
            UpdaterFileName = updaterFileName;
            StartFile = startFile;
        }
        /// <summary>
        /// A value is taken only when the cell is a string, so DBNull leaves the property null; a
        /// missing column throws.
        /// </summary>
        public SettingsInfo(DataRow dr)
        {
            if (dr != null)
            {
                if (dr[dCUpdaterURLName] is string) UpdaterFileName = Convert.ToString(dr[dCUpdaterURLName], DateiInfo.ci);
                if (dr[dCFilesURLName] is string) FilesURL = Convert.ToString(dr[dCFilesURLName], DateiInfo.ci);
                if (dr[dCStartFile] is string) StartFile = Convert.ToString(dr[dCStartFile], DateiInfo.ci);
            }
        }
        /// <summary>
        /// Builds a single-row table from sinfo, which must not be null.
        /// </summary>
        public static DataTable GibTableSettings(SettingsInfo sinfo)
        {
            DataTable dt = GetDataTable();
            DataRow dr = dt.NewRow();
            dr[dCUpdaterURLName] = sinfo.UpdaterFileName;
            dr[dCFilesURLName] = sinfo.FilesURL;
            dr[dCStartFile] = sinfo.StartFile;
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// Returns null unless the Settings table has exactly one row; a missing file or table also
        /// gives null.
        /// </summary>
        public static SettingsInfo SettingsInfoAblesen(string versInfofilePfad)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ds.ReadXml(versInfofilePfad, XmlReadMode.ReadSchema);
                    if (ds.Tables[SettingsTableName].Rows.Count == 1)
                        return new SettingsInfo(ds.Tables[SettingsTableName].Rows[0]);
                }
                catch (Exception) { }
            }
            return null;
        }
    }
}
