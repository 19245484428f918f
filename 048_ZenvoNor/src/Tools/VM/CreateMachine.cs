/*
 * Implements the "create machine" command, which validates its arguments and then asks the service
 * proxy to create, import or empty-install virtual machines in a server group or smart group.
 * ParseParams runs first and fills the private fields from CommandParams and OptionParamTable,
 * rejecting option combinations the later steps cannot handle. Invoke reads those fields: it
 * resolves the VMS and datastore to identifiers, picks the target group, turns host names, index
 * ranges or counts into host identifiers, and then calls one of the proxy's creation methods.
 * Every resulting job id, except the one returned directly for plain creation on named hosts, is
 * passed to WaitJob. Lookup failures surface as ArgumentException with a resource-formatted
 * message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Text.RegularExpressions;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// VM作成コマンド
    /// vm.cmd create machine ":" [-count [count]] [-host [host]] [-vms [vms name]] [-datastore [datastore name]] [-vmname [vm name]] [-installmanually [-osname [os name or code]][-iso[iso file]...]]
    /// </summary>
    [CommandAttribute("create machine", Help = "COMMANDCreateMachine", Description = "TargetCreateMachine")]
    [CommandConstantsAttribute(MinParamNumber = 1, MaxParamNumber = -1, PollingInterval = 10000,
        Options = new String[] { "-count", "-host", "-vms", "-datastore", "-vmname", "-installmanually", "-index", "-osname", "-iso", "-import", "-filepath" })]
    internal class CreateMachine : ImportVM
    {
        #region メンバ変数
        /// <summary>VMサーバのフォルダグループ</summary>
        private String serverGroupPath = String.Empty;
        /// <summary>VMS</summary>
        private String vmsName = String.Empty;
        /// <summary>データストア</summary>
        private String datastoreName = String.Empty;
        /// <summary>ホスト名</summary>
        private List<String> hostNameList = new List<String>();
        /// <summary>デバイスパス</summary>
        private List<String> devicePathList = new List<String>();
        /// <summary>インデックス開始番号</summary>
        private int indexStart = -1;
        /// <summary>桁数</summary>
        private int ketaNumber = -1;
        /// <summary>インデックス終了番号</summary>
        private int indexEnd = -1;
        /// <summary>作成する台数</summary>
        private int indexCount = -1;
        /// <summary>数</summary>
        private int count = -1;
        /// <summary>特定名</summary>
        private String vmName = String.Empty;
        /// <summary>OS名</summary>
        private string osNameOrCode = String.Empty;
        /// <summary>インデックス指定かどうか</summary>
        private Boolean isIndex = false;
        /// <summary>手動インストールかどうか</summary>
        private Boolean isInstallManually = false;
        /// <summary>インポート</summary>
        private Boolean isImport = false;
        /// <summary>SmartGroupのパス</summary>
        private String smartGroupPath = String.Empty;

        // Culture used for most resource-formatted error messages; it is captured when the
        // instance is constructed.
        private CultureInfo culture = CultureInfo.CurrentCulture;
        #endregion

        #region コンストラクタ
        public CreateMachine()
            : base()
        {
        }
        #endregion

        #region パラメータ解析
        /// <summary>
        /// パラメータ解析
        /// </summary>
        /// <param name="args">パラメータ</param>
        /// <returns>解析結果</returns>
        protected override Boolean ParseParams(String[] args)
        {
            // サーバグループ名チェック
            if (CommandParams.Length <= 0)
            {
                // The first positional parameter is the group path, so with no positional
                // parameters nothing else can be checked.
                ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "GroupName");
                Logger.DebugLogging(ParameterCheckErrorString);
                return false;
            }
            // Slashes are turned into backslashes so that "a/b" and "a\b" name the same group; the
            // result is later prefixed with "operations:\\" for the smart group lookup.
            this.serverGroupPath = CommandParams[0].Replace('/', '\\');

            // ホスト名
            if (OptionParamTable.ContainsKey("-host"))
            {
                // Every value given after -host is kept in order; the same name given twice stays
                // in the list twice.
                this.hostNameList.AddRange(OptionParamTable["-host"]);
            }

            // 数
            if ((OptionParamTable.ContainsKey("-count")) &&
                (OptionParamTable["-count"].Length == 1) &&
                (!Int32.TryParse(OptionParamTable["-count"][0], out count)))
            {
                // The value is parsed only when -count carries exactly one value; with zero or
                // several values count stays -1 and no error is raised here.
                ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, "count", OptionParamTable["-count"][0]);
                return false;
            }

            // Each -index value has the form key=value with the keys start, end or count matched
            // case-insensitively; entries without exactly one '=' and unknown keys are skipped
            // without an error.
            if (OptionParamTable.ContainsKey("-index"))
            {
                isIndex = true;
                string errorIndex = String.Empty;
                foreach (string indexPram in OptionParamTable["-index"])
                {
                    string[] indexes = indexPram.Split('=');
                    if (indexes.Length == 2)
                    {
                        int number = -1;
                        // A non-numeric value such as "start=ab" fails here and the error names
                        // the key and the text as typed.
                        if (!Int32.TryParse(indexes[1], out number))
                        {
                            ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, indexes[0], indexes[1]);
                            return false;
                        }
                        if (indexes[0].ToLower() == "start")
                        {
                            indexStart = number;
                            // The digit count of the start text, leading zeros included, sets the
                            // width of generated names; "start=001" gives 3, so host names are
                            // later padded to three digits.
                            ketaNumber = indexes[1].Length;
                        }
                        else if (indexes[0].ToLower() == "end")
                        {
                            indexEnd = number;
                            // The raw end text is kept only to quote it in the range error below.
                            errorIndex = indexes[1];
                        }
                        else if (indexes[0].ToLower() == "count")
                        {
                            indexCount = number;
                        }
                    }
                }
                // A start of 0 passes this check; the index-based host lookup later treats 0 as 1.
                if (indexStart < 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "index start");
                    return false;
                }
                // Exactly one of end and count must be positive: both missing is one error, both
                // given is another.
                if ((indexEnd <= 0) &&
                    (indexCount <= 0))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.SpecifiedError, "index end", "index count");
                    return false;
                }
                if ((indexEnd > 0) &&
                    (indexCount > 0))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "index end", "index count");
                    return false;
                }
                // Only checked when end is set, because with a count the range always runs forward
                // from start.
                if ((indexStart > indexEnd) &&
                    (indexEnd > 0))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, "index end", errorIndex);
                    return false;
                }
            }

            // 手動インストール
            if (OptionParamTable.ContainsKey("-installmanually"))
            {
                // -installmanually is a flag, so any value after it is rejected.
                if (OptionParamTable["-installmanually"].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, "Parameter", "-installmanually");
                    return false;
                }
                isInstallManually = true;

                // OS指定
                if (OptionParamTable.ContainsKey("-osname"))
                {
                    // -osname and -iso are only read inside this branch; without -installmanually
                    // they remain in the option table and are rejected further down.
                    if (OptionParamTable["-osname"].Length != 1)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.FormatError, "Option Parameter", "-osname");
                        return false;
                    }
                    osNameOrCode = OptionParamTable["-osname"][0];
                }

                // device指定
                if (OptionParamTable.ContainsKey("-iso"))
                {
                    // At least one ISO name must follow -iso; all of them are kept for the later
                    // datastore file lookup.
                    if (OptionParamTable["-iso"].Length < 1)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "-iso");
                        return false;
                    }
                    devicePathList.AddRange(OptionParamTable["-iso"]);
                }
            }

            // Import指定
            if (OptionParamTable.ContainsKey("-import") && OptionParamTable["-import"].Length == 1)
            {
                // The -import value goes into the inherited fileType field; it has no effect
                // unless -filepath is also given.
                fileType = OptionParamTable["-import"][0];
            }

            // インポートファイルパス指定
            if (OptionParamTable.ContainsKey("-filepath") && OptionParamTable["-filepath"].Length == 1)
            {
                // Only -filepath turns on import mode; the path is made absolute against the
                // current directory before the base class reads filePath.
                isImport = true;
                filePath = OptionParamTable["-filepath"][0];
                filePath = Path.GetFullPath(filePath);
            }

            // VM名指定
            if (OptionParamTable.ContainsKey("-vmname") && OptionParamTable["-vmname"].Length == 1)
            {
                vmName = OptionParamTable["-vmname"][0];
            }

            // VMS指定
            if (OptionParamTable.ContainsKey("-vms") && OptionParamTable["-vms"].Length == 1)
            {
                // VMSの処理
                vmsName = OptionParamTable["-vms"][0];
            }

            // データストア指定
            if (OptionParamTable.ContainsKey("-datastore"))
            {
                //旧コンソールと繋がっているので Get スペース付きのパス名 
                datastoreName = GetPathIncludeSpace(OptionParamTable["-datastore"]);
                // GetPathIncludeSpace joins the -datastore values into one name; an empty result
                // ends parsing with false and no error text is set here.
                if (string.IsNullOrEmpty(datastoreName))
                {
                    return false;
                }
            }

            // スマートグループチェック
            String path = "operations:\\" + serverGroupPath;
            // The group path is checked for being a smart group; if it is one, host, count, index
            // and VM name options are refused and Invoke takes its smart group branch.
            List<SmartGroupDetail> list = null;
            try
            {
                // A FaultException carrying an ArgumentException from the service is treated as
                // "no smart groups at this path", so the path is handled as an ordinary server
                // group.
                list = new List<SmartGroupDetail>(Context.Instance.Proxy.EnumerateSmartGroup(path));
            }
            catch (System.ServiceModel.FaultException<ArgumentException>)
            {
                list = new List<SmartGroupDetail>();
            }
            // Only the first returned entry is examined, since both outcomes break out of the
            // loop; the path counts as a smart group only when that entry's parent path and name
            // match the given path.
            foreach (SmartGroupDetail sg in list)
            {
                // 指定されたグループで親がそのグループでなければ
                if (!ZenvoNor.Tools.Util.Utility.IsMatchGroupPath(sg.ParentPath, sg.Group.Name, path, ""))
                {
                    break;
                }
                this.smartGroupPath = path;
                break;
            }

            // A non-empty smartGroupPath is what selects the smart group rules here and the smart
            // group branch in Invoke.
            if (smartGroupPath.Length > 0)
            {
                // スマートグループの場合
                // 指定できないパラメータ
                if (OptionParamTable.ContainsKey("-host"))
                {
                    // A smart group chooses its own hosts and groups, so explicit placement
                    // options cannot be combined with it.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "SmartGroupName", "-host");
                    return false;
                }
                if (OptionParamTable.ContainsKey("-count"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "SmartGroupName", "-count");
                    return false;
                }
                if (OptionParamTable.ContainsKey("-index"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "SmartGroupName", "-index");
                    return false;
                }
                if (OptionParamTable.ContainsKey("-vmname"))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, "SmartGroupName", "-vmname");
                    return false;
                }
            }
            else
            {
                // スマートグループの場合以外
                if ((hostNameList.Count <= 0) &&
                    (count <= 0) &&
                    (!isIndex) &&
                    (!string.IsNullOrEmpty(vmName)))
                {
                    // A VM name alone implies a single machine: with no host, count or index,
                    // count becomes 1 so the checks below pass.
                    count = 1;
                }

                // One of the three placement modes is required: named hosts, a count of machines,
                // or an index range.
                if ((hostNameList.Count <= 0) &&
                    (count <= 0) &&
                    (!isIndex))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.EitherSpecifiedError, "-host", "-count", "-index");
                    return false;
                }

                // Hosts and a count cannot be combined; the hosts already fix how many machines
                // are made.
                if ((hostNameList.Count > 0) &&
                    (count > 0))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.CountSpecifiedError, "HostName");
                    return false;
                }

                if ((count > 0) && (isIndex))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "Count", "Index");
                    return false;
                }

                // An index range can expand one base host name, so it is refused when several host
                // names are given.
                if ((hostNameList.Count > 1) && (isIndex))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "HostName(multiple)", "Index");
                    return false;
                }

                if (!string.IsNullOrEmpty(vmName))
                {
                    // One fixed VM name cannot be given to several machines, so -vmname allows at
                    // most one host or a count of one.
                    if ((hostNameList.Count > 1) ||
                        (count > 1))
                    {
                        ParameterCheckErrorString = Resource.NotSpecifiedVMName;
                        return false;
                    }
                }
                if (hostNameList.Count == 1 && isIndex)
                {
                    IPAddress address;
                    // With -index the single host is a name prefix, and an IP address cannot be
                    // extended with index digits.
                    if (IPAddress.TryParse(hostNameList[0], out address)) {
                        ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "HostName(IP address)", "Index");
                        return false;                    
                    }
                }
                // OS and ISO choices only apply to a manual install, which creates an empty
                // machine.
                if (!isInstallManually && OptionParamTable.ContainsKey("-osname"))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible2, "-osname", "-installmanually");
                    return false;
                }

                if (!isInstallManually && OptionParamTable.ContainsKey("-iso"))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible2, "-iso", "-installmanually");
                    return false;
                }

                // A manual install needs explicit hosts; with -index the single host name is
                // expanded into several names before creation.
                if (isInstallManually && hostNameList.Count == 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible2, "-installmanually", "-host");
                    return false;
                }

                // True only when both flags are set: a manual install and a file import cannot run
                // together.
                if (isInstallManually == isImport && isImport == true)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "-installManually", "-filepath");
                    return false;
                }

                // A format given with -import without a -filepath has no file to import.
                if (!isImport && OptionParamTable.ContainsKey("-import"))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible2, "-import", "-filepath");
                    return false;
                }
            }
            // Reaching here means all field values are consistent for Invoke.
            return true;
        }
        #endregion

        #region VM作成処理
        /// <summary>
        /// VM作成処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override String Invoke()
        {
            // VMSユーザアカウント指定は、未サポート
            Guid vmsIdentifier = Guid.Empty;
            // The VMS is resolved first because GetDatastore restricts its search to that machine
            // when an identifier is known.
            if (!string.IsNullOrEmpty(vmsName))
            {
                // VMSをMachineから検索する
                vmsIdentifier = GetVMServer(vmsName);
            }

            // データストアをDiskPartitionから検索する
            Guid datastoreIdentifier = Guid.Empty;
            // With no VMS, Guid.Empty is passed on and the datastore is searched across all VM
            // server managers.
            if (!string.IsNullOrEmpty(datastoreName))
            {
                datastoreIdentifier = GetDatastore(datastoreName, vmsIdentifier);
            }

            // Smart group branch: one creation job per resolved target group, each waited on
            // before the next; this branch always returns null.
            if (smartGroupPath.Length > 0)
            {
                // スマートグループの場合
                List<ServerGroup> groupList = new List<ServerGroup>();
                // Groups the service cannot return are skipped rather than treated as an error.
                List<Guid> ids = new List<Guid>(Context.Instance.Proxy.GetTargetGroup(smartGroupPath));
                foreach (Guid id in ids)
                {
                    ServerGroup sg = Context.Instance.Proxy.QueryGroup(id);
                    if (sg != null)
                    {
                        groupList.Add(sg);
                    }
                }
                // ホストのリスト取得し、フォルダグループの順に割り振り
                List<Guid> hostList = new List<Guid>(Context.Instance.Proxy.EnumerateHostIdBySmartGroupPath("", smartGroupPath));
                string jobId = null;

                foreach (ServerGroup sg in groupList)
                {
                    jobId = null;
                    // VMホストの取得
                    List<HostConfigInfo> configInfoList;
                    // Only General groups yield hosts here, so any other group type, or a group
                    // with no free host in the smart group, is skipped.
                    List<Guid> hostIdList = GetHostIdentifierList(sg, hostList, out configInfoList);

                    if (hostIdList.Count <= 0)
                    {
                        continue;
                    }

                    Machine machine = new Machine();
                    // The machine gets a name only when exactly one host is targeted, namely that
                    // host's name; with several hosts the name is left empty.
                    if (hostIdList.Count == 1)
                    {
                        machine.Name = configInfoList[0].Name;
                    }
                    foreach (HostConfigInfo info in configInfoList)
                    {
                        Logger.DebugLogging("hostid=" + info.Identifier + ", Name=" + info.Name);
                    }

                    // VMの作成
                    jobId = Context.Instance.Proxy.CreateVirtualMachine(machine, sg.Identifier, vmsIdentifier, datastoreIdentifier, hostIdList.ToArray(), Guid.Empty);
                    // A null job id means nothing was started, so nothing is waited on.
                    if (jobId != null)
                    {
                        // コマンド終了まで待つ
                        WaitJob(jobId);
                    }
                }
            }
            else
            {
                // サーバグループの存在をチェック
                ServerGroup group = GetGroup(this.serverGroupPath);

                // Index mode with one host: the host name becomes a prefix; for example "web" with
                // start=001 and count=3 gives web001, web002 and web003.
                if ((hostNameList.Count == 1) &&
                    (isIndex))
                {
                    // インデックス指定の場合には、入力値から台数と名前を作る
                    string hostName = hostNameList[0];
                    // When only a count was given, the last index is derived: start 5 with count 3
                    // gives 5 + 3 - 1 = 7, so 5, 6 and 7 are generated.
                    int endIndex = indexEnd;
                    if ((indexEnd <= 0) &&
                        (indexCount > 0))
                    {
                        endIndex = indexStart + indexCount - 1;
                    }
                    // The prefix is replaced by the generated names, so the name-based lookup
                    // below sees the expanded list and hostNameList.Count is no longer 1.
                    hostNameList.Clear();
                    for (int l = indexStart; l <= endIndex; l++)
                    {
                        // Two formatting passes: the first builds a pattern such as "web{0:000}"
                        // from the prefix and the digit width, the second fills it with l, so 7
                        // becomes "web007".
                        hostNameList.Add(string.Format(CultureInfo.CurrentCulture, string.Format(CultureInfo.CurrentCulture,"{0}{{0:{1}}}", hostName, new string('0', ketaNumber)), l));
                    }
                    foreach (string h in hostNameList)
                    {
                        Logger.DebugLogging("hostname=" + h);
                    }
                }
                // VMホストの取得
                List<HostConfigInfo> configInfoList;
                List<Guid> hostIdList;
                // Index mode without a host picks hosts by position in the group; named hosts are
                // looked up by name or IP address; otherwise, in count mode, no hosts are chosen
                // here and the service places the machines.
                if ((hostNameList.Count == 0) &&
                    (isIndex))
                {
                    hostIdList = GetHostIdentifierList(group, out configInfoList);
                }
                else if ((hostNameList.Count > 0) &&
                         (count <= 0))
                {
                    // count is always zero or negative at this call, so inside
                    // GetHostIdentifierList only the name lookup applies.
                    hostIdList = GetHostIdentifierList(group, hostNameList, count, out configInfoList);
                }
                else
                {
                    // Empty lists lead to the count-based creation call below.
                    configInfoList = new List<HostConfigInfo>();
                    hostIdList = new List<Guid>();
                }
                Machine machine = new Machine();
                // A name is set only for a single target: the -vmname value if given, otherwise
                // the name of the chosen host.
                if (hostIdList.Count == 1)
                {
                    if (string.IsNullOrEmpty(vmName))
                    {
                        machine.Name = configInfoList[0].Name;
                    }
                    else
                    {
                        machine.Name = vmName;
                    }
                }
                foreach (HostConfigInfo info in configInfoList)
                {
                    Logger.DebugLogging("hostid=" + info.Identifier + ", Name=" + info.Name);
                }
                //VMの作成
                String jobId = null;
                // Without a manual install the machine is either imported from a file or created
                // normally.
                if (!isInstallManually)
                {
                    // 要求から自動でセットアップ
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // ChangeFilePathToDirectoryContents reports the file's type through
                        // unable, and the next two checks use that type before the import call, so
                        // a type no VMS accepts fails before any job starts.
                        FileExtensionType unable = FileExtensionType.Other;
                        DirectoryContents filePathConvert = ChangeFilePathToDirectoryContents(filePath, out unable);
                        CheckImportableTypeForAllocate(group, vmsIdentifier, unable);
                        CheckImportFileSize(filePath, unable);
                        jobId = Context.Instance.Proxy.ImportVirtualMachineToGroup(machine, group.Identifier, vmsIdentifier, datastoreIdentifier, hostIdList.ToArray(), Guid.Empty, filePathConvert, null, unable, null);

                    }
                    else
                    {
                        // With explicit hosts, the result of CreateVirtualMachine is returned
                        // straight to the caller and WaitJob is not called on it.
                        if (hostIdList.Count > 0)
                        {
                            return Context.Instance.Proxy.CreateVirtualMachine(machine, group.Identifier, vmsIdentifier, datastoreIdentifier, hostIdList.ToArray(), Guid.Empty);
                        }
                        // Count mode: the service gets the VM name and how many machines to make,
                        // and this job is waited on below.
                        jobId = Context.Instance.Proxy.CreateVirtualMachineWithCount(vmName, group.Identifier, vmsIdentifier, datastoreIdentifier, count);
                    }
                }
                else
                {
                    // インストール手動
                    int osCode = 0;
                    // Without -osname, an OS code of 0 is sent.
                    if (!string.IsNullOrEmpty(osNameOrCode))
                    {
                        // OS指定
                        osCode = GetOsNameCode(osNameOrCode);
                    }
                    // Each ISO name must exist among the ISO files that the proxy lists for the
                    // VMS, or an ArgumentException is thrown before the empty machine is
                    // requested.
                    DatastoreFile[] datastoreFiles = GetImageFiles(devicePathList, hostIdList, vmsIdentifier);
                    jobId = Context.Instance.Proxy.CreateEmptyMachineToGroup(machine, group.Identifier, vmsIdentifier, datastoreIdentifier, hostIdList.ToArray(), Guid.Empty, osCode, datastoreFiles);
                }
                // Covers the import, count and manual install paths, which all end here.
                if (jobId != null)
                {
                    // コマンド終了まで待つ
                    WaitJob(jobId);
                }
                return null;
                
            }
            return null;
        }
        #endregion

        #region サーバグループの存在チェック
        /// <summary>
        /// サーバグループの存在チェックを行い、一致した場合には該当するサーバグループを返す
        /// </summary>
        /// <param name="fullPath">指定されたサーバグループのフルパス</param>
        /// <returns>該当するサーバグループ</returns>
        private ServerGroup GetGroup(String fullPath)
        {
            // サーバグループを取得する
            ServerGroup result = Context.Instance.Proxy.QueryGroupByPath(ZenvoNor.DataAccess.ViewType.GroupView, fullPath);

            // 存在しない場合には、コマンドエラー
            if (result == null)
            {
                // A missing group becomes an ArgumentException naming the full path.
                throw new System.ArgumentException(string.Format(culture, Resource.NotFound, "Group", fullPath));
            }

            // Category groups are rejected; General groups must contain only VM subgroups and are
            // then swapped for their default model; VM groups are returned unchanged.
            switch (result.Type)
            {
                case ServerGroupType.Category:
                    // カテゴリ以外
                    throw new System.ArgumentException(string.Format(culture, Resource.TypeError, "GroupType", result.Type));

                // Every subgroup of a General group must be of type VM, otherwise the first non-VM
                // subgroup found raises an error.
                case ServerGroupType.General:
                    // 一般でサブグループが一般以外は除外
                    foreach (ServerGroup sub in Context.Instance.Proxy.EnumerateSubgroup(result.Identifier))
                    {
                        if (sub.Type != ServerGroupType.VM)
                        {
                            throw new System.ArgumentException(string.Format(culture, Resource.TypeError, "SubGroupType", sub.Type));
                        }
                    }
                    // Falls into the VM case so that the General group's default model is returned
                    // through the same return statement.
                    goto case ServerGroupType.VM;

                case ServerGroupType.VM:
                    // Only a group that came through the General case is replaced; a VM group is
                    // returned as queried.
                    if (result.Type == ServerGroupType.General)
                    {
                        result = ZenvoNor.Tools.Util.Utility.GetDefaultModel(result);
                    }
                    return result;

                // Every type other than Category, General and VM is refused.
                default:
                    // サーバグループは、一般(VMサーバを使用するかどうかで判別する)、VMしか設定できない
                    throw new System.ArgumentException(string.Format(culture, Resource.TypeError, "SubGroupType", result.Type));
            }
        }
        #endregion

        #region VMホスト名から IDへの変換とチェック
        /// <summary>
        /// VMホスト名からID取得。指定された台数ができるかどうかもチェック
        /// </summary>
        /// <param name="group">チェックするサーバグループ</param>
        /// <param name="hostNameList">指定されたVMホスト名のリスト</param>
        /// <param name="count">指定された台数ができるかどうか</param>
        /// <param name="hostConfigInfoList">VMホストの設定情報(名前の取得用)</param>
        /// <returns>VMホストのリスト</returns>
        private List<Guid> GetHostIdentifierList(ServerGroup group, List<String> hostNameList, int count, out List<HostConfigInfo> hostConfigInfoList)
        {
            // The out list is filled in the same order as the returned identifiers, so index 0 of
            // both describes the same host.
            hostConfigInfoList = new List<HostConfigInfo>();

            // Hosts are listed from the group itself when it is General, otherwise from its parent
            // group.
            ServerGroup vmsGroup = group;
            if (group.Type != ServerGroupType.General)
            {
                vmsGroup = Context.Instance.Proxy.GetParentGroup(group.Identifier);
            }
            HostConfigInfo[] hostInfos = Context.Instance.Proxy.EnumerateHostConfigInfoByGroupId(vmsGroup.Identifier);

            // Named hosts take priority; the count path runs only when no names are given.
            if (hostNameList.Count > 0)
            {
                IPAddress address;
                foreach (String name in hostNameList)
                {
                    // Each name is matched either by IP address, when it parses as one, or by host
                    // name ignoring case.
                    Boolean isIpAddress = IPAddress.TryParse(name, out address);
                    Boolean isFound = false;
                    foreach (HostConfigInfo host in hostInfos)
                    {
                        // 該当するVM作成済みのホストは対象外
                        if ((host.ResourceInfo != null) &&
                            (host.ResourceInfo.Count > 0))
                        {
                            // A host whose ResourceInfo already has entries is skipped as taken,
                            // so a name that only matches such hosts ends in the not-usable error.
                            continue;
                        }
                        // An IP address match compares only against host.IpAddress and never
                        // against the name.
                        if (isIpAddress)
                        {
                            // IPアドレス
                            if (!address.Equals(host.IpAddress))
                            {
                                continue;
                            }
                            hostConfigInfoList.Add(host);
                            isFound = true;
                            break;
                        }
                        // IPアドレスではない
                        if (host.Name.ToLower() != name.ToLower())
                        {
                            // The first free host with a matching name is taken and the scan
                            // stops.
                            continue;
                        }
                        hostConfigInfoList.Add(host);
                        isFound = true;
                        break;
                    }
                    if (!isFound)
                    {
                        throw new System.ArgumentException(string.Format(culture, Resource.SpecifiedHostCannotUseError, name));
                    }
                }
            }
            else if (count > 0)
            {
                // Count path: takes the first count free hosts in the order the service lists
                // them.
                foreach (HostConfigInfo host in hostInfos)
                {
                    // 該当するVM作成済みのホストは対象外
                    if ((host.ResourceInfo != null) &&
                        (host.ResourceInfo.Count > 0))
                    {
                        continue;
                    }
                    hostConfigInfoList.Add(host);
                    // The loop stops as soon as enough hosts are collected.
                    if (hostConfigInfoList.Count == count)
                    {
                        break;
                    }
                }
                // Fewer free hosts than requested ends in an error that quotes the requested
                // count.
                if (count != hostConfigInfoList.Count)
                {
                    throw new System.ArgumentException(string.Format(culture, Resource.SpecifiedCountCannotUseError, count));
                }
            }
            // Only the identifiers are returned; names and other details stay in the out list.
            List<Guid> result = new List<Guid>();
            foreach (HostConfigInfo q in hostConfigInfoList) 
            {
                result.Add(q.Identifier);
            }
            return result;
        }
        #endregion

        #region VMホスト名から IDへの変換とチェック2
        /// <summary>
        /// インデックス指定からホスト名取得。指定された台数ができるかどうかもチェック
        /// </summary>
        /// <param name="group">チェックするサーバグループ</param>
        /// <param name="hostConfigInfoList">VMホストの設定情報(名前の取得用)</param>
        /// <returns>VMホストのリスト</returns>
        private List<Guid> GetHostIdentifierList(ServerGroup group, out List<HostConfigInfo> hostConfigInfoList)
        {
            // Index-based lookup: the index range selects hosts by their one-based position in the
            // group's host list.
            hostConfigInfoList = new List<HostConfigInfo>();

            ServerGroup vmsGroup = group;
            // For a VM group the hosts come from its parent; any other group type is used as is.
            if (group.Type == ServerGroupType.VM)
            {
                vmsGroup = Context.Instance.Proxy.GetParentGroup(group.Identifier);
            }
            // A missing parent gives an empty list without error, and Invoke then treats it as no
            // hosts.
            if (vmsGroup == null)
            {
                return new List<Guid>();
            }
            // Positions refer to the order in which the service returns these hosts.
            HostConfigInfo[] hostInfos = Context.Instance.Proxy.EnumerateHostConfigInfoByGroupId(vmsGroup.Identifier);

            List<Guid> result = new List<Guid>();
            // A start of 0 is treated as 1 in the derived end: start 0 with count 3 gives 1 + 3 -
            // 1 = 3.
            int endIndex = indexEnd;
            if ((indexEnd <= 0) &&
                (indexCount > 0))
            {
                endIndex = ((indexStart == 0) ? 1 : indexStart) + indexCount - 1;
            }
            try
            {
                // The field itself is rewritten from 0 to 1, so the count checks below and any
                // later reads of indexStart see the adjusted start.
                indexStart = (indexStart == 0) ? 1 : indexStart;
                // Positions are one-based, so start 2 and end 4 read array elements 1, 2 and 3.
                for (int i = indexStart - 1; i <= endIndex - 1; i++)
                {
                    // Hosts that already hold resources are left out, which makes the count check
                    // below fail.
                    if ((hostInfos[i].ResourceInfo == null) ||
                        (hostInfos[i].ResourceInfo.Count <= 0))
                    {
                        hostConfigInfoList.Add(hostInfos[i]);
                        result.Add(hostInfos[i].Identifier);
                    }
                }
            }
            catch (Exception ex)
            {
                // An index beyond the host list throws inside the loop; it is logged and reported
                // as the requested count being unavailable.
                Logger.DebugLogging(ex.Message);
                throw new System.ArgumentException(string.Format(culture, Resource.SpecifiedCountCannotUseError, (endIndex - indexStart) + 1));
            }
            // Every position in the range must yield a free host; for start 2 and end 4, three
            // hosts are required.
            if (result.Count != (endIndex - indexStart) + 1)
            {
                throw new System.ArgumentException(string.Format(culture, Resource.SpecifiedCountCannotUseError, (endIndex - indexStart) + 1));
            }

            return result;
        }
        #endregion

        #region VMホスト名から IDへの変換とチェック3
        /// <summary>
        /// スマートグループ指定からホスト名取得。指定された台数ができるかどうかもチェック
        /// </summary>
        /// <param name="group">チェックするサーバグループ</param>
        /// <param name="filterHostIds">対象とするVMホストの識別子のリスト</param>
        /// <param name="hostConfigInfoList">VMホストの設定情報(名前の取得用)</param>
        /// <returns>VMホストのリスト</returns>
        private List<Guid> GetHostIdentifierList(ServerGroup group, List<Guid> filterHostIds, out List<HostConfigInfo> hostConfigInfoList)
        {
            // Smart group lookup: free hosts of a General group that also appear in the smart
            // group's host list.
            List<Guid> result = new List<Guid>();
            hostConfigInfoList = new List<HostConfigInfo>();

            // A null group or a non-General group gives empty lists, and the caller then skips
            // that group.
            if ((group != null) &&
                (group.Type == ServerGroupType.General))
            {
                List<HostConfigInfo> hostInfos = new List<HostConfigInfo>(Context.Instance.Proxy.EnumerateHostConfigInfoByGroupId(group.Identifier));
                foreach (HostConfigInfo info in hostInfos)
                {
                    if ((info.ResourceInfo == null) ||
                        (info.ResourceInfo.Count <= 0))
                    {
                        // The smart group's host list acts as a filter, so hosts outside the smart
                        // group are never chosen even when they are free.
                        if (filterHostIds.Contains(info.Identifier))
                        {
                            result.Add(info.Identifier);
                            hostConfigInfoList.Add(info);
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region VMSの取得
        /// <summary>
        /// VMSの取得
        /// </summary>
        /// <param name="name">VMS名</param>
        /// <returns>VMSの識別子</returns>
        private Guid GetVMServer(String name)
        {
            // address stays null when the name is not an IP address, so the IP comparison in the
            // last search cannot match.
            IPAddress address = null;
            IPAddress.TryParse(name, out address);

            // Searched in order: VirtualView, ResourceView, managers, then GroupView machine
            // details; the first match wins.
            foreach (ZenvoNor.DataAccess.TreeNodeItem info in Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.VirtualView))
            {
                if (((info.MachineType & MachineType.VMServer) == MachineType.VMServer) &&
                    info.Name.ToLower() == name.ToLower())
                {
                    Logger.DebugLogging("Get vms from Machine(VirtualView). " + info.Guid);
                    return info.Guid;
                }
            }

            // The same case-insensitive name check against VM server items, this time in the
            // resource view.
            foreach (ZenvoNor.DataAccess.TreeNodeItem info in Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.ResourceView))
            {
                if (((info.MachineType & MachineType.VMServer) == MachineType.VMServer) &&
                    (info.Name.ToLower() == name.ToLower()))
                {
                    Logger.DebugLogging("Get vms from Machine(ResourceView). " + info.Guid);
                    return info.Guid;
                }
            }

            // A manager counts only if it is a VM server manager and the name matches it; the
            // identifier of the machine it is installed on is returned.
            foreach (Manager manager in Context.Instance.Proxy.EnumerateManager())
            {
                if (ManagerUtility.IsVmserverManager(manager)
                    && ManagerUtility.IsManagerByName(manager, name))
                {
                    // 名前が一致
                    Machine machine = Context.Instance.Proxy.QueryMachine(manager.InstalledMachineId);
                    Logger.DebugLogging("Get vms from manager. " + machine.Identifier);
                    return machine.Identifier;
                }
            }

            // Last resort: every VM server item in the group view is queried for details and
            // matched by host name or IP address.
            foreach (ZenvoNor.DataAccess.TreeNodeItem info in Context.Instance.Proxy.EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType.GroupView))
            {
                if ((info.MachineType & MachineType.VMServer) == MachineType.VMServer)
                {
                    MachineDetail machineDetail = Context.Instance.Proxy.GetMachineDetailByMachineId(info.Guid);
                    if (machineDetail != null)
                    {
                        Logger.DebugLogging(string.Format("{0}, {1}, {2}, {3}, {4}", machineDetail.HostName, machineDetail.IpAddress, machineDetail.Machine.Name, machineDetail.OwnerGroupName, machineDetail.ServerGroupName));
                        // A host name match is tried before the IP address for each machine.
                        if ((!string.IsNullOrEmpty(machineDetail.HostName)) &&
                            (machineDetail.HostName.ToLower() == name.ToLower()))
                        {
                            Logger.DebugLogging("Get vms from operation group/MachineDetail. " + machineDetail.ElementId);
                            return machineDetail.ElementId;
                        }
                        else if ((machineDetail.IpAddress != null) &&
                                 (machineDetail.IpAddress.Equals(address)))
                        {
                            // Only reached when the name parsed as an IP address, since address is
                            // null otherwise.
                            Logger.DebugLogging("Get vms from operation group/MachineDetail. " + machineDetail.ElementId);
                            return machineDetail.ElementId;
                        }
                    }
                }
            }

            // No source matched, so the command fails with a not-found error for the VMS.
            throw new System.ArgumentException(string.Format(culture, Resource.NotFound, "vms", name));
        }
        #endregion

        #region データストアの取得
        /// <summary>
        /// データストアの取得(データストアが同じ名前を複数作成された時には、対象が決められないのでエラー)
        /// </summary>
        /// <param name="name">データストア名</param>
        /// <param name="vmsMachineIdentifier">VMS識別子</param>
        /// <returns>データストアの識別子</returns>
        private Guid GetDatastore(String name, Guid vmsMachineIdentifier)
        {
            // With a known VMS, only its datastores are searched; otherwise all VM server managers
            // are searched and ambiguous names are rejected.
            DiskPartition partition = null;
            if (vmsMachineIdentifier != Guid.Empty)
            {
                foreach (DiskPartition part in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(vmsMachineIdentifier))
                {
                    // A partition qualifies when its type includes the DataStore flag and its name
                    // matches ignoring case; the first one found is used.
                    if ((part.Type & DiskType.DataStore) == DiskType.DataStore &&
                        !string.IsNullOrEmpty(part.Name) &&
                        part.Name.ToLower() == name.ToLower())
                    {
                        partition = part;
                        break;
                    }
                }
            }
            else
            {
                // hitCount counts distinct datastores that share the requested name across
                // managers.
                int hitCount = 0;
                foreach (Manager manager in Context.Instance.Proxy.EnumerateManager())
                {
                    if (!ManagerUtility.IsVmserverManager(manager))
                    {
                        continue;
                    }

                    // Only the first matching partition per manager is considered, because of the
                    // break below.
                    foreach (DiskPartition part in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(manager.InstalledMachineId))
                    {
                        if ((part.Type & DiskType.DataStore) == DiskType.DataStore &&
                            !string.IsNullOrEmpty(part.Name) &&
                            (part.Name.ToLower() == name.ToLower()))
                        {
                            // The first hit always counts; later hits count only when their
                            // identifier differs from the last one kept, so the same datastore
                            // seen through two managers stays at 1, while two different ones reach
                            // 2.
                            if ((hitCount == 0) || ((partition != null) && (part.Identifier != partition.Identifier)))
                            {
                                hitCount++;
                            }
                            partition = part;
                            break;
                        }
                    }
                }
                // Two or more distinct datastores with that name cannot be told apart, so the
                // command fails.
                if (hitCount > 1)
                {
                    throw new System.ArgumentException(string.Format(culture, Resource.DuplicateHit2, "datastore", name));
                }
            }

            // Covers both searches: no match gives a not-found error.
            if (partition == null)
            {
                throw new System.ArgumentException(string.Format(culture, Resource.NotFound, "datastore", name));
            }

            return partition.Identifier;
        }
        #endregion

        #region OsName取得
        /// <summary>
        /// OS名またはコードからコードを取得
        /// </summary>
        /// <param name="OsName"></param>
        /// <returns></returns>
        private int GetOsNameCode(string OsName)
        {
            // A numeric argument is used as the code directly, so "-1" fails the check below like
            // an unknown name.
            int code =-1 ;
            // Names are resolved through the shared utility lookup; -1 from the lookup means no
            // match.
            if (!int.TryParse(OsName, out code))
            {
                code = ZenvoNor.Tools.Util.Utility.GetOsNameCode(osNameOrCode, OperatingSystemType.None);
            }
            if (code == -1)
            {
                throw new System.ArgumentException(string.Format(culture, Resource.NotFound, "osname", OsName));
            }
            return code;
        }
        #endregion

        #region ディバイスファイル一覧取得
        /// <summary>
        /// デバイスファイルから識別子一覧を取得する
        /// </summary>
        /// <param name="devicePathList"></param>
        /// <returns></returns>
        private DatastoreFile[] GetImageFiles(List<string> devicePathList, List<Guid> hostIdList, Guid vmsId)
        {
            // The ISO list comes from the proxy for the given VMS, with the other three filters
            // passed as Guid.Empty.
            DatastoreFile[] devices = null;
            List<DatastoreFile> deviceFile = new List<DatastoreFile>();
            Boolean Hit = false;

            devices = Context.Instance.Proxy.EnumerateISODatastoreFile(Guid.Empty, Guid.Empty, Guid.Empty, vmsId);

            // Names must match exactly, including case, and the output keeps the order of
            // devicePathList; an empty list yields an empty array.
            foreach (string path in devicePathList)
            {
                foreach (DatastoreFile dev in devices)
                {
                    // The first file with a matching name is taken and the inner scan ends.
                    if (dev.Name == path)
                    {
                        deviceFile.Add(dev);
                        Hit = true;
                        break;
                    }
                    else
                    {
                        Hit = false;
                    }
                }
                // A name with no matching file, including when the file list is empty, ends the
                // command with a not-found error for that path.
                if (!Hit)
                {
                    throw new System.ArgumentException(string.Format(culture, Resource.NotFound, "iso", path));
                }
            }
            // The matching files are passed to CreateEmptyMachineToGroup as the machine's images.
            return deviceFile.ToArray();
        }
        #endregion

        #region 割り当て可能かチェック
        /// <summary>
        /// 割り当て可能かチェック
        /// </summary>
        /// <param name="group"></param>
        /// <param name="vmsMachine"></param>
        /// <param name="type"></param>
        private void CheckImportableTypeForAllocate(ServerGroup group, Guid vmsMachine, FileExtensionType type)
        {
            // Gets the formats that can accept an import and throws unless the file type is among
            // them.
            VirtualMachineFormat[] formats;

            // A given VMS decides the formats; otherwise the formats of the VMS machines under the
            // group are used.
            if (vmsMachine != Guid.Empty)
            {
                //VMSに割り当て可能なフォーマットを取り出す
                formats = Context.Instance.Proxy.GetVirtualMachineFormatByMachineId(vmsMachine);
            }
            else if ((group != null) && (group.Identifier != Guid.Empty))
            {
                //フォルダグループ配下の各VMSに割り当て可能なフォーマットを取り出す
                formats = Context.Instance.Proxy.GetVirtualMachineFormatByGroup(group, Guid.Empty);
            }
            else
            {
                // With neither a VMS nor a group, no format is allowed, so the check below always
                // throws.
                formats = new VirtualMachineFormat[0];
            }

            // Any single format with a matching type is enough to allow the import.
            if (Array.Exists(formats, v => v.Type == type))
            {
                //ある場合はOK
                return;
            }
            //なければNG
            throw new System.ArgumentException(string.Format(culture, Resource.InvalidValueError, "Type", type));
        }

        #endregion
    }
}
