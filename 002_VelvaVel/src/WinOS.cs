/*
 * Maps the running Windows version to an enum value and a readable name. getOS checks the platform
 * family first and then the major/minor version pair. getOSString calls getOS and appends the
 * service-pack text, falling back to the runtime's own version string for any value it has no case
 * for.
 */
using System;

namespace VelvaVel
{
    /// <summary>
    /// Diese Klasse bietet Zugriff auf die OS-Version des Aktuellen Betriebssystems
    /// 
    /// Die grundlegende Ergebnisse folgen der seite:
    /// http://www.geektutor.com/tutorial/what-windows-os-version/
    /// </summary>
    public static class WinOS
    {
        /// <summary>
        /// Unknown is the first member, so it is also the enum's default value.
        /// </summary>
        public enum WinOSVer
        {
            Unknown,
            Win95,
            Win98,
            WinME,
            WinNT4,
            Win2000,
            WinXP,
            Win2003,
            WinVista2008,
            Win7,
            Win8,
            Win81,
        }

        public static WinOS.WinOSVer getOS()
        {
            var os = Environment.OSVersion.Version;
            PlatformID os_plattform = Environment.OSVersion.Platform;

            // The platform check is needed because major 4, minor 0 appears in both families:
            // Win32Windows gives Win95, while Win32NT gives WinNT4.
            if (os_plattform == PlatformID.Win32Windows)
            {
                if (os.Major == 4 && os.Minor == 0) { return WinOS.WinOSVer.Win95; }
                if (os.Major == 4 && os.Minor == 10) { return WinOS.WinOSVer.Win98; }
                if (os.Major == 4 && os.Minor == 90) { return WinOS.WinOSVer.WinME; }
            }
            if (os_plattform == PlatformID.Win32NT)
            {
                if (os.Major == 4 && os.Minor == 0) { return WinOS.WinOSVer.WinNT4; }
                if (os.Major == 5 && os.Minor == 0) { return WinOS.WinOSVer.Win2000; }
                if (os.Major == 5 && os.Minor == 1) { return WinOS.WinOSVer.WinXP; }
                if (os.Major == 5 && os.Minor == 2) { return WinOS.WinOSVer.Win2003; }
                if (os.Major == 6 && os.Minor == 0) { return WinOS.WinOSVer.WinVista2008; }
                if (os.Major == 6 && os.Minor == 1) { return WinOS.WinOSVer.Win7; }
                if (os.Major == 6 && os.Minor == 2) { return WinOS.WinOSVer.Win8; }
                if (os.Major == 6 && os.Minor == 3) { return WinOS.WinOSVer.Win81; }
            }
            // Reached for any other platform or version pair, for example 10.0 or 6.4.
            return WinOS.WinOSVer.Unknown;
        }

        public static String getOSString()
        {
            WinOS.WinOSVer ver = WinOS.getOS();
            // When no service pack is installed this is empty, so the name keeps only its trailing
            // space, as in "Windows XP ".
            string service = Environment.OSVersion.ServicePack;
            switch (ver)
            {
                case WinOS.WinOSVer.Win98: return "Windows 98 " + service;
                case WinOS.WinOSVer.WinME: return "Windows ME " + service;
                case WinOS.WinOSVer.WinNT4: return "Windows NT4 " + service;
                case WinOS.WinOSVer.Win2000: return "Windows 2000 " + service;
                case WinOS.WinOSVer.WinXP: return "Windows XP " + service;
                case WinOS.WinOSVer.Win2003: return "Windows Server 2003 " + service;
                case WinOS.WinOSVer.WinVista2008: return "Windows Vista/Windows Server 2008  " + service;
                case WinOS.WinOSVer.Win7: return "Windows 7 " + service;
                case WinOS.WinOSVer.Win8: return "Windows 8" + service;
                case WinOS.WinOSVer.Win81: return "Windows 8.1" + service;
                // Win95 has no case of its own, so it falls here together with Unknown and gets
                // the runtime's full version string.
                default: return Environment.OSVersion.VersionString;
            }
        }
    }
}
