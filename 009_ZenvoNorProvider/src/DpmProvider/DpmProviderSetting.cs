/*
 * Reads the provider's settings from the local machine registry, under one parent key or one of
 * its subkeys, and falls back to a built-in default whenever the key or value is missing or cannot
 * be converted. Each property opens the registry again on every access and keeps nothing cached,
 * so no call order is needed and each read sees the current registry contents. Shared helpers
 * (GetTimeout, CollectByNotice, GetStringValue, GetBoolValue, GetNullableValue) do most of the
 * reads; the rest repeat the same open, read, convert and log pattern inline. Most successful
 * reads are traced and each failure is logged as a warning with the default used. Values are
 * seconds unless converted; ScriptTimeout and PollingInterval return milliseconds.
 */
using System;
using Microsoft.Win32;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// All members are static and the class keeps no fields between calls, so a changed registry
    /// value takes effect at the next property read without restarting anything.
    /// </summary>
    internal class DpmProviderSetting
    {
        /// <summary>
        /// プロバイダーのレジストリー親キー名を返します。
        /// </summary>
        private const string DpmProviderKey = @"SOFTWARE\CALTETIX\PVM\DPMProvider\";

        /// <summary>
        /// Webサービスのタイムアウト時間を返します。
        /// </summary>
        internal static UInt32 ManagerTimeout
        {
            get
            {
                // Reads "Timeout" from the WebServer subkey, with a default of 300. The int from
                // GetTimeout is cast to UInt32, so a stored DWORD of 0xFFFFFFFF (read back by .NET
                // as -1) comes out as UInt32.MaxValue and not as a negative number.
                return (UInt32)GetTimeout("WebServer", "Timeout", 300);
            }
        }

        /// <summary>
        /// スクリプト格納フォルダーを返します。
        /// </summary>
        internal static String ScriptFolder
        {
            get
            {
                // The default path is built first so that it survives when the Script subkey or
                // its value is missing: the result is then the application base directory plus
                // "Script".
                var ret = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Script");
                try
                {
                    // If the Script subkey does not exist, OpenSubKey returns null and the next
                    // GetValue throws NullReferenceException; the catch turns that into a warning
                    // and keeps the default path.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + @"Script"))
                    {
                        // GetValue hands back ret when the value name is absent, and ToString
                        // turns whatever object is stored into a string; for REG_EXPAND_SZ values
                        // GetValue expands environment references by default.
                        ret = key.GetValue("ScriptFolder", ret).ToString();
                    }
                }
                catch
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(),
                        string.Format("{0} Key=[{1}], Default=[{2}]",
                        NotFoundMessage, @"ScriptFolder", ret));
                }
                return ret;
            }
        }

        /// <summary>
        /// スクリプトタイムアウトを返します。
        /// </summary>
        internal static Int32 ScriptTimeout
        {
            get
            {
                // Reads seconds from the Script subkey, defaulting to the light-scenario default
                // of 7200, and reinterprets them as unsigned before converting to milliseconds.
                // Worked cases: 7200 gives 7,200,000 ms; 3,000,000 exceeds 2,147,483 and is
                // clamped to 2,147,483,000; a stored -5 becomes 4,294,967,291 as UInt32 and is
                // clamped too; only -1 (UInt32.MaxValue) maps to -1.
                UInt32 value = (UInt32)GetTimeout("Script", "ScriptTimeout", DefaultExecLightScenarioTimeout);
                // タイムアウト値無限大："-1"はUIから指定可能。
                // ※HTTPはタイムアウト無限が無いのでUInt32.Maxで返してる。
                //   しかしInt32.Maxは2147483647で被らないので2147483を丸めで指定。
                if (value == UInt32.MaxValue)
                {
                    return -1;
                }
                else if (value > 2147483u)
                {
                    // timeout limit is 2147483 (Int32.MaxValue / 1000) secs.
                    return 2147483000;
                }
                else
                {
                    // secs to milliSec
                    return Convert.ToInt32(value) * 1000;
                }
            }
        }

        /// <summary>
        /// シャットダウンタイムアウト値を返します。
        /// </summary>
        internal static int ShutdownTimeout
        {
            get
            {
                // Uses the two-argument GetTimeout, so the value is read from the parent provider
                // key itself; seconds, default 900.
                return GetTimeout(RegShutdownTimeoutKey, DefaultShutdownTimeout);
            }
        }

        /// <summary>
        /// 再起動タイムアウト値を返します。
        /// </summary>
        internal static int RebootTimeout
        {
            get
            {
                // Read from the parent provider key; seconds, default 1800.
                return GetTimeout(RegRebootTimeoutKey, DefaultRebootTimeout);
            }
        }

        /// <summary>
        /// シナリオ実行タイムアウト値を返します。
        /// </summary>
        internal static int ExecScenarioTimeout
        {
            get
            {
                // Read from the parent provider key; seconds, default 21600. Unlike ScriptTimeout,
                // no conversion to milliseconds or clamping is applied here.
                return GetTimeout(RegExecScenarioTimeoutKey, DefaultExecScenarioTimeout);
            }
        }

        /// <summary>
        /// シナリオ（軽量シナリオ）実行タイムアウト値を返します。
        /// </summary>
        internal static int ExecLightScenarioTimeout
        {
            get
            {
                // Same registry value and default (7200) as ExecLightScenarioTimeout's own key,
                // read as plain seconds; ScriptTimeout shares only the default, not the value
                // name.
                return GetTimeout(RegExecLightScenarioTimeoutKey, DefaultExecLightScenarioTimeout);
            }
        }

        /// <summary>
        /// シナリオ中断タイムアウト値を返します。
        /// </summary>
        internal static int InterruptScenarioTimeout
        {
            get
            {
                // Read from the parent provider key; seconds, default 120.
                return GetTimeout(RegInterruptScenarioTimeoutKey, DefaultInterruptScenarioTimeout);
            }
        }

        /// <summary>
        /// エラー状態復帰タイムアウト値を返します。
        /// </summary>
        internal static int ResetErrStatusTimeout
        {
            get
            {
                // Read from the parent provider key; seconds, default 10.
                return GetTimeout(RegResetErrStatusTimeoutKey, DefaultResetErrStatusTimeout);
            }
        }

        /// <summary>
        /// エージェント起動待ちタイムアウト値を返します。
        /// </summary>
        internal static int WaitForAgentTimeout
        {
            get
            {
                // Read from the parent provider key; seconds, default 3600.
                return GetTimeout(RegWaitForAgentTimeout, DefaultWaitForAgentTimeout);
            }
        }

        /// <summary>
        /// DPM通信用のタイムアウト値を返します。
        /// </summary>
        /// <param name="regKey">レジストリーキー名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>タイムアウト値(秒)</returns>
        private static int GetTimeout(string regKey, int defaultValue)
        {
            // Passing an empty subkey makes the opened path the parent key itself; DpmProviderKey
            // already ends with a backslash, which is what lets a non-empty subkey such as
            // "Script" be appended directly.
            return GetTimeout("", regKey, defaultValue);
        }

        /// <summary>
        /// DPM通信用のタイムアウト値を返します。
        /// </summary>
        /// <param name="subKey">レジストリーサブキー名</param>
        /// <param name="regKey">レジストリーキー名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>タイムアウト値(秒)</returns>
        private static int GetTimeout(string subKey, string regKey, int defaultValue)
        {
            // Preset to the default so every failure path below returns it unchanged.
            int result = defaultValue;

            try
            {
                // OpenSubKey returns null for a missing key, and the following GetValue then
                // throws; that exception is the route by which a missing key falls back to the
                // default.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + subKey))
                {
                    // GetValue returns defaultValue when the value name is absent. Convert.ToInt32
                    // accepts a DWORD (boxed int) or a numeric string; text such as "abc" throws
                    // FormatException and a QWORD beyond int range throws OverflowException, and
                    // both leave result at the default.
                    result = Convert.ToInt32(key.GetValue(regKey, defaultValue));
                }
                // Reached only after a successful read, which includes the case where the value
                // was absent and GetValue substituted the default.
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, subKey, regKey, result));
            }
            catch (Exception)
            {
                // The logged default is the value actually returned, because result was never
                // overwritten on this path.
                DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default=[{4}]", NotFoundMessage, DpmProviderKey, subKey, regKey, result));
            }
            return result;
        }

        /// <summary>
        /// レジストリー値 : シナリオ実行タイムアウトのキー名を返します。
        /// </summary>
        private const string RegExecScenarioTimeoutKey = @"ExecScenarioTimeout";
        /// <summary>
        /// シナリオ実行タイムアウトのデフォルト値(秒)を返します。(6時間)
        /// </summary>
        private const int DefaultExecScenarioTimeout = 21600;

        /// <summary>
        /// レジストリー値 : シャットダウンタイムアウトのキー名を返します。
        /// </summary>
        private const string RegShutdownTimeoutKey = @"ShutdownTimeout";
        /// <summary>
        /// シャットダウンタイムアウトのデフォルト値(秒)を返します。(15分)
        /// </summary>
        private const int DefaultShutdownTimeout = 900;

        /// <summary>
        /// レジストリー値 : 再起動タイムアウトのキー名を返します。
        /// </summary>
        private const string RegRebootTimeoutKey = @"RebootTimeout";
        /// <summary>
        /// 再起動タイムアウトのデフォルト値(秒)を返します。(30分)
        /// </summary>
        private const int DefaultRebootTimeout = 1800;

        /// <summary>
        /// レジストリー値 : シナリオ中断タイムアウトのキー名を返します。
        /// </summary>
        private const string RegInterruptScenarioTimeoutKey = @"InterruptScenarioTimeout";
        /// <summary>
        /// シナリオ中断タイムアウトのデフォルト値(秒)を返します。(2分)
        /// </summary>
        private const int DefaultInterruptScenarioTimeout = 120;

        /// <summary>
        /// レジストリー値 : エラー状態復帰タイムアウトのキー名を返します。
        /// </summary>
        private const string RegResetErrStatusTimeoutKey = @"ResetErrStatusTimeout";
        /// <summary>
        /// エラー状態復帰タイムアウトのデフォルト値(秒)を返します。(10s)
        /// </summary>
        private const int DefaultResetErrStatusTimeout = 10;

        /// <summary>
        /// レジストリー値 : シナリオ実行タイムアウトのキー名を返します。
        /// </summary>
        private const string RegExecLightScenarioTimeoutKey = @"ExecLightScenarioTimeout";
        /// <summary>
        /// シナリオ実行タイムアウトのデフォルト値(秒)を返します。(2時間)
        /// </summary>
        private const int DefaultExecLightScenarioTimeout = 7200;

        /// <summary>
        /// レジストリー値 : エージェントからの事後通知による一括情報取得有無のキー名を返します。
        /// </summary>
        private const string RegCollectByNoticeForWinlinuxKey = @"CollectByNoticeForWinlinux";
        /// <summary>
        /// エージェントからの事後通知による一括情報取得有無のデフォルト値を返します。
        /// </summary>
        private const bool DefaultCollectByNoticeForWinlinux = false;

        /// <summary>
        /// レジストリー値 : エージェントからの事後通知による一括情報取得有無(HPUX非対応分)のキー名を返します。
        /// </summary>
        private const string RegCollectByNoticeForHpuxKey = @"CollectByNoticeForHpux";
        /// <summary>
        /// エージェントからの事後通知による一括情報取得有無(HPUX非対応分)のデフォルト値を返します。
        /// </summary>
        private const bool DefaultCollectByNoticeForHpux = false;

        /// <summary>
        /// レジストリー値 : DPM通信タイムアウトのキー名を返します。
        /// </summary>
        private const string RegDpmPollingKey = @"DpmPolling";
        /// <summary>
        /// DPM通信タイムアウトのデフォルト値(秒)を返します。
        /// </summary>
        private const int DefaultDpmPolling = 60;

        /// <summary>
        /// レジストリー値 : シナリオ中断ポーリングのキー名を返します。
        /// </summary>
        private const string RegInterruptScenarioPollingKey = @"InterruptScenarioPolling";
        /// <summary>
        /// シナリオ中断ポーリングのデフォルト値(秒)を返します。
        /// </summary>
        private const int DefaultInterruptScenarioPolling = 30;

        /// <summary>
        /// レジストリー値 : ポーリングのキー名を返します。
        /// </summary>
        private const string RegPollingInterval = @"PollingInterval";
        /// <summary>
        /// ポーリングのデフォルト値を返します。
        /// </summary>
        private const int DefaultPollingInterval = 30;

        /// <summary>
        /// レジストリー値 : 制御対象エージェント鯖起動待ち時間(サーバ起動〜エージェント通信開始)のキー名を返します。
        /// </summary>
        private const string RegWaitForAgentTimeout = @"WaitForAgentTimeout";
        /// <summary>
        /// 制御対象エージェント鯖起動待ち時間(サーバ起動〜エージェント通信開始)のデフォルト値を返します。
        /// </summary>
        private const int DefaultWaitForAgentTimeout = 3600;

        /// <summary>
        /// レジストリー値 : ブレード制御ソフトを使用するかを返します。
        /// </summary>
        private const string RegUseSigmaBladeController = @"UseSigmaBladeController";
        /// <summary>
        /// ブレード制御ソフトを使用するかのデフォルト値を返します。
        /// </summary>
        private const int DefaultUseSigmaBladeController = 0;

        /// <summary>
        /// レジストリー値: DPMグループ作成時にDPMグループをブレードモデル名で作成するかを返します。
        /// </summary>
        private const string RegUseModelNameOnCreateDpmGroup = "UseModelNameOnCreateDpmGroup";

        /// <summary>
        /// レジストリー値: DPMグループをブレードモデル名で作成するかのデフォルト値を返します。
        /// </summary>
        private const int DefaultUseModelNameOnCreateDpmGroup = 0;

        /// <summary>
        /// レジストリキー値を取得できなかった場合のメッセージを返します。
        /// </summary>
        private const string NotFoundMessage = @"Failed to read value.use default value.";

        /// <summary>
        /// レジストリー値 : uLibAgentからの事後通知を使用するかのキー名を返します。
        /// </summary>
        private const string RegCollectInstalledSoftwareByNoticeForWinlinuxKey = @"CollectInstalledSoftwareByNoticeForWinlinux";
        /// <summary>
        /// uLibAgentからの事後通知を使用するかのデフォルト値を返します。
        /// </summary>
        private const bool DefaultCollectInstalledSoftwareByNoticeForWinlinux = true;

        /// <summary>
        /// レジストリー値: WWNの2桁毎の区切り文字を返します。
        /// </summary>
        private const string RegDelimiterWwn = "DelimiterWwn";

        /// <summary>
        /// レジストリー値: WWNの2桁毎の区切り文字のデフォルト値を返します。
        /// </summary>
        private const int DefaultDelimiterWwn = 0;

        /// <summary>
        /// Value names read from the parent provider key by the deploy-file, log-width and wait
        /// properties below.
        /// </summary>
        private const string keyDeployFile = @"DeployFile";
        private const string keyCompression = @"DeployFileCompressionFlag";
        private const string keyReplace = @"DeployFileReplaceFlag";
        private const string keyEncryption = @"DeployFileEncryptionFlag";
        private const string numberOfCharacters = @"LogOutputNumberOfCharacters";
        private const string waitForAgentStarted = @"WaitForAgentStarted";
        private const string waitForPowerOffAfterScenario = @"WaitForPowerOffAfterScenario";

        // ===========
        // Agent
        // ===========
        /// <summary>
        /// レジストリー値 : エージェントからの事後通知による一括情報取得有無のキー名を返します。
        /// </summary>
        internal static bool CollectByNoticeForWinlinux
        {
            get
            {
                // Flag read from the parent provider key, default false; see CollectByNotice for
                // how stored values become bool.
                return CollectByNotice(RegCollectByNoticeForWinlinuxKey, DefaultCollectByNoticeForWinlinux);
            }
        }
        /// <summary>
        /// レジストリー値 : エージェントからの事後通知による一括情報取得有無(HPUX非対応分)のキー名を返します。
        /// </summary>
        internal static bool CollectByNoticeForHpux
        {
            get
            {
                // Same conversion rules as CollectByNoticeForWinlinux, with its own value name and
                // a default of false.
                return CollectByNotice(RegCollectByNoticeForHpuxKey, DefaultCollectByNoticeForHpux);
            }
        }

        /// <summary>
        /// レジストリー値 : uLibAgentからの事後通知を使用するかのキー名を返します。
        /// </summary>
        internal static bool CollectInstalledSoftwareByNoticeForWinlinux
        {
            get
            {
                // Unlike the other two notice flags, this one defaults to true when the key or
                // value is missing or unreadable.
                return CollectByNotice(RegCollectInstalledSoftwareByNoticeForWinlinuxKey, DefaultCollectInstalledSoftwareByNoticeForWinlinux);
            }
        }

        /// <summary>
        /// Reads a flag from the parent provider key. Convert.ToBoolean turns a DWORD 0 into false
        /// and any non-zero DWORD into true, and parses the strings "True"/"False"
        /// case-insensitively; a string such as "1" throws FormatException and the default is
        /// returned.
        /// </summary>
        private static bool CollectByNotice(string regKey, bool defaultValue)
        {
            bool result = defaultValue;

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                {
                    // When the value is absent, GetValue returns the boxed default bool, which
                    // Convert.ToBoolean passes through unchanged.
                    result = Convert.ToBoolean(key.GetValue(regKey, defaultValue));
                }
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}], Value=[{2}]", DpmProviderKey, regKey, result));
            }
            catch (Exception)
            {
                DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}], Default[{3}]", NotFoundMessage, DpmProviderKey, regKey, result));
            }

            return result;
        }

        /// <summary>
        /// DPM通信用のタイムアウト値を返します。
        /// </summary>
        internal static int DpmPolling
        {
            get
            {
                // Same logic as GetTimeout with an empty subkey, written inline; seconds, default
                // 60.
                int result = DefaultDpmPolling;

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                    {
                        result = Convert.ToInt32(key.GetValue(RegDpmPollingKey, DefaultDpmPolling));
                    }
                    // The empty string fills the subkey slot so the log line has the same shape as
                    // the ones from GetTimeout.
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, "", RegDpmPollingKey, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default=[{4}]", NotFoundMessage, DpmProviderKey, "", RegDpmPollingKey, result));
                }
                return result;
            }
        }

        /// <summary>
        /// シナリオ中断ポーリング
        /// </summary>
        internal static int InterruptScenarioPolling
        {
            get
            {
                // Inline read from the parent provider key; seconds, default 30; missing key,
                // missing value or a non-numeric value all give 30.
                int result = DefaultInterruptScenarioPolling;

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                    {
                        result = Convert.ToInt32(key.GetValue(RegInterruptScenarioPollingKey, DefaultInterruptScenarioPolling));
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, "", RegInterruptScenarioPollingKey, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default=[{4}]", NotFoundMessage, DpmProviderKey, "", RegInterruptScenarioPollingKey, result));
                }
                return result;
            }
        }

        /// <summary>
        /// デプロイファイル環境変数である物理デプロイフォルダパスを返します
        /// </summary>
        internal static string DeployFileFolder
        {
            get
            {
                // Default is the "deployfiles" folder under the application base directory, used
                // when the DeployFile value or the parent key is missing.
                string result = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "deployfiles");
                return GetStringValue(keyDeployFile, result);
            }
        }

        /// <summary>
        /// デプロイファイルの配付形式が圧縮ファイルの場合はTrueを返します
        /// </summary>
        internal static bool DeployFileCompressionFlag
        {
            get
            {
                bool defltVlue = false;
                // Default false; stored values are converted by GetBoolValue's rules, so DWORD 1
                // means true and DWORD 0 false.
                return GetBoolValue(keyCompression, defltVlue);
            }
        }

        /// <summary>
        /// デプロイファイルの復元方式が配付の際にデプロイファイルがすでに存在していたら既存のデプロイファイルを置き換えるかを返します。
        /// </summary>
        internal static bool DeployFileReplaceFlag
        {
            get
            {
                bool defltVlue = true;
                // Default true: with no registry value, existing deploy files are reported as to
                // be replaced.
                return GetBoolValue(keyReplace, defltVlue);
            }
        }

        /// <summary>
        /// デプロイファイルの配付方式が暗号化して配付するかを返します。
        /// </summary>
        internal static bool DeployFileEncryptionFlag
        {
            get
            {
                bool defltVlue = true;
                // Default true: with no registry value, the flag reads as set.
                return GetBoolValue(keyEncryption, defltVlue);
            }
        }

        /// <summary>
        /// ファイル配付情報出力の文字数を返します
        /// </summary>
        internal static int NumberOfCharacters
        {
            get
            {
                // The two fallbacks differ here: a missing parent key or a non-numeric value
                // returns 0, while a key without this value returns 70 through GetValue. This
                // property also writes no trace line after a successful read.
                int result = 0;
                int defaltVaule = 70;
                // ディレクトリはありませんが、呼出元インターフェースの統一のための指定。
                string sKey = @"";
                string sName = numberOfCharacters;
                try
                {
                    // With sKey empty this opens the parent provider key, the same as the
                    // properties that pass DpmProviderKey alone.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + sKey))
                    {
                        result = Convert.ToInt32(key.GetValue(sName, defaltVaule));
                    }
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(),
                        string.Format("{0} Key=[{1}{2}{3}], Default[{4}]",
                        NotFoundMessage, DpmProviderKey, sName, sKey, result));
                }

                return result;
            }
        }

        /// <summary>
        /// OS起動を確認するタイムアウト値を返します
        /// </summary>
        internal static int WaitForAgentStarted
        {
            get
            {
                // Unlike NumberOfCharacters, a missing provider key or a bad value also yields the
                // default of DefaultDpmPolling (60), as does a missing value.
                int defaltVaule = DpmProviderSetting.DefaultDpmPolling;
                int result = defaltVaule;
                // ディレクトリはありませんが、呼出元インターフェースの統一のための指定。
                string sKey = @"";
                string sName = waitForAgentStarted;
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + sKey))
                    {
                        // A missing value yields 60 through GetValue; a stored DWORD is returned
                        // as is, in seconds, without range checks.
                        result = Convert.ToInt32(key.GetValue(sName, defaltVaule));
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, sName, sKey, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default[{4}]", NotFoundMessage, DpmProviderKey, sName, sKey, result));
                }

                return result;
            }
        }

        /// <summary>
        /// 物理サーバのパワーオフ状態を確認するタイムアウト値を返します。
        /// </summary>
        internal static int WaitForPowerOffAfterScenario
        {
            get
            {
                // A missing provider key, a bad value or a missing value all yield the default of
                // 300.
                int defaltVaule = 300;
                int result = defaltVaule;
                // ディレクトリはありませんが、呼出元インターフェースの統一のための指定。
                string sKey = @"";
                string sName = waitForPowerOffAfterScenario;
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + sKey))
                    {
                        // A stored DWORD is returned unchanged; GetValue supplies 300 only when
                        // the value name is absent.
                        result = Convert.ToInt32(key.GetValue(sName, defaltVaule));
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, sName, sKey, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default[{4}]", NotFoundMessage, DpmProviderKey, sName, sKey, result));
                }

                return result;
            }
        }

        /// <summary>
        /// 制御対象エージェントの電源制御ポーリング(ミリ秒単位)を返します。
        /// </summary>
        internal static int PollingInterval
        {
            get
            {
                // The default is already converted to milliseconds (30 s becomes 30000) so the
                // failure path returns the same unit as the success path.
                int result = DefaultPollingInterval * 1000;

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                    {
                        // The registry holds seconds and the multiplication happens after
                        // conversion, whether GetValue returned the stored value or the default: a
                        // stored 5 gives 5000 ms, a missing value gives 30000 ms.
                        result = Convert.ToInt32(key.GetValue(RegPollingInterval, DefaultPollingInterval)) * 1000;
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}], Value=[{2}]", DpmProviderKey, RegPollingInterval, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}], Default[{3}]", NotFoundMessage, DpmProviderKey, RegPollingInterval, result));
                }
                return result;
            }
        }

        /// <summary>
        /// ブレード制御ソフトを使用するかを返します
        /// </summary>
        internal static bool UseSigmaBladeController
        {
            get
            {
                // Starts at 0, which equals DefaultUseSigmaBladeController, so a missing key and a
                // missing value both end as false.
                int result = 0;

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                    {
                        result = Convert.ToInt32(key.GetValue(RegUseSigmaBladeController, DefaultUseSigmaBladeController));
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}], Value=[{2}]", DpmProviderKey, RegUseSigmaBladeController, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}], Default[{3}]", NotFoundMessage, DpmProviderKey, RegUseSigmaBladeController, result));
                }

                // Only the exact value 1 enables the feature; 0, 2 or -1 all give false, and so
                // does a non-numeric string because its conversion fails and result stays 0.
                if(result != 1)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// DPMグループ作成時にDPMグループをブレードモデル名で作成するかを返します
        /// </summary>
        internal static bool UseModelNameOnCreateDpmGroup
        {
            get
            {
                // Preset to the default 0 so that any read failure leads to false in the check
                // below.
                int result = DefaultUseModelNameOnCreateDpmGroup;

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                    {
                        result = Convert.ToInt32(key.GetValue(RegUseModelNameOnCreateDpmGroup, DefaultUseModelNameOnCreateDpmGroup));
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}], Value=[{2}]", DpmProviderKey, RegUseModelNameOnCreateDpmGroup, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}], Default[{3}]", NotFoundMessage, DpmProviderKey, RegUseModelNameOnCreateDpmGroup, result));
                }

                // As with UseSigmaBladeController, only a stored 1 returns true; every other
                // number or an unreadable value returns false.
                if (result != 1)
                {
                    return false;
                }

                return true;
            }
        }

        // ===========
        // WWN区切り文字
        // ===========
        /// <summary>
        /// WWNの2桁毎の区切り文字を返します
        /// </summary>
        internal static int DelimiterWwn
        {
            get
            {
                // The stored integer is returned as is, with no mapping to a character here; 0 is
                // returned when the key or value is missing or the value is not numeric.
                int result = DefaultDelimiterWwn;

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey))
                    {
                        result = Convert.ToInt32(key.GetValue(RegDelimiterWwn, DefaultDelimiterWwn));
                    }
                    DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}], Value=[{2}]", DpmProviderKey, RegDelimiterWwn, result));
                }
                catch (Exception)
                {
                    DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}], Default[{3}]", NotFoundMessage, DpmProviderKey, RegDelimiterWwn, result));
                }
                return result;
            }
        }

        // ==============================
        // Manager-Agent間ファイル転送用
        // ==============================
        private static object GetNullableValue(string regKey)
        {
            // Reads from the parent provider key; unlike the other helpers there is no default, so
            // callers must handle null.
            return GetNullableValue("", regKey);
        }

        private static object GetNullableValue(string subKey, string regKey)
        {
            // Null is the result both when the value name is absent (GetValue without a default
            // returns null) and when the key is missing (the resulting exception is caught), so
            // null means "not configured or not readable".
            object result = null;

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + subKey))
                {
                    // The raw stored object is returned without conversion: an int for a DWORD, a
                    // string for REG_SZ.
                    result = key.GetValue(regKey);
                }
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, subKey, regKey, result));
            }
            catch (Exception)
            {
                DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], The value did not get.", NotFoundMessage, DpmProviderKey, subKey, regKey));
            }
            return result;
        }

        /// <summary>
        /// DPMグループ作成時にDPMグループをグループ名で作成するかを返します
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>true:設定存在あり, false:設定存在なし</returns>
        internal static bool UseGroupNameOnCreateDpmGroup(ref bool value)
        {
            // Returns whether the setting exists and, through the ref parameter, its value;
            // callers can tell "not set" apart from "set to off".
            object result = GetNullableValue("UseGroupNameOnCreateDpmGroup");
            // When nothing is stored, value is left exactly as the caller passed it in.
            if (result == null)
            {
                // キーなしの場合はfalse
                return false;
            }
            // Only a stored 1 yields true; 0 or any other number yields false. Convert.ToInt32
            // runs outside any try here, so a non-numeric string stored under this name throws out
            // of this method.
            value = (Convert.ToInt32(result) == 1) ? true : false;
            return true;
        }

        private static string GetStringValue(string regKey, string defaultValue)
        {
            // Reads from the parent provider key by passing an empty subkey.
            return DpmProviderSetting.GetStringValue("", regKey, defaultValue);
        }

        /// <summary>
        /// サブキー対応の文字列値読み取り
        /// </summary>
        /// <param name="subKey">サブキー名</param>
        /// <param name="regKey">キー名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        internal static string GetStringValue(string subKey, string regKey, string defaultValue)
        {
            // Preset so that a missing key returns the caller's default.
            string result = defaultValue;

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + subKey))
                {
                    // ToString gives the text of a REG_SZ value and the decimal text of a DWORD;
                    // for REG_MULTI_SZ or REG_BINARY it gives the array's type name, not its
                    // contents.
                    result = key.GetValue(regKey, defaultValue).ToString();
                }
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, regKey, subKey, result));
            }
            catch (Exception)
            {
                DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default[{4}]", NotFoundMessage, DpmProviderKey, regKey, subKey, result));
            }
            return result;
        }

        /// <summary>
        /// バックアップシナリオ名
        /// </summary>
        internal static string DefaultBackupScenarioName
        {
            get
            {
                // Falls back to "System_Backup" when the parent key or this value is missing.
                return GetStringValue("DefaultBackupScenarioName", "System_Backup");
            }
        }

        /// <summary>
        /// リストアシナリオ名
        /// </summary>
        internal static string DefaultRestoreScenarioName
        {
            get
            {
                // Falls back to "System_Restore_Unicast" when the parent key or this value is
                // missing.
                return GetStringValue("DefaultRestoreScenarioName", "System_Restore_Unicast");
            }
        }

        /// <summary>
        /// サブキー対応のBOOL値読み込み
        /// </summary>
        /// <param name="subKey">サブキー</param>
        /// <param name="regKey">レジストリKEY</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        internal static bool GetBoolValue(string subKey, string regKey, bool defaultValue)
        {
            // Preset so a missing key, or a value that Convert.ToBoolean rejects, returns the
            // caller's default.
            bool result = defaultValue;

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DpmProviderKey + subKey))
                {
                    // DWORD 0 gives false and any non-zero DWORD gives true; strings must read
                    // "True" or "False" (any case), and other text throws and falls back to the
                    // default.
                    result = Convert.ToBoolean(key.GetValue(regKey, defaultValue));
                }
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Key=[{0}{1}{2}], Value=[{3}]", DpmProviderKey, regKey, subKey, result));
            }
            catch (Exception)
            {
                DpmProviderLog.Warning(Utility.GetMethodName(), string.Format("{0} Key=[{1}{2}{3}], Default[{4}]", NotFoundMessage, DpmProviderKey, regKey, subKey, result));
            }
            return result;
        }

        /// <summary>
        /// BOOL値読み込み
        /// </summary>
        /// <param name="regKey">レジストリKEY</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns>値</returns>
        internal static bool GetBoolValue(string regKey, bool defaultValue)
        {
            // Reads from the parent provider key; used by the three DeployFile flag properties.
            return DpmProviderSetting.GetBoolValue("", regKey, defaultValue);
        }
    }
}
