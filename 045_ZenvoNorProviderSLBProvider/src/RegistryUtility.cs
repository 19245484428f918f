/*
 * Reads provider settings from one key under HKLM: the response timeout, the NIC from which the
 * virtual IP address is read, and the polling interval. Each setting has a built-in default. Every
 * getter opens the key, reads one value and closes it. The getter falls back to its default when
 * the key is absent: OpenSubKey then returns null, GetValue throws, and the empty catch keeps the
 * default. It also falls back when the stored value has a different type than the cast expects.
 */
namespace ZenvoNor.Provider.SLBProvider
{
    using Microsoft.Win32;

    /// <summary>
    /// レジストリ情報クラス
    /// </summary>
    public static class RegistryUtility
    {
        /// <summary>
        /// レジストリキー
        /// </summary>
        private const string REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\NetworkProvider\SSH";
        
        /// <summary>
        /// タイムアウトレジストリ名
        /// </summary>
        private const string REGISTRY_RESPONSETIMEOUT = "ResponseTimeOut";
        
        /// <summary>
        /// InterSecVMロードバランサ（仮想IPアドレス取得先NIC）用レジストリ名
        /// </summary>
        private const string REGISTRY_VIPCONFIGDEVICE = "VIPConfigDevice";

        /// <summary>
        /// ポーリング間隔用レジストリ名
        /// </summary>
        private const string REGISTRY_READPOLLINGTIME = "ReadPollingTime";

        /// <summary>
        /// デフォルトタイムアウト(秒)の値
        /// </summary>
        private const int TIMEOUT = 60;

        /// <summary>
        /// デフォルトInterSecVMロードバランサの仮想IPアドレス取得先NIC(OS上の物理NIC名)
        /// </summary>
        private const string DEVICE = "eth0";

        /// <summary>
        /// デフォルトポーリング間隔(ms)
        /// </summary>
        private const int POLLINGTIME = 1000;

        /// <summary>
        /// タイムアウト時間を取得する
        /// </summary>
        /// <returns>タイムアウト時間(ms)</returns>
        public static int GetResposeTimeOut()
        {
            int timeOut = TIMEOUT;
            try
            {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                {
                    // The stored value is in seconds. A string-typed value fails the int cast and
                    // leaves the 60-second default.
                    timeOut = (int)reg.GetValue(REGISTRY_RESPONSETIMEOUT, TIMEOUT);
                    reg.Close();
                }
            }
            catch
            {
                // 指定されたパスが見つからない場合は既定値
            }

            // Converts seconds to milliseconds by multiplying with POLLINGTIME (1000). The default
            // 60 gives 60000, and a stored 30 gives 30000. The conversion applies to the default
            // as well.
            return timeOut * POLLINGTIME;
        }

        /// <summary>
        /// InterSecVMロードバランサの仮想IPアドレス取得先NIC(OS上の物理NIC名)のレジストリ値を取得する
        /// </summary>
        /// <returns>レジストリ値</returns>
        public static string GetVirtualIPConfigDevice()
        {
            string cfgDevice = DEVICE;
            try
            {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                {
                    // A missing value, or one that is not a string, leaves "eth0".
                    cfgDevice = (string)reg.GetValue(REGISTRY_VIPCONFIGDEVICE, DEVICE);
                    reg.Close();
                }
            }
            catch
            {
            }

            return cfgDevice;
        }

        /// <summary>
        /// ポーリング間隔(ms)の取得
        /// </summary>
        /// <returns>レジストリ値</returns>
        public static int GetPollingTime()
        {
            int pollingTime = POLLINGTIME;
            try
            {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
                {
                    // Unlike the timeout, this value is returned as stored, in milliseconds,
                    // without conversion. The default is 1000.
                    pollingTime = (int)reg.GetValue(REGISTRY_READPOLLINGTIME, POLLINGTIME);
                    reg.Close();
                }
            }
            catch
            {
            }

            return pollingTime;
        }
    }
}
