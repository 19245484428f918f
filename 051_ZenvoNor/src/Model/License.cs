/*
 * Models a product license as a key with edition, option, version and expiry data, plus per-OS and
 * per-hardware count entries, and enforces its limits. Licenses combine through the + operator. It
 * copies the left operand and merges in the right operand's server count, option bits and count
 * dictionaries, entry by entry, through the LicenseOS and LicenseHW + operators. Callers fill Used
 * counts through CountOSLicense, CountVmsLicense and UseHardwareLicense, then call the Confirm
 * overloads. These throw LicenseException when an option is missing, the license has expired or a
 * count is exceeded. Display names are rebuilt on each read from static tables that the static
 * constructor fills once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Serialized as a data contract. OSType, HWType, VMSMode and the four name properties are
    /// derived from the stored state on every get. Their private setters store a value that the
    /// next read overwrites, and VMSMode's setter discards it.
    /// </summary>
    [DataContract()]
    public class License
    {
        #region 定数

        /// <summary>
        /// エディション（VirtualPCCenter Starter Edition）
        /// </summary>
        private const string EditionVpccStarter = "VirtualPCCenter Starter Edition";

        /// <summary>
        /// エディション（VirtualPCCenter Standard Edition）
        /// </summary>
        private const string EditionVpccStandard = "VirtualPCCenter Standard Edition";
        
        /// <summary>
        /// エディション（Basic Edition）
        /// </summary>
        private const string EditionBasic = "SigmaSystemCenter Basic Edition";

        /// <summary>
        /// エディション（Standard Edition）
        /// </summary>
        private const string EditionStandard = "SigmaSystemCenter Standard Edition";

        /// <summary>
        /// エディション（Enterprise Edition）
        /// </summary>
        private const string EditionEnterprise = "SigmaSystemCenter Enterprise Edition";

        /// <summary>
        /// エディション（Core Edition）
        /// </summary>
        private const string EditionCore = "SigmaSystemCenter Core Edition";

        /// <summary>
        /// エディション（Essential Edition）
        /// </summary>
        private const string EditionEssential = "SigmaSystemCenter Essential Edition";

        /// <summary>
        /// オプション（Base）※使用されないオプション
        /// </summary>
        private const string OptionBase = "Base";

        /// <summary>
        /// オプション（VM）
        /// </summary>
        private const string OptionVM = "VM";

        /// <summary>
        /// オプション（IPF）
        /// </summary>
        private const string OptionIpf = "ItaniumProcessorFamily";

        /// <summary>
        /// オプション（Network）※使用されないオプション
        /// </summary>
        private const string OptionNetwork = "Network";

        /// <summary>
        /// オプション（Storage）※使用されないオプション
        /// </summary>
        private const string OptionStorage = "Storage";

        /// <summary>
        /// オプション（PerformanceMonitor）※使用されないオプション
        /// </summary>
        private const string OptionPerformanceMonitor = "PerformanceMonitor";

        /// <summary>
        /// オプション（Oracle）※使用されないオプション
        /// </summary>
        private const string OptionOracle = "Oracle";

        /// <summary>
        /// オプション（SBC）
        /// </summary>
        private const string OptionSbc = "SigmaBladeController";

        /// <summary>
        /// オプション（UCS）
        /// </summary>
        private const string OptionUcs = "UCS";

        /// <summary>
        /// オプション（Not Core Edition）
        /// </summary>
        private const string OptionNotCore = "NotCore";

        /// <summary>
        /// OS種別（管理対象）
        /// </summary>
        private const string OsTarget = "Target";

        /// <summary>
        /// OS種別（WindowsServer）
        /// </summary>
        private const string OsWindowsServer = "Windows Server";

        /// <summary>
        /// OS種別（Linux）
        /// </summary>
        private const string OsLinux = "Linux";

        /// <summary>
        /// OS種別（HP-UX）
        /// </summary>
        private const string OsHpux = "HP-UX";

        /// <summary>
        /// OS種別（WindowsClient）
        /// </summary>
        private const string OsWindowsClient = "Windows Client";

        /// <summary>
        /// OS種別（WindowsIpf）
        /// </summary>
        private const string OsWindowsIpf = "Windows IPF";

        /// <summary>
        /// OS種別（LinuxIpf）
        /// </summary>
        private const string OsLinuxIpf = "Linux IPF";

        /// <summary>
        /// H/W種別（VmsSocket）
        /// </summary>
        private const string HwVmsSocket = "VM Host Socket";

        /// <summary>
        /// H/W種別（DiffClone）
        /// </summary>
        private const string HwDiffClone = "Diff Clone";

        /// <summary>
        /// H/W種別（NetworkAppliance）
        /// </summary>
        private const string HwNetworkAppliance = "Network Appliance Control";

        /// <summary>
        /// Byte当たりのビット数
        /// </summary>
        private const int ByteBits = 8;

        /// <summary>
        /// エディション定数辞書
        /// </summary>
        private static Dictionary<EditionLicense, string> editionPairs = new Dictionary<EditionLicense, string>();

        /// <summary>
        /// オプション定数辞書
        /// </summary>
        private static Dictionary<OptionLicenses, string> optionPairs = new Dictionary<OptionLicenses, string>();

        /// <summary>
        /// OS種別定数辞書
        /// </summary>
        private static Dictionary<OperatingSystemType, string> osTypePairs = new Dictionary<OperatingSystemType, string>();

        /// <summary>
        /// H/W種別定数辞書
        /// </summary>
        private static Dictionary<HardwareLicense, string> hwTypePairs = new Dictionary<HardwareLicense, string>();

        #endregion
        #region メンバ変数
        /// <summary>
        /// ライセンスキー
        /// </summary>
        string m_Key = null;

        /// <summary>
        /// エディション
        /// </summary>
        EditionLicense m_Edition = EditionLicense.None;

        /// <summary>
        /// バージョン
        /// </summary>
        string m_Version = null;

        /// <summary>
        /// サーバ最大数
        /// </summary>
        int m_MaxServer = 0;

        /// <summary>
        /// オプション
        /// </summary>
        OptionLicenses m_Option = OptionLicenses.None;

        /// <summary>
        /// OS毎情報
        /// </summary>
        Dictionary<OperatingSystemType, LicenseOS> m_OSInfo = new Dictionary<OperatingSystemType, LicenseOS>();

        /// <summary>
        /// H/W毎情報
        /// </summary>
        Dictionary<HardwareLicense, LicenseHW> m_HWInfo = new Dictionary<HardwareLicense, LicenseHW>();

        /// <summary>
        /// 有効期限
        /// </summary>
        DateTime m_Limit = DateTime.MaxValue;

        /// <summary>
        /// 更新回数
        /// </summary>
        byte m_innerLimit = 0;
        
        /// <summary>
        /// HW / SW 更新回数チェック変数 
        /// </summary>
        byte[] m_HWCheck = new byte[2];

        /// <summary>
        /// 起動中マシーン台数
        /// </summary>
        int m_RunningMachineCount = 0;

        /// <summary>
        /// OS
        /// </summary>
        OperatingSystemType osType = OperatingSystemType.None;

        /// <summary>
        /// Hardware
        /// </summary>
        HardwareLicense hwType = HardwareLicense.None;

        /// <summary>
        /// 名称
        /// </summary>
        string editionName = null;

        /// <summary>
        /// オプション
        /// </summary>
        string optionName = null;

        /// <summary>
        /// OS
        /// </summary>
        string osName = null;

        /// <summary>
        /// Hadware
        /// </summary>
        string hwName = null;

        #endregion
        #region Constructor
        /// <summary>
        /// 静的コンストラクタ（定数辞書の初期化）
        /// </summary>
        static License()
        {
            // Maps each edition flag to its display text. GetEditionName only lists editions
            // present in this table, so an edition flag missing here never shows in EditionName.
            editionPairs.Add(EditionLicense.VpccStarter, EditionVpccStarter);
            editionPairs.Add(EditionLicense.VpccStandard, EditionVpccStandard);
            editionPairs.Add(EditionLicense.Basic, EditionBasic);
            editionPairs.Add(EditionLicense.Standard, EditionStandard);
            editionPairs.Add(EditionLicense.Enterprise, EditionEnterprise);
            editionPairs.Add(EditionLicense.Core, EditionCore);
            editionPairs.Add(EditionLicense.Essential, EditionEssential);

            // Option table used by GetOptionName. With the display filter on, only the
            // VirtualMachine and Ucs entries are consulted, while Confirm's error messages can
            // show any entry.
            optionPairs.Add(OptionLicenses.Base, OptionBase);
            optionPairs.Add(OptionLicenses.VirtualMachine, OptionVM);
            optionPairs.Add(OptionLicenses.Ipf, OptionIpf);
            optionPairs.Add(OptionLicenses.Network, OptionNetwork);
            optionPairs.Add(OptionLicenses.Storage, OptionStorage);
            optionPairs.Add(OptionLicenses.PerformanceMonitor, OptionPerformanceMonitor);
            optionPairs.Add(OptionLicenses.Oracle, OptionOracle);
            optionPairs.Add(OptionLicenses.Sbc, OptionSbc);
            optionPairs.Add(OptionLicenses.Ucs, OptionUcs);
            optionPairs.Add(OptionLicenses.NotCore, OptionNotCore);

            // The combined WindowsServer | Linux | WindowsClient value is registered as its own
            // key so that it can be shown under one name. GetOSName returns that same text
            // directly when the OS flags cover FixedValue.OSTargetLicenseType.
            OperatingSystemType targetType = OperatingSystemType.WindowsServer | OperatingSystemType.Linux | OperatingSystemType.WindowsClient;
            osTypePairs.Add(targetType, OsTarget);
            osTypePairs.Add(OperatingSystemType.WindowsServer, OsWindowsServer);
            osTypePairs.Add(OperatingSystemType.Linux, OsLinux);
            osTypePairs.Add(OperatingSystemType.Hpux, OsHpux);
            osTypePairs.Add(OperatingSystemType.WindowsClient, OsWindowsClient);
            osTypePairs.Add(OperatingSystemType.WindowsIpf, OsWindowsIpf);
            osTypePairs.Add(OperatingSystemType.LinuxIpf, OsLinuxIpf);

            // SoftwareLoadBalancer is shown under the network-appliance text, and it is the same
            // key that ConfirmNetworkAppliance looks up.
            hwTypePairs.Add(HardwareLicense.VmsSocket, HwVmsSocket);
            hwTypePairs.Add(HardwareLicense.DiffClone, HwDiffClone);
            hwTypePairs.Add(HardwareLicense.SoftwareLoadBalancer, HwNetworkAppliance);
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public License()
        {
        }

        /// <summary>
        /// ライセンスの初期生成をします。
        /// </summary>
        /// <param name="Key">ライセンスキー</param>
        public License(string Key)
        {
            // Only the key is stored. Edition, counts, limit and both dictionaries keep their
            // defaults until they are set through the properties.
            this.Key = Key;
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="lhs"></param>
        private License(License lhs)
        {
            // Copies the scalar settings from lhs. OSType and HWType are not copied because they
            // derive from the dictionaries. RunningMachineCount, innerLimit and IsValid are not
            // copied either, so the new instance starts with 0, 0 and false for them.
            this.Key = lhs.Key;
            this.Edition = lhs.Edition;
            this.Version = lhs.Version;
            this.MaxServer = lhs.MaxServer;
            this.Option = lhs.Option;
            // The dictionaries are filled by the merge helpers, which skip None keys and store
            // lhs's LicenseOS and LicenseHW objects themselves, not copies. The copy and lhs
            // therefore share those entries until a later merge replaces one.
            AddLicenseOS(this.OSInfo, lhs.OSInfo);
            AddLicenseHW(this.HWInfo, lhs.HWInfo);
            this.Limit = lhs.Limit;
            // Copies the two bytes into this instance's own array instead of sharing lhs's array.
            // lhs.HWCheck must therefore hold at least two elements.
            this.HWCheck[0] = lhs.HWCheck[0];
            this.HWCheck[1] = lhs.HWCheck[1];
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// ライセンスキー取得/設定
        /// </summary>
        [DataMember]
        public string Key
        {
            get { return this.m_Key; }
            set { this.m_Key = value; }
        }

        /// <summary>
        /// エディション取得/設定
        /// </summary>
        [DataMember]
        public EditionLicense Edition
        {
            get { return this.m_Edition; }
            set { this.m_Edition = value; }
        }

        /// <summary>
        /// バージョン取得/設定
        /// </summary>
        [DataMember]
        public string Version
        {
            get { return this.m_Version; }
            set { this.m_Version = value; }
        }

        /// <summary>
        /// サーバ最大数取得/設定
        /// </summary>
        [DataMember]
        public int MaxServer
        {
            get { return this.m_MaxServer; }
            set { this.m_MaxServer = value; }
        }

        /// <summary>
        /// オプション取得/設定
        /// </summary>
        [DataMember]
        public OptionLicenses Option
        {
            get { return this.m_Option; }
            set { this.m_Option = value; }
        }

        /// <summary>
        /// OS種別取得
        /// </summary>
        [DataMember]
        public OperatingSystemType OSType
        {
            get
            {
                // Rebuilt from the OSInfo keys on every read. For example, keys WindowsServer and
                // Linux give WindowsServer | Linux, and an empty OSInfo gives None.
                osType = OperatingSystemType.None;

                foreach (KeyValuePair<OperatingSystemType, LicenseOS> pair in this.OSInfo)
                {
                    osType |= pair.Key;
                }

                return osType;
            }
            private set { osType = value; }
        }

        /// <summary>
        /// OS毎情報取得/設定
        /// </summary>
        [DataMember]
        public Dictionary<OperatingSystemType, LicenseOS> OSInfo
        {
            get { return this.m_OSInfo; }
            set { this.m_OSInfo = value; }
        }

        /// <summary>
        /// H/W種別取得
        /// </summary>
        [DataMember]
        public HardwareLicense HWType
        {
            get
            {
                // Same rebuild for the HWInfo keys, so a value stored through the private setter
                // is replaced on the next read.
                hwType = HardwareLicense.None;

                foreach (KeyValuePair<HardwareLicense, LicenseHW> pair in this.HWInfo)
                {
                    hwType |= pair.Key;
                }

                return hwType;
            }
            private set { hwType = value; } 
        }

        /// <summary>
        /// H/W毎情報取得/設定
        /// </summary>
        [DataMember]
        public Dictionary<HardwareLicense, LicenseHW> HWInfo
        {
            get { return this.m_HWInfo; }
            set { this.m_HWInfo = value; }
        }

        /// <summary>
        /// 有効期限取得/設定
        /// </summary>
        [DataMember]
        public DateTime Limit
        {
            get { return this.m_Limit; }
            set { this.m_Limit = value; }
        }

        /// <summary>
        /// HW / SW 更新回数チェック変数
        /// </summary>
        [DataMember]
        public byte[] HWCheck
        {
            get { return this.m_HWCheck; }
            set { this.m_HWCheck = value; }
        }

        /// <summary>
        /// エディション名称
        /// </summary>
        [DataMember]
        public string EditionName
        {
            // Each name getter recomputes its text and caches it in the backing field. The
            // serialized value therefore reflects the flags and dictionaries as they are at the
            // moment of the read.
            get { editionName = GetEditionName(); return editionName; }
            private set { editionName = value; }
        }

        /// <summary>
        /// オプション名称
        /// </summary>
        [DataMember]
        public string OptionName
        {
            // Passing true limits the text to the VirtualMachine and Ucs options. Other option
            // bits are held in Option but are not listed in OptionName.
            get { optionName = GetOptionName(this.Option, true); return optionName; }
            private set { optionName = value; }
        }

        /// <summary>
        /// OS名
        /// </summary>
        [DataMember]
        public string OSName
        {
            get { osName = GetOSName(); return osName; }
            private set { osName = value; }
        }

        /// <summary>
        /// ハードL/W名
        /// </summary>
        [DataMember]
        public string HWName
        {
            get { hwName = GetHWName(); return hwName; }
            private set { hwName = value; }
        }

        /// <summary>
        /// 更新回数
        /// </summary>
        [DataMember]
        public byte innerLimit
        {
            get { return m_innerLimit; }
            set { this.m_innerLimit = value; }
        }

        /// <summary>
        /// VMSmodeの判定
        /// </summary>
        [DataMember]
        public bool VMSMode
        {
            get
            {
                // VMS mode means only that a VmsSocket entry exists in HWInfo, whatever its
                // Managed and Used counts are. ConfirmVMServer skips every check when this is
                // false.
                if (!HWInfo.ContainsKey(HardwareLicense.VmsSocket))
                {
                    return false;
                }

                return true;
            }
            // The setter discards the value, so a deserialized VMSMode has no effect and the
            // getter alone decides.
            private set { }
        }

        /// <summary>
        /// 起動中マシーン台数
        /// </summary>
        [DataMember]
        public int RunningMachineCount
        {
            get { return this.m_RunningMachineCount; }
            set { this.m_RunningMachineCount = value; }
        }

        /// <summary>
        /// ライセンスの有効状態を取得します。
        /// </summary>
        [DataMember]
        public bool IsValid { get; set; }

        #endregion
        #region Method

        /// <summary>
        /// Returns the licensed count for one hardware type, or 0 when HWInfo has no entry for it,
        /// so callers need no ContainsKey check.
        /// </summary>
        public int GetManaged(HardwareLicense HwType)
        {
            if (!HWInfo.ContainsKey(HwType))
            {
                return 0;
            }

            return HWInfo[HwType].Managed;
        }

        /// <summary>
        /// Same lookup for the placed count: 0 when the type has no entry.
        /// </summary>
        public int GetUsed(HardwareLicense HwType)
        {
            if (!HWInfo.ContainsKey(HwType))
            {
                return 0;
            }

            return HWInfo[HwType].Used;
        }

        /// <summary>
        /// 連結演算子
        /// </summary>
        /// <param name="lhs">連結元</param>
        /// <param name="rhs">連結先</param>
        /// <returns>連結結果</returns>
        public static License operator +(License lhs, License rhs)
        {
            try
            {
                // The result starts as a copy of lhs. Key, Edition, Version, Limit and HWCheck
                // always come from the left operand, and rhs contributes only the fields merged
                // below.
                License newInstance = new License(lhs);

                // Example: lhs with MaxServer 10 and option VirtualMachine, plus rhs with
                // MaxServer 5 and option Ucs, gives MaxServer 15 and option VirtualMachine | Ucs.
                newInstance.MaxServer += rhs.MaxServer;
                newInstance.Option |= rhs.Option;
                // OS and hardware entries with the same key are summed through the LicenseOS and
                // LicenseHW + operators, and keys found only in rhs are added.
                AddLicenseOS(newInstance.OSInfo, rhs.OSInfo);
                AddLicenseHW(newInstance.HWInfo, rhs.HWInfo);

                return newInstance;
            }
            catch (Exception ex)
            {
                // Any failure, such as a null operand reaching the copy constructor, is rethrown
                // as LicenseException carrying the method name and the original exception text.
                throw new LicenseException(Utility.GetMethodName(), ex.ToString());
            }
        }

        /// <summary>
        /// License追加処理を行う。
        /// </summary>
        /// <param name="lhs">連結元</param>
        /// <param name="rhs">連結先</param>
        private static void AddLicenseOS(Dictionary<OperatingSystemType, LicenseOS> lhs,
            Dictionary<OperatingSystemType, LicenseOS> rhs)
        {
            try
            {
                // Merges rhs into lhs in place: lhs is mutated and rhs keeps its entries
                // unchanged.
                foreach (KeyValuePair<OperatingSystemType, LicenseOS> pair in rhs)
                {
                    // None keys are never merged, so a None entry in rhs is dropped from the
                    // result.
                    if (OperatingSystemType.None == pair.Key)
                    {
                        continue;
                    }
                    if (lhs.ContainsKey(pair.Key))
                    {
                        // The + result is a new LicenseOS, so the object previously stored under
                        // this key is replaced rather than modified. Managed values add up and
                        // CalcOSFlag bits are unioned, while Used keeps the lhs value.
                        lhs[pair.Key] = lhs[pair.Key] + pair.Value;
                    }
                    else
                    {
                        // A new key stores rhs's object itself, so later Used updates made through
                        // the merged license also change the entry still held by rhs.
                        lhs.Add(pair.Key, pair.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new LicenseException(Utility.GetMethodName(), ex.ToString());
            }
        }

        /// <summary>
        /// License追加処理を行う。
        /// </summary>
        /// <param name="lhs">連結元</param>
        /// <param name="rhs">連結先</param>
        private static void AddLicenseHW(Dictionary<HardwareLicense, LicenseHW> lhs,
            Dictionary<HardwareLicense, LicenseHW> rhs)
        {
            try
            {
                // Applies the same merge rules as AddLicenseOS to the hardware entries: None keys
                // are skipped, matching keys are summed and new keys share rhs's object.
                foreach (KeyValuePair<HardwareLicense, LicenseHW> pair in rhs)
                {
                    if (HardwareLicense.None == pair.Key)
                    {
                        continue;
                    }
                    if (lhs.ContainsKey(pair.Key))
                    {
                        // Example: Managed 4 and Used 1 in lhs, plus Managed 2 and Used 3 in rhs,
                        // gives Managed 6 and Used 1.
                        lhs[pair.Key] = lhs[pair.Key] + pair.Value;
                    }
                    else
                    {
                        lhs.Add(pair.Key, pair.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new LicenseException(Utility.GetMethodName(), ex.ToString());
            }
        }

        /// <summary>
        /// エディション名称作成
        /// </summary>
        /// <returns>エディション名称</returns>
        private string GetEditionName()
        {
            try
            {
                List<string> nameList = new List<string>();

                // Walks the defined EditionLicense values in enum order and keeps those whose bits
                // overlap Edition. None (zero) never matches, because any value AND 0 is 0.
                foreach (EditionLicense eLicense in Enum.GetValues(typeof(EditionLicense)))
                {
                    if ((this.Edition & eLicense) != 0 && editionPairs.ContainsKey(eLicense))
                    {
                        nameList.Add(editionPairs[eLicense]);
                    }
                }

                // Several matching editions are joined with a comma and a space. No match yields
                // an empty string.
                return string.Join(", ", nameList.ToArray());
            }
            catch
            {
                // Any exception degrades to an empty name, so reading EditionName does not throw.
                return "";
            }
        }

        /// <summary>
        /// オプション名称作成
        /// </summary>
        /// <param name="option">オプション</param>
        /// <returns>オプション名称</returns>
        private string GetOptionName(OptionLicenses option, bool dispFlag)
        {
            try
            {
                List<string> nameList = new List<string>();

                foreach (OptionLicenses oLicense in Enum.GetValues(typeof(OptionLicenses)))
                {
                    // With dispFlag true, every option except VirtualMachine and Ucs is skipped,
                    // so a license holding only Ipf shows an empty OptionName.
                    if (dispFlag && !(oLicense == OptionLicenses.VirtualMachine || oLicense == OptionLicenses.Ucs))
                        continue;

                    // An option counts when any of its bits is in the given value. Confirm passes
                    // dispFlag false, so its error text names every requested option found in the
                    // table.
                    if ((option & oLicense) != 0 && optionPairs.ContainsKey(oLicense))
                    {
                        nameList.Add(optionPairs[oLicense]);
                    }
                }

                return string.Join(", ", nameList.ToArray());
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// OS名称作成
        /// </summary>
        /// <returns>OS名称</returns>
        private string GetOSName()
        {
            try
            {
                // This local shadows the osType field, which stays unchanged. It holds the union
                // of the OSInfo keys, the same value the OSType getter returns.
                OperatingSystemType osType = OperatingSystemType.None;
                foreach (KeyValuePair<OperatingSystemType, LicenseOS> pair in this.OSInfo)
                {
                    osType |= pair.Key;
                }
                if ((osType & FixedValue.OSTargetLicenseType) == FixedValue.OSTargetLicenseType)
                {
                    // WindowsServer, Linux, WindowsClient ==> Target
                    return OsTarget;
                }

                List<string> nameList = new List<string>();

                foreach (OperatingSystemType osLicense in Enum.GetValues(typeof(OperatingSystemType)))
                {
                    // Otherwise, each defined OS value that overlaps the union and has table text
                    // is listed. For example, keys Linux and Hpux give both names joined by a
                    // comma and a space.
                    if ((osType & osLicense) != 0 && osTypePairs.ContainsKey(osLicense))
                    {
                        nameList.Add(osTypePairs[osLicense]);
                    }
                }

                return string.Join(", ", nameList.ToArray());
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// HW名称作成
        /// </summary>
        /// <returns>HW名称</returns>
        private string GetHWName()
        {
            try
            {
                List<string> nameList = new List<string>();

                // Unlike the other name builders, this one follows HWInfo's own enumeration order
                // instead of enum order. Keys missing from hwTypePairs, including None, are left
                // out.
                foreach (KeyValuePair<HardwareLicense, LicenseHW> pair in this.HWInfo)
                {
                    if (hwTypePairs.ContainsKey(pair.Key))
                    {
                        nameList.Add(hwTypePairs[pair.Key]);
                    }
                }

                return string.Join(", ", nameList.ToArray());
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="option">判定対象オプション</param>
        public void Confirm(OptionLicenses option)
        {
            // Expiry is checked first. A Limit earlier than the local current time throws whatever
            // option is requested, and the default Limit of DateTime.MaxValue never expires.
            if (DateTime.Compare(Limit, DateTime.Now) < 0)
            {
                throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_EXPIRED, Limit.ToString());
            }

            // Passes only when every requested bit is present. For example, Option VirtualMachine
            // | Ucs satisfies a request for Ucs, but a request for Ucs | Ipf throws.
            if ((this.Option & option) == option)
            {
                return;
            }

            // From here the check has failed. The remaining code only decides which option names
            // and which caller name the exception carries.
            OptionLicenses orgOption = option;

            // When both the license and the request contain NotCore, the XOR clears that bit from
            // the reported options, because the license already holds it and it is not among the
            // missing options.
            if (((int)this.Option & (int)OptionLicenses.NotCore) > 0
                && ((int)orgOption & (int)OptionLicenses.NotCore) > 0)
            {
                orgOption = orgOption ^ OptionLicenses.NotCore;
            }

            // A positive Edition value puts the method name into the exception. An Edition of
            // None, or any value that is not positive, passes null instead.
            if ((int)Edition > 0)
            {
                throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_OPTION, GetOptionName(orgOption, false));
            }
            else
            {
                throw new LicenseException(null, Resource.IDM_ERROR_LICENSE_OPTION, GetOptionName(orgOption, false));
            }
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="mode">VMSLicenseMode種別</param>
        public void ConfirmVMServer(VmsLicenseMode mode)
        {
            //仮想リソースが指定された時(Unchecked)はVMSMode時のみチェック
            if (mode == VmsLicenseMode.OnlyUncheckedVmhost && VMSMode)
            {
                // Zero spare sockets is accepted on this path: Used equal to Managed passes.
                ConfirmVMServer(true);
            }
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        public void ConfirmVMServer()
        {
            // This public check always accepts a VmsSocket entry whose Used equals Managed.
            ConfirmVMServer(true);
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="isZeroPermitted">未配置容認</param>
        private void ConfirmVMServer(bool isZeroPermitted)
        {
            // Without a VmsSocket entry there is nothing to check, so
            // Confirm(HardwareLicense.VmsSocket) passes silently for such a license. The DiffClone
            // and network appliance checks instead throw when their entry is absent.
            if (!VMSMode)
            {
                return;
            }

            // A license with any expiry date other than DateTime.MaxValue skips the count checks.
            // Expiry itself is enforced by Confirm(OptionLicenses).
            if (Limit != DateTime.MaxValue)
            {
                return;
            }

            // Running machines must not exceed MaxServer. For example, 10 running with MaxServer
            // 10 passes, and 11 throws with MaxServer in the message.
            if (RunningMachineCount > MaxServer)
            {
                throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_MANAGED, MaxServer);
            }

            LicenseHW licence = null;

            if (HWInfo.TryGetValue(HardwareLicense.VmsSocket, out licence))
            {
                // isZeroPermitted decides whether a fully used allocation passes. Managed 4 with
                // Used 4 passes when it is true and throws when it is false, while Used 3 passes
                // either way.
                if (isZeroPermitted)
                {
                    if (licence.Managed >= licence.Used)
                    {
                        return;
                    }
                }
                else
                {
                    if (licence.Managed > licence.Used)
                    {
                        return;
                    }
                }
            }

            // Reached when the socket count is exceeded. The message carries Used minus Managed:
            // Used 6 against Managed 4 reports 2, and a full allocation rejected with
            // isZeroPermitted false reports 0.
            throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_VMHOST, licence.Used - licence.Managed);
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="isZeroPermitted">未配置容認</param>
        private void ConfirmDiffClone(bool isZeroPermitted)
        {
            LicenseHW licence = null;

            // A missing DiffClone entry throws the same error as an exceeded one, because a failed
            // TryGetValue falls through to the throw.
            if (HWInfo.TryGetValue(HardwareLicense.DiffClone, out licence))
            {
                if (isZeroPermitted)
                {
                    if (licence.Managed >= licence.Used)
                    {
                        return;
                    }
                }
                else
                {
                    if (licence.Managed > licence.Used)
                    {
                        return;
                    }
                }
            }

            throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_DIFFCLONE);
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="isZeroPermitted">未配置容認</param>
        private void ConfirmNetworkAppliance(bool isZeroPermitted)
        {
            LicenseHW licence = null;

            // The network appliance check uses the SoftwareLoadBalancer entry with the same
            // zero-permitted rule, and it also throws when the entry is absent.
            if (HWInfo.TryGetValue(HardwareLicense.SoftwareLoadBalancer, out licence))
            {
                if (isZeroPermitted)
                {
                    if (licence.Managed >= licence.Used)
                    {
                        return;
                    }
                }
                else
                {
                    if (licence.Managed > licence.Used)
                    {
                        return;
                    }
                }
            }

            throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_NETWORKAPPLIANCE);
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="hwLicense">判定対象H/W</param>
        public void Confirm(HardwareLicense hwLicense)
        {
            // This default overload accepts a fully used allocation, with Used equal to Managed.
            Confirm(hwLicense, true);
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="hwLicense">判定対象H/W</param>
        /// <param name="isZeroPermitted">未配置容認</param>
        public void Confirm(HardwareLicense hwLicense, bool isZeroPermitted)
        {
            // None requests nothing, so it passes before any expiry or count check.
            if (hwLicense == HardwareLicense.None)
            {
                return;
            }

            // Time-limited licenses skip every count check here, including the running-machine
            // check.
            if (Limit != DateTime.MaxValue)
            {
                return;
            }

            // Checked for every hardware type, so a type that falls to the default branch can
            // still fail on the running-machine count.
            if (RunningMachineCount > MaxServer)
            {
                throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_MANAGED, MaxServer);
            }

            switch (hwLicense)
            {
                case HardwareLicense.VmsSocket:
                    // For VmsSocket, the VMS path repeats the expiry and running-machine gates
                    // before comparing sockets.
                    ConfirmVMServer(isZeroPermitted);
                    break;
                case HardwareLicense.DiffClone:
                    ConfirmDiffClone(isZeroPermitted);
                    break;
                case HardwareLicense.SoftwareLoadBalancer:
                    ConfirmNetworkAppliance(isZeroPermitted);
                    break;
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// ライセンスパタンの抑制処理
        /// </summary>
        /// <param name="osType">判定対象OS</param>
        public void Confirm(OperatingSystemType osType)
        {
            // Same gates as the hardware overload: None and time-limited licenses pass, then
            // running machines are compared with MaxServer.
            if (osType == OperatingSystemType.None)
            {
                return;
            }

            if (Limit != DateTime.MaxValue)
            {
                return;
            }

            if (RunningMachineCount > MaxServer)
            {
                throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_MANAGED, MaxServer);
            }

            // The check reads the Used values that CountOSLicense fills in. The failing OS type is
            // reported by its enum name.
            if (!ConfirmOSCount(osType))
            {
                throw new LicenseException(Utility.GetMethodName(), Resource.IDM_ERROR_LICENSE_TARGET, osType.ToString());
            }
        }

        /// <summary>
        /// OSライセンス使用数カウント
        /// </summary>
        /// <param name="LogicalServers">論理サーバ情報</param>
        public void CountOSLicense(Dictionary<Guid, int> LogicalServers)
        {
            // Assigns each logical server, keyed by Guid with its OS flags stored as an int, to an
            // OS entry and increments that entry's Used. Entries are filled in order of how many
            // bits their CalcOSFlag has, fewest first, so narrow entries take their servers before
            // broad ones. The caller's dictionary is modified: each placed server is removed from
            // it.
            int bit;

            // bit runs from 1 to 8, matching the eight low bits that CountOSBits examines. Entries
            // with no flag bits are never visited in this phase.
            for (bit = 1; 9 > bit; ++bit)        // 各サーバ数の多い論理サーバから抑制する
            {
                foreach (LicenseOS pair in this.OSInfo.Values)
                {
                    // Example: take entry A for WindowsServer only (one bit, Managed 2) and entry
                    // B for WindowsServer | Linux (two bits). With three WindowsServer servers and
                    // one Linux server, A gets two servers in pass 1 and B gets the remaining two
                    // in pass 2.
                    if (License.CountOSBits(pair) != bit)
                    {
                        continue;
                    }
                    while (true)
                    {
                        // A permanent license stops filling an entry once Used reaches Managed.
                        // For a time-limited license this test never holds, so the entry takes
                        // every matching server.
                        if (Limit == DateTime.MaxValue && pair.Managed <= pair.Used)
                        {
                            break;
                        }
                        Guid gid = Guid.Empty;
                        // Takes the first server, in the dictionary's enumeration order, whose OS
                        // flags share a bit with the entry's CalcOSFlag.
                        foreach (Guid key in LogicalServers.Keys)
                        {
                            if (((int)pair.CalcOSFlag & LogicalServers[key]) == 0)
                            {
                                continue;
                            }
                            // Used is incremented only for the entry currently being filled, and
                            // the matched server is then removed so that it is counted once.
                            pair.Used++;                     // OS毎の使用数更新
                            gid = key;
                            break;
                        }
                        // If servers remain but none of them match, this entry is done and the
                        // loop moves on to the next entry.
                        if (LogicalServers.Count > 0)
                        {
                            if (gid == Guid.Empty)
                            {
                                break;
                            }

                            LogicalServers.Remove(gid);
                        }
                        // Once every server is placed the whole method ends, skipping the leftover
                        // pass below. An empty input also returns here, on the first entry whose
                        // bit count matches.
                        if (LogicalServers.Count == 0)
                        {
                            return;
                        }
                    }
                }
            }
            // Servers still left after the entries filled up are counted anyway. Each adds 1 to
            // the first entry whose flags overlap its OS value, even past Managed, so
            // ConfirmOSCount later sees the overuse. A server with no overlapping entry is not
            // counted.
            foreach (KeyValuePair<Guid, int> logicalServer in LogicalServers) // IPFのOSだけ使用用数に反映されていない対象をカウント
            {
                // The stored int is read back as OS flags for the overlap test.
                OperatingSystemType osType = (OperatingSystemType)logicalServer.Value;
                foreach (LicenseOS pair in this.OSInfo.Values)
                {
                    // A zero result means no shared OS bit, and the next entry is tried.
                    if (((int)pair.CalcOSFlag & (int)osType) <= 0)
                    {
                        continue;
                    }
                    pair.Used++;
                    break;
                }
            }
        }

        /// <summary>
        /// OS制限数チェック
        /// </summary>
        /// <param name="osType">OS種類</param>
        /// <returns>true=制限OK</returns>
        public bool ConfirmOSCount(OperatingSystemType osType)
        {
            // Sums Managed and Used over every entry whose CalcOSFlag overlaps osType, so several
            // entries can together cover one query.
            int managed = 0;
            int used = 0;

            foreach (LicenseOS pair in OSInfo.Values)
            {
                // The test is overlap, not containment: an entry for WindowsServer | Linux counts
                // toward a query for Linux alone.
                if ((pair.CalcOSFlag & osType) > 0)
                {
                    managed += pair.Managed;
                    used += pair.Used;
                }
            }

            // 現在の使用数が指定されていなければ制限オーバ
            if (managed == 0 || managed < used)
            {
                // Fails when there is no license for this OS at all, or when more are placed than
                // licensed. For example, Managed 5 with Used 6 fails, and Managed 5 with Used 5
                // passes.
                return false;
            }
            // For a WindowsClient query the summed counts decide alone. They have already passed
            // the check above, so this branch returns true.
            if (osType == OperatingSystemType.WindowsClient)
            {
                if (managed >= used)    //管理対象以下
                {
                    return true;        //クライアント正常
                }
                else
                {
                    return false;       //クライアント異常
                }
            }
            // For any other OS, a WindowsClient entry over its own count fails the check as well.
            // For example, server entries at 3 of 5 with a client entry at 3 of 2 return false.
            if (OSInfo.ContainsKey(OperatingSystemType.WindowsClient))
            {
                // Only the entry keyed exactly WindowsClient is checked here. Client bits inside
                // other entries' CalcOSFlag play no part.
                var pair = OSInfo[OperatingSystemType.WindowsClient];

                //クライアントが管理対象以下なら正常
                return pair.Managed >= pair.Used;
            }

            // クライアントライセンス以外
            return true;
        }
        
        /// <summary>
        /// VmsカウントをUsedにセットする
        /// </summary>
        /// <param name="sockets">ソケット数</param>
        public void CountVmsLicense(int sockets)
        {
            // Adds the socket count to the VmsSocket Used. Repeated calls accumulate rather than
            // overwrite.
            UseHardwareLicense(HardwareLicense.VmsSocket, sockets);
        }

        /// <summary>
        /// 指定したタイプのharwareライセンスのUsedを増やす
        /// </summary>
        /// <param name="hwLicense">hardwareライセンスの種別</param>
        /// <param name="used">増やす値</param>
        public void UseHardwareLicense(HardwareLicense hwLicense, int used)
        {
            // Zero changes nothing. A negative value lowers Used, and a type missing from HWInfo
            // is ignored without error.
            if (used == 0)
            {
                return;
            }

            LicenseHW value;
            if (m_HWInfo.TryGetValue(hwLicense, out value))
            {
                // The stored LicenseHW object is changed in place. If a + merge left that object
                // shared with another license, the other license sees the new Used as well.
                value.Used += used;
            }
        }

        /// <summary>
        /// OSライセンスフラグのビット数取得
        /// </summary>
        /// <param name="OneOsLicense">OSライセンス情報</param>
        /// <returns>OSライセンスフラグのビット数</returns>
        private static int CountOSBits(LicenseOS OneOsLicense)
        {
            // Counts the set bits among the low eight bits of CalcOSFlag. For example, a flag with
            // bits 0 and 2 set counts 2, and bits above the eighth are not counted.
            int bits = 0;

            for (int i = 0; i < License.ByteBits; i++)
            {
                if (((int)OneOsLicense.CalcOSFlag & (1 << i)) != 0)
                {
                    bits++;
                }
            }
            return bits;
        }

        #endregion
    }
    #region クラス

    /// <summary>
    /// OS毎情報
    /// </summary>
    [DataContract()]
    public class LicenseOS
    {
        #region メンバ変数
        /// <summary>
        /// OS種別
        /// </summary>
        OperatingSystemType m_OSType = OperatingSystemType.None;

        /// <summary>
        /// ライセンス数
        /// </summary>
        int m_Managed = 0;

        /// <summary>
        /// 配置済数
        /// </summary>
        int m_Used = 0;

        /// <summary>
        /// 有効ライセンスフラグ
        /// </summary>
        OperatingSystemType m_CalcOSFlag = OperatingSystemType.None;
        #endregion
        #region Constructor
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public LicenseOS()
        {
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="lhs"></param>
        public LicenseOS(LicenseOS lhs)
        {
            // Copies all four fields, Used included. The + operator relies on this to keep the
            // left operand's Used.
            this.OSType = lhs.OSType;
            this.Managed = lhs.Managed;
            this.Used = lhs.Used;
            this.CalcOSFlag = lhs.CalcOSFlag;
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// OS種別取得/設定
        /// </summary>
        [DataMember]
        public OperatingSystemType OSType
        {
            get { return this.m_OSType; }
            set { this.m_OSType = value; }
        }

        /// <summary>
        /// ライセンス数取得/設定
        /// </summary>
        [DataMember]
        public int Managed
        {
            get { return this.m_Managed; }
            set { this.m_Managed = value; }
        }

        /// <summary>
        /// 配置済数取得/設定
        /// </summary>
        [DataMember]
        public int Used
        {
            get { return this.m_Used; }
            set { this.m_Used = value; }
        }

        /// <summary>
        /// 使用可能ライセンスフラグ取得/設定
        /// </summary>
        [DataMember]
        public OperatingSystemType CalcOSFlag
        {
            get { return this.m_CalcOSFlag; }
            set { this.m_CalcOSFlag = value; }
        }
        #endregion
        #region Operator
        /// <summary>
        /// LicenseOSの加算を行う。
        /// </summary>
        /// <param name="lhs">連結元</param>
        /// <param name="rhs">連結先</param>
        /// <returns>連結結果</returns>
        public static LicenseOS operator +(LicenseOS lhs, LicenseOS rhs)
        {
            // Managed values add and CalcOSFlag bits are unioned, while OSType and Used come from
            // lhs only. For example, Managed 3 and Used 1 plus Managed 2 and Used 4 gives Managed
            // 5 and Used 1.
            LicenseOS newInstance = new LicenseOS(lhs);

            newInstance.Managed += rhs.Managed;
            newInstance.CalcOSFlag |= rhs.CalcOSFlag;

            return newInstance;
        }
        #endregion
    }

    /// <summary>
    /// H/W毎情報
    /// </summary>
    [DataContract()]
    public class LicenseHW
    {
        #region メンバ変数
        /// <summary>
        /// HW種別
        /// </summary>
        HardwareLicense m_HWType = HardwareLicense.None;

        /// <summary>
        /// ライセンス数
        /// </summary>
        int m_Managed = 0;

        /// <summary>
        /// 配置済数
        /// </summary>
        int m_Used = 0;

        /// <summary>
        /// 有効ライセンスフラグ
        /// </summary>
        HardwareLicense m_CalcHWFlag = HardwareLicense.None;
        #endregion
        #region Constructor
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public LicenseHW()
        {
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        /// <param name="lhs"></param>
        public LicenseHW(LicenseHW lhs)
        {
            // Copies all four fields, so the + operator keeps the left operand's HWType and Used.
            this.HWType = lhs.HWType;
            this.Managed = lhs.Managed;
            this.Used = lhs.Used;
            this.CalcHWFlag = lhs.CalcHWFlag;
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// H/W種別取得/設定
        /// </summary>
        [DataMember]
        public HardwareLicense HWType
        {
            get { return this.m_HWType; }
            set { this.m_HWType = value; }
        }

        /// <summary>
        /// ライセンス数取得/設定
        /// </summary>
        [DataMember]
        public int Managed
        {
            get { return this.m_Managed; }
            set { this.m_Managed = value; }
        }

        /// <summary>
        /// 配置済数取得/設定
        /// </summary>
        [DataMember]
        public int Used
        {
            get { return this.m_Used; }
            set { this.m_Used = value; }
        }

        /// <summary>
        /// 使用可能ライセンスフラグ取得/設定
        /// </summary>
        [DataMember]
        public HardwareLicense CalcHWFlag
        {
            get { return this.m_CalcHWFlag; }
            set { this.m_CalcHWFlag = value; }
        }
        #endregion
        #region Operator
        /// <summary>
        /// LicenseHWの加算を行う。
        /// </summary>
        /// <param name="lhs">連結元</param>
        /// <param name="rhs">連結先</param>
        /// <returns>連結結果</returns>
        public static LicenseHW operator +(LicenseHW lhs, LicenseHW rhs)
        {
            // Hardware entries combine the same way: Managed values add, CalcHWFlag bits are
            // unioned, and HWType and Used are kept from lhs.
            LicenseHW newInstance = new LicenseHW(lhs);

            newInstance.Managed += rhs.Managed;
            newInstance.CalcHWFlag |= rhs.CalcHWFlag;

            return newInstance;
        }
        #endregion
    }
    #endregion
}
