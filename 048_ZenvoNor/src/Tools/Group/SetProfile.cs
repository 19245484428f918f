/*
 * Implements the setprofile command, which changes the machine profile stored on a group, model
 * group or single server reached through a group-view path. ParseParams resolves and checks the
 * path into targetNode, optionally narrows it with GetHost, and then calls CheckOptionParams; the
 * per-option parsers fill the private is* flags and value fields, where -1 means "not given" and 0
 * often means "delete". Invoke picks the element type and profile source from the node's
 * GroupType. It then either copies a referenced profile by name, or fetches the stored profile,
 * overlays the parsed fields with SetOptionData and writes it back. Parsing must finish before
 * Invoke, because Invoke reads only those fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Group
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// [[[KeywordToken name="setprofile"]]]
	/// 物理サーバグループ、物理サーバ、論理サーバグループ、論理サーバにプロファイル情報を設定する
	/// </summary>
    [CommandAttribute("setprofile", Alias = "set profile")]
    [CommandConstantsAttribute(MinParamNumber = 2,
        Options = new string[] { keyCost, keyCpu, keyMem, keyVnet, keySysDisk, keyExtDisk, keyDelete, keyVnetType, keyHost, keyBandControl})]
    [CommandAttribute("set profile", Help = "COMMANDSetProfile", Description = "TargetSetProfile")]
    class SetProfile : CommandBase
    {
        #region Fields

        // Option keys as they appear in OptionParamTable; the same constants are listed in the
        // Options array of the class attribute above.
        private const string keyCost = "-cost";
        private const string keyCpu = "-cpu";
        private const string keyMem = "-mem";
        private const string keyVnet = "-vnet";
        private const string keySysDisk = "-systemdisk";
        private const string keyExtDisk = "-extdisk";
        private const string keyDelete = "-delete";
        private const string keyVnetType = "-vnettype";
        private const string keyHost = "-host";
        // Values accepted by -vnettype; GetNetworkParameter stores one of them beside each network
        // name, and SetOptionData chooses the lookup rule from it.
        private const string symbolVlan = "vlan";
        private const string symbolNetwork = "network";
        private const string symbolEdit = "edit";
        private const string keyBandControl = "-bandcontrol";
        // One value with several roles: the default Weight given to new CPU, memory and disk
        // allocations, the share value for "n", and the upper bound of -cost.
        private const int defultShare = 1000;

        // Set only when a second positional parameter is given; when non-null, Invoke applies the
        // matching referenced profile and ignores the option fields.
        protected string profileName;
        // Chosen in Invoke from the target's GroupType and stamped as Source on every profile
        // section that SetOptionData writes.
        protected ProfileSource profileSource;

        // Each flag marks that the option was given, or that -delete named it; SetOptionData
        // touches only flagged sections and leaves the rest of the fetched profile unchanged.
        private bool isCost;
        private bool isCpu;
        private bool isMem;
        private bool isVnet;
        private bool isVnetType;
        private bool isBandControl;
        private bool isSysDisk;
        private bool isExtDisk;
        
        // The path exactly as typed; fullPath is its resolved form, and only fullPath is used to
        // find the node.
        private string path;
        private string fullPath;
        
        // A zero count or size is the delete marker: GetDeleteParameter sets it, and SetOptionData
        // then drops the whole CPU or memory section. CheckOptionParams rejects a zero that comes
        // from -cpu or -mem themselves.
        private int cpuCount;
        private int memSize;
        // Filled by GetNetworkTypeParameter and read by position in GetNetworkParameter, so the
        // n-th type belongs to the n-th -vnet name.
        private string[] virtualNetworkTypes;
        // Keyed by 1-based adapter index, each value holding {network name, type symbol}; for
        // example, -vnet a,b gives {1:[a,vlan], 2:[b,vlan]}. An empty map makes SetOptionData
        // leave no adapters.
        private Dictionary<int, string[]> virtualNetwork;
        // Band control policies built from -bandcontrol and merged into the adapters after the
        // -vnet step.
        private Dictionary<string, List<TrafficShapingPolicy>> policies;

        // Separate from isSysDisk: SetOptionData uses it to drop the stored system disk instead of
        // carrying it over.
        private bool sysDiskDelete;
        // True only when the -systemdisk group supplied a type, so SetOptionData knows whether to
        // overwrite the stored DiskType.
        private bool isSystemDiskType;
        private int sysDiskSize;
        private bool isSysDatastoreTag;
        private string sysDatastoreTag;
        // The datastore name from -systemdisk, and its flag; the value becomes Location and clears
        // any stored datastore tag.
        internal bool isSysLocation;
        private string sysLocation;
        private bool isSysFile;
        private string sysFile;
        // Weight, reservation and limit collected from the share=, reservation= and limit= items
        // of -systemdisk; Weight starts at 1000.
        private StorageProfile sysDiskAlloc;

        // When set, stored extended disks are not carried over into the rebuilt storage list.
        private bool extDiskDelete;
        // The tree node the profile is written to; ParseParams may replace it with the result of
        // GetHost, and GetDiskParameter reads it to find VM servers.
        private TreeNodeItem targetNode;

        // One entry per -extdisk group, in the order given; SetOptionData turns each entry into
        // one ExtendedDisk storage profile.
        private List<ExtDiskData> extDiskDataList;
        protected MachineProfile profile = new MachineProfile();
        // The value -1 means "not given", so SetOptionData keeps the fetched value; for cost, 0 is
        // the delete marker from GetDeleteParameter.
        private int costValue = -1;
        private int cpuShare = -1;
        private int cpuReservation = -1;
        private int cpuLimit = -1;
        private int memShare = -1;
        private int memReservation = -1;
        private int memLimit = -1;
        // Used only when isSystemDiskType is set; otherwise the stored disk type, or Thick for a
        // new system disk, is kept.
        private DiskType sysDiskType = DiskType.Thick;

        // Set by Invoke from targetNode; it is the key for every proxy call on the profile and for
        // EnumerateNetworkName.
        private Guid targetId = Guid.Empty;
        // Invoke switches this to ServerDefinition for a single server; it selects both the proxy
        // calls on the profile and the lookup in EnumerateNetworkName.
        private ElementType elmType = ElementType.ServerGroup;
        // Subgroups fetched during the path check, then reused by GetDiskParameter as the groups
        // to search for VM servers when the target is a single server.
        private ServerGroupCollection modelList;
        private ViewType viewType;

        // Parsed settings of one -extdisk group, kept until SetOptionData builds the storage
        // profile from them.
        private class ExtDiskData
        {
            public DiskType extDiskType = DiskType.Thick;
            public int extDiskSize;
            public string extDatastoreTag;
            public string extLocation;
            public ControllerType extController;
            public int extBusNumber;
            public int extposition;
            /// <summary>
            /// For raw disks, the bare datastore item is stored here instead of in extLocation and
            /// ends up in the Condition property.
            /// </summary>
            public string extLun;
            public string extFile;
            public StorageProfile alloc;
        }

        #endregion

        /// <summary>
        /// [[[SubToken 引数解析]]]
        /// 
        /// [[[引数フォーマット]]]
        /// </summary>
        ///<argument option="path">
        /// プロファイル情報を設定する装置グループのフルパス
        ///</argument>
        ///<argument option="profilename">履歴作成済みの子孫要素のマシンプロファイル名
        ///</argument>
        ///<argument option="cost"><arg_desc>装置グループのコスト</arg_desc>
        ///<constraint_desc>1～1000</constraint_desc></argument>
        ///<argument option="cpu" >
        ///count=<arg_desc>CPU 数</arg_desc>
        ///<constraint_desc>1～9999</constraint_desc>
        ///share=<arg_desc>CPUシェア値</arg_desc>
        ///<constraint_desc>1～99999または L｜LE｜N｜H｜HE</constraint_desc>
        ///reservation=<arg_desc>CPU予約値</arg_desc>
        ///<constraint_desc>0～99999</constraint_desc>
        ///limit=<arg_desc>CPU限界値</arg_desc>
        ///<constraint_desc>0～99999</constraint_desc>
        ///</argument>
        ///<argument option="mem">
        ///size=<arg_desc>メモリ容量 (単位：MB)</arg_desc>
        ///<constraint_desc>1～99999999</constraint_desc>
        ///share=<arg_desc>メモリシェア値</arg_desc>
        ///<constraint_desc>0～10000 または L｜N｜H</constraint_desc>
        ///reservation=<arg_desc>メモリ予約値</arg_desc>
        ///<constraint_desc>0～99999999</constraint_desc>
        ///limit=<arg_desc>メモリ限界値</arg_desc>
        ///<constraint_desc>0～99999999</constraint_desc>
        ///</argument>
        ///<argument option="vnet">
        ///vnetworkname1,vnetworkname2,...<arg_desc>割り当てる仮想ネットワーク名のリスト</arg_desc>
        ///<constraint_desc>vnetworkname1 から順に ネットワークアダプタ0, 1, ...　に割り当てる</constraint_desc>
        ///</argument>
        ///<argument option="vnettype">
        ///vlan｜network｜edit,vlan｜network｜edit,...<arg_desc>仮想ネットワークタイプのリスト</arg_desc>
        ///<constraint_desc>-vnetで指定する仮想ネットワーク名と対応する</constraint_desc>
        ///</argument>
        ///<argument option="systemdisk">
        ///size=<arg_desc>システムディスクの容量 (単位：MB)</arg_desc>
        ///<constraint_desc>10 ～ 99999999</constraint_desc>
        ///datastoretag=<arg_desc>優先データストアを示すタグ</arg_desc>
        ///<constraint_desc>文字数 64 文字以内</constraint_desc>
        ///datastore=<arg_desc>展開先のデータストア名</arg_desc>
        ///<constraint_desc>-file で指定するディスクの存在するデータストア</constraint_desc>
        ///file=<arg_desc>展開先のシステムディスクのファイル名</arg_desc>
        ///<constraint_desc>-datastore を指定する場合は必須</constraint_desc>
        ///share=<arg_desc>ディスクシェア値</arg_desc>
        ///<constraint_desc>500～4000 または L｜N｜H</constraint_desc>
        ///reservation=<arg_desc>ディスク予約値</arg_desc>
        ///<constraint_desc>0～99999999</constraint_desc>
        ///limit=<arg_desc>ディスク限界値</arg_desc>
        ///<constraint_desc>0～99999999</constraint_desc>
        ///type=<arg_desc>ディスク格納形式</arg_desc>
        ///<constraint_desc>thick(省略値) または thin</constraint_desc>
        ///</argument>
        ///<argument option="extdisk">
        ///size=<arg_desc>増設ディスク用容量 (単位：MB)</arg_desc>
        ///<constraint_desc>タイプが Raw 以外の場合 10 ～ 99999999、
        ///タイプが Raw の場合 1 ～ 10000000</constraint_desc>
        ///datastoretag=<arg_desc>優先データストアを示すタグ</arg_desc>
        ///<constraint_desc>文字数64文字以内</constraint_desc>
        ///datastore=<arg_desc>展開先のデータストア名</arg_desc>
        ///<constraint_desc>-file を省略した場合は必須</constraint_desc>
        ///file=<arg_desc>展開先の増設ディスクのファイル名</arg_desc>
        ///<constraint_desc>-datastore を省略した場合は必須</constraint_desc>
        ///share=<arg_desc>ディスクシェア値</arg_desc>
        ///<constraint_desc>500～4000 または L｜N｜H</constraint_desc>
        ///reservation=<arg_desc>ディスク予約値</arg_desc>
        ///<constraint_desc>0～99999999</constraint_desc>
        ///limit=<arg_desc>ディスク限界値</arg_desc>
        ///<constraint_desc>0～99999999</constraint_desc>
        ///ctrl=<arg_desc>コントローラタイプ</arg_desc>
        ///<constraint_desc>SCSI｜IDE｜AUTODETECT</constraint_desc>
        ///position=<arg_desc>コントローラ上での接続位置</arg_desc>
        ///<constraint_desc>control=AUTODETECT の場合、
        ///AUTODETECT は指定できない
        ///</constraint_desc>
        ///type=<arg_desc>ディスク格納形式</arg_desc>
        ///<constraint_desc>thick (省略値) または thin | rdm-p | rdm-v</constraint_desc>
        ///</argument>
        ///<argument option="delete">cost｜cpu｜mem｜vnet｜systemdisk｜extdisk
        ///<arg_desc>削除するプロファイル情報</arg_desc></argument>
        ///[[[OptionToken "host"]]]
        ///[[[OptionToken "bandcontrol" fill="bandcontrolparam"]]]
        ///[[[Argument option="bandcontrolparam" fill="bandcontroldoc"  occurrence="multi" delimiter="commaseparated" order="fixed" ]]]
        protected override bool ParseParams(string[] args)
        {
            // CommandParams holds the positional arguments: the path and an optional profile name;
            // none at all, or more than two, is rejected.
            if (this.CommandParams.Length < 1)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }

            if (this.CommandParams.Length > 2)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            // check parameter -profilename and -host , -host must be used together
            if (this.CommandParams.Length == 2 && this.OptionParamTable.Count > 0)
            {
                // With a profile name, the only option allowed is -host, so the table must hold
                // exactly that key: "path name -host h" passes, while "path name -cpu count=2"
                // fails.
                if (!OptionParamTable.ContainsKey(keyHost) || (OptionParamTable.Count > 1))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "ProfileName");
                    return false;
                }
            }

            // Kept raw for error texts and the debug log; the node lookup uses fullPath instead.
            this.path = this.CommandParams[0];

            if (this.CommandParams.Length == 2)
            {
                this.profileName = this.CommandParams[1];
            }
            
            // パスの値チェック
            // ログインユーザーが 管理者の場合は、最上位グループの「配下」配置済みの要素をパス上に含めることができるので
            // 入力されたパスを検査用にあらためてパースする（ユーザー権限チェックはグループを探索するときに併せて見る）
            this.fullPath = Util.Utility.GetFullPath(this.path.Replace('/', '\\'), ViewType.GroupView, out this.viewType);
            // Forward slashes become backslashes before resolution; a path that resolves into
            // another view, or to nothing, is rejected.
            if (this.viewType != ViewType.GroupView || string.IsNullOrEmpty(this.fullPath))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", this.CommandParams[0]);
                return false;
            }

            // 存在するかをチェック
            int parentIndex;
            // The lookup walks the group view; a missing node, or one with an empty Guid, counts
            // as not found.
            this.targetNode = Utility.GetTargetTreeNodeItem(ViewType.GroupView, this.fullPath, out parentIndex, true);
            if (this.targetNode == null || this.targetNode.Guid == Guid.Empty)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", this.CommandParams[0]);
                return false;
            }
            // パスで指定された要素が装置グループ、または物理サーバにでなければ処理を終了する。
            if (targetNode.GroupType == ServerGroupType.Category || targetNode.GroupType == ServerGroupType.Physical || targetNode.GroupType == ServerGroupType.VMServer)
            {
                // Category, Physical and VMServer groups cannot carry a profile; of the remaining
                // types, Invoke accepts Unknown (a server), VM and General and throws for any
                // other.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "GroupType", this.targetNode.GroupType);
                return false;
            }
            // The node must be a plain element: a set MachineType, ManagerType or
            // PhysicalGroupType makes the path invalid.
            if (targetNode.MachineType != MachineType.None
                || targetNode.ManagerType != ManagerType.Unknown
                || targetNode.PhysicalGroupType != PhysicalGroupType.Unknown)
            {
                // 不正なパスでなければならない
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", this.CommandParams[0]);
                return false;
            }
            // 親が論理サーバグループかの判定は要素種別で判定する

            if (targetNode.GroupType != ServerGroupType.VM)
            {
                // This local targetId is separate from the field that Invoke sets later. For a
                // server (Unknown), the parent's subgroups are checked; for a group, its own. The
                // first subgroup returned must be a VM group.
                Guid targetId = targetNode.GroupType == ServerGroupType.Unknown ?
                                    targetNode.ParentId : targetNode.Guid;
                // The result is kept in modelList because GetDiskParameter later enumerates VM
                // servers under these subgroups.
                modelList = Context.Instance.Proxy.EnumerateSubgroup(targetId);
                if (modelList == null || modelList.Count < 1 || modelList[0].Type != ServerGroupType.VM)
                {
                    // 不正なパスでなければならない
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", this.CommandParams[0]);
                    return false;
                }
            }

            // -host が指定された場合の子プロファイル要素の探索は、このタイミングで行う
            if (this.OptionParamTable.ContainsKey(keyHost))
            {
                // -host is resolved before the option checks, so the ctrl/position lookup in
                // GetDiskParameter sees the final node; a null result stops parsing.
                this.targetNode = GetHost(this.targetNode);
                if (this.targetNode == null)
                {
                    return false;
                }
            }

            // Option parsing runs last because its disk checks read targetNode and modelList,
            // which are fixed only by this point.
            if (!this.CheckOptionParams())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 引数のオプション部 文法チェック
        /// </summary>
        /// <returns></returns>
        protected bool CheckOptionParams()
        {
            // -delete may stand alone or come with -host only: "-delete cpu -host h" gives a count
            // of 2 with -host and passes, while "-delete cpu -mem size=1" fails.
            if (OptionParamTable.ContainsKey(keyDelete))
            {
                if ((OptionParamTable.Count > 2)
                    || (OptionParamTable.Count == 2 && !OptionParamTable.ContainsKey(keyHost)))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", keyDelete);
                    return false;
                }
            }
            if (OptionParamTable.ContainsKey(keyCost))
            {
                // -cost takes exactly one value, which GetCostValue limits to 1..1000.
                if (OptionParamTable[keyCost].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "costValue");
                    return false;
                }

                // costValue is assigned even on failure, but the method returns false, so the
                // value is never used then.
                if (!GetCostValue(OptionParamTable[keyCost][0], out this.costValue))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, keyCost, OptionParamTable[keyCost][0]);
                    return false;
                }
                this.isCost = true;
            }

            // GetCpuParameter writes straight into the cpu fields and sets
            // ParameterCheckErrorString itself, so a failure here just returns false.
            if (OptionParamTable.ContainsKey(keyCpu))
            {
                if (!GetCpuParameter(OptionParamTable[keyCpu]))
                {
                    return false;
                }

                // cpuCount stays 0 when no count= item was given, so "-cpu share=h" alone is
                // rejected; a count is required whenever -cpu is used.
                if (this.cpuCount == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "cpu count");
                    return false;
                }
                this.isCpu = true;
            }

            if (OptionParamTable.ContainsKey(keyMem))
            {
                if (!GetMemParameter(OptionParamTable[keyMem]))
                {
                    return false;
                }
                // As with -cpu, size= is required: "-mem share=n" without a size leaves memSize at
                // 0 and fails here.
                if (this.memSize == 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "memory size");
                    return false;
                }
                this.isMem = true;
            }

            // -vnettype is parsed before -vnet because GetNetworkParameter reads
            // virtualNetworkTypes by position when isVnetType is set. Both lists must have the
            // same length, for example -vnet a,b -vnettype vlan,network.
            if (OptionParamTable.ContainsKey(keyVnetType))
            {
                if (!(OptionParamTable.ContainsKey(keyVnet)))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", keyVnetType);
                    return false;
                }

                if (OptionParamTable[keyVnetType].Length != OptionParamTable[keyVnet].Length)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", keyVnetType);
                    return false;
                }

                if (!GetNetworkTypeParameter(OptionParamTable[keyVnetType]))
                {
                    return false;
                }
                this.isVnetType = true;
            }
            // An empty -vnet is accepted and yields an empty map, which later removes every
            // adapter.
            if (OptionParamTable.ContainsKey(keyVnet))
            {
                if (!GetNetworkParameter(OptionParamTable[keyVnet]))
                {
                    return false;
                }
                this.isVnet = true;
            }
            if (OptionParamTable.ContainsKey(keyBandControl))
            {
                // BuildBandControl returns the policies keyed by string; a null or empty result
                // ends parsing.
                this.policies = Utility.BuildBandControl(keyBandControl, this, OptionParamTable[keyBandControl], ',');
                if (this.policies == null || this.policies.Count == 0)
                {
                    return false;
                }
                this.isBandControl = true;
            }
            // The same parser serves both disk options; the key decides whether it fills the
            // system disk fields or appends ExtDiskData entries.
            if (OptionParamTable.ContainsKey(keySysDisk))
            {
                if (!GetDiskParameter(keySysDisk, OptionParamTable[keySysDisk]))
                {
                    return false;
                }
                this.isSysDisk = true;
            }
            if (OptionParamTable.ContainsKey(keyExtDisk))
            {
                if (!GetDiskParameter(keyExtDisk, OptionParamTable[keyExtDisk]))
                {
                    return false;
                }
                this.isExtDisk = true;
            }
            // -delete is applied last, so its resets (cost 0, count 0, size 0, empty network map)
            // are final; the earlier count check keeps it from being mixed with value options.
            if (OptionParamTable.ContainsKey(keyDelete))
            {
                if (!GetDeleteParameter(OptionParamTable[keyDelete]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 処理を呼び出す
        /// </summary>
        /// <returns></returns>
        protected override string Invoke()
        {
            // GroupType picks both the element type sent to the proxy and the Source written into
            // the profile: Unknown is a single server (ServerDefinition, Host), VM a model group
            // (Model), and General a group (Group).
            if (this.targetNode.GroupType == ServerGroupType.Unknown)
            {
                this.elmType = ElementType.ServerDefinition;
                this.profileSource = ProfileSource.Host;
            }
            else if (this.targetNode.GroupType == ServerGroupType.VM)
            {
                this.profileSource = ProfileSource.Model;
            }
            else if (this.targetNode.GroupType == ServerGroupType.General)
            {
                this.profileSource = ProfileSource.Group;
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", this.path));
            }

            // The field is set here rather than in ParseParams, because targetNode may have been
            // replaced by GetHost.
            this.targetId = this.targetNode.Guid;

            // -profilename が指定された場合の配置済みのマシンプロファイルの適用
            if (this.profileName != null)
            {
                // Only profiles the proxy lists as referenceable for this element and target are
                // candidates.
                List<MachineProfileSetting> visibleProfileList = new List<MachineProfileSetting>(
                    Context.Instance.Proxy.EnumerateReferenceMachineProfileByTargetId(this.elmType, this.targetId));

                MachineProfileSetting found = null;
                /** マシンプロファイルの参照可能リストの中から、該当するものを検索 **/
                if (visibleProfileList.Count >= 1
                    && (found = visibleProfileList.Find(delegate(MachineProfileSetting setting)
                    {
                        // Entries without a ServerGroup are matched by ProfileName, the others by
                        // FullPath, both ignoring case; for example, a name "web" matches
                        // ProfileName "WEB" on an entry that has no group.
                        return setting.ServerGroup == null
                                ? setting.MachineProfile.ProfileName != null && setting.MachineProfile.ProfileName.Equals(this.profileName, StringComparison.OrdinalIgnoreCase)
                                : setting.FullPath != null && setting.FullPath.Equals(this.profileName, StringComparison.OrdinalIgnoreCase);
                    })) != null)
                {
                    // 参照可能リストに見つかったら、そのプロファイルを設定して終了
                    this.profile = found.MachineProfile;
                    // The matched profile is written unchanged and Invoke returns at once: option
                    // fields are not merged on this path.
                    Context.Instance.Proxy.SetMachineProfile(this.elmType, this.targetId, this.profile);
                    return null;
                }

                // 参照可能リストに見つからなければ、エラーで終了
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ProfileName", this.profileName));
            }

            // 設定変更する前に必ず目的のリソースのプロファイルを取得する
            // 一つの属性値だけをグループごとに変更するケースが存在するため
            // すでに要素に保存されているプロファイルを取得しておき、アトリビュートの値を変更して更新する
            // もし、まだ要素に設定されていない場合は、サーバ側で自動的に補完した結果のプロファイルを返してくれる
            var nowTemplateReference = Guid.Empty;
            // The stored profile is fetched first and edited in place, so every attribute not
            // named by an option keeps its stored value; nowTemplateReference stays Guid.Empty.
            this.profile = Context.Instance.Proxy.GetMachineProfile(this.elmType, this.targetId, nowTemplateReference);
            // 名称設定フラグをオフクリア（要素の設定からマシンプロファイルを更新すると必ずFalseが設定される。
            // サーバはわざわざ更新するときに保持する値ではないと判断してFalseを設定している）
            this.profile.ComputerSystemProfile.NamedFlag = false;

            // The merge must come before the log and the write, so both the log and
            // SetMachineProfile see the final profile.
            SetOptionData();
            PrintDebugLog();
            
            Context.Instance.Proxy.SetMachineProfile(this.elmType, this.targetId, this.profile);
            return null;
        }

        /// <summary>
        /// 引数で渡された値から マシンプロファイル情報を作成
        /// </summary>
        protected void SetOptionData()
        {
            // isCost is set both by -cost and by "-delete cost"; the delete value 0 writes Cost 0
            // and sets CostSource to Unknown, and any other value takes the current profileSource.
            if (this.isCost)
            {
                // Created when missing, so a cost can be stored on a profile that had no computer
                // system section.
                if (profile.ComputerSystemProfile == null)
                {
                    profile.ComputerSystemProfile = new ComputerSystemProfile();
                }
                profile.ComputerSystemProfile.Cost = this.costValue != -1 ? this.costValue : this.profile.ComputerSystemProfile.Cost;

                // コスト情報で未指定を指定された場合は、コストのソースは未指定
                if (this.costValue == 0)
                {
                    profile.ComputerSystemProfile.CostSource = ProfileSource.Unknown;
                }
                else 
                {
                    profile.ComputerSystemProfile.CostSource = this.profileSource;
                }
            }
            // A count of 0 (only from -delete) drops the CPU section. Otherwise a missing section
            // is created with Weight 1000, and each value other than -1 overwrites the fetched
            // one. For example, with a stored Weight of 2000, "-cpu count=4" keeps 2000 and sets
            // VirtualQuantity to 4.
            if (this.isCpu)
            {
                if (this.cpuCount == 0)
                {
                    profile.CpuProfile = null;
                }
                else
                {
                    if (profile.CpuProfile == null)
                    {
                        // サーバの機能として、入力値が省略された場合は、規定値が自動的に設定される。
                        // その値はサーバ側で指定されているのだが・・・
                        // Weight は規定値
                        profile.CpuProfile = new ResourceAllocationBase();
                        profile.CpuProfile.Weight = defultShare;
                    }
                    profile.CpuProfile.Source = this.profileSource;
                    profile.CpuProfile.VirtualQuantity = this.cpuCount != 0 ? this.cpuCount : profile.CpuProfile.VirtualQuantity;
                    profile.CpuProfile.Weight = this.cpuShare != -1 ? this.cpuShare : profile.CpuProfile.Weight;
                    profile.CpuProfile.Reservation = this.cpuReservation != -1 ? this.cpuReservation : profile.CpuProfile.Reservation;
                    profile.CpuProfile.Limit = this.cpuLimit != -1 ? this.cpuLimit : profile.CpuProfile.Limit;
                }
            }
            // Same rules as the CPU block: size 0 from -delete drops the memory section, a new
            // section starts at Weight 1000, and -1 values keep what was fetched.
            if (this.isMem)
            {
                if (this.memSize == 0)
                {
                    profile.MemoryProfile = null;
                }
                else
                {
                    if (profile.MemoryProfile == null)
                    {
                        // サーバの機能として、入力値が省略された場合は、規定値が自動的に設定される。
                        // その値はサーバ側で指定されているのだが・・・
                        // Weight は規定値
                        profile.MemoryProfile = new ResourceAllocationBase();
                        profile.MemoryProfile.Weight = defultShare;
                    }
                    profile.MemoryProfile.Source = this.profileSource;
                    profile.MemoryProfile.VirtualQuantity = this.memSize != 0 ? this.memSize : profile.MemoryProfile.VirtualQuantity;
                    profile.MemoryProfile.Weight = this.memShare != -1 ? this.memShare : profile.MemoryProfile.Weight;
                    profile.MemoryProfile.Reservation = this.memReservation != -1 ? this.memReservation : profile.MemoryProfile.Reservation;
                    profile.MemoryProfile.Limit = this.memLimit != -1 ? this.memLimit : profile.MemoryProfile.Limit;
                }
            }
            // The adapter list is cleared and rebuilt from virtualNetwork, with each map key
            // becoming IndexId; with the empty map from -delete or an empty -vnet, no adapters
            // remain.
            if (this.isVnet)
            {
                profile.NetworkProfiles.SetItems(new NetworkProfile[0]);
                List<NetworkProfile> networkProfiles = new List<NetworkProfile>();
                foreach (KeyValuePair<int, string[]> net in this.virtualNetwork)
                {
                    NetworkProfile networkProfile = new NetworkProfile();
                    Dictionary<NetworkType, string[]> networkName = null;

                    string connectDevice = null;
                    NetworkType connectType = NetworkType.None;

                    // vlan,networkの場合は仮想スイッチの存在チェック
                    if (net.Value[1] == symbolVlan || net.Value[1] == symbolNetwork)
                    {
                        // vlan names are looked up among NetworkAdapter names with exact case, and
                        // network names among Logical names ignoring case.
                        NetworkType type = (net.Value[1] == symbolVlan ? NetworkType.NetworkAdapter : NetworkType.Logical);

                        StringComparison comparison = type == NetworkType.NetworkAdapter ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

                        // 存在する仮想ネットワークの取得
                        networkName = EnumerateNetworkName();

                        // 指定された -vnet( *パス情報で存在が保証される) 名前が存在するかチェック
                        foreach (string name in networkName[type])
                        {
                            // The stored spelling of the found name is used, so "-vnet LAN" with
                            // type network and an existing "lan" connects to "lan".
                            if (net.Value[0].Equals(name, comparison))
                            {
                                connectDevice = name;
                                connectType |= type;
                                break;
                            }
                        }
                        // An unmatched vlan name is kept as typed, with both type bits set; an
                        // unmatched network name throws, which aborts the whole profile update.
                        if (connectDevice == null)
                        {
                            if (type == NetworkType.NetworkAdapter)
                            {
                                connectDevice = net.Value[0];
                                connectType |= (NetworkType.NetworkAdapter | NetworkType.Logical);
                            }
                            else
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, keyVnet, net.Value[0]));
                            }
                        }
                    }
                    else
                    {
                        // Names of type edit skip the lookup and are stored as given, with both
                        // type bits set.
                        connectDevice = net.Value[0];
                        connectType |= (NetworkType.NetworkAdapter | NetworkType.Logical);
                    }

                    // Each adapter records the current profileSource, so adapters rebuilt through
                    // a group and through a server are told apart by Source.
                    networkProfile.Source = this.profileSource;
                    networkProfile.Type = connectType;
                    networkProfile.ConnectedDevice = connectDevice;
                    networkProfile.IndexId = net.Key;
                    Logger.DebugLogging(string.Format("networkProfile.Source {0}", networkProfile.Source));
                    Logger.DebugLogging(string.Format("networkProfile.Type {0}", networkProfile.Type));
                    Logger.DebugLogging(string.Format("networkProfile.ConnectedDevice {0}", networkProfile.ConnectedDevice));
                    Logger.DebugLogging(string.Format("networkProfile.IndexId {0}", networkProfile.IndexId));

                    networkProfiles.Add(networkProfile);
                }
                profile.NetworkProfiles.SetItems(networkProfiles.ToArray());
            }
            if (this.isBandControl)
            {
                // Band control needs an adapter collection to merge into; a missing collection
                // aborts with an exception instead of a parse error.
                if (profile.NetworkProfiles == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", keyBandControl));
                }

                // The adapters are merged in place (the model's list has no public setter).
                if (Utility.MergeNeworkProfile(keyBandControl, this, this.profile.NetworkProfiles, this.policies) == null)
                {
                    // MergeNeworkProfile is given this command object, and its null result is
                    // reported with the command's current ParameterCheckErrorString.
                    throw new ArgumentException(this.ParameterCheckErrorString);
                }
            }

            {
                // The storage list is rebuilt on every run, even without disk options: stored
                // disks are carried over unless deleted, and replaced when the matching option is
                // given.
                List<StorageProfile> storageProfiles = new List<StorageProfile>();
                {
                    StorageProfile sysStorageProfile = null;
                    {
                        StorageProfile extStorageProfile = null;
                        {
                            List<StorageProfile> remainExtStorageProfile = null;
                            
                            /* 既存のパロファイル情報を削除で無い場合はそのままターゲットに設定, 削除の場合は設定しない */
                            if (profile.StorageProfiles != null)
                            {
                                // If several stored entries are SystemDisk, the last one wins;
                                // extended disks are kept in their stored order.
                                foreach (StorageProfile storage in profile.StorageProfiles)
                                {
                                    if (storage.Type == StorageType.SystemDisk && !this.sysDiskDelete)
                                    {
                                        sysStorageProfile = storage;
                                    }
                                    else if(storage.Type == StorageType.ExtendedDisk && !this.extDiskDelete)
                                    {
                                        if (remainExtStorageProfile == null)
                                        {
                                            remainExtStorageProfile = new List<StorageProfile>();
                                        }
                                        remainExtStorageProfile.Add(storage);
                                    }
                                }
                            }

                            /* システムディスクオプションあり */
                            if (this.isSysDisk)
                            {
                                // A system disk is created when none was stored, or when "-delete
                                // systemdisk" dropped it; it starts as Thick.
                                if (sysStorageProfile == null)
                                {
                                    //既存の設定がないかつ、-systemdiskパラメータでタイプ指定がない場合はthick固定
                                    sysStorageProfile = new StorageProfile();
                                    sysStorageProfile.DiskType = DiskType.Thick;
                                }
                                /* システムディスク設定 */
                                sysStorageProfile.Type = StorageType.SystemDisk;
                                // Only the size path in GetDiskParameter sets sysDiskSize; after a
                                // file= group it is still 0 and is written as 0.
                                sysStorageProfile.Size = this.sysDiskSize;
                                sysStorageProfile.DiskType = this.isSystemDiskType ? this.sysDiskType : sysStorageProfile.DiskType;
                                // A datastore tag and a datastore name displace each other: a tag
                                // clears Location, a datastore clears Condition, and with neither
                                // both stored values stay. GetDiskParameter never lets both be
                                // set.
                                sysStorageProfile.Condition = this.isSysDatastoreTag ? this.sysDatastoreTag : (this.isSysLocation ? null : sysStorageProfile.Condition);
                                sysStorageProfile.Location = this.isSysLocation ? this.sysLocation : (this.isSysDatastoreTag ? null : sysStorageProfile.Location);
                                // The file name is written only from file=; otherwise any stored
                                // file name is cleared.
                                sysStorageProfile.Name = this.isSysFile ? this.sysFile : null;
                                // After any -systemdisk parse, sysDiskAlloc holds at least Weight
                                // 1000, so the stored weight, reservation and limit are replaced.
                                if (this.sysDiskAlloc != null)
                                {
                                    sysStorageProfile.Weight = this.sysDiskAlloc.Weight;
                                    sysStorageProfile.Reservation = this.sysDiskAlloc.Reservation;
                                    sysStorageProfile.Limit = this.sysDiskAlloc.Limit;
                                }
                                sysStorageProfile.Source = this.profileSource;
                                storageProfiles.Add(sysStorageProfile);
                            }
                            else if (sysStorageProfile != null)
                            {
                                // Without -systemdisk, a surviving stored system disk is kept as
                                // it was.
                                storageProfiles.Add(sysStorageProfile);
                            }

                            // Given -extdisk, the parsed entries replace all stored extended
                            // disks; otherwise the retained stored ones are re-added.
                            if (this.isExtDisk)
                            {
                                foreach (ExtDiskData extDiskData in extDiskDataList)
                                {
                                    extStorageProfile = new StorageProfile();
                                    extStorageProfile.Type = StorageType.ExtendedDisk;

                                    extStorageProfile.DiskType = extDiskData.extDiskType;
                                    // Thick or Thin disks take the datastore tag as Condition and
                                    // the datastore as Location; raw disks put the LUN name into
                                    // Condition and leave Location unset.
                                    if (((extDiskData.extDiskType & DiskType.Thick) == DiskType.Thick)
                                        || ((extDiskData.extDiskType & DiskType.Thin) == DiskType.Thin))
                                    {
                                        // 通常のディスクだったら -datastoretag または -datastore の情報を利用
                                        // （Condition, Location いずれのプロパティも同じ値）
                                        extStorageProfile.Condition = extDiskData.extDatastoreTag;
                                        extStorageProfile.Location = extDiskData.extLocation;
                                    }
                                    else
                                    {
                                        // LUNマッピングは、-datastoreで LUN名が渡される
                                        extStorageProfile.Condition = extDiskData.extLun;
                                    }
                                    extStorageProfile.Name = extDiskData.extFile;
                                    extStorageProfile.Source = this.profileSource;
                                    extStorageProfile.Size = extDiskData.extDiskSize;
                                    // Controller, bus and position come from
                                    // GetDeviceSlotInformation, or stay at their defaults when no
                                    // ctrl= was given.
                                    extStorageProfile.ControllerType = extDiskData.extController;
                                    // ユーザ要素のシステムID は、オプションでは指定できない
                                    // 画面で、資源割当の場合は、空文字が設定される
                                    // 共有の場合は、展開先を特定した上で、そのサーバのシステムIDを設定する
                                    // -extdisk によって設定を行う場合（設定/変更） 共有場合と同じ
                                    extStorageProfile.ControllerId = Guid.Empty;
                                    extStorageProfile.BusNumber = extDiskData.extBusNumber;
                                    extStorageProfile.Position = extDiskData.extposition;

                                    if (extDiskData.alloc != null)
                                    {
                                        extStorageProfile.Weight = extDiskData.alloc.Weight;
                                        extStorageProfile.Reservation = extDiskData.alloc.Reservation;
                                        extStorageProfile.Limit = extDiskData.alloc.Limit;
                                    }

                                    storageProfiles.Add(extStorageProfile);
                                }
                            }
                            else if (remainExtStorageProfile != null)
                            {
                                storageProfiles.AddRange(remainExtStorageProfile.ToArray());
                            }

                            // The collected list replaces the collection's contents, so order here
                            // is system disk first, then extended disks.
                            profile.StorageProfiles.SetItems(storageProfiles.ToArray());
                        }
                    }
                }
            }
        }

        // Without values, every section is marked for deletion. Values name sections ignoring
        // case; for example, "-delete cpu,extdisk" sets isCpu with cpuCount 0 and sets
        // extDiskDelete. An unknown name fails.
        private bool GetDeleteParameter(string[] param)
        {
            if (param.Length == 0)
            {
                /*全て削除*/
                this.isCost = true;
                this.costValue = 0;
                this.isCpu = true;
                this.cpuCount = 0;
                this.isMem = true;
                this.memSize = 0;
                this.isVnet = true;
                this.virtualNetwork = new Dictionary<int, string[]>();
                // Disks use separate delete flags rather than isSysDisk or isExtDisk, because
                // SetOptionData filters the stored storage entries by them.
                this.sysDiskDelete = true;
                this.extDiskDelete = true;
            }
            else
            {
                foreach (string del in param)
                {
                    // Each named section uses the same marker values as the delete-all branch
                    // above.
                    switch (del.ToLower())
                    {
                        case "cost":
                            this.isCost = true;
                            this.costValue = 0; /*reset*/
                            break;
                        case "cpu":
                            this.isCpu = true;
                            this.cpuCount = 0; /*reset*/
                            break;
                        case "mem":
                            this.isMem = true;
                            this.memSize = 0; /*reset*/
                            break;
                        case "vnet":
                            this.isVnet = true;
                            this.virtualNetwork = new Dictionary<int, string[]>(); /*reset*/
                            break;
                        case "systemdisk":
                            this.sysDiskDelete = true;
                            break;
                        case "extdisk":
                            this.extDiskDelete = true;
                            break;
                        default:
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyDelete, del);
                            return false;
                    }
                }
            }
            return true;
        }

        // Accepts one to four key=value items; a repeated key is parsed again and the later value
        // wins. For example, "count=2,share=h" sets cpuCount 2 and cpuShare 2000.
        private bool GetCpuParameter(string[] param)
        {
            if (param.Length < 1 || param.Length > 4)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyCpu);
                return false;
            }

            foreach (string p in param)
            {
                // "share=" yields an empty value, which is rejected next; "a=b=c" yields three
                // parts and fails the length check.
                string[] wk = p.Split('=');
                if (wk.Length != 2)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, keyCpu, p);
                    return false;
                }
                if(string.IsNullOrEmpty(wk[1]))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, keyCpu, wk[0]);
                    return false;
                }
                bool isSucc = true;
                // Keys are matched ignoring case; an unknown key sets its own message, while the
                // value errors below share one message that quotes the whole item.
                switch(wk[0].ToLower())
                {
                    case "count":
                        if (!GetCountValue(wk, out this.cpuCount))
                        {
                            isSucc = false;
                        }
                        break;
                    case "share":
                        if (!GetShareValue(keyCpu, wk, out this.cpuShare))
                        {
                            isSucc = false;
                        }
                        break;
                    case "reservation":
                        // CPU reservation and limit both accept 0..99999.
                        if (!GetAllocValue(wk, 0, 99999, out this.cpuReservation))
                        {
                            isSucc = false;
                        }
                        break;
                    case "limit":
                        if (!GetAllocValue(wk, 0, 99999, out this.cpuLimit))
                        {
                            isSucc = false;
                        }
                        break;
                    default:
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.InvalidValueError, keyCpu, wk[0]);
                        return false;
                }
                if (!isSucc)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, keyCpu, p);
                    return false;
                }
            }
            return true;
        }

        // Same item grammar as -cpu, with size= instead of count=, wider ranges for reservation
        // and limit, and no le/he shares.
        private bool GetMemParameter(string[] param)
        {
            if (param.Length < 1 || param.Length > 4)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", keyMem);
                return false;
            }

            foreach (string p in param)
            {
                string[] wk = p.Split('=');
                if (wk.Length != 2)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.FormatError, keyMem, p);
                    return false;
                }
                if(string.IsNullOrEmpty(wk[1]))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.FormatError, keyMem, wk[0]);
                    return false;
                }

                bool isSucc = true;
                switch(wk[0].ToLower())
                {
                    case "size":
                        if (!GetMemSizeValue(wk, out this.memSize))
                        {
                            isSucc = false;
                        }
                        break;
                    case "share":
                        if (!GetShareValue(keyMem, wk, out this.memShare))
                        {
                            isSucc = false;
                        }
                        break;
                    case "reservation":
                        // Memory reservation and limit both accept 0..99999999.
                        if (!GetAllocValue(wk, 0, 99999999, out this.memReservation))
                        {
                            isSucc = false;
                        }
                        break;
                    case "limit":
                        if (!GetAllocValue(wk, 0, 99999999, out this.memLimit))
                        {
                            isSucc = false;
                        }
                        break;
                    default:
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyMem, wk[0]);
                        return false;
                }
                if (!isSucc)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, keyMem, p);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// オプション -vnet のパラメータチェック
        /// パラメータ格納先に値をセットする
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool GetNetworkParameter(string[] param)
        {
            // The map is reset before any check, so an empty -vnet leaves no adapters for
            // SetOptionData to build.
            this.virtualNetwork = new Dictionary<int, string[]>();
            if (param.Length == 0)
            {
                return true;
            }

            // The adapter count is limited by Utility.MaxNICNumber.
            if (param.Length < 1 || param.Length > Utility.MaxNICNumber)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.InvalidValueError, "Parameter", keyVnet);
                return false;
            }
            int count = 0;
            foreach (string p in param)
            {
                if (string.IsNullOrEmpty(p))
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.IllegalValueError, "Parameter", keyVnet);
                    return false;
                }
                string[] networks = new string[2];
                // Indexes start at 1: the n-th name is stored under key n and takes
                // virtualNetworkTypes[n-1] as its type.
                count++;
                networks[0] = p;
                if (isVnetType)
                {
                    networks[1] = this.virtualNetworkTypes[count - 1];
                }
                else
                {
                    // Without -vnettype, every name is treated as vlan, which is looked up among
                    // adapter names in SetOptionData.
                    networks[1] = symbolVlan;
                }
                this.virtualNetwork[count] = networks;
            }
            return true;
        }

        /// <summary>
        /// オプション -vnettype のパラメータチェック
        /// パラメータ格納先に値をセットする
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool GetNetworkTypeParameter(string[] param)
        {
            // An empty -vnettype is a format error, unlike an empty -vnet.
            if (param.Length == 0)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.FormatError, "Parameter", keyVnetType);
                return false;
            }

            List<string> typeList = new List<string>();
            foreach (string p in param)
            {
                // Types are matched ignoring case and stored as the lower-case symbol, which
                // SetOptionData compares with exact case.
                switch(p.ToLower())
                {
                    case symbolVlan:
                        typeList.Add(symbolVlan);
                        break;
                    case symbolNetwork:
                        typeList.Add(symbolNetwork);
                        break;
                    case symbolEdit:
                        // マニュアル上存在しない パラメータだが、実装上設定アクセスをできるようにしておく（他のコマンドがこの値で設定する場合があるので）
                        typeList.Add(symbolEdit);
                        break;
                    default:
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.InvalidValueError, keyVnetType, p);
                        return false;
                }
            }
            this.virtualNetworkTypes = typeList.ToArray();
            return true;
        }

        // Parses one disk option. Each parameter group is a comma list of key=value items plus at
        // most one bare item, which is taken as the datastore name; for example,
        // "size=20480,ds01,type=thin" gives size 20480, datastore ds01 and type Thin.
        private bool GetDiskParameter(string key, string[] parameterArray)
        {
            if (parameterArray == null || parameterArray.Length < 1)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", key);
                return false;
            }

            // プロパティ編集で作成されたパラメータを分離
            string[] param = Utility.GetJoinedStringArrayByComma(parameterArray, ',');

            // -systemdiskの要素数が1より大きい場合、-extdiskの要素数が6より大きい場合は CountOverError
            if ((key == keySysDisk && param.Length > 1) ||
                (key == keyExtDisk && param.Length > 6))
            {
                // -systemdisk allows one group and -extdisk up to six.
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CountOverError, key);
                return false;
            }

            foreach (string prm in param)
            {
                // Every group starts from fresh locals, so settings never leak from one -extdisk
                // group into the next.
                int diskSize = 0;
                DiskType diskType = DiskType.None;

                string datastoreTag = null;
                string datastore = null;
                string controller = null;
                string position = null;
                string fileName = null;

                bool isControllerChanged = false;
                bool isPositionChanged = false;
                bool isFileChanged = false;
                bool isLowerPriorityOptionChanged = false;
                // The allocation starts at Weight 1000, and share=, reservation= and limit= items
                // overwrite it as they are read.
                StorageProfile allocation = new StorageProfile();

                // サーバの機能として、入力値が省略された場合は、規定値が自動的に設定される。
                // システムディスク、増設ディスク両方で動作
                allocation.Weight = defultShare;

                List<string> optionItems = new List<string>();

                Logger.DebugLogging(string.Format("parameter = {0}", prm));
                string[] paramArray = prm.Split(',');
                foreach (string item in paramArray)
                {
                    // An item without "=" gives a one-element array and falls to the default case,
                    // which treats it as the datastore name.
                    string[] opt = item.Split('=');
                    Logger.DebugLogging(string.Format("item = {0}", opt[0].ToLower()));
                    bool isSucc = true;

                    switch (opt[0].ToLower())
                    {
                        case "size":
                            if (!GetDiskSizeValue(opt, out diskSize))
                            {
                                isSucc = false;
                            }
                            Logger.DebugLogging(string.Format("size = {0}", diskSize));
                            // optionItems records size, type, independent and datastoretag, the
                            // items that cannot be combined with file=; ctrl, position, the
                            // datastore and the allocation keys are not recorded.
                            optionItems.Add(opt[0].ToLower());
                            break;
                        case "type":
                            if (!GetDiskType(key, opt, ref diskType))
                            {
                                isSucc = false;
                            }
                            Logger.DebugLogging(string.Format("type = {0}", diskType));
                            optionItems.Add(opt[0].ToLower());
                            break;
                        case "independent":
                            // Any independent item is handled as independent=rw, whatever value
                            // follows it, through the rw branch of GetDiskType.
                            if (!GetDiskType(key, new string[] { "independent", "rw" }, ref diskType))
                            {
                                isSucc = false;
                            }
                            Logger.DebugLogging(string.Format("independent = {0}", diskType));
                            optionItems.Add(opt[0].ToLower());
                            break;
                        case "datastoretag":
                            if (opt.Length != 2)
                            {
                                isSucc = false;
                            }
                            else
                            {
                                datastoreTag = opt[1];
                                Logger.DebugLogging(string.Format("datastoretag = {0}", datastoreTag));
                                optionItems.Add(opt[0].ToLower());
                            }
                            break;
                        case "ctrl":
                            if (opt.Length != 2)
                            {
                                isSucc = false;
                            }
                            else
                            {
                                controller = opt[1];
                                isControllerChanged = true;
                                Logger.DebugLogging(string.Format("ctrl = {0}", controller));
                            }
                            break;
                        case "position":
                            if (opt.Length != 2)
                            {
                                isSucc = false;
                            }
                            else
                            {
                                position = opt[1];
                                isPositionChanged = true;
                                Logger.DebugLogging(string.Format("position = {0}", position));
                            }
                            break;
                        case "file":
                            if (opt.Length != 2 || string.IsNullOrEmpty(opt[1]))
                            {
                                isSucc = false;
                            }
                            else
                            {
                                fileName = opt[1];
                                isFileChanged = true;
                                Logger.DebugLogging(string.Format("file = {0}", fileName));
                            }
                            break;
                        case "share":
                        case "reservation":
                        case "limit":
                            if (opt.Length != 2 || string.IsNullOrEmpty(opt[1]))
                            {
                                isSucc = false;
                            }
                            else
                            {
                                isLowerPriorityOptionChanged = true;
                                Logger.DebugLogging(string.Format("{0} = {1}", opt[0], opt[1]));
                            }
                            break;
                        default:
                            // A second bare item fails, so each group names at most one datastore.
                            if (datastore != null)
                            {
                                isSucc = false;
                            }
                            else
                            {
                                datastore = item;
                                Logger.DebugLogging(string.Format("datastore = {0}", datastore));
                            }
                            break;
                    }

                    if (!isSucc)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, key, item);
                        return false;
                    }

                    // Checked after every item, so "datastoretag=t,ds01" fails as soon as the
                    // second item is read.
                    if (datastoreTag != null && datastore != null)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "datastoretag", "datastore");
                        return false;
                    }
                    if (isLowerPriorityOptionChanged)
                    {
                        // Allocation values are applied as soon as their item is read, and the
                        // flag is cleared for the next item.
                        if (!Utility.SetDiskAllocation(this, allocation, opt[0], opt[1]))
                        {
                            return false;
                        }
                        isLowerPriorityOptionChanged = false;
                    }
                }

                if (!optionItems.Contains("type"))
                {
                    // Without type=, the Thick bit is added; for example, "independent=rw" alone
                    // yields Independent_RW plus Thick.
                    diskType |= DiskType.Thick;
                }

                // file= needs a datastore and excludes every recorded item: "file=a.vmdk,ds01"
                // passes, while "file=a.vmdk,ds01,size=10" fails.
                if (isFileChanged)
                {
                    if (datastore == null)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotOmissible2, "file", "datastore");
                        return false;
                    }
                    if (optionItems.Count > 0)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotSpecifyWith2, "file", string.Join(",", optionItems.ToArray()));
                        return false;
                    }
                }

                if (key == keySysDisk)
                {
                    // The system disk cannot take ctrl= or position=.
                    if (isControllerChanged)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotSpecify, "ctrl");
                        return false;
                    }
                    if (isPositionChanged)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotSpecify, "position");
                        return false;
                    }
                }

                // A ctrl other than AUTODETECT needs position=, position= needs ctrl=, and
                // AUTODETECT forbids position=; for example, "ctrl=SCSI,position=1" passes and
                // "ctrl=AUTODETECT,position=1" fails.
                if (controller != null && controller.ToUpper() != "AUTODETECT" && !isPositionChanged)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotOmissible2, "ctrl", "position");
                    return false;
                }

                if (!isControllerChanged)
                {
                    if (isPositionChanged)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotOmissible2, "position", "ctrl");
                        return false;
                    }
                }

                if (controller != null && controller.ToUpper() == "AUTODETECT")
                {
                    if (isPositionChanged)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotSpecify, "position");
                        return false;
                    }
                }

                if (key == keySysDisk)
                {
                    // -systemdisk 指定の場合で -file 指定なし(新規作成）のときは、システムディスクの容量が必須
                    if (fileName == null)
                    {
                        // Without file=, the system disk needs a size, checked by
                        // CheckDiskSizeRange; rdm types never reach here because GetDiskType
                        // accepts them only for -extdisk.
                        if (diskSize == 0)
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotOmissible, "System Disk size");
                            return false;
                        }
                        string errorMsg;
                        if (!(CheckDiskSizeRange(key, diskType, diskSize, out errorMsg)))
                        {
                            this.ParameterCheckErrorString = errorMsg;
                            return false;
                        }
                        this.sysDiskSize = diskSize;

                        // システムディスクのタイプは resource.xml から取得できない（CreateDataVM プロファイルでは OSタイプにより自動計算した結果を、コマンドで誤って指定された場合は、パラメータを優先することが利用者の意図に近いと考えられる）
                        if (diskType != DiskType.None)
                        {
                            // A missing type= already added Thick above, so diskType is not None
                            // here, and the system disk type is taken from this group whenever no
                            // file= is given.
                            this.sysDiskType = diskType;
                            this.isSystemDiskType = true;
                        }

                        // システムディスクの優先データストアタグはCreateDataVM マシンプロファイルには通常存在しない。
                        // データストア指定された場合のみ有効
                        if (datastoreTag != null)
                        {
                            // The tag is stored only on the size path; a file= group cannot carry
                            // a tag, because datastoretag is one of the recorded items.
                            this.sysDatastoreTag = datastoreTag;
                            this.isSysDatastoreTag = true;
                        }
                    }
                    else
                    {
                        // On the file path only the file name is stored; the datastore below is
                        // stored on both paths.
                        this.sysFile = fileName;
                        isSysFile = true;
                    }
                    if (datastore != null)
                    {
                        // システムディスクのロケーション（データストア名) は resource.xml から取得できない
                        this.sysLocation = datastore;
                        this.isSysLocation = true;
                    }
                    // Stored on both paths, so share=, reservation= and limit= apply even when
                    // file= is given.
                    this.sysDiskAlloc = allocation;
                }
                else if (key == keyExtDisk)
                {
                    ExtDiskData extDiskData = new ExtDiskData();

                    // -extdisk 指定の場合は、-fileが指定されているかどうか
                    if (fileName == null)
                    {
                        // The virtual check decides whether a missing size is an error; in this
                        // class, size 0 is always an error.
                        if (IsNotOmmitExtDiskSize(diskSize, diskType))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.NotOmissible, "Extend Disk size");
                            return false;
                        }
                        string errorMsg;
                        // The range depends on the type: raw disks use the LUN rules in
                        // CheckDiskSizeRange, all others 10..99999999.
                        if ((CheckDiskSizeRange(key, diskType, diskSize, out errorMsg)))
                        {
                            extDiskData.extDiskSize = diskSize;
                        }
                        else
                        {
                            this.ParameterCheckErrorString = errorMsg;
                            return false;
                        }
                        // -extdiskのサイズ以外は-fileで指定がなければ、指定不可
                        // （タイプが指定されていれば反映する。プロパティが存在する場合は優先データストアタグに値を設定する、
                        // -datastoreで指定された場合はロケーションをデータストア名で設定する。すべて、変更と見た目上配置済みと変わらない場合（同値設定）の考慮が必要です。）
                        if (diskType != DiskType.None)
                        {
                            extDiskData.extDiskType = diskType;
                        }
                        // Only Thick or Thin disks may carry a datastore tag; a raw disk with
                        // datastoretag= fails.
                        if (datastoreTag != null)
                        {
                            // クイックディスクか通常の仮想ディスクのみ、優先データストアを持てる
                            // （RAW は Condition プロパティは持つが、常に「Lun」としなければならない）
                            if (((diskType & DiskType.Thick) == DiskType.Thick)
                                || ((diskType & DiskType.Thin) == DiskType.Thin))
                            {
                                extDiskData.extDatastoreTag = datastoreTag;
                            }
                            else
                            {
                                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "datastoretag");
                                return false;
                            }
                        }
                        // For Thick or Thin disks the bare item is a datastore name and goes to
                        // Location; for raw disks it is the LUN name.
                        if (datastore != null)
                        {
                            // Locationはquick-diskも仮想ディスクも、物理RAWも持つ
                            // 衝突があるのは、Rawの場合の Condition と Location
                            if (((diskType & DiskType.Thick) == DiskType.Thick)
                                || ((diskType & DiskType.Thin) == DiskType.Thin))
                            {
                                extDiskData.extLocation = datastore;
                            }
                            else
                            {
                                // 物理ローデバイス
                                extDiskData.extLun = datastore;
                            }
                        }
                    }
                    else
                    {
                        // -fileが指定されている場合 -extdisk で、-file,-datastore ,-ctrl,-position の組み合わせのみ可能
                        // （通常はプロパティ情報をもとに -extdiskはコマンド化するので問題ない）

                        if (datastore != null)
                        {
                            // Locationはquick-diskも仮想ディスクも、物理RAWも持つ
                            // 衝突があるのは、Rawの場合の Condition と Location
                            extDiskData.extLocation = datastore;
                        }

                        // A file-based extended disk keeps only the file, datastore, controller
                        // and allocation; the size and tags stay unset.
                        extDiskData.extFile = fileName;
                    }

                    // To turn ctrl= and position= into controller, bus and position, one VM server
                    // is chosen. For a single server target, its VM servers are searched under
                    // each subgroup in modelList; otherwise, those under the group itself.
                    if (isControllerChanged)
                    {
                        // とりうるコントローラ値（"SCSI", "IDE", "AUTODETECT")

                        Guid vmserverId = Guid.Empty;
                        // With an empty modelList, Guid.Empty is searched as the group, so the
                        // lookup relies on the server id alone.
                        List<Guid> groupIdList = new List<Guid>();
                        Guid targetVmsId = Guid.Empty;

                        // まず、処理対象の要素が物理サーバであるのか、物理サーバグループ以下の仮想サーバかを判定する
                        if (this.targetNode != null)
                        {
                            if (this.targetNode.GroupType == ServerGroupType.Unknown)     // 物理サーバ
                            {
                                vmserverId = this.targetNode.Guid;
                                if(this.modelList != null && this.modelList.Count > 0)
                                {
                                    foreach (ServerGroup model in this.modelList)
                                    {
                                        groupIdList.Add(model.Identifier);
                                    }
                                }
                                else
                                {
                                    groupIdList.Add(Guid.Empty);
                                }
                                
                            }
                            else
                            {
                                // For a group target, the group's own id is searched and the
                                // server id stays Guid.Empty.
                                groupIdList.Add(this.targetNode.Guid);
                            }
                        }

                        Logger.DebugLogging(string.Format("groupId[0] = {0}", groupIdList.Count > 0 ? groupIdList[0].ToString() : string.Empty));

                        // 取得した 仮想サーバグループ以下の仮想サーバリストを検索して有効な仮想サーバのみを対象とする
                        List<Machine> vmsModelList = new List<Machine>();
                        // The results of all searched groups are gathered into one list before a
                        // server is chosen.
                        foreach (Guid groupId in groupIdList)
                        {
                            vmsModelList.AddRange(Context.Instance.Proxy.EnumerateVMServerByGroupInfo(vmserverId, groupId, Guid.Empty));
                        }

                        Logger.DebugLogging(string.Format("vmsModelList.Count = {0}", vmsModelList.Count));

                        // -ctrl,-positionが指定された（＝ctrl制御可能な割当かどうか）の判定をおこない、不適合な指定の場合は
                        // 仮想サーバとして扱いパラメータを作成する
                        if (vmsModelList.Count > 1)
                        {
                            // 存在しうるハイパーバイザの，
                            // (VMware Workstation は　本機能を利用しないので除く. MachineType.VMWorkstation)
                            MachineType hypervisor = MachineType.VMware | MachineType.Xen | MachineType.HyperV | MachineType.Kvm;
                            // With several VM servers, the first is used only if all share the
                            // same hypervisor bits: two VMware servers give the first one's id,
                            // while VMware plus Hyper-V gives Guid.Empty.
                            MachineType checkedHypervisor = MachineType.None;
                            targetVmsId = vmsModelList[0].Identifier;
                            foreach (Machine vmsModel in vmsModelList)
                            {
                                if (checkedHypervisor == MachineType.None)
                                {
                                    checkedHypervisor = vmsModel.Type & hypervisor;
                                }
                                else if ((vmsModel.Type & hypervisor) != checkedHypervisor)
                                {
                                    // 指定できる VMSは検索パス直下の仮想サーバに存在しない
                                    targetVmsId = Guid.Empty;
                                    break;
                                }
                            }
                        }
                        else if (vmsModelList.Count == 1)
                        {
                            // A single VM server is used directly; with none, Guid.Empty is passed
                            // to the slot lookup.
                            targetVmsId = vmsModelList[0].Identifier;
                        }
                        else
                        {
                            targetVmsId = Guid.Empty;
                        }

                        Logger.DebugLogging(string.Format("vmsId = {0}", targetVmsId));

                        // The three out arguments write straight into extDiskData; a failed
                        // translation reports the ctrl and position as typed.
                        if (!Utility.GetDeviceSlotInformation(controller, position, targetVmsId, out extDiskData.extController, out extDiskData.extBusNumber, out extDiskData.extposition))
                        {
                            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture ,Resource.IllegalValueError, key, "ctrl=" + controller + " , position=" + position);
                            return false;
                        }
                    }

                    // Each extended disk keeps its own allocation, with Weight 1000 unless share=
                    // changed it.
                    extDiskData.alloc = allocation;

                    if (this.extDiskDataList == null)
                    {
                        this.extDiskDataList = new List<ExtDiskData>();
                    }

                    // コントローラと接続位置が同じ複数の増設ディスク指定がされていないことをチェック
                    if (this.extDiskDataList.Exists(delegate (ExtDiskData ext)
                    {
                        // Entries with ControllerType.None (no ctrl= given) never clash; two
                        // groups naming the same controller, bus and position fail as duplicates.
                        return extDiskData.extController != ControllerType.None
                            && ext.extController == extDiskData.extController
                            && ext.extBusNumber == extDiskData.extBusNumber
                            && ext.extposition == extDiskData.extposition;
                    }))
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, key, "ctrl=" + controller + " , position=" + position);
                        return false;
                    }

                    this.extDiskDataList.Add(extDiskData);
                }
                else
                {
                    // Any key other than the two disk options fails.
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Disk Information", key);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ディスクの場合サイズがなくてもOKか？
        /// </summary>
        /// <param name="size"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected virtual bool IsNotOmmitExtDiskSize(long size, DiskType type)
        {
            // Returns true, meaning "size missing", when the size is 0; the type is ignored here
            // but is available to overrides.
            return size == 0;
        }

        // Parses a cost in 1..1000; for example, "500" passes, and "0", "1001" or "abc" fail. The
        // delete marker 0 can therefore come only from -delete.
        private bool GetCostValue(string param, out int value)
        {
            value = 0;
            if (!Int32.TryParse(param, out value))
            {
                return false;
            }
            if (value < 1 || value > defultShare)
            {
                return false;
            }
            return true;
        }

        // A CPU count must parse and lie in 1..9999.
        private bool GetCountValue(string[] param, out int value)
        {
            value = 0;
            if (param.Length != 2)
            {
                return false;
            }
            if (!Int32.TryParse(param[1], out value))
            {
                return false;
            }
            if (value < 1 || value > 9999)
            {
                return false;
            }
            return true;
        }

        // A memory size must parse and lie in 1..99999999.
        private bool GetMemSizeValue(string[] param, out int value)
        {
            value = 0;
            if (param.Length != 2)
            {
                return false;
            }
            if (!Int32.TryParse(param[1], out value))
            {
                return false;
            }
            if (value < 1 || value > 99999999)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// パラメータの ディスクサイズの取得
        /// </summary>
        /// <param name="param"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetDiskSizeValue(string[] param, out int value)
        {
            // Only parsing is checked here; the range, including negative values, is checked later
            // by CheckDiskSizeRange once the disk type is known.
            value = 0;
            if (param.Length != 2)
            {
                return false;
            }
            if (!Int32.TryParse(param[1], out value))
            {
                return false;
            }
            return true;
        }

        // Raw disks take 1..10000000, and for -extdisk the size must also be a multiple of the
        // LunSizeRange setting, default 10: 25 fails and 30 passes. Other disks take 10..99999999.
        protected virtual bool CheckDiskSizeRange(string key, DiskType diskType, int size, out string errorMsg)
        {
            errorMsg = null;
            
            Logger.DebugLogging(string.Format("SettingDiskSize = {0}", size));

            if((diskType & DiskType.Raw) == DiskType.Raw)
            {
                if (size < 1 || size > 10000000)
                {
                    errorMsg = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, key, "size=" + size);
                    return false;
                }
                int lunLimitSize;
                // The environment settings are queried again on every call that checks a raw disk.
                Dictionary<string, string> result = Context.Instance.Proxy.EnumerateEnvironmentSettings();
                if (!result.ContainsKey("LunSizeRange") || string.IsNullOrEmpty(result["LunSizeRange"])
                    || !int.TryParse(result["LunSizeRange"], out lunLimitSize))
                {
                    // A missing, empty or non-numeric LunSizeRange falls back to 10.
                    lunLimitSize = 10;
                }
                Logger.DebugLogging(string.Format("LunSizeRange = {0}", lunLimitSize));

                if (key == keyExtDisk && size % lunLimitSize != 0)
                {
                    errorMsg = string.Format(CultureInfo.CurrentCulture, Resource.ExtendDiskLunSizeRangeError, lunLimitSize);
                    return false;
                }

            }
            else if (size < 10 || size > 99999999)
            {
                errorMsg = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, key, "size=" + size);
                return false;
            }
            return true;
        }

        /// <summary>
        /// リソース割当値（CPU / メモリの Share）の解析
        /// </summary>
        /// <param name="key"></param>
        /// <param name="param"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetShareValue(string key, string[] param, out int value)
        {
            // Named levels map to fixed values: le 250, l 500, n 1000, h 2000, he 4000, with le
            // and he rejected for memory. Numbers must lie in 1..99999 for CPU and in 0..10000 for
            // memory; for example, CPU "share=HE" gives 4000.
            value = 0;
            if (param.Length != 2)
            {
                return false;
            }
            switch (param[1].ToLower())
            {
                case "le":
                    if (key == keyMem)
                    {
                        return false;
                    }
                    value = 250;
                    break;
                case "l":
                    value = 500;
                    break;
                case "n":
                    value = defultShare;
                    break;
                case "h":
                    value = 2000;
                    break;
                case "he":
                    if (key == keyMem)
                    {
                        return false;
                    }
                    value = 4000;
                    break;
                default:
                    if (!Int32.TryParse(param[1], out value))
                    {
                        return false;
                    }
                    if ((key == keyCpu && (value < 1 || value > 99999))
                        || (key == keyMem && (value < 0 || value > 10000)))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// リソース割当の 各項目（メモリリザベーション、CPU-予約, CPU-限界）の値を解析してセットする
        /// </summary>
        /// <param name="param"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool GetAllocValue(string[] param, int min, int max, out int value)
        {
            // Shared range check for reservations and limits; the caller supplies the bounds, both
            // inclusive.
            value = 0;
            if (param.Length != 2)
            {
                return false;
            }
            if (!Int32.TryParse(param[1], out value))
            {
                return false;
            }
            if (value < min || value > max)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ディスク格納形式の解析
        /// </summary>
        /// <param name="option"></param>
        /// <param name="param"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool GetDiskType(string option, string[] param, ref DiskType type)
        {
            // Bits are ORed into type, so repeated items accumulate; for example, "type=thin" then
            // "type=rdm-p" gives Thin, Raw and Raw_Physical. rw and ro are refused after rdm-p and
            // the reverse, and rdm types are accepted only for -extdisk.
            if (param.Length != 2)
            {
                return false;
            }
            if (param[1].ToLower() == "thin")
            {
                type |= DiskType.Thin;
            }
            else if (param[1].ToLower() == "thick")
            {
                type |= DiskType.Thick;
            }
            else if (param[1].ToLower() == "rw")
            {
                if ((type & DiskType.Raw_Physical) == DiskType.Raw_Physical)
                {
                    return false;
                }
                type |= DiskType.Independent_RW;
            }
            else if (param[1].ToLower() == "ro")
            {
                if ((type & DiskType.Raw_Physical) == DiskType.Raw_Physical)
                {
                    return false;
                }
                type |= DiskType.Independent_RO;
            }
            else if (option == keyExtDisk && param[1].ToLower() == "rdm-p")
            {
                if ((type & DiskType.Independent_RW) == DiskType.Independent_RW
                    || (type & DiskType.Independent_RO) == DiskType.Independent_RO)
                {
                    return false;
                }
                type |= (DiskType.Raw | DiskType.Raw_Physical);
            }
            else if (option == keyExtDisk && param[1].ToLower() == "rdm-v")
            {
                type |= (DiskType.Raw | DiskType.Raw_Virtual);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 編集した情報を、内部で保持している
        /// 呼び出し元のクラスがマシンプロファイル情報を作成する際に あらためて debug用の情報をロギング出力する
        /// </summary>
        protected void PrintDebugLog()
        {
            // Any exception while logging is written to the console and swallowed, so Invoke still
            // writes the profile afterwards.
            try
            {
                Logger.DebugLogging(string.Format(" * Resource Path : {0}", path));

                if (this.profile.ComputerSystemProfile != null)
                {
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, " * Machine Request : {0}, Name : {1}, Cost : {2}",
                    this.profile.ComputerSystemProfile.Request.ToString(),
                    this.profile.ComputerSystemProfile.Name,
                    this.profile.ComputerSystemProfile.Cost));
                }

                if (this.profile.CpuProfile != null)
                {
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, " * Cpu Request : {0}, Count : {1}, Share : {2}, limit : {3}",
                        this.profile.CpuProfile.Request.ToString(),
                        this.profile.CpuProfile.VirtualQuantity,
                        this.profile.CpuProfile.Weight, this.profile.CpuProfile.Limit));
                }

                if (this.profile.MemoryProfile != null)
                {
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, " * Mem Request : {0}, Size : {1}, Share : {2}",
                        this.profile.MemoryProfile.Request.ToString(),
                        this.profile.MemoryProfile.VirtualQuantity,
                        this.profile.MemoryProfile.Weight));
                }

                if (this.profile.StorageProfiles != null)
                {
                    foreach (StorageProfile sp in this.profile.StorageProfiles)
                    {
                        // Condition is logged as the datastore tag, although for raw disks it
                        // holds the LUN name.
                        Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, " * Storage Type : {0}, Size : {1}, DiskType : {2}, Location : {3}, datastoretag : {4}, Contoller : {5}, BusNumber {6}, Position {7} ", sp.Type.ToString(), sp.Size.ToString(), sp.DiskType.ToString(), sp.Location, sp.Condition, sp.ControllerType, sp.BusNumber, sp.Position));
                    }
                }

                if (this.profile.NetworkProfiles != null)
                {
                    foreach (NetworkProfile net in this.profile.NetworkProfiles)
                    {
                        Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, " * Network Index : {0}, Type : {1}, Network : {2} ", net.IndexId, net.Type, net.ConnectedDevice));
                        // Policies appear only when the stored profile or the -bandcontrol merge
                        // attached them to an adapter.
                        if (net.TrafficShapingPolicies != null)
                        {
                            foreach (TrafficShapingPolicy bandc in net.TrafficShapingPolicies)
                            {
                                Logger.DebugLogging(
                                    string.Format(CultureInfo.CurrentCulture, "                        BandControl : {0}, Type : {1}, Ave : {2}, Peak : {3}, Burst : {4} ",
                                        bandc.BandControl, bandc.Type, bandc.AverageBandwidth, bandc.PeakBandwidth, bandc.BurstSize));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Debug logging failed. {0}", e.Message);
            }
        }

        /// <summary>
        /// 仮想ネットワーク一覧を取得する。対象の要素種別によって検索条件が異なる
        /// 物理サーバ(ServerDefinition)の場合は、サーバを指定して取得する
        /// それ以外のサーバグループの場合は、グループを指定して取得する
        /// </summary>
        protected virtual Dictionary<NetworkType, string[]> EnumerateNetworkName()
        {
            // Called once for each vlan or network adapter entry in SetOptionData; for a single
            // server the target id goes in the second argument, for groups in the first.
            if(this.elmType == ElementType.ServerDefinition)
            {
                return Context.Instance.Proxy
                .EnumerateVirtualNetworkNameByGroupInfo(Guid.Empty, this.targetId);
            }
                return Context.Instance.Proxy
                .EnumerateVirtualNetworkNameByGroupInfo(this.targetId, Guid.Empty);
        }
    }
}
