/*
 * Reads the Pages table of a version-info XML file into PageInfo objects, each pairing a culture
 * name with an HTML link.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace VelvaVel
{
    public class PageInfo
    {
        /// <summary>
        /// Static column definitions named like those the constructor reads; as shared instances
        /// each can belong to only one DataTable.
        /// </summary>
        internal static DataColumn dcCultureInfo = new DataColumn("CultureInfo", typeof(string));
        internal static DataColumn dcHTMLLink = new DataColumn("HTMLLink", typeof(string));

        public string CultureInfo { get; private set; }
        public string HTMLLink { get; private set; }
        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so missing values become "" rather
        /// than null; an absent column throws.
        /// </summary>
        public PageInfo(DataRow pagesDR)
        {
            if (pagesDR != null)
            {
                CultureInfo = Convert.ToString(pagesDR["CultureInfo"]);
                HTMLLink = Convert.ToString(pagesDR["HTMLLink"]);
            }
        }

        /// <summary>
        /// Returns null when the file does not exist or reading fails, including when it has no
        /// Pages table.
        /// </summary>
        public static List<PageInfo> PageInfoAblesen(string versInfofilePfad)
        {
            if (File.Exists(versInfofilePfad))
            {
                using (DataSet ds = new DataSet())
                {
                    try
                    {
                        List<PageInfo> pages = new List<PageInfo>();
                        ds.ReadXml(versInfofilePfad, XmlReadMode.ReadSchema);

                        foreach (DataRow pagesDR in ds.Tables["Pages"].Rows)
                        {
                            pages.Add(new PageInfo(pagesDR));
                        }
                        return pages;
                    }
                    catch (Exception) { }
                }
            }
            return null;
        }
    }
}
