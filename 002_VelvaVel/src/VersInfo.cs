/*
 * Combines the Files, Pages and Settings tables into one DataSet named VersionInfo, and has a pair
 * of routines that write and read one DateiInfo with XmlSerializer at a fixed path.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.IO;

namespace VelvaVel
{
    public static class VersInfo
    {
        public static void testsetxmldat()
        {
            DateiInfo di1 = new DateiInfo("Testname", 1234, new System.DateTime(2000, 1, 1), "1.0");
            XmlSerializer s = new XmlSerializer(typeof(DateiInfo));
            FileStream aFile = new FileStream(@"c:\datinfo.xml", FileMode.Create);
            s.Serialize(aFile, di1);
            aFile.Close();
        }
        /// <summary>
        /// Reads back the file testsetxmldat writes.
        /// </summary>
        private static DateiInfo testgetxmldat()
        {
            XmlSerializer s = new XmlSerializer(typeof(DateiInfo));
            var aFile = new StreamReader(@"c:\datinfo.xml");
            DateiInfo data = (DateiInfo)(s.Deserialize(aFile));
            aFile.Close();
            return data;
        }

        /// <summary>
        /// Skips null tables; a table already in another DataSet cannot be added.
        /// </summary>
        public static DataSet GibDataSet(DataTable fileTable, DataTable pagesTable, DataTable settingsTable)
        {
            DataSet ds = new DataSet("VersionInfo");

            if (fileTable != null) ds.Tables.Add(fileTable);
            if (pagesTable != null) ds.Tables.Add(pagesTable);
            if (settingsTable != null) ds.Tables.Add(settingsTable);

            return ds;
        }
    }
}
