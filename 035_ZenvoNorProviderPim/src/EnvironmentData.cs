/*
 * Loads the Pim provider's polling, retry and timeout settings once, in the static constructor,
 * from two subkeys under HKEY_LOCAL_MACHINE, and exposes them as static readonly fields that keep
 * their initializers when a subkey is absent. The shared provider subkey is read first because its
 * polling interval feeds the power-cycle wait computed from the Pim subkey. Timeouts and the
 * session retry interval are read in seconds and scaled to milliseconds, with zero on a timeout
 * standing for its built-in default, while the retry counts are stored as read. An exception in
 * either block is caught and ignored, so reading settings never stops type initialization.
 */
using Microsoft.Win32;
namespace ZenvoNor.Provider.Pim
{
    /// <summary>レジストリから各値を設定する</summary>
    internal static class EnvironmentData
    {
        /// <summary>A registory for provider common settings.</summary>
        private const string REGISTRY_PATH = @"Software\CALTETIX\PVM\Provider";

        /// <summary>An item of registory for watching.</summary>
        private const string KEY_WATCH_INTERVAL = "PollingInterval";

        /// <summary>A registory for Pim.dll settings.</summary>
        private const string REGISTRY_PATH_PIM = @"Software\CALTETIX\PVM\Provider\Pim";

        /// <summary>Pingのリトライ回数のレジストリのKey名</summary>
        private const string KEY_PING_RETRY = "RmcpPingRetry";

        /// <summary>PingのタイムアウトのレジストリのKey名</summary>
        private const string KEY_PING_TIMEOUT = "RmcpPingTimeout";

        /// <summary>コマンド送信のリトライ回数のレジストリのKey名</summary>
        private const string KEY_COMMAND_RETRY = "CommandRetry";

        /// <summary>セッションリトライ回数のレジストリのKey名</summary>
        private const string KEY_SESSION_RETRY = "SessionRetry";

        /// <summary>セッションリトライ時のInterval値のレジストリのKey名</summary>
        private const string KEY_SESSION_INTERVAL = "SessionRetryInterval";

        /// <summary>AssistSignalの発生から、電源が切れるまでの待ち時間のレジストリのKey名(3の倍数指定）</summary>
        private const string KEY_PCYCLE_ASSIST = "PowerCycleIntervalAssist";

        /// <summary>機種マッチング有効/無効のレジストリのKey名</summary>
        private const string KEY_MACHINE_MATCH = "MachineMatching";

        /// <summary>電源投入待ちタイムアウトのレジストリのKey名</summary>
        private const string KEY_POWER_ON_TIMEOUT = "PowerOnTimeout";

        /// <summary>電源切断待ちタイムアウトのレジストリのKey名</summary>
        private const string KEY_POWER_OFF_TIMEOUT = "PowerOffTimeout";

        /// <summary>パワーサイクル待ちタイムアウトのレジストリのKey名</summary>
        private const string KEY_POWER_CYCLE_TIMEOUT = "PowerCycleTimeout";

        /// <summary>シャットダウン待ちタイムアウトのレジストリのKey名</summary>
        private const string KEY_SHUTDOWN_TIMEOUT = "ShutdownTimeout";

        /// <summary>SEL・SDRクリアの待ちタイムアウトのレジストリのKey名</summary>
        private const string KEY_CLEAR_SEL_TIMEOUT = "ClearSELTimeout";

        /// <summary>Pingのリトライ回数</summary>
        public static readonly int RmcpPingRetry = 1;

        /// <summary>Pingのタイムアウト</summary>
        public static readonly int RmcpPingTimeout = 5000;

        /// <summary>コマンド送信のリトライ回数</summary>
        public static readonly int CommandRetry = 1;

        /// <summary>セッションリトライ回数</summary>
        public static readonly int SessionRetry = 2;

        /// <summary>セッションリトライ時のInterval値</summary>
        public static readonly int SessionRetryInterval = 1000;

        /// <summary>機種マッチング有効/無効</summary>
        public static readonly bool DoMachineMatching = true;

        /// <summary>電源投入待ちのタイムアウト値</summary>
        public static readonly int PowerOnTimeout = 180000;

        /// <summary>電源切断待ちのタイムアウト値</summary>
        public static readonly int PowerOffTimeout = 180000;

        /// <summary>AssistSignalの発生から、電源が切れるまでの待ち時間（3の倍数指定）</summary>
        public static readonly int PowerCycleInterval = 10;

        /// <summary>パワーサイクル待ちのタイムアウト値</summary>
        public static readonly int PowerCycleTimeout = 360000;

        /// <summary>シャットダウン待ちのタイムアウト値</summary>
        public static readonly int ShutdownTimeout = 900000;

        /// <summary>SEL・SDRクリアの待ちのタイムアウト値</summary>
        public static readonly int ClearSELTimeout = 300000;

        /// <summary>watch interval(sec).</summary>
        private static int _watchInterval = 3;

        /// <summary>コンストラクタ</summary>
        static EnvironmentData()
        {
            // レジストリからの取得処理

            // Provider共通のレジストリから各値を設定
            try
            {
                // OpenSubKey opens the key read-only and returns null when the subkey does not
                // exist, and the using block closes the handle even if a read throws.
                using (RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(EnvironmentData.REGISTRY_PATH))
                {
                    // With no shared subkey, _watchInterval keeps its initializer of 3.
                    if (regKey != null)
                    {
                        // The field's current value, 3, is passed as the fallback and the result
                        // is written back into the same field.
                        PimUtility.TryGetValue(regKey, KEY_WATCH_INTERVAL, _watchInterval, out _watchInterval);
                        // Zero is treated as unset: a stored 0 becomes 3, while any other value,
                        // e.g. 5, is kept and later multiplies the assist count.
                        _watchInterval = (_watchInterval == 0 ? 3 : _watchInterval);
                    }
                }
            }
            catch
            { }

            // Pim.dllのオリジナルのレジストリから各値を設定
            try
            {
                // The fallbacks passed below are in registry units, mostly seconds, not in the
                // millisecond units of the initializers, because each result is scaled afterwards;
                // if this subkey is absent, every field keeps its millisecond initializer and
                // PowerCycleInterval stays 10 instead of being derived from the polling interval.
                using (RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(EnvironmentData.REGISTRY_PATH_PIM))
                {
                    if (regKey != null)
                    {
                        // pingのリトライ回数
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_PING_RETRY, 1, out RmcpPingRetry);

                        // pingのタイムアウト
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_PING_TIMEOUT, 5, out RmcpPingTimeout);
                        // Seconds to milliseconds, with 0 meaning the default: 7 gives 7000, 0
                        // gives 5000.
                        RmcpPingTimeout = (RmcpPingTimeout == 0 ? 5000 : RmcpPingTimeout * 1000);

                        // コマンド送信のリトライ回数
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_COMMAND_RETRY, 1, out CommandRetry);

                        // セッションリトライ回数
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_SESSION_RETRY, 2, out SessionRetry);

                        // セッションリトライ時のInterval値
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_SESSION_INTERVAL, 1, out SessionRetryInterval);
                        // Unlike the timeouts there is no zero check here: a stored 0 gives a 0 ms
                        // retry interval, and the fallback 1 gives 1000.
                        SessionRetryInterval *= 1000;

                        // 機種マッチング有効/無効
                        int matchingEnable = 0;
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_MACHINE_MATCH, 1, out matchingEnable);
                        // Any nonzero value enables matching: 0 gives false, 1 or 2 gives true.
                        DoMachineMatching = ((matchingEnable == 0 ? 0 : 1) == 0 ? false : true);

                        // TimeOutは秒で指定する
                        // 電源投入待ちのTimeOut値(デフォルトでは180秒)
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_POWER_ON_TIMEOUT, 180, out PowerOnTimeout);
                        // A stored 0 falls back to 180000 ms; 240 gives 240000.
                        PowerOnTimeout = (PowerOnTimeout == 0 ? 180000 : PowerOnTimeout * 1000);

                        // 電源切断待ちのTimeout値(デフォルトでは180秒)
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_POWER_OFF_TIMEOUT, 180, out PowerOffTimeout);
                        // Same rule as the power-on wait: 0 gives 180000 ms, 60 gives 60000.
                        PowerOffTimeout = (PowerOffTimeout == 0 ? 180000 : PowerOffTimeout * 1000);

                        // 一時的なAssistスイッチを確認し、Cycle時間を決めておく
                        int assistcycle = 0;
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_PCYCLE_ASSIST, 3, out assistcycle);
                        // The result stays in the polling interval's unit, not milliseconds: with
                        // an interval of 3 and an assist count of 4 it is 12; an assist count of 0
                        // is taken as 3, giving 9 at the default interval.
                        PowerCycleInterval = EnvironmentData._watchInterval * (assistcycle == 0 ? 3 : assistcycle);

                        // パワーサイクル待ちのTimeOut値(デフォルトでは360秒)
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_POWER_CYCLE_TIMEOUT, 360, out PowerCycleTimeout);
                        // A stored 0 falls back to 360000 ms; 400 gives 400000.
                        PowerCycleTimeout = (PowerCycleTimeout == 0 ? 360000 : PowerCycleTimeout * 1000);

                        // シャットダウン待ちのTimeout値(デフォルトでは900秒)
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_SHUTDOWN_TIMEOUT, 900, out ShutdownTimeout);
                        // A stored 0 falls back to 900000 ms; 600 gives 600000.
                        ShutdownTimeout = (ShutdownTimeout == 0 ? 900000 : ShutdownTimeout * 1000);

                        // SEL・SDRクリアの待ちのTimeout値(デフォルトでは300秒)
                        PimUtility.TryGetValue(regKey, EnvironmentData.KEY_CLEAR_SEL_TIMEOUT, 300, out ClearSELTimeout);
                        // A stored 0 falls back to 300000 ms; 120 gives 120000.
                        ClearSELTimeout = (ClearSELTimeout == 0 ? 300000 : ClearSELTimeout * 1000);
                    }
                }
            }
            catch
            { }
        }
    }
}
