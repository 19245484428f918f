/*
 * Reads per-VM settings from a sequence of named custom properties. The TALTANOR getters fall back
 * to a RegistryUtility default when a property is missing or blank, while the storage I/O control
 * getters return null instead. Every getter goes through GetCustomPropertyValue, which matches
 * names case-insensitively and takes the first match. Boolean TALTANOR getters accept only "True"
 * in any case, and the storage getters accept only "on". Script getters place the chosen file name
 * under the conf script folder for the OS.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// カスタムプロパティを処理するクラス。
    /// </summary>
    class CustomPropertyUtils
    {
        #region SSCプロパティ

        // 各VMゲストOSにおけるカスタムプロパティの値を変更することで、拡張テンプレートを基にしてVMを作成する際に、
        // ゲストOSの初回起動時及び2回目以降の起動時の動作を変えることができる。
        // 該当キー、値の存在しない場合は、ProviderRegistryの同名の値が優先される。
        // 例えば、各VMごとにカスタムプロパティで上書きしない場合は、全てのVMの初回起動で同じ動作となる。

        /// <summary>
        /// WindowsにおいてSysprepの前に一時起動を行うか否か。
        /// </summary>
        public const string TALTANOR_SYSPREP_PREBOOT = "TALTANOR_SYSPREP_PREBOOT";
        /// <summary>
        /// 一時起動を行う契機として指定する。
        /// この値は「,」で区切ったもので、「CPU」「MEMORY」「NIC」「DISK」から任意に指定する。
        /// この値を変更しても、この値に応じた初期化の動作は発生しない状態となっている。
        /// </summary>
        public const string TALTANOR_SYSPREP_PREBOOT_TRIGGER = "TALTANOR_SYSPREP_PREBOOT_TRIGGER";
        /// <summary>
        /// 一時起動を行う契機としてCPUを指定
        /// </summary>
        public const string VALUE_TALTANOR_SYSPREP_PREBOOT_TRIGGER_CPU = "CPU";
        /// <summary>
        /// 一時起動を行う契機としてMemoryを指定
        /// </summary>
        public const string VALUE_TALTANOR_SYSPREP_PREBOOT_TRIGGER_MEMORY = "MEMORY";
        /// <summary>
        /// 一時起動を行う契機としてNICを指定
        /// </summary>
        public const string VALUE_TALTANOR_SYSPREP_PREBOOT_TRIGGER_NIC = "NIC";
        /// <summary>
        /// 一時起動を行う契機としてDiskを指定
        /// </summary>
        public const string VALUE_TALTANOR_SYSPREP_PREBOOT_TRIGGER_DISK = "DISK";
        /// <summary>
        /// WindowsにおいてSysprep,REGEDIT等を動作させる際のコマンドのコードページ。
        /// </summary>
        /// <remarks>
        /// 日本語OSには「65001」、英語OSには「437」を指定する。
        /// ただし、Windows Server 2003 R2/2008/2008 R2では、どちらのエディションにも「437」を指定する。
        /// 異なるエディション間でOSSを共有しない場合は、それぞれのエディションを使用する言語ごとに該当する値を指定してもよい。
        /// RegistryUtility の WindowsOsEncoding と同じ値に設定すること。
        /// エージェントの各バッチファイルで SetOsEncoding.bat を呼び出しているので、RegistryUtility の値はそちらにも使われる。
        /// </remarks>
        public const string TALTANOR_WINDOWDS_OS_ENCODING = "TALTANOR_WINDOWS_OS_ENCODING";
        /// <summary>
        /// LinuxにおいてOS,NICを動作させる際の引数。
        /// ここに指定したコードセットから、IPアドレスの変更、ホスト名の変更、アンインストール専用スクリプトに渡す引数を
        /// 作成するバッチファイルへ渡す引数として使用される。
        /// RegistryUtility の LinuxOsEncoding と同じ値に設定すること。
        /// </summary>
        public const string TALTANOR_LINUX_OS_ENCODING = "TALTANOR_LINUX_OS_ENCODING";
        /// <summary>
        /// 各OSにおいて、ディスク容量やパフォーマンス情報の収集機能を実行するか否か。
        /// </summary>
        public const string TALTANOR_ENABLE_COLLECT_SERVICE = "TALTANOR_ENABLE_COLLECT_SERVICE";
        /// <summary>
        /// Windows環境において、パフォーマンス情報を収集するスクリプトのパス（エージェントインストールディレクトリの"conf"配下を記載すること）。
        /// </summary>
        /// <remarks>
        /// ゲストOSの言語にかかわらず、省略することを推奨。省略した場合、"agent\\conf\\TALTANOR_Collect.ps1"が実行される。
        /// 独自のスクリプトを実行したい場合は、変更してもよいが、VM名とOSタイプ、プロダクトVersionを引数にして実行される。
        /// </remarks>
        public const string TALTANOR_WINDOWS_COLLECT_SERVICE_SCRIPT = "TALTANOR_WINDOWS_COLLECT_SERVICE_SCRIPT";
        /// <summary>
        /// Linux環境において、パフォーマンス情報を収集するスクリプトのパス（エージェントインストールディレクトリの"conf"配下を記載すること）。
        /// RegistryUtilityで指定したスクリプトとパスを使用する場合、値を記載しても記載しなくても、
        /// 正常に動作するが、独自のスクリプトを使用したい場合、この値を変更してもよい。
        /// </summary>
        public const string TALTANOR_LINUX_COLLECT_SERVICE_SCRIPT = "TALTANOR_LINUX_COLLECT_SERVICE_SCRIPT";

        /// <summary>
        /// Windows環境において、サービスの起動完了を待つスクリプトのパス（エージェントインストールディレクトリの"conf"配下を記載すること）。
        /// </summary>
        public const string TALTANOR_WINDOWS_WAIT_SERVICE_STARTUP_SCRIPT = "TALTANOR_WINDOWS_WAIT_SERVICE_STARTUP_SCRIPT";
        /// <summary>
        /// Linux環境において、デーモンの起動完了を待つスクリプトのパス（エージェントインストールディレクトリの"conf"配下を記載すること）。
        /// RegistryUtilityで指定したスクリプトとパスを使用する場合、値を記載しても記載しなくても、
        /// 正常に動作するが、独自のスクリプトを使用したい場合、この値を変更してもよい。
        /// </summary>
        public const string TALTANOR_LINUX_WAIT_SERVICE_STARTUP_SCRIPT = "TALTANOR_LINUX_WAIT_SERVICE_STARTUP_SCRIPT";

        /// <summary>
        /// Windows環境において、エージェントに渡す情報などを生成するスクリプトと、
        /// 各エージェントn設定情報等を格納する一時保存ディレクトリのパス。
        /// Logs保存ディレクトリにおけるエージェントの格納パスから指定する。
        /// </summary>
        public const string TALTANOR_WINDOWS_SCRIPTCACHE_PATH = "TALTANOR_WINDOWS_SCRIPTCACHE_PATH";
        /// <summary>
        /// Linux環境において、エージェントに渡す情報などを生成するスクリプトと、
        /// 各エージェントn設定情報等を格納する一時保存ディレクトリのパス。
        /// Logs保存ディレクトリにおけるエージェントの格納パスから指定する。
        /// </summary>
        public const string TALTANOR_LINUX_SCRIPTCACHE_PATH = "TALTANOR_LINUX_SCRIPTCACHE_PATH";
        /// <summary>
        /// 各ゲストOSが起動した際に格納される情報の収集を実施するか否か。
        /// RegistryUtilityで指定した値と同じ場合、値を記載しても記載しなくても、
        /// 正常に動作するが、この値を変更する場合は、指定可能な文字列を確認しなければならない。
        /// </summary>
        public const string TALTANOR_ENABLE_COLLECT_SOFTWARE = "TALTANOR_ENABLE_COLLECT_SOFTWARE";

        //
        // Storage I/O Control
        //

        public const string DATASTORE_IOC = "DATASTORE.IOC";
        /// <summary>
        /// Unlike the TALTANOR keys, these have no registry fallback. Their getters return null when the
        /// property is absent or blank.
        /// </summary>
        public const string DATASTORE_IOC_THRESHOLD = "DATASTORE.IOC.THRESHOLD";
        public const string DATASTORE_IOC_IOSTAT_COLLECT = "DATASTORE.IOC.IOSTAT.COLLECT";
        public const string DATASTORE_IOC_SDRS_IOSTAT = "DATASTORE.IOC.SDRS.IOSTAT";

        #endregion

        #region Constructor

        public CustomPropertyUtils(IEnumerable<CustomProperty> customProperties)
        {
            CustomProperties = customProperties.OrEmpty();
        }

        #endregion

        #region properties

        /// <summary>
        /// LongCount walks the whole sequence on every access.
        /// </summary>
        public long Count { get { return CustomProperties.LongCount(); } }

        #endregion

        #region Method

        /// <summary>
        /// Keys are upper-cased with the current culture, so names that differ only in case
        /// collapse into one entry and the last one wins. Values, blank ones included, are copied
        /// as they are. This differs from GetCustomPropertyValue, which upper-cases invariantly and
        /// takes the first match.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var cp in CustomProperties)
            {
                dic[cp.Name.ToUpper(ci)] = cp.Value;
            }
            return dic;
        }

        /// <summary>
        /// 「TALTANOR_Sysprep_Preboot」を検査する。
        /// </summary>
        /// <returns>有効な値の場合はtrue</returns>
        public bool OnceBootBeforeSysprep()
        {
            string value;
            // An absent or whitespace-only property falls back to the registry flag, whose bool
            // ToString yields "True" or "False".
            if (GetCustomPropertyValue(TALTANOR_SYSPREP_PREBOOT, out value).Not())
            {
                value = RegistryUtility.EnableTaltanorSysprepPreboot.ToString();
            }
            // Only "true" in any letter case counts; "1", "yes" or "on" give false.
            return string.Equals(value, bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 「TALTANOR_Sysprep_Preboot_Trigger」を検査する。
        /// </summary>
        public IEnumerable<string> OnceBootBeforeSysprepTrigger()
        {
            string value;
            if (GetCustomPropertyValue(TALTANOR_SYSPREP_PREBOOT_TRIGGER, out value).Not())
            {
                value = RegistryUtility.EnableTaltanorSysprepPrebootTrigger;
            }
            // Example: "cpu, Nic" gives "CPU" and "NIC". Split keeps empty pieces, so "CPU," also
            // yields an empty entry. Split runs once, but trimming and upper-casing rerun each
            // time the result is enumerated.
            var triggers = value.Split(',');
            return triggers.Select(v => v.Trim().ToUpperInvariant());
        }

        /// <summary>
        /// 「TALTANOR_WINDOWS_OS_ENCODING」を検査する。
        /// </summary>
        public string WindowsOsEncoding()
        {
            string value;
            if (GetCustomPropertyValue(TALTANOR_WINDOWDS_OS_ENCODING, out value).Not())
            {
                value = RegistryUtility.WindowsOsEncoding;
            }
            // The text is returned unchecked, so a property set to "65001" is passed on as that
            // string.
            return value;
        }
        /// <summary>
        /// 「TALTANOR_LINUX[_CUSTOM]_OS_ENCODING」を検査する。
        /// </summary>
        public string LinuxOsEncoding()
        {
            string value;
            if (GetCustomPropertyValue(TALTANOR_LINUX_OS_ENCODING, out value).Not())
            {
                value = RegistryUtility.LinuxOsEncoding;
            }
            return value;
        }
        /// <summary>
        /// 「TALTANOR_ENABLE_COLLECT_SERVICE」を検査する。
        /// </summary>
        public bool EnableCollectService()
        {
            string value;
            if (GetCustomPropertyValue(TALTANOR_ENABLE_COLLECT_SERVICE, out value).Not())
            {
                value = RegistryUtility.EnableCollectService.ToString();
            }
            return string.Equals(value, bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 「TALTANOR_WINDOWS_COLLECT_SERVICE_SCRIPT」を検査する。
        /// </summary>
        public string WindowsCollectServiceScript()
        {
            string script;
            if (GetCustomPropertyValue(TALTANOR_WINDOWS_COLLECT_SERVICE_SCRIPT, out script).Not())
            {
                script = RegistryUtility.CollectServiceScript;
            }
            // Path.Combine drops the earlier parts when script is a rooted path. An absolute value
            // therefore replaces the conf script windows location entirely, while a bare file name
            // lands inside it.
            return Path.Combine(Utility.GetConfDirectoryPath(), "script", "windows", script);
        }
        /// <summary>
        /// 「TALTANOR_LINUX[_CUSTOM]_COLLECT_SERVICE_SCRIPT」を検査する。
        /// </summary>
        public string LinuxCollectServiceScript()
        {
            string script;
            if (GetCustomPropertyValue(TALTANOR_LINUX_COLLECT_SERVICE_SCRIPT, out script).Not())
            {
                script = RegistryUtility.CollectDaemonScript;
            }
            return Path.Combine(Utility.GetConfDirectoryPath(), "script", "linux", script);
        }
        /// <summary>
        /// 「TALTANOR_WINDOWS_WAIT_SERVICE_STARTUP_SCRIPT」を検査する。
        /// </summary>
        public string WindowsWaitServiceStartupScript()
        {
            string script;
            if (GetCustomPropertyValue(TALTANOR_WINDOWS_WAIT_SERVICE_STARTUP_SCRIPT, out script).Not())
            {
                script = RegistryUtility.WaitForServiceStartedScript;
            }
            return Path.Combine(Utility.GetConfDirectoryPath(), "script", "windows", script);
        }
        /// <summary>
        /// 「TALTANOR_LINUX[_CUSTOM]_WAIT_SERVICE_STARTUP_SCRIPT」を検査する。
        /// </summary>
        public string LinuxWaitServiceStartupScript()
        {
            string script;
            if (GetCustomPropertyValue(TALTANOR_LINUX_WAIT_SERVICE_STARTUP_SCRIPT, out script).Not())
            {
                script = RegistryUtility.WaitForDaemonStartedScript;
            }
            // Same joining under the linux folder, with the same rule for rooted paths.
            return Path.Combine(Utility.GetConfDirectoryPath(), "script", "linux", script);
        }
        /// <summary>
        /// 「TALTANOR_WINDOWS_SCRIPTCACHE_PATH」を検査する。
        /// </summary>
        public string WindowsScriptCachePath()
        {
            string path;
            if (GetCustomPropertyValue(TALTANOR_WINDOWS_SCRIPTCACHE_PATH, out path).Not())
            {
                path = RegistryUtility.WindowsScriptCacheDirectory;
            }
            // Returned as given without joining to any base directory, unlike the script getters.
            return path;
        }
        /// <summary>
        /// 「TALTANOR_LINUX[_CUSTOM]_SCRIPTCACHE_PATH」を検査する。
        /// </summary>
        public string LinuxScriptCachePath()
        {
            string path;
            if (GetCustomPropertyValue(TALTANOR_LINUX_SCRIPTCACHE_PATH, out path).Not())
            {
                path = RegistryUtility.LinuxScriptCacheDirectory;
            }
            return path;
        }
        /// <summary>
        /// 「TALTANOR_ENABLE_COLLECT_SOFTWARE」を検査する。
        /// </summary>
        public bool EnableCollectSoftware()
        {
            string value;
            if (GetCustomPropertyValue(TALTANOR_ENABLE_COLLECT_SOFTWARE, out value).Not())
            {
                value = RegistryUtility.EnableCollectSoftware.ToString();
            }
            return string.Equals(value, bool.TrueString, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns null when the property is absent or blank, true for "on" in any case, and false
        /// for any other text such as "off" or "yes". The ignore-case string.Compare uses the
        /// current culture.
        /// </summary>
        public bool? EnableStorageIoc()
        {
            string value;
            if (!GetCustomPropertyValue(DATASTORE_IOC, out value))
            {
                return null;
            }
            return (string.Compare(value, "on", true) == 0);
        }

        /// <summary>
        /// unit stays null when the property is missing and becomes "" once a value exists, so
        /// callers can tell absent from malformed even though both return null. Examples: "30ms"
        /// gives 30 and "ms", "75%" gives 75 and "%", and "30 ms" gives null with unit "".
        /// </summary>
        public int? StorageIocThreshold(out string unit)
        {
            unit = null;

            string text;
            if (!GetCustomPropertyValue(DATASTORE_IOC_THRESHOLD, out text))
            {
                return null;
            }

            unit = "";
            // Anchored at both ends with no spaces, signs or decimals, and the unit is
            // case-sensitive, so "30MS" and "2.5%" do not match.
            Match m = Regex.Match(text, @"^([0-9]+)(%|ms)$");
            if (m.Success)
            {
                var num = m.Groups[1].Value;
                unit = m.Groups[2].Value;
                // Any digit count matches, so a value too large for int, such as "99999999999%",
                // makes int.Parse throw OverflowException.
                return int.Parse(num);
            }

            return null;
        }

        public bool? EnableStorageIocIostatCollect()
        {
            string value;
            if (!GetCustomPropertyValue(DATASTORE_IOC_IOSTAT_COLLECT, out value))
            {
                return null;
            }
            return (string.Compare(value, "on", true) == 0);
        }

        public bool? EnableStorageIocSdrsIostat()
        {
            string value;
            if (!GetCustomPropertyValue(DATASTORE_IOC_SDRS_IOSTAT, out value))
            {
                return null;
            }
            return (string.Compare(value, "on", true) == 0);
        }

        #endregion

        #region private method

        /// <summary>
        /// カスタムプロパティ key に該当する要素から value を取得する。
        /// </summary>
        /// <param name="key">値を取得するキー</param>
        /// <param name="value">取得された値</param>
        /// <returns>取得した値が有効なら true</returns>
        bool GetCustomPropertyValue(string key, out string value)
        {
            // Names are upper-cased invariantly and compared ordinally with the upper-case key, so
            // "taltanor_enable_collect_service" matches. Among duplicates the first in sequence
            // wins. If its value is blank, the key counts as missing rather than the search moving
            // on to later entries.
            var cp = CustomProperties.FirstOrDefault(p => p.Name.ToUpperInvariant() == key);
            if (cp.IsNull() || string.IsNullOrWhiteSpace(cp.Value))
            {
                value = null;
                return false;
            }
            value = cp.Value;
            // Only found values are logged, at Trace1.
            Logger.Out.Trace1("{0} = {1}", key, value);
            return true;
        }

        #endregion

        #region Variable

        /// <summary>
        /// Nothing is cached: Count, ToDictionary and every getter enumerate this sequence again.
        /// </summary>
        readonly IEnumerable<CustomProperty> CustomProperties;

        #endregion
    }
}
