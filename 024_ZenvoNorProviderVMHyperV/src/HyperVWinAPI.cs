using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-V ホストの共有（管理共有・SMB データストア）へアクセスするための Win32 API です。
    /// </summary>
    internal static class HyperVWinAPI
    {
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9;
        private const int LOGON32_PROVIDER_WINNT50 = 3;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool GetDiskFreeSpaceEx(string directoryName, out ulong freeBytesAvailable, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes);

        /// <summary>
        /// ホストへの WMI 接続と同じアカウントで、ネットワークアクセスを偽装します（Dispose で元に戻ります）。
        /// </summary>
        internal static WindowsImpersonationContext ImpersonateUser(HyperVScope scope)
        {
            string user = HyperVScope.GetUserID(scope.Manager);
            string domain = null;
            int sep = user == null ? -1 : user.IndexOf('\\');
            if (sep >= 0)
            {
                domain = user.Substring(0, sep);
                user = user.Substring(sep + 1);
            }
            IntPtr token;
            if (!LogonUser(user, domain ?? scope.Hostname, ZenvoNor.Encoding.Decode(scope.Manager.Password), LOGON32_LOGON_NEW_CREDENTIALS, LOGON32_PROVIDER_WINNT50, out token))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            try
            {
                using (WindowsIdentity identity = new WindowsIdentity(token))
                {
                    return identity.Impersonate();
                }
            }
            finally
            {
                CloseHandle(token);
            }
        }

        /// <summary>
        /// 共有フォルダ（ISO データストア）の容量と空き容量を読みます。
        /// </summary>
        internal static void UpdateVolumeInfo(ref VolumeInfo info)
        {
            ulong free, total, totalFree;
            if (!GetDiskFreeSpaceEx(info.Name, out free, out total, out totalFree))
            {
                Logger.Debug.Log("Failed to get free space of {0}: {1}", info.Name, Marshal.GetLastWin32Error());
                return;
            }
            info.TotalSizeByte = total;
            info.FreespaceByte = free;
        }
    }
}
