using System;
using System.Reflection;

namespace ZenvoNor.Gui.Models
{
    /// <summary>
    /// The running system as the consoles check it: Windows version and service pack, and the
    /// version of a library they show in their About dialog.
    /// </summary>
    public static class SystemInfo
    {
        private static Version OsVersion
        {
            get { return Environment.OSVersion.Version; }
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static bool IsWindowsXP
        {
            get { return IsWindows && OsVersion.Major == 5 && OsVersion.Minor >= 1; }
        }

        public static bool IsWindowsVistaOrLater
        {
            get { return IsWindows && OsVersion.Major >= 6; }
        }

        public static bool IsWindows7OrLater
        {
            get { return IsWindows && (OsVersion.Major > 6 || (OsVersion.Major == 6 && OsVersion.Minor >= 1)); }
        }

        public static bool IsWindows8_1OrLater
        {
            get { return IsWindows && (OsVersion.Major > 6 || (OsVersion.Major == 6 && OsVersion.Minor >= 3)); }
        }

        public static int ServicePackLevel
        {
            get { return Environment.OSVersion.Version.MajorRevision; }
        }

        public static Version GetAssemblyVersion(Type type)
        {
            return Assembly.GetAssembly(type).GetName().Version;
        }
    }
}
