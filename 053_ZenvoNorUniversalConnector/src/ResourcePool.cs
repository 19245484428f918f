using System;
using System.Net;
using Microsoft.Win32;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// リソースプールモニタリング情報
    /// </summary>
    internal class ResourcePool
    {
        /// <summary>
        /// リソースプールモニタリング情報レジストリパス
        /// </summary>
        private const string REGISTRY_PATH_RESOURCEPOOL
            = @"Software\CALTETIX\PVM\SysmonPerf\ResourcePool";

        /// <summary>
        /// 機能有効フラグのキー
        /// </summary>
        private const string KEY_ENABLE = "Enable";

        /// <summary>
        /// 監視プロファイル名のキー
        /// </summary>
        private const string KEY_MONITORING_PROFILE_NAME = "MonitoringProfileName";

        /// <summary>
        /// システムモニタリングの管理サーバの取得先ホストのIPアドレスのキー
        /// </summary>
        private const string KEY_SYSMON_SERVER_IP = "SysmonServerIP";

        /// <summary>
        /// システムモニタリングの管理サーバのポートのキー
        /// </summary>
        private const string KEY_SYSMON_SERVER_PORT = "SysmonServerPort";

        /// <summary>
        /// システムモニタリングの管理サーバのデフォルトのポート番号
        /// </summary>
        private const int DEFAULT_SYSMON_SERVER_PORT = 26200;

        /// <summary>
        /// システムモニタリングの管理サーバのポートのデフォルトのIPアドレス
        /// </summary>
        private const string DEFAULT_SYSMON_SERVER_IP = "127.0.0.1";

        /// <summary>
        /// 機能が有効の場合にはtrue。無効の場合にはfalse
        /// </summary>
        public bool Enable { get; private set; }

        /// <summary>
        /// リソースプールに適用する監視プロファイル名
        /// </summary>
        public string MonitoringProfileName { get; private set; }

        /// <summary>
        /// システムモニタリングの管理サーバの取得先ホストのIPアドレス
        /// IPアドレスとして設定できない場合は127.0.0.1が取得できる
        /// </summary>
        public IPAddress SysmonServerIP { get; private set; }

        /// <summary>
        /// システムモニタリングの管理サーバのポート番号
        /// </summary>
        public int SysmonServerPort { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResourcePool()
        {
            // These defaults remain in effect when ReadRegistryValue is never called or fails
            // before reaching a value.
            Enable = false;
            MonitoringProfileName = string.Empty;
            SysmonServerIP = IPAddress.Parse(DEFAULT_SYSMON_SERVER_IP);
            SysmonServerPort = DEFAULT_SYSMON_SERVER_PORT;
        }

        /// <summary>
        /// システムモニタリング情報をレジストリから取得
        /// </summary>
        public void ReadRegistryValue()
        {
            try
            {
                // OpenSubKey opens the key read-only, and the using block closes it on every path.
                using(RegistryKey registry = Registry.LocalMachine
                    .OpenSubKey(REGISTRY_PATH_RESOURCEPOOL))
                {
                    if (registry == null)
                    {
                        Enable = false;
                    }

                    // Enable is read first, so a failure on a later value resets it to false
                    // through the catch, while the profile name and IP already read are kept. A
                    // DWORD 1 converts to true; a string value must be "True" or "False", or the
                    // conversion throws.
                    Enable = Convert.ToBoolean(registry.GetValue(KEY_ENABLE, false));

                    MonitoringProfileName = Convert.ToString(
                        registry.GetValue(KEY_MONITORING_PROFILE_NAME, string.Empty));

                    IPAddress ip;
                    SysmonServerIP = IPAddress.TryParse(
                        Convert.ToString(registry.GetValue(
                            KEY_SYSMON_SERVER_IP, DEFAULT_SYSMON_SERVER_IP)), out ip) ? ip
                        : IPAddress.Parse(DEFAULT_SYSMON_SERVER_IP);

                    // A non-numeric port throws here, and the catch then sets Enable to false.
                    SysmonServerPort = Convert.ToInt32(registry.GetValue(
                          KEY_SYSMON_SERVER_PORT, DEFAULT_SYSMON_SERVER_PORT));
                }
            }
            catch
            {
                // Every exception is swallowed. Only Enable is reset; the other properties keep
                // their last values.
                Enable = false;
            }
        }
    }  // end of class
}
