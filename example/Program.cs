/*
 * Overlays two fixed range lists, then publishes the folder in the first argument to the update
 * folder in the second and updates the install folder in the third from it. Publishing packs one
 * .supd archive per file and writes Version.sbinfo. Updating downloads that file to a temp folder,
 * unpacks the files reported as newer, deletes dropped ones and keeps the downloaded info as the
 * installed one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using Ixlavio.Isokorb.Berechnung;
using VelvaVel;

namespace Example
{
    /// <summary>
    /// Beispiel: Example.exe ANWENDUNG UPDATE INSTALLIERT
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // Berechnung: zwei Bereichslisten überlagern
            Bereich[] liste1 = { new Bereich(0, 2), new Bereich(2, 4) };
            Bereich[] liste2 = { new Bereich(0, 3), new Bereich(3, 4) };
            // Borders: list 1 gives 0, 2, 4 (the second start equals the previous end and is
            // dropped), and list 2 gives 0, 3, 4. Sorted, 0, 0, 2, 3, 4, 4 yields the pieces 0-0,
            // 0-2, 2-3, 3-4 and 4-4.
            foreach (var stueck in BereichUberl.GibUeberlagerten(liste1, liste2, 0.0001))
                Console.WriteLine("Stück: " + stueck.L_Anf + " - " + stueck.L_End);

            // Fewer than three arguments throw IndexOutOfRangeException here.
            string appDir = Path.GetFullPath(args[0]), updDir = Path.GetFullPath(args[1]), instDir = Path.GetFullPath(args[2]);

            // Veröffentlichen: ein .supd-Archiv je Datei und Version.sbinfo im Update-Ordner
            var appFiles = DateiInfo.OrdnerAblesen(appDir);
            foreach (var di in appFiles)
                Zip_Lib.PackeFiles(Path.Combine(updDir, SM_Libr.GibZipFileName(di)), appDir, SM_Libr.GibFullFilePath(appDir, di));
            var settings = new SettingsInfo(new Uri(updDir).AbsoluteUri, "", "");
            VersInfo.GibDataSet(DateiInfo.GibTableFiles(appFiles), null, SettingsInfo.GibTableSettings(settings))
                .WriteXml(Path.Combine(updDir, SM_Libr.LocVersInfoFileNam), XmlWriteMode.WriteSchema);

            // Aktualisieren: neue Version.sbinfo laden und mit dem installierten Ordner vergleichen
            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string netVersInfo = Path.Combine(tempDir, SM_Libr.LocVersInfoFileNam);
            string locVersInfo = Path.Combine(instDir, SM_Libr.LocVersInfoFileNam);
            // Created first so that OrdnerAblesen, which returns null for a missing folder, yields
            // a list on a first install.
            Directory.CreateDirectory(instDir);
            using (var wc = new WebClient())
            {
                // Synchronous (false) because the downloaded file is read right after the call.
                SM_Libr.Herunterladen(wc, new Uri(Path.Combine(updDir, SM_Libr.LocVersInfoFileNam)).AbsoluteUri, netVersInfo, false);
                var netList = DateiInfo.VersInfoAblesen(netVersInfo);
                // A missing or unreadable local Version.sbinfo reads as null, so a first install
                // starts from an empty list.
                var locList = DateiInfo.VersInfoAblesen(locVersInfo) ?? new List<DateiInfo>();
                var dirList = DateiInfo.OrdnerAblesen(instDir);
                var netSettings = SettingsInfo.SettingsInfoAblesen(netVersInfo);

                foreach (var di in SM_Libr.GibNeuereFiles(netList, dirList))
                {
                    string zip = Path.Combine(tempDir, SM_Libr.GibZipFileName(di));
                    SM_Libr.Herunterladen(wc, SM_Libr.GibFileURL(netSettings, di.FileName), zip, false);
                    Zip_Lib.EntpackeFiles(zip, instDir);
                    Console.WriteLine("aktualisiert: " + di.FileName);
                }
                foreach (var di in SM_Libr.GibLoeschFiles(netList, locList, dirList))
                {
                    File.Delete(SM_Libr.GibFullFilePath(instDir, di));
                    Console.WriteLine("gelöscht: " + di.FileName);
                }
            }
            // Copied only after all files are updated and deleted, so the next run compares
            // against the version now installed.
            File.Copy(netVersInfo, locVersInfo, true);
            Directory.Delete(tempDir, true);
        }
    }
}
