using System;
using System.IO;
using System.Reflection;

namespace VelvaVel
{
    public class Resource_Lib
    {
        public Stream getFile(string resourceName, string Path)
        {
            object o = Properties.Resources.ResourceManager.GetObject(resourceName);

            byte[] b = (byte[])o;

            FileStream fs = new FileStream(Path, FileMode.Create, FileAccess.ReadWrite);

            if (b != null) fs.Write(b, 0, b.Length);
            fs.Close();
            return fs;
        }

        public string[] getNames()
        {
            Type myType = this.GetType();
            Assembly myAssy = Assembly.GetAssembly(myType);
            return myAssy.GetManifestResourceNames();
        }
    }
}
