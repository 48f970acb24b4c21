/*
 * Helpers for building a delete list in two steps, keeping only the highest-versioned of several
 * files, reading an updater link and a page link, reading file dates and versions, and writing a
 * table to XML. The delete list first collects recorded entries not older than their disk copies,
 * then drops those still listed on the server. Name matching ignores case and consumes matched
 * entries as in SM_Libr.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Globalization;

namespace VelvaVel
{
    class SM_LibrAlt
    {
        #region löschen
        /// <summary>
        /// Collects recorded entries whose disk copy, matched by name, is not newer (loc &gt;=
        /// dir); entries without a disk match are left out.
        /// </summary>
        private static List<DateiInfo> GibLoeschFreiFiles(List<DateiInfo> VersLocList, List<DateiInfo> DirList)
        {
            List<DateiInfo> locList = new List<DateiInfo>(VersLocList);
            List<DateiInfo> dirList = new List<DateiInfo>(DirList);
            List<DateiInfo> del = new List<DateiInfo>();
            for (int i = 0; i < locList.Count; i++)
            {
                for (int j = 0; j < dirList.Count; j++)
                {
                    if (string.Compare(locList[i].FileName, dirList[j].FileName, true) == 0)
                    {
                        if (locList[i] >= dirList[j]) { del.Add(locList[i]); }
                        locList.RemoveAt(i); i--;
                        dirList.RemoveAt(j); j--;
                        break;
                    }
                }
            }
            return del;
        }
        /// <summary>
        /// Removes from the candidates every entry whose name still appears in the server list.
        /// </summary>
        private static List<DateiInfo> GibLoeschFiles(List<DateiInfo> LoeschFreiList, List<DateiInfo> VersNetList)
        {
            List<DateiInfo> locList = new List<DateiInfo>(LoeschFreiList);
            List<DateiInfo> netList = new List<DateiInfo>(VersNetList);
            for (int i = 0; i < locList.Count; i++)
            {
                for (int j = 0; j < netList.Count; j++)
                {
                    if (string.Compare(locList[i].FileName, netList[j].FileName, true) == 0)
                    {
                        locList.RemoveAt(i); i--;
                        netList.RemoveAt(j);
                        break;
                    }
                }
            }
            return locList;
        }
        /// <summary>
        /// Returns null unless all three lists are given.
        /// </summary>
        public static List<DateiInfo> GibLoeschFiles(List<DateiInfo> VersNetList, List<DateiInfo> VersLocList, List<DateiInfo> DirList)
        {
            if (VersNetList != null && VersLocList != null && DirList != null)
            {
                var loeschFreiList = GibLoeschFreiFiles(VersLocList, DirList);
                return GibLoeschFiles(loeschFreiList, VersNetList);
            }
            else return null;
        }
        #endregion

        /// <summary>
        /// Keeps one file of the array and deletes the rest from disk: a later file with an equal
        /// or higher version replaces the kept one, which is deleted, and a lower one is deleted.
        /// For versions 1.0, 2.0, 1.5 the first and third are deleted and the second returned. An
        /// empty array deletes nothing and returns null.
        /// </summary>
        private static FileInfo ALTDateienBereinigen(FileInfo[] fileInfos)
        {
            Version vers = null;
            FileInfo newFileInfo = null;
            if (fileInfos.Length > 0)
            {
                newFileInfo = fileInfos[0];
                vers = ALTVersionAblesen(newFileInfo.FullName);
            }
            for (int i = 1; i < fileInfos.Length; i++)
            {
                var deleteFI = fileInfos[i];
                Version v = ALTVersionAblesen(deleteFI.FullName);
                if (v >= vers)
                {
                    if (newFileInfo != null)
                    {
                        File.Delete(newFileInfo.FullName);
                        newFileInfo = deleteFI;
                    }
                    vers = v;
                }
                else
                {
                    File.Delete(deleteFI.FullName);
                }
            }
            return newFileInfo;
        }

        #region unwichtig

        /// <summary>
        /// Matches the file-name part of aktSprachDat against each culture name case-sensitively;
        /// without a match it falls back to the first page, and to null for an empty list.
        /// </summary>
        private static string ALTGetCurrPageLink(string aktSprachDat, List<PageInfo> pageList)
        {
            string CIname = Path.GetFileName(aktSprachDat);

            foreach (var pageInfo in pageList)
            {
                if (pageInfo.CultureInfo == CIname) return pageInfo.HTMLLink;
            }
            if (pageList.Count > 0) return pageList[0].HTMLLink;
            return null;
        }
        #endregion

        /// <summary>
        /// Returns the Link of the first Updater row; read errors are shown in a message box and
        /// give null, as does a missing or empty table.
        /// </summary>
        private static string ALTUpdaterLinkAblesen(string versInfofilePfad)
        {
            using (DataSet ds = new DataSet())
            {
                try
                {
                    ds.ReadXml(versInfofilePfad, XmlReadMode.ReadSchema);
                    DataTable dt = ds.Tables["Updater"];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return Convert.ToString(dt.Rows[0]["Link"]);
                    }
                }
                catch (Exception e2)
                {
                    MessageBox.Show(e2.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns local creation time, not the UTC write time OrdnerAblesen records.
        /// </summary>
        private static DateTime ALTDatumAblesen(string fileNamPfad)
        {
            FileInfo fi = new FileInfo(fileNamPfad);
            return fi.CreationTime;
        }

        /// <summary>
        /// Uses the version resource when present; otherwise parses the file's first line as a
        /// version, giving null if that fails.
        /// </summary>
        private static Version ALTVersionAblesen(string fileNamPfad)
        {
            Version vers = null;
            FileVersionInfo fvInfo = FileVersionInfo.GetVersionInfo(fileNamPfad);
            if (fvInfo.FileVersion != null)
            {
                vers = new Version(fvInfo.FileVersion);
            }
            else
            {
                try
                {
                    using (StreamReader sr = new StreamReader(fileNamPfad))
                    {
                        vers = new Version(sr.ReadLine());
                    }
                }
                catch (Exception)
                {
                    vers = null;
                }
            }
            return vers;
        }
        /// <summary>
        /// The table must not already belong to another DataSet; the XML is written without its
        /// schema.
        /// </summary>
        private static void ALTsaveDS(string path, DataTable dt)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            ds.WriteXml(path);
        }
    }
}
