using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using NUnit.Framework;

namespace VelvaVel
{
    [TestFixture]
    public class VelvaVelTESTS
    {
        string dir, app;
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
            File.Copy(typeof(DateiInfo).Assembly.Location, Path.Combine(app, "a.dll"));
            File.WriteAllText(Path.Combine(app, "bin", "b.txt"), "Inhalt b");
            File.WriteAllText(Path.Combine(app, ".versteckt"), "x");
            File.WriteAllText(Path.Combine(app, SM_Libr.LocVersInfoFileNam), "x");
        }

        [TearDown]
        public void OrdnerLoeschen()
        {
            Directory.Delete(dir, true);
        }

        string[] Dateien()
        {
            return new[] { Path.Combine(app, "a.dll"), Path.Combine(app, "bin", "b.txt") };
        }

        [Test]
        public void OrdnerAblesen()
        {
            var list = DateiInfo.OrdnerAblesen(app).OrderBy(d => d.FileName).ToList();

            Assert.AreEqual(new[] { "a.dll", "bin" + sep + "b.txt" }, DateiInfo.GibFileNamen(list));
            Assert.AreEqual(new FileInfo(Dateien()[0]).Length, list[0].FileSize);
            Assert.AreEqual(8, list[1].FileSize);
            Assert.AreEqual(new Version(1, 0, 0, 0), list[0].FileVersion);
            Assert.IsNull(list[1].FileVersion);
            Assert.IsNull(DateiInfo.OrdnerAblesen(Path.Combine(dir, "fehlt")));
        }

        [Test]
        public void PackenUndEntpacken()
        {
            string zip = Path.Combine(dir, "upd", "alle.supd");
            Zip_Lib.PackeFiles(zip, app, Dateien());
            Assert.AreEqual(new[] { "a.dll", "bin/b.txt" }, Zip_Lib.GetFileList(zip));

            string einzeln = Path.Combine(dir, "einzeln", "b.txt");
            Zip_Lib.SaveFile(zip, "bin/b.txt", einzeln);
            Assert.AreEqual("Inhalt b", File.ReadAllText(einzeln));
            var zeit = File.GetLastWriteTimeUtc(Dateien()[1]);
            Assert.That(File.GetLastWriteTimeUtc(einzeln), Is.EqualTo(zeit).Within(TimeSpan.FromSeconds(2)));

            string ziel = Path.Combine(dir, "ziel");
            var gespeichert = Zip_Lib.EntpackeFiles(zip, ziel);
            Assert.AreEqual(2, gespeichert.Length);
            Assert.AreEqual(File.ReadAllBytes(Dateien()[0]), File.ReadAllBytes(Path.Combine(ziel, "a.dll")));
            Assert.AreEqual("Inhalt b", File.ReadAllText(Path.Combine(ziel, "bin", "b.txt")));

            Zip_Lib.EntryInfo inf = null;
            Assert.Throws<Exception>(() => Zip_Lib.GetBytes(zip, "fehlt.txt", ref inf));

            string boese = Path.Combine(dir, "boese.supd");
            using (var zos = new ZipOutputStream(File.Create(boese)))
            {
                zos.PutNextEntry(new ZipEntry("../x.txt"));
                zos.Write(new byte[] { 1 }, 0, 1);
            }
            Assert.Throws<Exception>(() => Zip_Lib.EntpackeFiles(boese, ziel));
            Assert.IsFalse(File.Exists(Path.Combine(dir, "x.txt")));
        }

        [Test]
        public void NamenUndPfade()
        {
            Assert.AreEqual("bin_b.txt.supd", SM_Libr.GibZipFileName("bin" + sep + "b.txt"));
            Assert.AreEqual(Path.Combine(app, "bin", "b.txt"), SM_Libr.GibFullFilePath(app, "bin" + sep + "b.txt"));
            Assert.Throws<ArgumentException>(() => SM_Libr.GibFullFilePath(app, ".." + sep + "x.txt"));
        }
    }
}
