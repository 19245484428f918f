using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Clarix プロバイダの操作の基底クラス。ディスクアレイ（CLARiiON）は、このサーバで実行する
    /// Navisphere CLI（naviseccli.exe、資格情報なしの旧版は navicli.exe）で操作し、その出力
    /// （getall -array / -lun / -rg / -sg、port -list [-sp]、storagepool -list、lun -list）を CMDB に写します。
    /// </summary>
    public abstract class ClarixProviderBase : StorageArrayProviderBase
    {
        /// <summary>
        /// Clarix プロバイダの設定（レジストリ）
        /// </summary>
        private const string ClarixRegistryPath = @"SOFTWARE\CALTETIX\PVM\Provider\Storage\Clarix";

        /// <summary>
        /// ディスクコントローラ（ストレージグループの SP ポート）の拡張パラメータ: SP 名（"SP A"）とポート番号
        /// </summary>
        internal const string SpNameKey = "STO_SPNAME";
        internal const string PortNumKey = "STO_PORTNUM";

        /// <summary>
        /// 1 ブロックのバイト数（getall -rg の容量はブロック単位）
        /// </summary>
        private const long BlockSize = 512;

        protected ClarixProviderBase(Model.Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
        }

        /// <summary>
        /// Navisphere CLI の終了コードのうち、操作が許容するもの（RemoveStorage の同じ呼び出しが許す値）
        /// </summary>
        public enum CliErrorCodes
        {
            /// <summary>storagegroup -disconnecthost: ホストがそのストレージグループにつながっていない</summary>
            ForceConflictBecauseOfTransactionRecord = 372,
            /// <summary>port -removeHBA: その HBA（イニシエータ）の登録がない</summary>
            ErrorHostInitiatorNotFound = 84,
        }

        /// <summary>
        /// ストレージグループの HLU と ALU の組（getall -sg の HLU/ALU Pairs）
        /// </summary>
        public struct lunInfo
        {
            public string hlu;
            public string alu;
        }

        /// <summary>
        /// ストレージグループの HBA と SP ポートの組（getall -sg の HBA/SP Pairs）。WWN は xxxx-xxxx-xxxx-xxxx。
        /// </summary>
        public struct hbaInfo
        {
            public string wwnn;
            public string wwpn;
            public string storageProcessor;
            public string portnum;
        }

        /// <summary>
        /// ストレージグループ（getall -sg の 1 グループ）
        /// </summary>
        public struct sgInfo
        {
            public string sg;
            public List<lunInfo> lun;
            public List<hbaInfo> hba;
        }

        /// <summary>
        /// port -list の HBA と SP ポートの組。WWN は xxxx-xxxx-xxxx-xxxx、未所属のストレージグループは "None"。
        /// </summary>
        public struct portListInfo
        {
            public string wwnn;
            public string wwpn;
            public string hostname;
            public string sg;
            public string storageProcessor;
            public string portnum;
            public bool loggedIn;
        }

        protected override void DebugLog(string methodName, DLevel level, string message)
        {
            ClarixProviderLog.DebugLog(methodName, level, message);
        }

        #region 設定と CLI

        private static int GetNumberFromClarixRegistry(string name, int defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ClarixRegistryPath))
                {
                    if (key != null)
                    {
                        return Convert.ToInt32(key.GetValue(name, defaultValue));
                    }
                }
            }
            catch (Exception e)
            {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.Warning, string.Format(Resources.WarningRegistryOperationContinuation, name, defaultValue, e.Message));
            }
            return defaultValue;
        }

        /// <summary>
        /// Clarix プロバイダの設定（レジストリキー）があるか確かめます。なければ操作例外。
        /// </summary>
        protected static void ExistRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ClarixRegistryPath))
            {
                if (key == null)
                {
                    string message = string.Format(Resources.WarningRegistryOperationNoKey, ClarixRegistryPath);
                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, message);
                    throw new OperationException(message);
                }
            }
        }

        /// <summary>
        /// naviseccli（資格情報 -User/-Password/-Scope 付き）で操作するか。設定 UseNaviSecCLI（既定 1）が 0 の時と、
        /// ユーザ ID のないアレイは navicli。
        /// </summary>
        protected static bool IsNaviseccli(Model.DiskArray diskArray)
        {
            return GetNumberFromClarixRegistry("UseNaviSecCLI", 1) != 0 && diskArray != null && !string.IsNullOrEmpty(diskArray.UserId);
        }

        /// <summary>
        /// LUN 作成・名前変更を確かめる再試行の回数（設定 BindRetryCount、既定は Settings の BindRetryCount）
        /// </summary>
        protected static int GetBindCntFromRegistry()
        {
            int count = GetNumberFromClarixRegistry("BindRetryCount", Properties.Settings.Default.BindRetryCount);
            return count < 0 ? 0 : count;
        }

        /// <summary>
        /// storagegroup -sethost の -failovermode（設定 failovermode、既定は SMI-S プロバイダの EnvironmentData と同じ ALUA）
        /// </summary>
        protected static int CheckFailOverMode()
        {
            return GetNumberFromClarixRegistry("failovermode", (int)ZenvoNor.WBEM.EMCClariionFailoverMode.ALUA);
        }

        /// <summary>
        /// コマンドライン引数として一つの値を引用符で囲む。
        /// </summary>
        /// <param name="value">引数の値</param>
        /// <returns>引用符で囲んだ引数</returns>
        internal static string QuoteArgument(string value)
        {
            // A null value becomes an empty quoted argument "" so the argument count stays fixed.
            if (value == null)
            {
                value = string.Empty;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder("\"");
            int backslashes = 0;
            // Backslashes are counted rather than written at once, because how many are emitted
            // depends on the next character.
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Backslashes in front of a quote are doubled and one more escapes the quote
                    // itself; for example a\" becomes a\\\" inside the quotes.
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    // Backslashes not followed by a quote are kept as they are, so C:\dir stays
                    // C:\dir.
                    sb.Append('\\', backslashes);
                    sb.Append(c);
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped; for example
            // dir\ becomes "dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// CLI を実行して標準出力を返します。logArguments はログに書く引数（パスワードを伏せたもの）。
        /// 終了コードが 0 以外なら CliErrorException（ErrId = 終了コード、Output = 出力）、起動できない時と
        /// 時間切れ（設定 NaviseccliTimeout 秒、既定 600）は CliErrorException（ErrId 0、メッセージ付き）。
        /// </summary>
        protected string ExecuteCmd(string command, string arguments, string logArguments)
        {
            ClarixProviderLog.DebugLog(Name, DLevel.DEBUG, string.Format("{0}: {1} {2}", Resources.TraceExecuteCmd, command, logArguments));
            int timeout = GetNumberFromClarixRegistry("NaviseccliTimeout", 600);
            int exitCode;
            string output, error;
            bool answered;
            try
            {
                answered = RunCommand(command, arguments, timeout * 1000, out exitCode, out output, out error);
            }
            catch (Exception e)
            {
                throw new CliErrorException(string.Format("{0}: {1}", command, e.Message));
            }
            if (!answered)
            {
                throw new CliErrorException(string.Format("{0} {1}: no answer in {2} s", command, logArguments, timeout));
            }
            if (exitCode != 0)
            {
                string text = output + error;
                ClarixProviderLog.DebugLog(Name, DLevel.ERROR, string.Format("{0} {1}: exit {2} {3}", command, logArguments, exitCode, text));
                throw new CliErrorException(exitCode, text);
            }
            return output;
        }

        /// <summary>
        /// CLI の出力が、アレイのエージェント（管理サーバ）に届かなかったことを示すか。
        /// </summary>
        protected static bool CheckAgentNotRunnning(string output)
        {
            return output != null && Regex.IsMatch(output, "not running|could not connect|cannot connect|unable to connect|not responding", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// storagegroup -removehlu の失敗の出力が、その HLU がもうグループにないことを示すか。
        /// </summary>
        protected static bool CheckLunAlreadyRemove(string output)
        {
            return output != null && Regex.IsMatch(output, "HLU.*(not|no longer).*(exist|found|in)|(not|no longer) (exist|found|in).*HLU", RegexOptions.IgnoreCase);
        }

        #endregion

        #region 管理マネージャとディスクアレイ

        /// <summary>
        /// Clarix の管理マネージャは一つだけ登録できます。
        /// </summary>
        protected static void DuplicateManager(Model.Manager manager, Transaction transaction)
        {
            foreach (Model.Manager registered in transaction.GetDao<Dao.Manager>().Enumerate(manager.Type))
            {
                if (registered.ElementId != manager.ElementId)
                {
                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, string.Format(Resources.ErrorManagerAlreadyExist, registered.ProductName));
                    throw new OperationException(string.Format(Resources.ErrorManagerAlreadyExist, registered.ProductName));
                }
            }
        }

        /// <summary>
        /// 同じ IP アドレスのディスクアレイが登録済みなら操作例外。
        /// </summary>
        protected static void DuplicateDiskArray(Model.Manager manager, Model.DiskArray diskArray, Transaction transaction)
        {
            if (diskArray.IpAddress == null)
            {
                return;
            }
            foreach (Model.DiskArray registered in transaction.GetDao<Dao.DiskArray>().Enumerate(diskArray.IpAddress))
            {
                if (registered.ElementId != diskArray.ElementId)
                {
                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().Name, DLevel.ERROR, Resources.ErrorDiskArrayAlreadyExist);
                    throw new OperationException(Resources.ErrorDiskArrayAlreadyExist);
                }
            }
        }

        /// <summary>
        /// 管理マネージャのディスクアレイの種別を Clarix にします。
        /// </summary>
        protected static void ConvertedStorage(Model.Manager manager)
        {
            ConvertedStorage(manager, Resources.Clarix);
        }

        /// <summary>
        /// getall -array の出力（Serial No:, Model:）をディスクアレイに写します。シリアル番号がなければ CliErrorException。
        /// </summary>
        protected static void AnalyzeArrayData(string output, Model.DiskArray diskArray)
        {
            Dictionary<string, string> values = ReadValues(output);
            string serial;
            if (!values.TryGetValue("Serial No", out serial) || serial.Length == 0)
            {
                throw new CliErrorException(string.Format("getall -array: no serial number [{0}]", diskArray.Name));
            }
            diskArray.SerialNumber = serial;
            string model;
            if (values.TryGetValue("Model", out model))
            {
                diskArray.Description = model;
            }
            if (string.IsNullOrEmpty(diskArray.Name))
            {
                diskArray.Name = serial;
            }
        }

        /// <summary>
        /// getall -array の出力でディスクアレイを更新し（状態は正常）、CMDB に書いて返します。
        /// </summary>
        protected static Model.DiskArray AnalyzeArrayData(string output, Model.DiskArray diskArray, Transaction transaction)
        {
            AnalyzeArrayData(output, diskArray);
            diskArray.Type = Resources.Clarix;
            diskArray.HardwareStatus = HardwareStatus.Ready;
            diskArray.OperationalStatus = HardwareStatus.Ready;
            transaction.GetDao<Dao.DiskArray>().Update(diskArray);
            return diskArray;
        }

        #endregion

        #region CLI の出力の解析

        /// <summary>
        /// "Key: Value" の行を読みます（最初の値を取ります）。
        /// </summary>
        private static Dictionary<string, string> ReadValues(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in SplitLines(text))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    string key = line.Substring(0, colon).Trim();
                    if (!values.ContainsKey(key))
                    {
                        values[key] = line.Substring(colon + 1).Trim();
                    }
                }
            }
            return values;
        }

        private static string[] SplitLines(string text)
        {
            return (text ?? string.Empty).Replace("\r", string.Empty).Split('\n');
        }

        /// <summary>
        /// 出力を、header で始まる行ごとの塊に分けます（最初の header より前は捨てます）。
        /// </summary>
        private static List<string> SplitRecords(string text, string header)
        {
            List<string> records = new List<string>();
            System.Text.StringBuilder current = null;
            foreach (string line in SplitLines(text))
            {
                if (line.TrimStart().StartsWith(header, StringComparison.OrdinalIgnoreCase))
                {
                    if (current != null) records.Add(current.ToString());
                    current = new System.Text.StringBuilder();
                }
                if (current != null) current.Append(line).Append('\n');
            }
            if (current != null) records.Add(current.ToString());
            return records;
        }

        private static string Value(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        private static int ToInt(string text, int defaultValue)
        {
            int value;
            return text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// ブロック数を MB にします。
        /// </summary>
        private static int BlocksToMegabytes(string blocks)
        {
            long value;
            if (blocks == null || !long.TryParse(blocks.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return 0;
            }
            return (int)(value * BlockSize / (1024 * 1024));
        }

        /// <summary>
        /// GB（小数）を MB にします。
        /// </summary>
        private static int GigabytesToMegabytes(string gigabytes)
        {
            double value;
            if (gigabytes == null || !double.TryParse(gigabytes.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return 0;
            }
            return (int)Math.Round(value * 1024);
        }

        /// <summary>
        /// "LOGICAL UNIT NUMBER n" の n
        /// </summary>
        private static int LunNumber(string record)
        {
            Match match = Regex.Match(record, @"LOGICAL UNIT NUMBER\s+(\d+)", RegexOptions.IgnoreCase);
            return match.Success ? int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
        }

        /// <summary>
        /// LUN の名前（"Name:" の行、getall -lun では "Name" と空白の後）
        /// </summary>
        private static string LunName(string record, Dictionary<string, string> values)
        {
            string name = Value(values, "Name");
            if (name != null)
            {
                return name;
            }
            Match match = Regex.Match(record, @"^\s*Name\s+(.+?)\s*$", RegexOptions.Multiline);
            return match.Success ? match.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// アドレスをコロン区切り（xx:xx:...）にします。
        /// </summary>
        protected static string ToColon(string address)
        {
            string plain = ToNoSeparator(address);
            List<string> bytes = new List<string>();
            for (int i = 0; i + 1 < plain.Length; i += 2)
            {
                bytes.Add(plain.Substring(i, 2));
            }
            return string.Join(":", bytes.ToArray()).ToUpperInvariant();
        }

        /// <summary>
        /// 8 バイトの WWN（コロン区切り）を HBA のアドレスの形（xxxx-xxxx-xxxx-xxxx）にします。
        /// </summary>
        private static string ToAddress(string colonWwn)
        {
            string plain = ToNoSeparator(colonWwn).ToUpperInvariant();
            if (plain.Length != 16)
            {
                return plain;
            }
            return plain.Substring(0, 4) + "-" + plain.Substring(4, 4) + "-" + plain.Substring(8, 4) + "-" + plain.Substring(12, 4);
        }

        /// <summary>
        /// HBA UID（WWNN:WWPN の 16 バイト）を WWNN と WWPN（xxxx-xxxx-xxxx-xxxx）に分けます。
        /// </summary>
        private static void SplitHbaUid(string uid, out string wwnn, out string wwpn)
        {
            string plain = ToNoSeparator(uid).ToUpperInvariant();
            if (plain.Length == 32)
            {
                wwnn = ToAddress(plain.Substring(0, 16));
                wwpn = ToAddress(plain.Substring(16));
            }
            else
            {
                wwnn = string.Empty;
                wwpn = ToAddress(plain);
            }
        }

        /// <summary>
        /// SP ポートのキー（"SP A 0"）。ディスクコントローラ名は "ストレージグループ名(SP A 0)"。
        /// </summary>
        private static string PortKey(string spName, string port)
        {
            return spName + " " + port;
        }

        /// <summary>
        /// port -list -sp の出力から SP ポートをディスクアレイのデバイスポートとして登録・更新し、
        /// ポートのキーと SP UID を返します。
        /// </summary>
        protected static Dictionary<string, string> AnalyzeSPPortData(string output, Model.DiskArray diskArray, Transaction transaction)
        {
            Dao.DevicePort portDao = transaction.GetDao<Dao.DevicePort>();
            List<DevicePort> registered = new List<DevicePort>(portDao.Enumerate(diskArray));
            Dictionary<string, string> ports = new Dictionary<string, string>();
            foreach (string record in SplitRecords(output, "SP Name:"))
            {
                Dictionary<string, string> values = ReadValues(record);
                string spName = Value(values, "SP Name");
                string portId = Value(values, "SP Port ID");
                if (string.IsNullOrEmpty(spName) || string.IsNullOrEmpty(portId))
                {
                    continue;
                }
                string name = PortKey(spName, portId);
                string uid = Value(values, "SP UID") ?? string.Empty;
                ports[name] = uid;
                DevicePort port = registered.Find(dp => dp.Name == name);
                if (port == null)
                {
                    port = new DevicePort();
                    port.Identifier = Guid.NewGuid();
                    port.ParentId = diskArray.Identifier;
                    port.Name = name;
                    port.Type = uid.Replace(":", string.Empty).Length > 16 ? PortType.FibreChannel : PortType.iSCSI;
                    port.PermanentAddress = uid;
                    port.ManagedStatus = ManagedStatus.Managed;
                    portDao.Create(port);
                    registered.Add(port);
                }
                else if (port.PermanentAddress != uid)
                {
                    port.PermanentAddress = uid;
                    portDao.Update(port);
                }
            }
            return ports;
        }

        /// <summary>
        /// port -list の出力を HBA と SP ポートの組の一覧にします。
        /// </summary>
        protected static List<portListInfo> AnalyzePortListData(string output)
        {
            List<portListInfo> result = new List<portListInfo>();
            // port -list は HBA の後に SP ポートの一覧（Information about each SPPORT）を続けます
            int spPorts = (output ?? string.Empty).IndexOf("Information about each SPPORT", StringComparison.OrdinalIgnoreCase);
            if (spPorts >= 0)
            {
                output = output.Substring(0, spPorts);
            }
            foreach (string hbaRecord in SplitRecords(output, "HBA UID:"))
            {
                Dictionary<string, string> hbaValues = ReadValues(hbaRecord);
                string wwnn, wwpn;
                SplitHbaUid(Value(hbaValues, "HBA UID"), out wwnn, out wwpn);
                string host = Value(hbaValues, "Server Name") ?? string.Empty;
                foreach (string portRecord in SplitRecords(hbaRecord, "SP Name:"))
                {
                    Dictionary<string, string> values = ReadValues(portRecord);
                    portListInfo info = new portListInfo();
                    info.wwnn = wwnn;
                    info.wwpn = wwpn;
                    info.hostname = host;
                    info.storageProcessor = Value(values, "SP Name");
                    info.portnum = Value(values, "SP Port ID");
                    info.sg = Value(values, "StorageGroup Name") ?? "None";
                    info.loggedIn = string.Equals(Value(values, "Logged In"), "YES", StringComparison.OrdinalIgnoreCase);
                    result.Add(info);
                }
            }
            return result;
        }

        /// <summary>
        /// port -list の出力から、SP ポート（"SP A 0"）ごとにログインしている HBA（WWPN、xxxx-xxxx-xxxx-xxxx）を返します。
        /// </summary>
        protected static Dictionary<string, List<string>> AnalyzeSPData(string output)
        {
            Dictionary<string, List<string>> logins = new Dictionary<string, List<string>>();
            foreach (portListInfo info in AnalyzePortListData(output))
            {
                if (!info.loggedIn || string.IsNullOrEmpty(info.storageProcessor))
                {
                    continue;
                }
                string key = PortKey(info.storageProcessor, info.portnum);
                if (!logins.ContainsKey(key))
                {
                    logins[key] = new List<string>();
                }
                if (!logins[key].Contains(info.wwpn))
                {
                    logins[key].Add(info.wwpn);
                }
            }
            return logins;
        }

        /// <summary>
        /// getall -sg の出力をストレージグループの一覧にします。
        /// </summary>
        protected static List<sgInfo> GetSGData(string output)
        {
            List<sgInfo> result = new List<sgInfo>();
            foreach (string record in SplitRecords(output, "Storage Group Name:"))
            {
                sgInfo sg = new sgInfo();
                sg.sg = Value(ReadValues(record), "Storage Group Name");
                sg.lun = new List<lunInfo>();
                sg.hba = new List<hbaInfo>();
                string section = null;
                foreach (string line in SplitLines(record))
                {
                    string trimmed = line.Trim();
                    if (trimmed.StartsWith("HBA/SP Pairs", StringComparison.OrdinalIgnoreCase)) { section = "hba"; continue; }
                    if (trimmed.StartsWith("HLU/ALU Pairs", StringComparison.OrdinalIgnoreCase)) { section = "lun"; continue; }
                    if (trimmed.Length == 0 || trimmed.StartsWith("-") || trimmed.StartsWith("HBA UID", StringComparison.OrdinalIgnoreCase) || trimmed.StartsWith("HLU Number", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    Match match;
                    if (section == "hba" && (match = Regex.Match(trimmed, @"^([0-9A-Fa-f]{2}(?::[0-9A-Fa-f]{2}){7,15})\s+(SP\s+\S+)\s+(\d+)$")).Success)
                    {
                        hbaInfo hba = new hbaInfo();
                        SplitHbaUid(match.Groups[1].Value, out hba.wwnn, out hba.wwpn);
                        hba.storageProcessor = Regex.Replace(match.Groups[2].Value, @"\s+", " ");
                        hba.portnum = match.Groups[3].Value;
                        sg.hba.Add(hba);
                    }
                    else if (section == "lun" && (match = Regex.Match(trimmed, @"^(\d+)\s+(\d+)$")).Success)
                    {
                        sg.lun.Add(new lunInfo { hlu = match.Groups[1].Value, alu = match.Groups[2].Value });
                    }
                    else if (trimmed.IndexOf(':') > 0)
                    {
                        section = null;
                    }
                }
                if (!string.IsNullOrEmpty(sg.sg))
                {
                    result.Add(sg);
                }
            }
            return result;
        }

        /// <summary>
        /// getall -sg の出力から、ストレージグループの SP ポートごとのディスクコントローラ（"グループ名(SP A 0)"）を
        /// 登録し、その LUN（HLU で ALU 番号のボリューム）と、そのポートにログインしている HBA
        /// （logins、port -list から）をつなぎ、グループにないものは外します。コントローラ名の一覧を返します。
        /// </summary>
        protected static List<string> AnalyzeSGData(string output, Model.DiskArray diskArray, Dictionary<string, List<string>> logins, Transaction transaction)
        {
            Dao.DiskController controllerDao = transaction.GetDao<Dao.DiskController>();
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            Dao.Parts partsDao = transaction.GetDao<Dao.Parts>();
            List<DiskController> controllers = new List<DiskController>(controllerDao.Enumerate(diskArray));
            List<DiskVolume> volumes = new List<DiskVolume>(volumeDao.Enumerate(diskArray));
            List<Parts> hbas = new List<Parts>(partsDao.Enumerate(PartsType.Hba));
            List<string> names = new List<string>();

            foreach (sgInfo sg in GetSGData(output))
            {
                Dictionary<string, hbaInfo> ports = new Dictionary<string, hbaInfo>();
                foreach (hbaInfo hba in sg.hba)
                {
                    ports[PortKey(hba.storageProcessor, hba.portnum)] = hba;
                }
                foreach (KeyValuePair<string, hbaInfo> port in ports)
                {
                    string name = sg.sg + "(" + port.Key + ")";
                    names.Add(name);
                    DiskController controller = controllers.Find(dc => dc.Name == name);
                    if (controller == null)
                    {
                        controller = new DiskController();
                        controller.Identifier = Guid.NewGuid();
                        controller.Name = name;
                        controller.DiskArrayId = diskArray.ElementId;
                        controller.ExtendedParameters[SpNameKey] = port.Value.storageProcessor;
                        controller.ExtendedParameters[PortNumKey] = port.Value.portnum;
                        controllerDao.Create(controller);
                        controllers.Add(controller);
                    }

                    // LUN: グループの HLU/ALU の組に合わせる
                    List<DiskVolume> connected = new List<DiskVolume>(volumeDao.Enumerate(controller));
                    List<DiskVolume> gone = connected.FindAll(dv => GetHluNumber(dv.Number, sg.lun) == -1);
                    if (gone.Count > 0)
                    {
                        volumeDao.Disconnect(controller, gone);
                    }
                    foreach (lunInfo lun in sg.lun)
                    {
                        DiskVolume volume = volumes.Find(dv => dv.Number == ToInt(lun.alu, -1));
                        int hlu = ToInt(lun.hlu, -1);
                        if (volume != null && !IsDiskVolumeRelation(volume, controller, hlu, transaction))
                        {
                            if (connected.Exists(dv => dv.ElementId == volume.ElementId))
                            {
                                volumeDao.Disconnect(controller, new DiskVolume[] { volume });
                            }
                            volumeDao.Connect(controller, volume, hlu);
                        }
                    }

                    // HBA: このポートにログインしている、グループの HBA
                    List<string> loggedIn;
                    logins.TryGetValue(port.Key, out loggedIn);
                    List<Parts> linked = new List<Parts>(partsDao.Enumerate(controller));
                    List<Parts> keep = new List<Parts>();
                    foreach (hbaInfo hba in sg.hba)
                    {
                        if (PortKey(hba.storageProcessor, hba.portnum) != port.Key || loggedIn == null || !loggedIn.Contains(hba.wwpn))
                        {
                            continue;
                        }
                        foreach (Parts parts in hbas.FindAll(p => string.Equals(ToNoSeparator(p.Address), ToNoSeparator(hba.wwpn), StringComparison.OrdinalIgnoreCase)))
                        {
                            keep.Add(parts);
                            if (!linked.Exists(p => p.ElementId == parts.ElementId))
                            {
                                controllerDao.Connect(parts, new DiskController[] { controller });
                            }
                        }
                    }
                    List<Parts> unlinked = linked.FindAll(p => !keep.Exists(k => k.ElementId == p.ElementId));
                    if (unlinked.Count > 0)
                    {
                        partsDao.Disconnect(controller, unlinked);
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// getall -lun の出力を LUN の一覧にします（Number、Name、PoolId = RAID グループ番号、Size MB、UniqueId = UID）。
        /// </summary>
        protected static List<StorageProfile> GetLUNData(string output)
        {
            List<StorageProfile> result = new List<StorageProfile>();
            foreach (string record in SplitRecords(output, "LOGICAL UNIT NUMBER"))
            {
                Dictionary<string, string> values = ReadValues(record);
                StorageProfile lun = new StorageProfile();
                lun.Number = LunNumber(record);
                lun.Name = LunName(record, values);
                lun.PoolId = Value(values, "RAIDGroup ID");
                lun.Size = ToInt(Value(values, "LUN Capacity(Megabytes)"), 0);
                lun.UniqueId = Value(values, "UID");
                lun.PoolType = StoragePoolType.RaidGroup;
                lun.DiskType = DiskType.Thick;
                if (lun.Number >= 0)
                {
                    result.Add(lun);
                }
            }
            return result;
        }

        /// <summary>
        /// getall -rg の出力を RAID グループの一覧にします（PoolId、Size・Usage・PhysicalSize・ConsumedSize は MB、
        /// ExtendedParameters["RAIDTYPE"] は RaidGroup Type）。
        /// </summary>
        protected static List<StorageProfile> GetRGData(string output)
        {
            List<StorageProfile> result = new List<StorageProfile>();
            foreach (string record in SplitRecords(output, "RaidGroup ID:"))
            {
                Dictionary<string, string> values = ReadValues(record);
                StorageProfile pool = new StorageProfile();
                pool.PoolId = Value(values, "RaidGroup ID");
                pool.Name = "RaidGroup " + pool.PoolId;
                pool.PoolType = StoragePoolType.RaidGroup;
                pool.Size = BlocksToMegabytes(Value(values, "Logical Capacity (Blocks)"));
                pool.PhysicalSize = BlocksToMegabytes(Value(values, "Raw Capacity (Blocks)"));
                pool.Usage = pool.Size - BlocksToMegabytes(Value(values, "Free Capacity (Blocks,non-contiguous)"));
                pool.ConsumedSize = pool.Usage;
                pool.ExtendedParameters["RAIDTYPE"] = Value(values, "RaidGroup Type") ?? string.Empty;
                if (!string.IsNullOrEmpty(pool.PoolId))
                {
                    result.Add(pool);
                }
            }
            return result;
        }

        /// <summary>
        /// storagepool -list の出力を（シン）プールの一覧にします（PoolId = Pool ID、容量は MB、RAIDTYPE は Raid Type）。
        /// </summary>
        protected static List<StorageProfile> GetStoragePoolData(string output)
        {
            List<StorageProfile> result = new List<StorageProfile>();
            foreach (string record in SplitRecords(output, "Pool Name:"))
            {
                Dictionary<string, string> values = ReadValues(record);
                StorageProfile pool = new StorageProfile();
                pool.Name = Value(values, "Pool Name");
                pool.PoolId = Value(values, "Pool ID");
                pool.PoolType = StoragePoolType.ThinPool;
                pool.Size = GigabytesToMegabytes(Value(values, "User Capacity (GBs)"));
                pool.PhysicalSize = GigabytesToMegabytes(Value(values, "Raw Capacity (GBs)"));
                pool.Usage = GigabytesToMegabytes(Value(values, "Consumed Capacity (GBs)"));
                pool.ConsumedSize = pool.Usage;
                pool.ExtendedParameters["RAIDTYPE"] = Value(values, "Raid Type") ?? string.Empty;
                if (!string.IsNullOrEmpty(pool.PoolId))
                {
                    result.Add(pool);
                }
            }
            return result;
        }

        /// <summary>
        /// プールの LUN（lun -list）を読みます（Number、Name、PoolId = プール名、Size・ConsumedSize は MB、
        /// DiskType はシンなら Thin、そうでなければ Thick）。pools があれば、そのプールの LUN だけ。
        /// </summary>
        protected List<StorageProfile> GetThinLUNList(Model.DiskArray diskArray, string command, string options, string logOptions, List<StoragePool> pools = null)
        {
            string output = ExecuteCmd(command, options + " -h " + diskArray.IpAddress + " lun -list", logOptions + " -h " + diskArray.IpAddress + " lun -list");
            List<StorageProfile> result = new List<StorageProfile>();
            foreach (string record in SplitRecords(output, "LOGICAL UNIT NUMBER"))
            {
                Dictionary<string, string> values = ReadValues(record);
                StorageProfile lun = new StorageProfile();
                lun.Number = LunNumber(record);
                lun.Name = LunName(record, values);
                lun.PoolId = Value(values, "Pool Name");
                lun.UniqueId = Value(values, "UID");
                lun.Size = GigabytesToMegabytes(Value(values, "User Capacity (GBs)"));
                lun.ConsumedSize = GigabytesToMegabytes(Value(values, "Consumed Capacity (GBs)"));
                lun.PoolType = StoragePoolType.THINLUN;
                lun.DiskType = string.Equals(Value(values, "Is Thin LUN"), "Yes", StringComparison.OrdinalIgnoreCase) ? DiskType.Thin : DiskType.Thick;
                if (lun.Number < 0 || (pools != null && !pools.Exists(sp => sp.Name == lun.PoolId)))
                {
                    continue;
                }
                result.Add(lun);
            }
            return result;
        }

        #endregion

        #region CMDB への登録

        /// <summary>
        /// RAID グループ（getall -rg）とプール（storagepool -list）をディスクアレイのストレージプールとして
        /// 登録・更新し、アレイにないものは削除します（プール番号と種別で照合）。
        /// </summary>
        protected void CollectStoragePool(string caller, Dao.StoragePool storagePoolDao, Model.DiskArray diskArray, string command, string options, string logOptions)
        {
            List<StorageProfile> pools = GetRGData(ExecuteCmd(command, options + " -h " + diskArray.IpAddress + " getall -rg", logOptions + " -h " + diskArray.IpAddress + " getall -rg"));
            try
            {
                pools.AddRange(GetStoragePoolData(ExecuteCmd(command, options + " -h " + diskArray.IpAddress + " storagepool -list", logOptions + " -h " + diskArray.IpAddress + " storagepool -list")));
            }
            catch (CliErrorException e)
            {
                // GetStoragePool と同じく 0x4DD0（プールのないアレイ）だけは RAID グループだけで続けます
                if (e.ErrId != 0x4DD0)
                {
                    throw;
                }
            }
            List<StoragePool> registered = new List<StoragePool>(storagePoolDao.Enumerate(diskArray));
            foreach (StorageProfile pool in pools)
            {
                StoragePool storagePool = registered.Find(sp => sp.PoolId == pool.PoolId && sp.Type == pool.PoolType);
                if (storagePool == null)
                {
                    storagePool = new StoragePool();
                    storagePool.Identifier = Guid.NewGuid();
                    storagePool.PoolId = pool.PoolId;
                    storagePool.Type = pool.PoolType;
                    storagePool.Name = pool.Name;
                    storagePool.RaidType = pool.ExtendedParameters["RAIDTYPE"];
                    storagePool.DiskArrayId = diskArray.Identifier;
                    SetPoolSize(storagePool, pool);
                    storagePoolDao.Create(storagePool);
                    ClarixProviderLog.DebugLog(caller, DLevel.DEBUG, string.Format("StoragePool created [{0}][{1}-{2}].", diskArray.Name, pool.PoolId, pool.PoolType));
                }
                else
                {
                    storagePool.Name = pool.Name;
                    storagePool.RaidType = pool.ExtendedParameters["RAIDTYPE"];
                    UpdateStoragePool(storagePoolDao, storagePool, pool, diskArray.Identifier);
                }
            }
            foreach (StoragePool storagePool in registered)
            {
                if (!pools.Exists(p => p.PoolId == storagePool.PoolId && p.PoolType == storagePool.Type))
                {
                    storagePoolDao.Delete(storagePool);
                    ClarixProviderLog.DebugLog(caller, DLevel.DEBUG, string.Format("StoragePool deleted [{0}][{1}-{2}].", diskArray.Name, storagePool.PoolId, storagePool.Type));
                }
            }
        }

        private static void SetPoolSize(StoragePool storagePool, StorageProfile pool)
        {
            storagePool.Size = pool.Size;
            storagePool.Usage = pool.Usage;
            storagePool.PhysicalSize = pool.PhysicalSize;
            storagePool.ConsumedSize = pool.ConsumedSize;
        }

        /// <summary>
        /// CMDB のストレージプールを CLI のプールの容量と使用量で更新します。
        /// </summary>
        protected static void UpdateStoragePool(Dao.StoragePool storagePoolDao, StoragePool storagePool, StorageProfile pool, Guid diskArrayId)
        {
            storagePool.DiskArrayId = diskArrayId;
            SetPoolSize(storagePool, pool);
            storagePoolDao.Update(storagePool);
        }

        /// <summary>
        /// getall -lun の LUN とプールの LUN（thinLuns）をディスクボリュームとして登録・更新します（LUN 番号で照合）。
        /// プールは RAID グループ番号またはプール名で pools から。登録した LUN 番号を返します。
        /// </summary>
        protected static List<int> AnalyzeLUNData(string output, Model.DiskArray diskArray, Transaction transaction, List<StoragePool> pools, List<StorageProfile> thinLuns)
        {
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            List<DiskVolume> volumes = new List<DiskVolume>(volumeDao.Enumerate(diskArray));
            List<StorageProfile> luns = GetLUNData(output);
            if (thinLuns != null)
            {
                foreach (StorageProfile thin in thinLuns)
                {
                    luns.RemoveAll(l => l.Number == thin.Number);
                    luns.Add(thin);
                }
            }
            List<int> numbers = new List<int>();
            foreach (StorageProfile lun in luns)
            {
                numbers.Add(lun.Number);
                DiskVolume volume = GetDiskVolumeByNumber(lun.Number, volumes);
                bool create = (volume == null);
                if (create)
                {
                    volume = new DiskVolume();
                    volume.Identifier = Guid.NewGuid();
                    volume.Number = lun.Number;
                    volume.DiskArrayId = diskArray.Identifier;
                    volume.Type = DiskVolumeType.Dynamic;
                    volume.ManagedStatus = ManagedStatus.Normal;
                    volume.ManagedSubStatus = ManagedSubStatus.Ready;
                }
                volume.Name = lun.Name;
                volume.Size = lun.Size;
                volume.UniqueId = lun.UniqueId;
                volume.ConsumedSize = lun.ConsumedSize;
                StoragePool pool = null;
                if (pools != null)
                {
                    pool = lun.PoolType == StoragePoolType.THINLUN
                        ? pools.Find(sp => sp.Type == StoragePoolType.ThinPool && sp.Name == lun.PoolId)
                        : pools.Find(sp => sp.Type == StoragePoolType.RaidGroup && sp.PoolId == lun.PoolId);
                }
                if (pool != null)
                {
                    volume.StoragePoolId = pool.Identifier;
                }
                if (create)
                {
                    volumeDao.Create(volume);
                    volumes.Add(volume);
                }
                else
                {
                    volumeDao.Update(volume);
                }
            }
            return numbers;
        }

        #endregion

        #region CMDB から消えた構成の削除

        /// <summary>
        /// ディスクアレイのコントローラのうち、今回のストレージグループにないものを削除します。
        /// </summary>
        protected static void DeleteDiskController(Model.DiskArray diskArray, List<string> names, Transaction transaction)
        {
            Dao.DiskController controllerDao = transaction.GetDao<Dao.DiskController>();
            foreach (DiskController controller in new List<DiskController>(controllerDao.Enumerate(diskArray)))
            {
                if (!names.Contains(controller.Name))
                {
                    controllerDao.Delete(controller);
                }
            }
        }

        /// <summary>
        /// ディスクアレイのボリュームのうち、今回の LUN 番号にないものを削除します。
        /// </summary>
        protected static void DeleteDiskVolume(Model.DiskArray diskArray, List<int> numbers, Transaction transaction)
        {
            Dao.DiskVolume volumeDao = transaction.GetDao<Dao.DiskVolume>();
            foreach (DiskVolume volume in new List<DiskVolume>(volumeDao.Enumerate(diskArray)))
            {
                if (!numbers.Contains(volume.Number))
                {
                    volumeDao.Delete(volume);
                }
            }
        }

        /// <summary>
        /// ディスクアレイのデバイスポートのうち、今回の SP ポートにないものを削除します。
        /// </summary>
        protected static void DeleteDevicePort(Model.DiskArray diskArray, List<string> names, Transaction transaction)
        {
            Dao.DevicePort portDao = transaction.GetDao<Dao.DevicePort>();
            foreach (DevicePort port in new List<DevicePort>(portDao.Enumerate(diskArray)))
            {
                if (!names.Contains(port.Name))
                {
                    portDao.Delete(port);
                }
            }
        }

        /// <summary>
        /// 管理マネージャのディスクアレイのうち、今回収集したものにないものを削除します。
        /// </summary>
        protected static void DeleteDiskArray(Model.Manager manager, List<Model.DiskArray> collected, Transaction transaction)
        {
            Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
            foreach (Model.DiskArray diskArray in new List<Model.DiskArray>(diskArrayDao.Enumerate(manager)))
            {
                if (!collected.Exists(da => da.ElementId == diskArray.ElementId))
                {
                    diskArrayDao.Delete(diskArray);
                }
            }
        }

        #endregion

        #region 検索

        /// <summary>
        /// ALU 番号（ボリューム番号）の HLU。なければ -1。
        /// </summary>
        protected static int GetHluNumber(int alu, List<lunInfo> luns)
        {
            foreach (lunInfo lun in luns)
            {
                if (ToInt(lun.alu, -1) == alu)
                {
                    return ToInt(lun.hlu, -1);
                }
            }
            return -1;
        }

        /// <summary>
        /// 一覧に ALU 番号のボリュームがあるか。
        /// </summary>
        protected static bool IsAluNumber(int alu, List<diskVolumeInfo> list)
        {
            return list.Exists(dv => dv.diskVolume.Number == alu);
        }

        /// <summary>
        /// 一覧に同じ名前のコントローラがあるか。
        /// </summary>
        protected static bool IsDiskControllerByName(List<DiskController> list, DiskController diskController)
        {
            return list.Exists(dc => dc.Name == diskController.Name);
        }

        protected static StorageProfile GetDiskVolumeByNumber(int number, List<StorageProfile> luns)
        {
            return luns.Find(l => l.Number == number);
        }

        protected static DiskVolume GetDiskVolumeByNumber(int number, List<DiskVolume> volumes)
        {
            return volumes.Find(dv => dv.Number == number);
        }

        /// <summary>
        /// プロファイルのプール番号（PoolId）のプール。なければ null。
        /// </summary>
        protected static StorageProfile GetStoragePoolByPoolId(StorageProfile storageProfile, List<StorageProfile> pools)
        {
            return pools.Find(p => p.PoolId == storageProfile.PoolId);
        }

        #endregion
    }
}
