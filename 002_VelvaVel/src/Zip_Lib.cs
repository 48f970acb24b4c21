using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace VelvaVel
{
    /// <summary>
    /// 
    /// Initial ist die ZipLibary nur bis .net 4.0 definiert
    /// Installation: ICSharpCode.SharpZipLib 
    /// http://www.icsharpcode.net/opensource/sharpziplib/#download
    /// </summary>
    public static class Zip_Lib
    {
        /// <summary>
        /// Carries the entry's timestamp from the archive to SaveFile, so the extracted file keeps
        /// its archived modification date.
        /// </summary>
        public class EntryInfo
        {
            public DateTime DateTime { get; set; }
        }


        /// <summary>
        /// erzeugt aus einem Stream ein Byte Array 
        /// </summary>
        /// <param name="zipStream">Der Eingangsstream der komprimiert ist</param>
        /// <param name="searchFileName">ist der gesuchte Dateiname mit "\" im Pfad</param>
        /// <param name="outEntryInfo">Informationsblock wie Datum usw</param>
        /// <returns>Byte[]</returns>
        public static byte[] GetBytes(Stream zipStream, String searchFileName, ref EntryInfo outEntryInfo)
        {
            ZipInputStream zipIn = new ZipInputStream(zipStream);

            ZipEntry entry;

            while ((entry = zipIn.GetNextEntry()) != null)
            {
                // Names are compared ignoring case, exactly as stored in the archive. The first
                // matching entry wins.
                if (String.Compare(entry.Name, searchFileName, true) == 0)
                {
                    outEntryInfo = new EntryInfo { DateTime = entry.DateTime };
                    // The buffer is sized to the current entry's uncompressed size as reported by
                    // ZipInputStream.Length.
                    byte[] ba = new byte[zipIn.Length];
                    StreamUtils.ReadFully(zipIn, ba);
                    zipIn.Close();
                    return ba;
                }
            }
            // Reached only when no entry matches. In that case outEntryInfo is left unchanged.
            zipIn.Close();
            throw new Exception("Datei: " + searchFileName + " könnte nicht gefunden werden");
        }

        /// <summary>
        /// erzeugt aus einem Stream ein Byte Array 
        /// </summary>
        /// <param name="zipFullPath">vollständiger Pfad und Dateiname</param>
        /// <param name="searchFileName">ist der gesuchte Dateiname mit "\" im Pfad</param>
        /// <param name="outEntryInfo">Informationsblock wie Datum usw</param>
        /// <returns>Byte[]</returns>
        public static byte[] GetBytes(String zipFullPath, String searchFileName, ref EntryInfo outEntryInfo)
        {
            if (File.Exists(zipFullPath))
            {
                Stream s = File.OpenRead(zipFullPath);

                return GetBytes(s, searchFileName, ref outEntryInfo);
            }
            else { throw new Exception("Datei: " + searchFileName + " in " + Path.GetFileName(zipFullPath) + " könnte nicht gefunden werden"); }
        }

        /// <summary>
        /// liest die Liste der Dateien im Archiv aus
        /// </summary>
        public static String[] GetFileList(Stream zipStream)
        {
            // Returns every entry name in archive order, directory entries included.
            ZipInputStream zipIn = new ZipInputStream(zipStream);
            List<string> ss = new List<String>();

            ZipEntry entry;
            while ((entry = zipIn.GetNextEntry()) != null)
            {
                ss.Add(entry.Name);
            }
            return ss.ToArray();
        }

        /// <summary>
        /// liest die Liste der Dateien im Archiv aus
        /// </summary>
        /// <param name="zipFullPath">File Info mit Pfad</param>
        public static String[] GetFileList(String zipFullPath)
        {
            using (Stream s = File.OpenRead(zipFullPath)) return GetFileList(s);
        }

        /// <summary>
        /// entpackt die Datei mit dem gegebenen Namen
        /// </summary>
        static public void SaveFile(String zipFullPath, String searchFileName, String saveFullPath)
        {
            // GetBytes fills Inf. If the entry is missing, it throws before anything is written.
            EntryInfo Inf = null;
            byte[] b = Zip_Lib.GetBytes(zipFullPath, searchFileName, ref Inf);

            Zip_Lib.SaveFile(b, saveFullPath, Inf);
        }

        /// <summary>
        /// speichert die Datei und stellt dabei das Änderungsdatum wieder her.
        /// </summary>
        /// <param name="data">binäre Daten die gespeichert werden</param>
        /// <param name="saveFullPath">Dateiname incl. Pfad</param>
        /// <param name="entryInfo">Eigenschaften wie Datum usw</param>
        static public void SaveFile(byte[] data, string saveFullPath, EntryInfo entryInfo)
        {
            // The directory is created before the file name is checked, so it exists even if the
            // save then throws.
            string dir = Path.GetDirectoryName(saveFullPath);
            if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            { Directory.CreateDirectory(dir); }

            string saveFile = Path.GetFileName(saveFullPath);

            // A path ending in a backslash has an empty file name and is rejected.
            if ((data != null) && (saveFile != ""))
            {
                // FileMode.Create overwrites an existing file of the same name.
                FileStream fs = new FileStream(saveFullPath, FileMode.Create, FileAccess.ReadWrite);
                fs.Write(data, 0, data.Length);
                fs.Close();

                FileInfo fi = new FileInfo(saveFullPath);
                // The timestamp is set only after the stream is closed, because writing would
                // otherwise update it again. The entry time is assigned as UTC.
                fi.LastWriteTimeUtc = entryInfo.DateTime;
            }
            else throw new Exception("Die Datei " + saveFullPath + " könnte nicht gespeichert werden");
        }


        /// <summary>
        /// Entpackt alle Dateien aus einem ZIP-Archiv 
        /// </summary>
        /// <param name="zipFullPath">Dateiname incl. Pfad der zum Entpacken zu verwenden ist</param>
        /// <param name="saveFolder">Zielordner wo entpackt wird</param>
        static public string[] EntpackeFiles(string zipFullPath, string saveFolder)
        {
            // Extracts every entry below saveFolder and returns the written paths in archive
            // order.
            FileStream fsLocal = File.OpenRead(zipFullPath);

            ZipInputStream zipIn = new ZipInputStream(fsLocal);
            List<string> savedFiles = new List<String>();

            // The trailing separator keeps a sibling folder from matching the prefix. For example,
            // "C:\out" gives "C:\out\", so "C:\out2\a" fails the check and so does "../x.txt",
            // which resolves to "C:\x.txt".
            string baseFull = Path.GetFullPath(saveFolder + Path.DirectorySeparatorChar);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString())) baseFull += Path.DirectorySeparatorChar;

            ZipEntry entry;

            while ((entry = zipIn.GetNextEntry()) != null)
            {
                byte[] ba = new byte[zipIn.Length];
                StreamUtils.ReadFully(zipIn, ba);

                string fn = saveFolder + Path.DirectorySeparatorChar + entry.Name.Replace('/', Path.DirectorySeparatorChar);
                // Ignores case, as Windows paths do.
                if (!Path.GetFullPath(fn).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                {
                    // Files extracted before the offending entry remain on disk.
                    zipIn.Close();
                    throw new Exception("Die Datei " + entry.Name + " liegt außerhalb des Zielordners " + saveFolder);
                }
                // A directory entry has no data; its folder is created and nothing is saved.
                if (entry.IsDirectory) { Directory.CreateDirectory(fn); continue; }
                EntryInfo info = new EntryInfo { DateTime = entry.DateTime };

                SaveFile(ba, fn, info);
                savedFiles.Add(fn);
            }
            zipIn.Close();
            return savedFiles.ToArray();
        }

        /// <summary>
        /// 
        /// 
        /// Packt einzelne Files in ein Zip-File
        /// 
        /// 
        /// </summary>
        /// <param name="ZipFileName">Name und Pfad des Zielfiles</param>
        /// <param name="AbzugDir">Gemeinsamer Basispfad der die Struktur beschreibt</param>
        /// <param name="InputFiles">Auflistung der Dateien</param>
        static public void PackeFiles(String ZipFileName, String AbzugDir, params String[] InputFiles)
        {
            // Entry names are the input paths with AbzugDir removed. An empty InputFiles gives an
            // empty archive.
            string relPath = null;
            //Dateien in ZIP packen
            string targetDir = Path.GetDirectoryName(ZipFileName);
            if (!String.IsNullOrEmpty(targetDir) && (!Directory.Exists(targetDir)))
                Directory.CreateDirectory(targetDir);

            // fsOut ist ein Outputstream in den Archivdatei(en) geschrieben werden.
            FileStream fsOut = new FileStream(ZipFileName, FileMode.Create);

            // ZIP-Archivierer initialisieren
            ZipOutputStream zipStream = new ZipOutputStream(fsOut);
            // 6 is a middle setting on the 0–9 range.
            zipStream.SetLevel(6); // 0-9, 9 == highest

            ZipEntry entry = null;

            // Datei einlesen und in den ZIP-Output-Stream schreiben
            // buffer for writing file-data
            byte[] buff = new byte[4096];
            int sizeRead = 0;
            FileStream fsInput = null;

            for (int i = 0; i < InputFiles.Length; i++)
            {
                // Without the trailing separator, relative names would start with it. For
                // example, "C:\build" and "C:\build\bin\a.dll" give "bin\a.dll".
                if (!AbzugDir.EndsWith(Path.DirectorySeparatorChar.ToString())) AbzugDir += Path.DirectorySeparatorChar;

                // Replace is case-sensitive and removes every occurrence. A file outside AbzugDir
                // keeps its full path as its entry name.
                relPath = InputFiles[i].Replace(AbzugDir, "");

                entry = new ZipEntry(relPath);
                // set the modification time to the file's last write time
                FileInfo fi = new FileInfo(InputFiles[i]);
                // Stored as UTC to match SaveFile, which restores it as UTC.
                entry.DateTime = fi.LastWriteTimeUtc;
                zipStream.PutNextEntry(entry);

                // open next stream to read
                fsInput = new FileStream(InputFiles[i], FileMode.Open, FileAccess.Read, FileShare.Read);

                // Loops until Read returns 0. The last pass writes zero bytes.
                do
                {
                    // read some bytes from fsInput ...
                    sizeRead = fsInput.Read(buff, 0, buff.Length);
                    // ... and save it to ZIP
                    zipStream.Write(buff, 0, sizeRead);
                } while (sizeRead > 0);


                fsInput.Close();
            }

            // Stream schließen
            zipStream.Finish();
            // Finish writes the archive directory, so it must run before the streams are closed.
            zipStream.Close();
            fsOut.Close();
        }
    }
}
