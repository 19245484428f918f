/*
 * Loads the NetApp provider settings from the HKLM registry key in REGISTRY_PATH_NETAPP the first
 * time the class is touched, for example when the ONTAP constructor reads TransportType or
 * RequestTimeout. The static constructor fills the read-only request timeout, transport,
 * DNS-collection mode and IP list, then calls Reload. Reload is the only part that can run again,
 * and it refreshes just the shared-volume default flag. A missing key or any exception leaves the
 * defaults in place, so callers never see a registry failure.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Net;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// レジストリから取得する環境データを扱います
    /// </summary>
    internal static class EnvironmentData
    {
        /// <summary>
        /// レジストリ キー
        /// </summary>
        private const string REGISTRY_PATH_NETAPP = @"Software\CALTETIX\PVM\Provider\Storage\NetApp";

        /// <summary>
        /// CollectDNS
        /// </summary>
        internal enum CollectDNS
        {
            /// <summary>
            /// The registry value is matched against these numeric values, 0, 1 and 2, in
            /// declaration order.
            /// </summary>
            None,
            Defined,
            All
        }

        /* XML-RPC / ONTAPI */
        private const string KEY_REQUESTTIMEOUT = "RequestTimeout";     // 要求タイムアウト
        /// <summary>
        /// Null means the key has no RequestTimeout value, and ONTAP.Initialize then leaves the
        /// NaServer timeout untouched.
        /// </summary>
        public static readonly Int32? RequestTimeout = null;            // DWORD
        private const string KEY_TRANSPORTTYPE = "TransportType";       // 接続プロトコル
        public static readonly AccountProtocolType TransportType = AccountProtocolType.HTTPS;    // 接続プロトコル
        private const string KEY_COLLECTDNS = "CollectDNS";             // export pathの解決をDNSに委譲するか等
        public static readonly CollectDNS CollectDns = CollectDNS.None;
        private const string KEY_DEFINEDIP = "DefinedIP";               // 解決する IP (CollectDNS が Defined の場合)
        public static readonly List<IPAddress> DefinedIPList = new List<IPAddress>();

        #region Constructor

        static EnvironmentData()
        {
            // Everything in this block shares one empty catch, so a value that fails to convert
            // stops the reading of the values after it, and those keep their defaults.
            try {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_NETAPP)) {
                    if (regKey == null) {
                        return;
                    }

                    object value;
                    value = regKey.GetValue(KEY_REQUESTTIMEOUT);
                    if (value != null) {
                        RequestTimeout = Convert.ToInt32(value);
                    }

                    // The stored string must match an AccountProtocolType member name exactly,
                    // since Enum.IsDefined on a string is case-sensitive; a missing or unknown
                    // name keeps HTTPS.
                    value = regKey.GetValue(KEY_TRANSPORTTYPE, AccountProtocolType.HTTPS.ToString());
                    if (value != null && Enum.IsDefined(typeof(AccountProtocolType), value)) {
                        TransportType = (AccountProtocolType)Enum.Parse(typeof(AccountProtocolType), (string)value);
                    }

                    value = regKey.GetValue(KEY_COLLECTDNS);
                    if (value != null && Enum.IsDefined(typeof(CollectDNS), value)) {
                        CollectDns = (CollectDNS)value;
                    }

                    if (CollectDns == CollectDNS.Defined) {
                        value = regKey.GetValue(KEY_DEFINEDIP);
                        if (!string.IsNullOrEmpty((string)value)) {
                            foreach (string ipstr in ((string)value).Split(",".ToCharArray(),
								StringSplitOptions.RemoveEmptyEntries)) {
								IPAddress ip;
                                if (IPAddress.TryParse(ipstr.Trim(), out ip)) {
                                    DefinedIPList.Add (ip);
                                }
                            }
                        }
                    }
                }
            } catch {
            }

            // Runs even when the key is missing or the block above threw, so the shared flag is
            // also initialised on first use.
            Reload();
        }

        #endregion Constructor

        /// <summary>
        /// 設定情報の再読み込みを行います
        /// </summary>
        public static void Reload()
        {
            try{
                using (RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_NETAPP)) {
                    if (regKey != null) {
                        int value = 1;
                        // A missing value falls back to 1, so only an explicit 0 turns the flag
                        // off; if the key itself is absent, the current flag value is kept.
                        NetAppUtility.TryGetValue(regKey, StorageUtility.KEY_DEFAULT_DISKVOLUME_SHARED_FLAG, 1, out value);
                        if (value == 0) {
                            defaultDiskVolumeSharedFlag = false;
                        } else {
                            defaultDiskVolumeSharedFlag = true;
                        }
                    }
                } 
            }catch {
            }
        }
        
        private static bool defaultDiskVolumeSharedFlag = true;

        /// <summary>
        /// DefaultDiskVolumeSharedFlag
        /// </summary>
        public static bool DefaultDiskVolumeSharedFlag
        {
            get
            {
                return defaultDiskVolumeSharedFlag;
            }
        }
    }
}
