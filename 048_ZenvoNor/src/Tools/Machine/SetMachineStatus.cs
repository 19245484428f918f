/*
 * Changes the status of one or more machines chosen by name, tree path, UUID or MAC address.
 * ParseParams collects every positional parameter as a status mode word, requires exactly one
 * identifier option, and drops duplicate targets. It also asks the server through
 * CheckMachineStatus what the mode implies and reads an optional disk-move setting from -option.
 * Invoke resolves the targets with the GetMachineListFrom helper that matches the identifier type
 * and rejects the command if any machine is in process. When the checked status has a VM owner, it
 * sets the maintenance owner and waits for that job, then calls ChangeMachineStatus with the same
 * mode words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Machine
{
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// マシンの状態を変更します
    /// </summary>
    [CommandAttribute(
        "set-machine-status",
        Help = "COMMANDSetMachineStatus",
        Description = "TargetSetMachineStatus")]
    [CommandConstantsAttribute(
        MinParamNumber = 3,
        Options = new string[] { "-name", "-path", "-uuid", "-mac", "-option" })]
    [CommandAttribute("sms", Alias = "set-machine-status")]
    internal class SetMachineStatus : CommandBase
    {
        #region 定数定義

        /// <summary>
        /// オプション
        /// </summary>
        private const string keyOption = "-option";
        
        /// <summary>
        /// Virtual SAN 遵守設定キー
        /// </summary>
        private const string mVsanDiskComplianceKey = "mv.diskmove";

        #endregion

        #region メンバ変数宣言

        /// <summary>
        /// 名称
        /// </summary>
        private bool isName = false;

        /// <summary>
        /// パス
        /// </summary>
        private bool isPath = false;

        /// <summary>
        /// UUID
        /// </summary>
        private bool isUuid = false;

        /// <summary>
        /// MAC
        /// </summary>
        private bool isMac = false;

        /// <summary>
        /// 状態関数
        /// </summary>
        private List<string> modeList = new List<string>();

        /// <summary>
        /// 対象マシン（指定オプションの値）
        /// </summary>
        private List<string> targetList = new List<string>();

        /// <summary>
        /// 変更状態
        /// </summary>
        private CheckMachineStatusResult changedStatus;

        /// <summary>
        /// Virtual SAN 遵守設定
        /// </summary>
        private DiskMoveOption diskMoveOption;

        #endregion

        /// <summary>
        /// オプション解析
        /// </summary>
        /// <param name="args">引数</param>
        /// <returns>チェック結果</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // Holds lowercased copies of the -name and -path values, used only to drop duplicates
            // case-insensitively, while targetList keeps the first spelling. For example, -name
            // Web01 web01 leaves the single target Web01.
            List<string> targets = new List<string>();

            #region 状態

            // 状態のチェック
            if (this.CommandParams.Length <= 0 || string.IsNullOrEmpty(this.CommandParams[0]))
            {
                this.ParameterCheckErrorString = string.Format(Resource.NotOmissible, "mode");
                return false;
            }

            // 状態の取得
            foreach (string mode in this.CommandParams)
            {
                // Every positional parameter is a status word. The words are joined with spaces
                // both for CheckMachineStatus below and for ChangeMachineStatus in Invoke.
                this.modeList.Add(mode);
            }

            #endregion

            #region indentifier

            // identifierTypeのチェック
            //   オプションは「-name|-path|-uuid|-mac」のどれか必須
            if (this.OptionParamTable.ContainsKey("-name"))
            {
                // 取得オプションのチェック
                if (this.OptionParamTable["-name"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(Resource.OptionError, "-name");
                    return false;
                }

                // identifierTypeの取得
                this.isName = true;

                // Each value is checked on its own, so one empty value anywhere in the list fails
                // the whole command.
                foreach (string value in this.OptionParamTable["-name"])
                {
                    // Emptyチェック
                    if (string.IsNullOrEmpty(value))
                    {
                        this.ParameterCheckErrorString = string.Format(Resource.OptionError, "-name");
                        return false;
                    }

                    // 要素がない場合は、格納する
                    if (!targets.Contains(value.ToLower()))
                    {
                        targets.Add(value.ToLower());
                        this.targetList.Add(value);
                    }
                }
            }

            // Each identifier option is checked against the flags set by the options checked
            // before it, in the order -name, -path, -uuid, -mac. Together these checks reject
            // every pair of identifier options, so exactly one identifier type reaches Invoke.
            if (this.OptionParamTable.ContainsKey("-path"))
            {
                // 取得オプションのチェック
                if (this.OptionParamTable["-path"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(Resource.OptionError, "-path");
                    return false;
                }

                // -pathに-nameが指定されているか。
                if (this.isName)
                {
                    this.ParameterCheckErrorString =
                        string.Format(Resource.NotSpecifyWith, "-path", "-name");
                    return false;
                }

                // identifierTypeの取得
                this.isPath = true;

                foreach (string value in this.OptionParamTable["-path"])
                {
                    // Emptyチェック
                    if (string.IsNullOrEmpty(value))
                    {
                        this.ParameterCheckErrorString = string.Format(Resource.OptionError, "-path");
                        return false;
                    }

                    // 要素がない場合は、格納する
                    if (!targets.Contains(value.ToLower()))
                    {
                        targets.Add(value.ToLower());
                        this.targetList.Add(value);
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-uuid"))
            {
                // 取得オプションのチェック
                if (this.OptionParamTable["-uuid"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(Resource.OptionError, "-uuid");
                    return false;
                }

                // -uuidに-nameが指定されているか。
                if (this.isName)
                {
                    this.ParameterCheckErrorString =
                        string.Format(Resource.NotSpecifyWith, "-uuid", "-name");
                    return false;
                }

                // -uuidに-pathが指定されているか。
                if (this.isPath)
                {
                    this.ParameterCheckErrorString =
                        string.Format(Resource.NotSpecifyWith, "-uuid", "-path");
                    return false;
                }

                // identifierTypeの取得
                this.isUuid = true;
                
                // Each UUID must pass Utility.IsUUID. Unlike -name and -path, duplicates are
                // dropped by an exact, case-sensitive comparison against targetList.
                foreach (string value in this.OptionParamTable["-uuid"])
                {
                    // UUIDのフォーマットチェック
                    if (!Utility.IsUUID(value))
                    {
                        this.ParameterCheckErrorString =
                            string.Format(Resource.FormatError, "-uuid", value);
                        return false;
                    }

                    // 要素がない場合は、格納する
                    if (!this.targetList.Contains(value))
                    {
                        this.targetList.Add(value);
                    }
                }
            }

            if (this.OptionParamTable.ContainsKey("-mac"))
            {
                // 取得オプションのチェック
                if (this.OptionParamTable["-mac"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(Resource.OptionError, "-mac");
                    return false;
                }

                // -macに-nameが指定されているか。
                if (this.isName)
                {
                    this.ParameterCheckErrorString =
                        string.Format(Resource.NotSpecifyWith, "-mac", "-name");
                    return false;
                }

                // -macに-pathが指定されているか。
                if (this.isPath)
                {
                    this.ParameterCheckErrorString =
                        string.Format(Resource.NotSpecifyWith, "-mac", "-path");
                    return false;
                }

                // -macに-uuidが指定されているか。
                if (this.isUuid)
                {
                    this.ParameterCheckErrorString =
                        string.Format(Resource.NotSpecifyWith, "-mac", "-uuid");
                    return false;
                }

                // identifierTypeの取得
                this.isMac = true;

                // The pattern requires six two-digit hex pairs, and each of the first five pairs
                // is followed by '-' or ':', chosen pair by pair. So 00-1A-2B-3C-4D-5E and
                // 00:1a:2b:3c:4d:5e pass, while 001A2B3C4D5E fails.
                foreach (string value in this.OptionParamTable["-mac"])
                {
                    // MACアドレスのフォーマットチェック
                    Regex macAddressRegex = new Regex(@"^([0-9A-Fa-f][0-9A-Fa-f]([-:])){5}[0-9A-Fa-f][0-9A-Fa-f]$");
                    if (!macAddressRegex.Match(value).Success)
                    {
                        this.ParameterCheckErrorString =
                                string.Format(Resource.FormatError, "-mac", value);
                        return false;
                    }

                    // 要素がない場合は、格納する
                    if (!this.targetList.Contains(value))
                    {
                        // As with -uuid, the duplicate check is case-sensitive, so
                        // 00-1A-2B-3C-4D-5E and 00-1a-2b-3c-4d-5e are kept as two targets.
                        this.targetList.Add(value);
                    }
                }
            }

            // 規定のオプション以外の場合
            if (!this.isName && !this.isPath && !this.isUuid && !this.isMac)
            {
                // Without any identifier option the command fails; the checks above already allow
                // at most one.
                this.ParameterCheckErrorString = string.Format(Resource.NotOmissible, "target");
                return false;                
            }

            #endregion

            #region モード

            string modeString = string.Join(" ", this.modeList.ToArray());
            // This server call is made during parsing. Its MaintenanceOwner table decides both
            // whether the disk-move property is allowed below and whether Invoke sets the
            // maintenance owner before changing the status.
            this.changedStatus = Context.Instance.Proxy.CheckMachineStatus(modeString);

            #endregion

            #region オプション

            // 追加パラメータの取得
            if (this.OptionParamTable.ContainsKey(keyOption))
            {
                // The binder receives this command and the raw -option values; a null result ends
                // parsing with failure.
                CustomProperty[] customProperties = CustomPropertyUtility.BindCustomProperties(keyOption, this, this.OptionParamTable[keyOption], ElementType.Machine);
                if (customProperties == null)
                {
                    return false;
                }

                // Virtual SAN 遵守設定の確認
                CustomProperty vSANDiskComp = customProperties.FirstOrDefault(o => string.Compare(o.Name, mVsanDiskComplianceKey, true) == 0);
                // The mv.diskmove property name is matched case-insensitively. The property is
                // accepted only when the checked status has a VM maintenance owner, because that
                // is the only branch in Invoke that uses diskMoveOption.
                if (vSANDiskComp != null)
                {
                    // 通常保守と同時適用の場合、定義がない
                    if (!this.changedStatus.MaintenanceOwner.ContainsKey(MaintenanceOwner.VM))
                    {
                        // The error names the property as the user wrote it.
                        this.ParameterCheckErrorString = string.Format(Resource.NotSpecify, vSANDiskComp.Name);
                        return false;
                    }

                    // The value is also compared case-insensitively: noaction, evacuatealldata and
                    // ensureaccessibility map to the three DiskMoveOption values, so
                    // EvacuateAllData is accepted as well. Any other value is invalid. Without
                    // this property, diskMoveOption keeps its default value.
                    switch (vSANDiskComp.Value.ToLower())
                    {
                        case "noaction":
                            this.diskMoveOption = DiskMoveOption.NoAction;
                            break;
                        case "evacuatealldata":
                            this.diskMoveOption = DiskMoveOption.EvacuateAllData;
                            break;
                        case "ensureaccessibility":
                            this.diskMoveOption = DiskMoveOption.EnsureAccessibility;
                            break;
                        default:
                            this.ParameterCheckErrorString = string.Format(Resource.InvalidValueError, vSANDiskComp.Name, vSANDiskComp.Value);
                            return false;
                    }
                }
            }

            #endregion

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// マシン状態を変更するメソッド
        /// </summary>
        /// <returns></returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            /////////////////////////////////////////////////////////////////
            // 指定された対象マシンの存在チェック。
            // 存在チェックと同時に、cmdletが受け付けるパラメータテーブルを作成する。
            Dictionary<string, Model.Machine> paramDictionary = new Dictionary<string, Model.Machine>();
            // Only one flag can be true after ParseParams, so exactly one resolver runs. Each
            // resolver reports unmatched targets itself by throwing.
            if (this.isName)
            {
                paramDictionary = this.GetMachineListFromName(targetList);
            }
            else if (this.isPath)
            {
                paramDictionary = this.GetMachineListFromPath(targetList);
            }
            else if (this.isUuid)
            {
                paramDictionary = this.GetMachineListFromUuid(targetList);
            }
            else if (this.isMac)
            {
                paramDictionary = this.GetMachineListFromMac(targetList);
            }

            // An empty result can still arrive without an exception, for example from a -path
            // naming a group whose enumeration returns no machines. The error then lists every
            // requested target.
            if (paramDictionary.Count <= 0)
            {
                throw new System.ArgumentException(string.Format(Resource.NotFound3, string.Join(", ", targetList.ToArray())));
            }

            /////////////////////////////////////////////////////////////////
            // 排他チェック
            List<string> errTargets = new List<string>();
            List<Guid> machineList = new List<Guid>();
            foreach (KeyValuePair<string, Model.Machine> pair in paramDictionary)
            {
                // A machine whose ExecuteStatus is InProcess is collected under its key, and the
                // other machines contribute their Identifier to the ID list.
                if (pair.Value.ExecuteStatus == ExecuteStatus.InProcess)
                {
                    errTargets.Add(pair.Key);
                }
                else
                {
                    machineList.Add(pair.Value.Identifier);
                }
            }
            // If any machine is in process, the whole command stops with one error naming all of
            // them, and no status is changed. After this check, a VM-owned status first sets the
            // maintenance owner with SilentWait on and waits for that job. ChangeMachineStatus is
            // called only after that wait.
            if (errTargets.Count > 0)
            {
                throw new System.ArgumentException(string.Format(Resource.NotOperation, string.Join(", ", errTargets.ToArray())));
            }

            /////////////////////////////////////////////////////////////////
            // 通常保守
            if (this.changedStatus.MaintenanceOwner.ContainsKey(MaintenanceOwner.VM))
            {
                // 保守登録cmdletインスタンスの作成
                SetMaintenanceOwnerSpec spec = new SetMaintenanceOwnerSpec()
                {
                    DiskMoveOption = this.diskMoveOption,
                    MachineIds = machineList.ToArray(),
                    Mode = MachineStatusMode.Modify,
                    Owner = this.changedStatus.MaintenanceOwner,
                };
                
                // 保守登録cmdlet実行
                string jobId = proxy.SetMaintenanceOwner(spec);

                // 同時実行時にタスクを抑止
                this.SilentWait = true;

                // ジョブ待ち合わせ
                this.WaitJob(jobId);

                // 同時実行時にタスクを抑止を解除
                this.SilentWait = false;
            }

            /////////////////////////////////////////////////////////////////
            // マシン状態の更新
            proxy.ChangeMachineStatus(machineList.ToArray(), string.Join(" ", this.modeList.ToArray()));

            Logger.CompleteMessage();
            // The method always returns null.
            return null;
        }

        /// <summary>
        /// マシン名一覧から、一致するマシンのリストを作成する。
        /// </summary>
        /// <param name="nameList">マシン名一覧</param>
        /// <returns>マシンのリスト</returns>
        private Dictionary<string, Model.Machine> GetMachineListFromName(List<string> nameList)
        {
            Logger.StartMessage();

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // Keys are the names as given; ParseParams already made them unique ignoring case, so
            // Add sees no repeated key.
            Dictionary<string, Model.Machine> machineList = new Dictionary<string, Model.Machine>();
            List<string> notFoundTargets = new List<string>();

            /////////////////////////////////////////////////////////////////
            // マシン名を指定した場合のチェック。

            // マシンの一覧から一致するマシンのリストを作成する。
            MachineDetailCollection allMachine = proxy.EnumerateMachineDetail();

            // 対象マシンリストの数分、マシン名の検索を行う。
            foreach (string name in nameList)
            {
                MachineDetail matchingMachines = null;
                // The catch rethrows unchanged, so a lookup failure for any name aborts the whole
                // command with that exception.
                try
                {
                    // マシンの完全一致を検索を実行します。
                    matchingMachines = Utility.FindMachineDetail(allMachine, name);

                    // Hashtableに追加する。
                    machineList.Add(name, matchingMachines.Machine);
                    Logger.DebugLogging(string.Format("{0} is {1}", name, matchingMachines.Machine.Identifier));
                }
                catch
                {
                    // 該当なしはViewTypeを変えて再チェックなので、エラーの切り分けは行わない
                    throw;
                }
            }
            Logger.CompleteMessage();
            return machineList;
        }

        /// <summary>
        /// ツリーのパス一覧から、一致するマシンのリストを作成する。
        /// </summary>
        /// <param name="pathList">ツリーのパス一覧</param>
        /// <returns>ツリーのパスのキーとマシンオブジェクトを紐づけた値を返却。</returns>
        private Dictionary<string, Model.Machine> GetMachineListFromPath(List<string> pathList)
        {
            Logger.StartMessage();

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            Dictionary<string, Model.Machine> machineList = new Dictionary<string, Model.Machine>();
            List<string> notFoundTargets = new List<string>();

            /////////////////////////////////////////////////////////////////
            // ツリーのパスを指定した場合のチェック。

            // 対象のパスリストの数分、ツリーのパスを検索を実行。
            foreach (string path in pathList)
            {
                string strMachineName = string.Empty;

                // 一致するツリーのパスを検索を実行します。
                int hitCount = 0;
                // Each path is searched in the resource view. hitCount reports how many nodes
                // matched, so an ambiguous path can be rejected.
                TreeNodeItem resultTreeNode = Utility.SearchTargetTreeNodeItem(ViewType.ResourceView, path, out hitCount, false);

                // 対象ツリーのパスが検索できなかった場合は、見つからなかった対象に追加します。
                if (!machineList.ContainsKey(path))
                {
                    // The enclosing ContainsKey check skips a path that an earlier group expansion
                    // already added as a key. With -path /G /G/M1, expanding /G adds the key
                    // /G/M1, so the second path adds nothing.
                    if (resultTreeNode == null)
                    {
                        notFoundTargets.Add(path);
                    }
                    else
                    {
                        // パスの重複を検出した場合は例外を発生させます。
                        if (hitCount > 1)
                        {
                            throw new System.ArgumentException(string.Format(Resource.DuplicateHit2, "-path", path));
                        }

                        // 物理マシングループの場合
                        //  →物理マシングループに所属するマシンの取得
                        Model.MachineCollection allMachine = null;
                        // Node kinds are tried in this order. A physical group yields all its
                        // machines, and a server group yields the result of
                        // EnumerateRunningMachineByServerGroupId. A machine node is queried and
                        // keyed by the path itself. Any other node counts as not found.
                        if (resultTreeNode.PhysicalGroupType != PhysicalGroupType.None)
                        {
                            allMachine = proxy.EnumerateMachineByPhysicalGroupId(resultTreeNode.Guid);
                        }

                        // マシングループ、あるいは、管理用マシングループの場合
                        //  →マシングループに所属する稼動中のマシンの取得
                        else if (resultTreeNode.GroupType != ServerGroupType.None)
                        {
                            allMachine = proxy.EnumerateRunningMachineByServerGroupId(resultTreeNode.Guid);
                        }

                        // 稼動マシンの場合
                        //  →リストに追加して次のツリーへ
                        else if (resultTreeNode.MachineType != MachineType.None)
                        {
                            // A single machine is stored under the exact text given on the command
                            // line.
                            var machine = proxy.QueryMachine(resultTreeNode.Guid);

                            // Hashtableに追加する。
                            machineList.Add(path, machine);
                            Logger.DebugLogging(string.Format("{0} is {1}", path, machine.Identifier));
                        }

                        // 3つの条件に当てはまっていない場合は処理をしない
                        else
                        {
                            notFoundTargets.Add(path);
                            // continue skips the group-expansion step below for this path.
                            continue;
                        }

                        if (allMachine != null)
                        {
                            // リストから当該端末だけを取得してリストに追加する。
                            strMachineName = string.Empty;
                            int count = 0;
                            foreach (Model.Machine machine in allMachine)
                            {
                                // Group members are keyed as path/name. If that key already
                                // exists, the member's 0-based position in this group is appended:
                                // the second of two members named A under /G becomes /G/A(1).
                                strMachineName = path + "/" + machine.Name;

                                // 旧UCXでは同名のマシンを本処理で無条件に追加していたのでここでも従う。
                                if (machineList.ContainsKey(strMachineName))
                                {
                                    // いったん指定されたパスにマシン名を付加した名称がパスの場合件数連番をつける
                                    strMachineName = strMachineName + "(" + count.ToString() + ")";
                                }
                                machineList.Add(strMachineName, machine);
                                count++;
                            }
                        }
                    }
                }
            }

            // 一致するパスが存在しなかった場合、エラーを返却。
            if (notFoundTargets.Count > 0)
            {
                // Unfound paths are reported together after every path has been processed, whereas
                // an ambiguous path throws at once.
                throw new System.ArgumentException(string.Format(
                    Resource.NotFound, "-path", string.Join(", ", notFoundTargets.ToArray())));
            }

            Logger.CompleteMessage();
            return machineList;
        }

        /// <summary>
        /// UUID一覧から、一致するマシンのリストを作成する。
        /// </summary>
        /// <param name="uuidList">UUID一覧</param>
        /// <returns>UUIDのキーとマシンオブジェクトを紐づけた値を返却。</returns>
        private Dictionary<string, Model.Machine> GetMachineListFromUuid(List<string> uuidList)
        {
            Logger.StartMessage();

            var proxy = Context.Instance.Proxy;
            Dictionary<string, Model.Machine> machineList = new Dictionary<string, Model.Machine>();
            List<string> notFoundTargets = new List<string>();

            // 対象のUUIDリストの数分、UUIDの検索を行う。
            foreach (string uuid in uuidList)
            {
                // 一致するUUIDが見つからなかったのを管理するフラグ。
                bool bEnMatching = false;

                // Uuidの検索を実行する。
                var searchResult = Context.Instance.Proxy.Search(uuid.ToString(), false);
                // The UUID text is used as a search keyword, with false as the second Search
                // argument. The first hit whose machine Uuid is not Guid.Empty is taken, and any
                // further hits are ignored.
                foreach (MachineDetail machine in searchResult)
                {
                    // UUIDにEmptyが含まれる場合、対処しない
                    if (machine.Machine.Uuid == Guid.Empty)
                    {
                        // Hits with an empty Uuid are skipped, so a search that returns only such
                        // machines leaves the UUID unmatched.
                        continue;
                    }

                    bEnMatching = true;

                    // Hashtableに追加する。
                    machineList.Add(uuid, machine.Machine);
                    Logger.DebugLogging(string.Format("{0} is {1}", uuid, machine.Machine.Identifier));

                    // 対象着脱情報が見つかれば、検索処理を終了する。
                    break;
                }

                // 一致するUUIDが存在しなかった場合、見つからなかった対象に追加する。
                if (!bEnMatching)
                {
                    notFoundTargets.Add(uuid);
                }
            }

            // 配下の中に、一致するUUIDが存在しなかった場合、エラーを返却。
            if (notFoundTargets.Count > 0)
            {
                // Every UUID without a usable hit is listed in one error.
                throw new System.ArgumentException(string.Format(
                    Resource.NotFound, "-uuid", string.Join(", ", notFoundTargets.ToArray())));
            }

            Logger.CompleteMessage();
            return machineList;
        }

        /// <summary>
        /// MACアドレス一覧から、一致するマシンのリストを作成する。
        /// </summary>
        /// <param name="macList">MACアドレス一覧</param>
        /// <returns>MACアドレスのキーとマシンオブジェクトを紐づけた値を返却。</returns>
        private Dictionary<string, Model.Machine> GetMachineListFromMac(List<string> macList)
        {
            Logger.StartMessage();

            var proxy = Context.Instance.Proxy;
            Dictionary<string, Model.Machine> machineList = new Dictionary<string, Model.Machine>();
            List<string> notFoundTargets = new List<string>();

            // マシンの一覧から一致するマシンのリストを作成する。
            MachineDetailCollection allMachine = proxy.EnumerateMachineDetail();

            // 対象MACアドレスリストの数分、検索を行う。
            foreach (string mac in macList)
            {
                // 一致するMACアドレスが見つからなかったのを管理するフラグ。
                bool bEnMatching = false;

                foreach (MachineDetail machine in allMachine)
                {
                    // あり得ないはずだが、念のため、nullおよびstringEmpty判定
                    if (string.IsNullOrEmpty(machine.Address))
                    {
                        // Details without an address are skipped before the comparison.
                        continue;
                    }

                    // コマンドライン上では大文字小文字が区別されないため、マッチしない事を考慮し、大文字小文字問わずチェック。
                    if (mac.ToLower() != machine.Address.ToLower())
                    {
                        // Only letter case is ignored, not separators: 00-1a-2b-3c-4d-5e matches a
                        // stored 00-1A-2B-3C-4D-5E but not 00:1A:2B:3C:4D:5E. The first matching
                        // detail ends the scan.
                        continue;
                    }

                    bEnMatching = true;

                    // Hashtableに追加する。
                    machineList.Add(mac, machine.Machine);
                    Logger.DebugLogging(string.Format("{0} is {1}", mac, machine.Machine.Identifier));

                    // 対象着脱情報が見つかれば、検索処理を終了する。
                    break;
                }

                // 一致するMACアドレスが存在しなかった場合、見つからなかった対象に追加する。
                if (!bEnMatching)
                {
                    notFoundTargets.Add(mac);
                }
            }

            // 配下の中に、一致するMACアドレスが存在しなかった場合、エラーを返却。
            if (notFoundTargets.Count > 0)
            {
                throw new System.ArgumentException(string.Format(
                    Resource.NotFound, "-mac", string.Join(", ", notFoundTargets.ToArray())));
            }

            Logger.CompleteMessage();
            return machineList;
        }
    }
}
