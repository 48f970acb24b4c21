/*
 * Decides which files to fetch or delete by comparing DateiInfo lists, and maps file names to
 * download URLs and local paths. The list routines match entries by file name ignoring case and
 * remove each matched pair from working copies, so an entry on either side pairs with at most one
 * on the other and the callers' lists stay unchanged. GibLoeschFiles chains three of them to find
 * files to remove locally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Net;

namespace VelvaVel
{
    public static class SM_Libr
    {
        public const string ZIP_UPD_EXT = ".supd";
        public const string URLBase = "https://updates.example/Software";

        /// <summary>
        /// fileName incl. Path
        /// </summary>
        public static void Herunterladen(WebClient wc, string url, string fileName, bool asynchr)
        {
            // The target folder is created first so the downloaded file can be written there.
            string dir = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            Uri uri = new Uri(url);
            // The no-cache policy sends every request to the server instead of serving a cached
            // copy.
            wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            // In async mode the file path doubles as the user token passed back in the completion
            // event.
            if (asynchr) wc.DownloadFileAsync(uri, fileName, fileName);
            else wc.DownloadFile(uri, fileName);
        }

        /// <summary>
        /// Keeps each new entry that has no name match among the old ones or is strictly newer than
        /// its match. New a.dll 1.2 against old 1.1 stays; equal versions, or the same day without
        /// versions, drop out. Null NeueList gives null; null AlteList returns a copy of NeueList.
        /// </summary>
        public static List<DateiInfo> GibNeuereFiles(List<DateiInfo> NeueList, List<DateiInfo> AlteList)
        {
            if (NeueList != null)
            {
                var NL = new List<DateiInfo>(NeueList);

                if (AlteList != null)
                {
                    var AL = new List<DateiInfo>(AlteList);

                    for (int i = 0; i < NL.Count; i++)
                    {
                        for (int j = 0; j < AL.Count; j++)
                        {
                            if (string.Compare(NL[i].FileName, AL[j].FileName, true) == 0)
                            {
                                if (NL[i] <= AL[j])
                                {
                                    NL.RemoveAt(i);
                                    // Steps back so the entry shifted into index i by the removal
                                    // is examined next.
                                    i--;
                                }
                                AL.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
                return NL;
            }
            else return null;
        }
        /// <summary>
        /// Returns basis entries without a name match; since matches are consumed, two basis
        /// entries of one name need two matches. Null basisList gives null; null vergleichList
        /// returns a full copy.
        /// </summary>
        public static List<DateiInfo> GibNichtVorhandene(List<DateiInfo> basisList, List<DateiInfo> vergleichList)
        {
            if (basisList != null)
            {
                var NL = new List<DateiInfo>(basisList);

                if (vergleichList != null)
                {
                    var VL = new List<DateiInfo>(vergleichList);

                    for (int i = 0; i < NL.Count; i++)
                    {
                        for (int j = 0; j < VL.Count; j++)
                        {
                            if (string.Compare(NL[i].FileName, VL[j].FileName, true) == 0)
                            {
                                NL.RemoveAt(i); i--;
                                VL.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
                return NL;
            }
            else return null;
        }
        /// <summary>
        /// Returns the basis objects that have a name match; null if either list is null.
        /// </summary>
        public static List<DateiInfo> GibGemeinsame(List<DateiInfo> basisList, List<DateiInfo> vergleichList)
        {
            if (basisList != null && vergleichList != null)
            {
                var BL = new List<DateiInfo>(basisList);
                var VL = new List<DateiInfo>(vergleichList);
                List<DateiInfo> gemeinsame = new List<DateiInfo>();

                for (int i = 0; i < BL.Count; i++)
                {
                    for (int j = 0; j < VL.Count; j++)
                    {
                        if (string.Compare(BL[i].FileName, VL[j].FileName, true) == 0)
                        {
                            gemeinsame.Add(BL[i]);
                            BL.RemoveAt(i); i--;
                            VL.RemoveAt(j);
                            break;
                        }
                    }
                }
                return gemeinsame;
            }
            else return null;
        }
        /// <summary>
        /// ermittelt die Files, die im lokalen Ordner gelöscht werden müssen
        /// </summary>
        public static List<DateiInfo> GibLoeschFiles(List<DateiInfo> VersNetList, List<DateiInfo> VersLocList, List<DateiInfo> LocDirList)
        {
            // Steps: recorded entries missing from the server list; those present on disk, as disk
            // entries; those newer on disk than recorded; finally the disk entries minus the newer
            // ones. A recorded a.dll 1.0 gone from the server is deleted if the disk copy is 1.0
            // and kept if it is 1.1. A null local record or folder list yields null.
            var nichtVorhandeneV = GibNichtVorhandene(VersLocList, VersNetList);
            var gemeinsameD = GibGemeinsame(LocDirList, nichtVorhandeneV);
            var neuereFiles = GibNeuereFiles(gemeinsameD, nichtVorhandeneV);
            var loeschFiles = GibNichtVorhandene(gemeinsameD, neuereFiles);
            return loeschFiles;
        }

        /// <summary>
        /// Adds a slash only when FilesURL lacks one, then appends the archive name; FilesURL must
        /// not be null.
        /// </summary>
        public static string GibFileURL(SettingsInfo settingsInfo, string dateiInfoFileName)
        {
            var url = settingsInfo.FilesURL;
            if (!settingsInfo.FilesURL.EndsWith("/")) url += "/";
            url += GibZipFileName(dateiInfoFileName);
            return url;
        }

        public static string GibZipFileName(string fileName)
        {
            // Flattens the relative path into one name: sub\a.dll becomes sub_a.dll.supd on
            // Windows.
            return fileName.Replace(Path.DirectorySeparatorChar, '_') + ZIP_UPD_EXT;
        }
        public static string GibZipFileName(DateiInfo dateiInfo)
        {
            return GibZipFileName(dateiInfo.FileName);
        }
        /// <summary>
        /// Throws ArgumentException when the resolved path leaves applicationDir: C:\App with
        /// ..\x.dll resolves to C:\x.dll, which lacks the C:\App\ prefix. The unresolved
        /// concatenation is returned.
        /// </summary>
        public static string GibFullFilePath(string applicationDir, string fileName)
        {
            if (!applicationDir.EndsWith(Path.DirectorySeparatorChar.ToString())) applicationDir += Path.DirectorySeparatorChar;
            string fullFilePath = applicationDir + fileName;
            string basisPfad = Path.GetFullPath(applicationDir);
            if (!Path.GetFullPath(fullFilePath).StartsWith(basisPfad, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("File name leads outside the application folder: " + fileName, "fileName");
            return fullFilePath;
        }
        public static string GibFullFilePath(string applicationDir, DateiInfo dateiInfo)
        {
            return GibFullFilePath(applicationDir, dateiInfo.FileName);
        }

        #region Hauptroutinen
        /// <summary>
        /// Name of the version info file that OrdnerAblesen leaves out of folder scans.
        /// </summary>
        public const string LocVersInfoFileNam = "Version.sbinfo";
        #endregion

    }
}
