/*
 * Copies a byte-array resource out to a file and lists the assembly's embedded resource names.
 */
using System;
using System.IO;
using System.Reflection;

namespace VelvaVel
{
    public class Resource_Lib
    {
        /// <summary>
        /// Overwrites any file at Path; when the resource is absent, b is null and an empty file is
        /// left.
        /// </summary>
        public Stream getFile(string resourceName, string Path)
        {
            byte[] b = (byte[])Properties.Resources.ResourceManager.GetObject(resourceName);

            FileStream fs = new FileStream(Path, FileMode.Create, FileAccess.ReadWrite);

            if (b != null) fs.Write(b, 0, b.Length);
            fs.Close();
            return fs;
        }

        public string[] getNames()
        {
            return Assembly.GetAssembly(GetType()).GetManifestResourceNames();
        }
    }
}
