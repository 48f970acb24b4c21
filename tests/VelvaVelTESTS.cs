/*
 * NUnit tests of the VelvaVel update library, each run against a fresh random temp folder that
 * SetUp fills and TearDown deletes. They check reading a folder into file infos, packing and
 * unpacking .supd archives, building names, paths and URLs, and writing and reading
 * Version.sbinfo. They also check choosing files to update or delete, downloading, embedded
 * resources and OS detection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using NUnit.Framework;

namespace VelvaVel
{
    [TestFixture]
    public class VelvaVelTESTS
    {
        /// <summary>
        /// dir is the per-test temp root and app its application subfolder; SetUp sets both anew
        /// before every test.
        /// </summary>
        string dir, app;
        /// <summary>
        /// Names inside DateiInfo use the platform separator while archive entries use '/', so
        /// expected names are built with sep.
        /// </summary>
        static readonly char sep = Path.DirectorySeparatorChar;

        /// <summary>
        /// Anwendungsordner: a.dll oben, bin/b.txt im Unterordner, eine versteckte Datei und Version.sbinfo
        /// </summary>
        [SetUp]
        public void OrdnerAnlegen()
        {
            dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            app = Path.Combine(dir, "app");
            Directory.CreateDirectory(Path.Combine(app, "bin"));
            // The library's own assembly gives a file with a version number, which the tests
            // expect to be 1.0.0.0.
            File.Copy(typeof(DateiInfo).Assembly.Location, Path.Combine(app, "a.dll"));
            File.WriteAllText(Path.Combine(app, "bin", "b.txt"), "Inhalt b");
            // The hidden file and Version.sbinfo must not appear in OrdnerAblesen's result; the
            // "x" content also serves as a broken version info file.
            File.WriteAllText(Path.Combine(app, ".versteckt"), "x");
            File.WriteAllText(Path.Combine(app, SM_Libr.LocVersInfoFileNam), "x");
        }

        [TearDown]
        public void OrdnerLoeschen()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The two files the library is expected to report, in name order.
        /// </summary>
        string[] Dateien()
        {
            return new[] { Path.Combine(app, "a.dll"), Path.Combine(app, "bin", "b.txt") };
        }

        [Test]
        public void OrdnerAblesen()
        {
            // Sorted so the test does not rely on the order OrdnerAblesen returns.
            var list = DateiInfo.OrdnerAblesen(app).OrderBy(d => d.FileName).ToList();

            Assert.AreEqual(new[] { "a.dll", "bin" + sep + "b.txt" }, DateiInfo.GibFileNamen(list));
            Assert.AreEqual(new FileInfo(Dateien()[0]).Length, list[0].FileSize);
            // "Inhalt b" is stored as 8 bytes, since File.WriteAllText writes UTF-8 without a byte
            // order mark.
            Assert.AreEqual(8, list[1].FileSize);
            Assert.AreEqual(new Version(1, 0, 0, 0), list[0].FileVersion);
            Assert.IsNull(list[1].FileVersion);
            // A missing folder yields null, not an empty list.
            Assert.IsNull(DateiInfo.OrdnerAblesen(Path.Combine(dir, "fehlt")));
        }

        [Test]
        public void PackenUndEntpacken()
        {
            // The upd folder does not exist yet; PackeFiles is expected to create it.
            string zip = Path.Combine(dir, "upd", "alle.supd");
            Zip_Lib.PackeFiles(zip, app, Dateien());
            Assert.AreEqual(new[] { "a.dll", "bin/b.txt" }, Zip_Lib.GetFileList(zip));

            string einzeln = Path.Combine(dir, "einzeln", "b.txt");
            Zip_Lib.SaveFile(zip, "bin/b.txt", einzeln);
            Assert.AreEqual("Inhalt b", File.ReadAllText(einzeln));
            var zeit = File.GetLastWriteTimeUtc(Dateien()[1]);
            // Zip entries store times with two-second resolution, hence the tolerance.
            Assert.That(File.GetLastWriteTimeUtc(einzeln), Is.EqualTo(zeit).Within(TimeSpan.FromSeconds(2)));

            string ziel = Path.Combine(dir, "ziel");
            var gespeichert = Zip_Lib.EntpackeFiles(zip, ziel);
            Assert.AreEqual(2, gespeichert.Length);
            Assert.AreEqual(File.ReadAllBytes(Dateien()[0]), File.ReadAllBytes(Path.Combine(ziel, "a.dll")));
            Assert.AreEqual("Inhalt b", File.ReadAllText(Path.Combine(ziel, "bin", "b.txt")));

            Zip_Lib.EntryInfo inf = null;
            // Assert.Throws demands exactly Exception, not a derived type, for an entry that is
            // not in the archive.
            Assert.Throws<Exception>(() => Zip_Lib.GetBytes(zip, "fehlt.txt", ref inf));

            string boese = Path.Combine(dir, "boese.supd");
            using (var zos = new ZipOutputStream(File.Create(boese)))
            {
                // An entry that climbs out of the target folder must make EntpackeFiles throw and
                // leave no file beside ziel.
                zos.PutNextEntry(new ZipEntry("../x.txt"));
                zos.Write(new byte[] { 1 }, 0, 1);
            }
            Assert.Throws<Exception>(() => Zip_Lib.EntpackeFiles(boese, ziel));
            Assert.IsFalse(File.Exists(Path.Combine(dir, "x.txt")));

            // Verzeichniseinträge werden als Ordner angelegt
            string mitOrdner = Path.Combine(dir, "ordner.supd");
            using (var zos = new ZipOutputStream(File.Create(mitOrdner)))
            {
                zos.PutNextEntry(new ZipEntry("leer/"));
                zos.PutNextEntry(new ZipEntry("bin/b.txt"));
                zos.Write(new byte[] { 1 }, 0, 1);
            }
            // The directory entry creates a folder but is not counted among the returned saved
            // files.
            Assert.AreEqual(new[] { Path.Combine(ziel, "bin", "b.txt") }, Zip_Lib.EntpackeFiles(mitOrdner, ziel));
            Assert.IsTrue(Directory.Exists(Path.Combine(ziel, "leer")));

            // Dateiname ohne Ordner wird im aktuellen Ordner gespeichert
            string cwd = Directory.GetCurrentDirectory();
            // A target name without a folder is resolved against the current directory, so that
            // directory is switched to dir and restored afterwards.
            Directory.SetCurrentDirectory(dir);
            Zip_Lib.SaveFile(zip, "bin/b.txt", "b.txt");
            Directory.SetCurrentDirectory(cwd);
            Assert.AreEqual("Inhalt b", File.ReadAllText(Path.Combine(dir, "b.txt")));
        }

        [Test]
        public void NamenUndPfade()
        {
            // The path separator becomes an underscore and ".supd" is appended.
            Assert.AreEqual("bin_b.txt.supd", SM_Libr.GibZipFileName("bin" + sep + "b.txt"));
            Assert.AreEqual(Path.Combine(app, "bin", "b.txt"), SM_Libr.GibFullFilePath(app, "bin" + sep + "b.txt"));
            // A relative path leading outside the base folder is refused.
            Assert.Throws<ArgumentException>(() => SM_Libr.GibFullFilePath(app, ".." + sep + "x.txt"));
        }

        [Test]
        public void VersInfoSchreibenUndLesen()
        {
            var files = DateiInfo.OrdnerAblesen(app);
            var pages = new DataTable("Pages");
            pages.Columns.Add("CultureInfo");
            pages.Columns.Add("HTMLLink");
            pages.Rows.Add("de-DE", "de.html");
            pages.Rows.Add("en-US", "en.html");
            // The arguments are FilesURL, UpdaterFileName and StartFile, as the assertion on s
            // shows.
            var settings = new SettingsInfo("file:///upd", "Updater.exe", "App.exe");
            string pfad = Path.Combine(dir, SM_Libr.LocVersInfoFileNam);
            VersInfo.GibDataSet(DateiInfo.GibTableFiles(files), pages, SettingsInfo.GibTableSettings(settings))
                .WriteXml(pfad, XmlWriteMode.WriteSchema);

            // Reading back must keep the order, sizes and versions of the written file table.
            var gelesen = DateiInfo.VersInfoAblesen(pfad);
            Assert.AreEqual(DateiInfo.GibFileNamen(files), DateiInfo.GibFileNamen(gelesen));
            Assert.AreEqual(files.Select(f => f.FileSize), gelesen.Select(f => f.FileSize));
            Assert.AreEqual(files.Select(f => f.FileVersion), gelesen.Select(f => f.FileVersion));
            var s = SettingsInfo.SettingsInfoAblesen(pfad);
            Assert.AreEqual(new[] { "file:///upd", "Updater.exe", "App.exe" }, new[] { s.FilesURL, s.UpdaterFileName, s.StartFile });
            var p = PageInfo.PageInfoAblesen(pfad);
            Assert.AreEqual(new[] { "de-DE", "de.html", "en-US", "en.html" }, new[] { p[0].CultureInfo, p[0].HTMLLink, p[1].CultureInfo, p[1].HTMLLink });

            // fehlende und kaputte Datei (Version.sbinfo im Anwendungsordner enthält "x")
            foreach (var falsch in new[] { Path.Combine(dir, "fehlt.sbinfo"), Path.Combine(app, SM_Libr.LocVersInfoFileNam) })
            {
                // Both a missing and an unparsable file make all three readers return null rather
                // than throw.
                Assert.IsNull(DateiInfo.VersInfoAblesen(falsch));
                Assert.IsNull(SettingsInfo.SettingsInfoAblesen(falsch));
                Assert.IsNull(PageInfo.PageInfoAblesen(falsch));
            }
        }

        [Test]
        public void NeuereUndLoeschFiles()
        {
            var tag = new DateTime(2026, 1, 1);
            var alt = new List<DateiInfo> {
                new DateiInfo("hoeher.dll", 1, tag, "1.0"), new DateiInfo("gleich.dll", 1, tag, "2.0"),
                new DateiInfo("datum.dll", 1, tag, null), new DateiInfo("alt.txt", 1, tag, null) };
            var neu = new List<DateiInfo> {
                new DateiInfo("hoeher.dll", 1, tag.AddDays(-1), "1.1"), new DateiInfo("gleich.dll", 1, tag.AddDays(1), "2.0"),
                new DateiInfo("datum.dll", 1, tag.AddDays(1), "1.0"), new DateiInfo("alt.txt", 1, tag, null) };
            // hoeher.dll counts as newer through its higher version despite an older date, and
            // gleich.dll does not with an equal version despite a newer date. datum.dll,
            // unversioned before, counts with a version and a newer date, while alt.txt is
            // unchanged and does not.
            Assert.AreEqual(new[] { "hoeher.dll", "datum.dll" }, DateiInfo.GibFileNamen(SM_Libr.GibNeuereFiles(neu, alt)));

            var versNet = new List<DateiInfo> { new DateiInfo("bleibt.txt", 1, tag, null) };
            var versLoc = new List<DateiInfo> {
                new DateiInfo("bleibt.txt", 1, tag, null), new DateiInfo("weg.txt", 1, tag, null), new DateiInfo("geaendert.txt", 1, tag, null) };
            var locDir = new List<DateiInfo> {
                new DateiInfo("bleibt.txt", 1, tag, null), new DateiInfo("weg.txt", 1, tag, null), new DateiInfo("geaendert.txt", 1, tag.AddDays(1), null) };
            // Only weg.txt is deleted, since it is in the local but not the new version info and
            // is unchanged in the folder. geaendert.txt has a different date in the folder and is
            // kept, and bleibt.txt stays in the new version.
            Assert.AreEqual(new[] { "weg.txt" }, DateiInfo.GibFileNamen(SM_Libr.GibLoeschFiles(versNet, versLoc, locDir)));
        }

        [Test]
        public void Urls()
        {
            var files = new List<DateiInfo> { new DateiInfo("bin" + sep + "b.txt", 1, DateTime.Now, null) };
            // With or without a trailing slash, the base URL is joined to the archive name with
            // exactly one slash.
            foreach (var url in new[] { "file:///upd", "file:///upd/" })
            {
                var settings = new SettingsInfo(url, null, null);
                Assert.AreEqual("file:///upd/a.dll.supd", SM_Libr.GibFileURL(settings, "a.dll"));
                Assert.AreEqual(new[] { "file:///upd/bin_b.txt.supd" }, DateiInfo.GibUrls(settings, files));
            }
        }

        [Test]
        public void Herunterladen()
        {
            // A file URI to a local file lets the download run without a network.
            string url = new Uri(Dateien()[1]).AbsoluteUri;
            string ziel = Path.Combine(dir, "sync", "b.txt");
            // With false, the call returns only after the file is written.
            using (var wc = new WebClient()) SM_Libr.Herunterladen(wc, url, ziel, false);
            Assert.AreEqual("Inhalt b", File.ReadAllText(ziel));

            string zielAsync = Path.Combine(dir, "async", "b.txt");
            using (var wc = new WebClient())
            using (var fertig = new ManualResetEventSlim())
            {
                AsyncCompletedEventArgs ergebnis = null;
                // The handler is attached before the call, since with true Herunterladen returns
                // at once and the result arrives through DownloadFileCompleted; Wait gives up
                // after ten seconds.
                wc.DownloadFileCompleted += (o, e) => { ergebnis = e; fertig.Set(); };
                SM_Libr.Herunterladen(wc, url, zielAsync, true);
                Assert.IsTrue(fertig.Wait(10000));
                Assert.IsNull(ergebnis.Error);
            }
            Assert.AreEqual("Inhalt b", File.ReadAllText(zielAsync));
        }

        [Test]
        public void Ressourcen()
        {
            var rl = new Resource_Lib();
            CollectionAssert.Contains(rl.getNames(), "VelvaVel.Properties.Resources.resources");
            // The embedded Platzhalter resource is compared with its source file, four levels
            // above the test directory.
            string platzhalter = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "..", "..", "002_VelvaVel", "Resources", "Platzhalter.bin");
            string ziel = Path.Combine(dir, "p.bin");
            rl.getFile("Platzhalter", ziel);
            Assert.AreEqual(File.ReadAllBytes(platzhalter), File.ReadAllBytes(ziel));
            // An unknown resource name still writes the target, leaving it empty.
            rl.getFile("Unbekannt", ziel);
            Assert.AreEqual(0, new FileInfo(ziel).Length);
        }

        [Test]
        public void Betriebssystem()
        {
            // The test expects getOS to report Unknown on the machine it runs on.
            Assert.AreEqual(WinOS.WinOSVer.Unknown, WinOS.getOS());
            Assert.AreEqual(Environment.OSVersion.VersionString, WinOS.getOSString());
        }
    }
}
