/*
 * Implements the delete machine command, which removes virtual machines chosen in one of four
 * ways: hosts of a named server group, hosts in an operations smart group, machines in a resource
 * smart group, or machines found under tree paths. A server group's hosts are picked by name or
 * IP, by a numbered range, or with -auto. ParseParams picks the mode from the positional group
 * argument and the -smartgroup and -path options, and stores its choices in fields that Invoke
 * reads to choose its branch. The GetHostIdentifierList overloads turn the selection into host
 * identifiers and fill machineNameList as they go, so the -i confirmation must run after them.
 * Running group hosts are deleted through DeleteRunningVirtualMachines and other machines through
 * DeleteVirtualMachine, and the returned job id, if any, is Invoke's result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools.Util;
using System.Collections;
using System.Globalization;
using System.Xml.Serialization;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// delete machine コマンド操作クラス
    /// </summary>
    [CommandConstants(
        MinParamNumber = 1,
        PollingInterval = 10000,
        Options = new string[] {"-host", "-index", "-path", "-diskdelete", "-auto", "-smartgroup", "-i" }
        )]
    [Command("delete machine", Help = "COMMANDDeleteMachine", Description = "TargetDeleteMachine")]
    class DeleteMachine : CommandBase
    {
        #region static readonly
        // Option keys as they appear in OptionParamTable; ParseParams compares against these exact
        // strings, and path mode rejects any key other than -path, -diskdelete and -i.
        readonly string hostOption = "-host";
        readonly string indexOption = "-index";
        readonly string pathOption = "-path";
        readonly string diskOption = "-diskdelete";
        readonly string autoOption = "-auto";
        readonly string smartGroupOption = "-smartgroup";
        readonly string confirmOption = "-i";
        #endregion

        #region private member
        // Positional group argument; Invoke treats any non-empty value as group mode, so it stays
        // empty in the smart group and path modes.
        private string serverGroupPath = string.Empty;
        // Host names or IP addresses from -host; in index mode Invoke replaces its single entry
        // with the generated numbered names.
        private List<string> hostNameList = new List<string>();
        // Tree paths from -path, used only when neither a group nor a smart group is given.
        private List<string> pathList = new List<string>();
        // Set by ParseParams from -index, -auto, -diskdelete and -i; isDiskdelete is passed
        // unchanged to every delete call.
        private bool isIndex = false;
        // Int32.MinValue marks start, end and count as not given; ParseParams tests these
        // sentinels to require start and exactly one of end or count.
        private int indexStart = Int32.MinValue;
        // Digit width of the start text, used to zero-pad generated host names, e.g. start=007
        // gives 3.
        private int ketaNumber = Int32.MinValue;
        private int indexEnd = Int32.MinValue;
        private int indexCount = Int32.MinValue;
        private bool isAuto = false;
        private bool isDiskdelete = false;
        private bool confirm = false;
        // Only one of these two is set, by the operations: or resource: prefix of -smartgroup;
        // Invoke tests the running path first.
        private string smartGroupPath_Running = "";
        private string smartGroupPath_NotRunning = "";
        // Machine id to display name for every machine picked, filled by the lookup methods and by
        // the resource and path branches; CheckDelete prints its values, and the ContainsKey
        // checks keep one entry per machine.
        private Dictionary<Guid, string> machineNameList = new Dictionary<Guid,string>();
        private CultureInfo culture = CultureInfo.CurrentCulture;
        #endregion
        #region private method

        // Validates the arguments into fields and returns false with ParameterCheckErrorString set
        // at the first problem. One positional argument selects group mode, none with -smartgroup
        // selects smart group mode, and none without it selects path mode; -i and -diskdelete are
        // read afterwards for every mode and must carry no value.
        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length > 1)
            {
                //対象サーバグループの指定が2つ以上
                //対象サーバグループを指定してください。
                ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifiedTwoOrMore, "GroupName");
                Logger.DebugLogging(ParameterCheckErrorString);
                return false;
            }

            if (CommandParams.Length == 1)
            {
                // -path belongs only to the mode without a group argument.
                if (OptionParamTable.ContainsKey(this.pathOption))
                {
                    // 対象サーバグループ指定時に-pathは指定できない
                    ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "GroupName", this.pathOption);
                    return false;
                }

                this.serverGroupPath = CommandParams[0];
                if (OptionParamTable.ContainsKey(hostOption))
                {
                    // A -host option with no values is an error rather than an empty filter.
                    this.hostNameList.AddRange(OptionParamTable[hostOption]);
                    if (this.hostNameList.Count == 0)
                    {
                        // エラー：
                        ParameterCheckErrorString = string.Format(culture, Resource.OptionError, hostOption);
                        return false;
                    }
                }

                //index指定
                if (OptionParamTable.ContainsKey(indexOption))
                {
                    isIndex = true;

                    string temp = string.Empty;
                    // Each value must be key=number with key start, end or count in any case; a
                    // key given twice keeps its last value, and the raw end text is kept in temp
                    // for the error message.
                    foreach (string param in OptionParamTable[indexOption])
                    {
                        // Splitting must give exactly two parts, so start=1=2 fails here, while
                        // start= passes this check and fails the number parse below.
                        string[] indexParam = param.Split('=');
                        if (indexParam.Length != 2)
                        {
                            // [startの指定またはendの指定が無い場合、エラーメッセージを表示して終了]
                            ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, this.indexOption, param);
                            return false;
                        }

                        int value = 0;
                        if (!Int32.TryParse(indexParam[1], out value))
                        {
                            // エラーメッセージを表示して終了
                            ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, this.indexOption, param);
                            return false;
                        }

                        if (indexParam[0].ToLower() == "start")
                        {
                            // [startの被演算子が数値以外の場合、エラーメッセージを表示して終了]
                            indexStart = value;

                            // 桁数保存（例：start=0001 -> ketaNumber = 4）
                            ketaNumber = indexParam[1].Length;
                        }
                        else if (indexParam[0].ToLower() == "end")
                        {
                            // [endの被演算子が数値以外の場合、エラーメッセージを表示して終了]
                            indexEnd = value;
                            temp = indexParam[1];
                        }
                        else if (indexParam[0].ToLower() == "count")
                        {
                            // [countの被演算子が数値以外の場合、エラーメッセージを表示して終了]
                            indexCount = value;
                        }
                        else
                        {
                            // エラーメッセージを表示して終了
                            ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError, this.indexOption, param);
                            return false;
                        }
                    }

                    // [startの指定が無い場合、エラーメッセージを表示して終了]
                    if (indexStart == Int32.MinValue)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "index start");
                        return false;
                    }

                    // [endの指定とcountの指定が両方ない場合、エラーメッセージを表示して終了]
                    if (indexEnd == Int32.MinValue && indexCount == Int32.MinValue)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.SpecifiedError, "index end", "index count");
                        return false;
                    }

                    // [endの指定とcountの指定は相容れないため、エラーメッセージを表示して終了]
                    if ((indexEnd != Int32.MinValue) && (indexCount != Int32.MinValue))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "index end", "index count");
                        return false;
                    }

                    // [startの指定が負の場合、エラーメッセージを表示して終了]
                    if ((indexStart != Int32.MinValue) && (indexStart < 0))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError,
                            this.indexOption, string.Format(culture, "start={0}", indexStart));
                        return false;
                    }

                    // [startがendより大きい場合、エラーメッセージを表示して終了]
                    if ((indexEnd != Int32.MinValue) && (indexStart > indexEnd))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.IllegalValueError, "index end", temp);
                        return false;
                    }

                    // [countの指定が1以下の場合、エラーメッセージを表示して終了]
                    if ((indexCount != Int32.MinValue) && (indexCount < 1))
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.InvalidValueError,
                            this.indexOption, string.Format(culture, "count={0}", indexCount));
                        return false;
                    }
                }

                //-auto指定
                if (OptionParamTable.ContainsKey(this.autoOption))
                {
                    // -auto is a flag; any value after it is reported as a format error.
                    if (OptionParamTable[this.autoOption].Length > 0)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.FormatError, this.autoOption, OptionParamTable[this.autoOption][0]);
                        return false;
                    }
                    isAuto = true;
                }

                // In index mode the one host name is a prefix to which Invoke appends numbers as
                // text, so several names or an IP address cannot be combined with it.
                if (isIndex)
                {
                    // index指定時で、hostname複数指定の場合、例外
                    if (hostNameList.Count > 1)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "HostName(multiple)", "Index");
                        return false;
                    }
                    // index指定時で、hostnameがIPアドレスの場合、例外
                    if (hostNameList.Count == 1)
                    {
                        IPAddress ipadr;
                        if (IPAddress.TryParse(hostNameList[0], out ipadr))
                        {
                            ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, "HostName(IP address)", "Index");
                            return false;
                        }
                    }
                }

                //オートモードとホスト名モードは共存しない
                if (isAuto)
                {
                    // Group mode needs exactly one way of choosing hosts: -auto excludes both
                    // -host and -index, and without -auto at least one of them is needed.
                    if (hostNameList.Count > 0 || isIndex == true)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, this.autoOption, "-host and -index");
                        return false;
                    }
                }
                else if (hostNameList.Count == 0 && isIndex == false)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, "-host or -index or -auto");
                    return false;
                }
            }
            // 対象サーバグループの指定が無い場合で-smartgroupの指定あり
            else if (OptionParamTable.ContainsKey(this.smartGroupOption))
            {
                // パラメータの指定が1つではない場合、例外
                if (OptionParamTable[this.smartGroupOption].Length <= 0)
                {
                    // Parameterの指定が不正です。 (Option:-smartgroup)
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", this.smartGroupOption);
                    return false;
                }
                // Only the first value is used; slashes become backslashes before the prefix test,
                // so operations:/a/b and operations:\a\b are stored alike.
                string parameter = OptionParamTable[this.smartGroupOption][0].Replace('/', '\\');
                // 運用サーバグループパスと資源グループパスに分ける
                if (parameter.StartsWith("operations:"))
                {
                    this.smartGroupPath_Running = parameter;
                }
                else if (parameter.StartsWith("resource:"))
                {
                    this.smartGroupPath_NotRunning = parameter;
                }
                else
                {
                    // Parameterの指定が不正です。 (Option:-smartgroup)
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", this.smartGroupOption);
                    return false;
                }
                // A smart group already selects the targets, so -auto, -host, -index and -path are
                // all rejected with it.
                if (OptionParamTable.ContainsKey(this.autoOption))
                {
                    // 組み合わせが正しくない場合、例外
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, this.smartGroupOption, this.autoOption);
                    return false;
                }
                if (OptionParamTable.ContainsKey(this.hostOption))
                {
                    // 組み合わせが正しくない場合、例外
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, this.smartGroupOption, this.hostOption);
                    return false;
                }
                if (OptionParamTable.ContainsKey(this.indexOption))
                {
                    // 組み合わせが正しくない場合、例外
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, this.smartGroupOption, this.indexOption);
                    return false;
                }
                if (OptionParamTable.ContainsKey(this.pathOption))
                {
                    // 組み合わせが正しくない場合、例外
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.CombinationError, this.smartGroupOption, this.pathOption);
                    return false;
                }
            }
            else//パス指定
            {
                // Path mode needs -path and accepts beside it only -diskdelete and -i.
                if (OptionParamTable.ContainsKey(this.pathOption) == false)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotOmissible, this.pathOption);
                    return false;
                }

                //path以外の指定を
                foreach (string optionKey in OptionParamTable.Keys)
                {
                    if (optionKey != pathOption && optionKey != diskOption && optionKey != confirmOption)
                    {
                        ParameterCheckErrorString = string.Format(culture, Resource.CombinationError, optionKey, pathOption);
                        return false;
                    }
                }

                // Every -path value is kept; Invoke resolves each one separately.
                this.pathList.AddRange(OptionParamTable[pathOption]);
            }

            // -i turns on the interactive confirmation in Invoke; like -diskdelete it takes no
            // value.
            if (OptionParamTable.ContainsKey(confirmOption))
            {
                if (OptionParamTable[confirmOption].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.FormatError, confirmOption, OptionParamTable[confirmOption][0]);
                    return false;
                }
                confirm = true;
            }

            if (OptionParamTable.ContainsKey(diskOption))
            {
                if (OptionParamTable[diskOption].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.FormatError, diskOption, OptionParamTable[diskOption][0]);
                    return false;
                }
                isDiskdelete = true;
            }

            return true;
        }


        // Runs the mode chosen by ParseParams and returns the job id of the delete request, or
        // null when nothing is sent, the user declines, or the operations smart group branch has
        // already waited on its own jobs. Problems found against the server data are thrown as
        // TaltanorCliArgumentException.
        protected override string Invoke()
        {

            string resultId = null;

            //対象サーバグループが指定されている場合
            if (this.serverGroupPath != string.Empty)
            {
                // Group paths are looked up with backslash separators, so slashes typed on the
                // command line are converted first.
                ServerGroup group = Util.Utility.GetGroupFromPath(this.serverGroupPath.Replace('/', '\\'));
                if (group == null)
                {
                    throw new TaltanorCliArgumentException(
                        string.Format(culture, Resource.NotFound, "GroupName", serverGroupPath)
                        );
                }

                // A Category group has no hosts of its own, so it can be used only with -auto.
                if (group.Type == ServerGroupType.Category)
                {
                    if (this.hostNameList.Count > 0 || isIndex)
                    {
                        throw new TaltanorCliArgumentException(
                            string.Format(culture, Resource.CombinationError, "Group Type(Category)", "HostName")
                            );
                    }
                }

                // VM 確認
                if (!IsVmType(group))
                {
                    // Reached when IsVmType finds neither a VM group nor a General or Category
                    // group leading to one.
                    throw new TaltanorCliArgumentException(
                        string.Format(culture, Resource.TypeError, "GroupName", serverGroupPath)
                        );
                }

                //index指定あり
                if (isIndex)
                {
                    // [hostNameリストが存在しない場合で、startが0かつ、endが0またはcountが1の場合、
                    //   エラーメッセージを表示して終了]
                    if ((this.hostNameList.Count == 0) && (this.indexStart == 0)
                        && ((this.indexEnd == 0) || (this.indexCount == 1)))
                    {
                        // Without a host name the range is positional and the lookup reads start 0
                        // as 1; start 0 with end 0 or count 1 gives an end of 0 and would select
                        // no host at all.
                        throw new TaltanorCliArgumentException(
                            string.Format(culture, Resource.InvalidValueError,
                                this.indexOption, string.Format(culture, "start={0}", indexStart))
                            );
                    }

                    // A single host name is expanded into numbered names. Example: -host web
                    // -index start=01 end=03 gives ketaNumber 2, the format web{0:00} and the
                    // names web01, web02, web03; with count=3 instead of end, the end is 1+3-1 = 3
                    // and the result is the same.
                    if (hostNameList.Count == 1)
                    {
                        string hostname = hostNameList[0];
                        int endIndexNo = indexEnd;
                        if (indexCount > 0)
                        {
                            endIndexNo = indexStart + indexCount - 1;  // endは1inc想定
                        }

                        //hostNameリストを再構築
                        hostNameList.Clear();
                        for (int i = indexStart; i <= endIndexNo; i++)
                        {
                            // The doubled braces leave a literal {0:...} placeholder in the built
                            // format, which the next line fills with i.
                            string hostFormat = string.Format(CultureInfo.CurrentCulture,
                                "{0}{{0:{1}}}", hostname, new string('0', this.ketaNumber));
                            hostNameList.Add(string.Format(CultureInfo.CurrentCulture, hostFormat, i));
                        }

                        foreach (string host in hostNameList)
                        {
                            Logger.DebugLogging("hostname=" + host);
                        }
                    }
                }

                // Index mode without a host name selects hosts by position; otherwise names are
                // matched, and an empty name list, as with -auto, yields no identifiers.
                List<Guid> hostList = null;
                if (hostNameList.Count == 0 && isIndex)
                {
                    hostList =  GetHostIdentifierList(group);

                }
                else
                {
                    hostList = GetHostIdentifierList(group, hostNameList);
                }

                // The prompt runs only now because machineNameList is filled by
                // GetHostIdentifierList; in -auto mode it is still empty and the prompt lists no
                // names.
                if (confirm == true)
                {
                    if (CheckDelete(machineNameList.Values) == false)
                    {
                        return null;
                    }
                }

                if (hostList.Count > 0)
                {
                    // The identifiers sent are HostConfigInfo identifiers from the lookup, not
                    // machine ids.
                    resultId = Context.Instance.Proxy.DeleteRunningVirtualMachines(group.Identifier, hostList.ToArray(), this.isDiskdelete);
                }
                else
                {
                    // An empty selection is sent as null rather than as an empty array.
                    resultId = Context.Instance.Proxy.DeleteRunningVirtualMachines(group.Identifier, null, this.isDiskdelete);
                }

            }
            else if (smartGroupPath_Running.Length > 0)  // 動作系のスマートグループパスが指定されているとき
            {
                // スマートグループ管理下のMachine情報を取得
                List<Guid> resultMachineIds = new List<Guid>(Context.Instance.Proxy.EnumerateHostIdBySmartGroupPath("", smartGroupPath_Running));

                // スマートグループの対象とするグループ情報を取得
                List<Guid> targetGroupId = new List<Guid>(Context.Instance.Proxy.GetTargetGroup(smartGroupPath_Running));

                // Maps each target group id to the smart group's hosts found in that group, so one
                // delete is issued per group; groups with no such hosts are left out.
                Dictionary<Guid, List<Guid>> runningHostsDic = new Dictionary<Guid, List<Guid>>();

                // 各グループ配下のMachine情報を取得し、
                // スマートグループの結果内に含まれるMachinesIdがあった場合、そのグループIdを辞書に追加
                foreach (Guid tgtId in targetGroupId)
                {
                    //ツリー上にグループが存在してれば矛盾していることはないはず
                    if (!runningHostsDic.ContainsKey(tgtId))
                    {
                        ServerGroup group = Context.Instance.Proxy.QueryGroup(tgtId);
                        // Only General groups return hosts here; any other group type gives an
                        // empty list and is skipped.
                        List<Guid> hosts = GetHostIdentifierList(group, resultMachineIds);
                        if (hosts.Count > 0)
                        {
                            runningHostsDic.Add(tgtId, hosts);
                        }
                    }
                }

                // Nothing matched, so neither a prompt nor a request follows.
                if (runningHostsDic.Count == 0)
                {
                    return null;
                }

                if (confirm == true)
                {
                    if (CheckDelete(machineNameList.Values) == false)
                    {
                        return null;
                    }
                }

                // One delete job per group, each waited on before the next is sent; resultId is
                // cleared afterwards so Invoke returns null instead of a single job id.
                foreach (KeyValuePair<Guid, List<Guid>> item in runningHostsDic)
                {
                    resultId = null;
                    resultId = Context.Instance.Proxy.DeleteRunningVirtualMachines(item.Key, item.Value.ToArray(), this.isDiskdelete);

                    if (resultId != null)
                    {
                        this.WaitJob(resultId);
                    }
                }

                resultId = null;
            }
            // 資源系のスマートグループパスが指定されているとき
            else if (smartGroupPath_NotRunning.Length > 0)
            {
                List<Guid> machineIdList = new List<Guid>();
                // Resource smart groups yield machine ids, whose details are then fetched in one
                // call.
                List<Guid> resultMachineIds = new List<Guid>(Context.Instance.Proxy.EnumerateMachineIdBySmartGroupPath("", smartGroupPath_NotRunning));
                List<MachineDetail> machines = new List<MachineDetail>(Context.Instance.Proxy.EnumerateMachineDetailByMachineIds(resultMachineIds.ToArray()));

                // Every machine must be a VM that is not running; the first one that fails aborts
                // the command before any delete is sent.
                foreach (MachineDetail machine in machines)
                {
                    // 有効なVMであることを確認
                    if ((machine.Machine.Type & MachineType.VirtualMachine) == 0)
                    {
                        throw new TaltanorCliArgumentException(
                            string.Format(culture, Resource.TypeError, machine.Machine.Name, "MachineType"));
                    }
                    // 稼動中のVMに対して不当な削除リクエストがあった場合はエラー
                    if (machine.Machine.RunningStatus == RunningStatus.On)
                    {
                        throw new TaltanorCliArgumentException(
                                        string.Format(culture, Resource.ExecuteExceptionRunning, machine.Machine.Name));
                    }
                    machineIdList.Add(machine.Machine.Identifier);
                    // ジョブログ用名称
                    if (!machineNameList.ContainsKey(machine.Machine.Identifier))
                    {
                        machineNameList.Add(machine.Machine.Identifier, machine.Machine.Name);
                    }
                }
                //Machineが合った場合はDelete
                if (machineIdList.Count > 0)
                {
                    if (confirm == true)
                    {
                        if (CheckDelete(machineNameList.Values) == false)
                        {
                            return null;
                        }
                    }
                    // Non-running VMs go through DeleteVirtualMachine, which takes machine ids
                    // rather than a group and host ids.
                    resultId = Context.Instance.Proxy.DeleteVirtualMachine(machineIdList.ToArray(), this.isDiskdelete);
                }

            }
            //対象サーバグループが指定されていない場合
            else
            {
                //対象machineを動作中は対象外とする動作の為、削除失敗ログをジョブ管理には残さない
                List<string> runningMachineName = new List<string>();
                List<Guid> machineIdList = new List<Guid>();

                foreach (string path in this.pathList)
                {
                    // Each path is resolved in the virtual view; when null comes back, that path
                    // adds nothing and no message is written.
                    Guid[] machineId = Util.Utility.SearchTreeNodeIds(ViewType.VirtualView, path, true);
                    if (machineId != null)
                    {
                        Dictionary<Guid, Machine> machines = new Dictionary<Guid,Machine>();

                        foreach (MachineDetail detail in Context.Instance.Proxy.EnumerateMachineDetailByMachineIds(machineId))
                        {
                            // A VM server node stands for all of its VMs; any other node is taken
                            // as the machine itself. The dictionary drops repeats within one path.
                            if ((detail.Machine.Type & MachineType.VMServer) == MachineType.VMServer)
                            {
                                foreach (Machine vm in Context.Instance.Proxy.EnumerateMachineByVMServerMachineId(detail.Machine.Identifier))
                                {
                                    if (!machines.ContainsKey(vm.Identifier))
                                    {
                                        machines.Add(vm.Identifier, vm);
                                    }
                                }
                            }
                            else
                            {
                                if (!machines.ContainsKey(detail.Machine.Identifier))
                                {
                                    machines.Add(detail.Machine.Identifier, detail.Machine);
                                }
                            }
                        }

                        foreach (Machine machine in machines.Values)
                        {
                            // machineIdList also keeps a machine from being taken twice through
                            // different paths.
                            if (!machineIdList.Contains(machine.Identifier))
                            {
                                // A non-VM under a path aborts the whole command, whereas a
                                // running VM is only reported and left out.
                                if ((machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
                                {
                                    throw new TaltanorCliArgumentException(
                                        string.Format(culture, Resource.TypeError, machine.Name, "MachineType"));
                                }

                                if (machine.RunningStatus == RunningStatus.On)
                                {
                                    runningMachineName.Add(machine.Name);
                                }
                                else
                                {
                                    machineIdList.Add(machine.Identifier);
                                    // ジョブログ用名称
                                    if (!machineNameList.ContainsKey(machine.Identifier))
                                    {
                                        machineNameList.Add(machine.Identifier, machine.Name);
                                    }
                                }
                            }
                        }
                    }
                }

                // Skipped running machines are printed before any delete is attempted.
                if (runningMachineName.Count > 0)
                {
                    foreach (string name in runningMachineName)
                    {
                        Logger.DebugLogging(string.Format(culture, Resource.ExecuteExceptionNotAction, name));
                        Logger.ConsoleWriteLine(string.Format(culture, Resource.ExecuteExceptionNotAction, name));
                    }
                    Console.WriteLine();
                }

                // When every match was running or nothing was found, a warning and fixed success
                // and failure counts are printed instead of a request.
                if (machineIdList.Count < 1)
                {
                    Logger.DebugLogging(string.Format(culture, Resource.ExecuteWarning));
                    Logger.ConsoleWriteLine(string.Format(culture, Resource.ExecuteWarning));
                    Logger.ConsoleWriteLine(string.Format(culture, Resource.SuccessEnd + " : " + 1));
                    Logger.ConsoleWriteLine(string.Format(culture, Resource.FailureEnd + " : " + 0));

                    return null;  // 終了コードを正常にするため、cli.log StatusMessage用
                }

                // The confirmation comes after filtering, so only machines that will actually be
                // sent are listed.
                if (confirm == true)
                {
                    if (CheckDelete(machineNameList.Values) == false)
                    {
                        return null;
                    }
                }

                resultId = Context.Instance.Proxy.DeleteVirtualMachine(machineIdList.ToArray(), this.isDiskdelete);

            }

            return resultId;
        }

        /// <summary>サーバグループ種別チェック</summary>
        /// <param name="group"></param>
        private bool IsVmType(ServerGroup group)
        {
            // Decides whether VM operations apply to a group: a VM group always, a General group
            // if one of its direct subgroups is a VM group, and a Category group if any subgroup
            // passes this same test, recursing through nested categories. Any other type, or null,
            // gives false.
            if (group == null)
            {
                return false;
            }

            bool returnValue = false;
            switch (group.Type)
            {
                case ServerGroupType.Category:
                    //子ノードの中に、グループタイプ=VM or グループタイプ=汎用 のグループが配下にある場合、VM下の操作を行えることとする
                    foreach (ZenvoNor.Model.ServerGroup subGroup in
                        Context.Instance.Proxy.EnumerateSubgroup(group.Identifier))
                    {
                        //カテゴリの下にカテゴリがあり続ける可能性を考慮する
                        returnValue = IsVmType(subGroup);
                        // The first passing subgroup ends the search; otherwise returnValue keeps
                        // the last subgroup's result, which is false.
                        if (returnValue)
                        {
                            break;
                        }
                    }
                    break;
                case ServerGroupType.General:
                    foreach (ZenvoNor.Model.ServerGroup subGroup in
                        Context.Instance.Proxy.EnumerateSubgroup(group.Identifier))
                    {
                        //汎用グループは下にVMグループがあるか
                        if (subGroup.Type != ServerGroupType.VM)
                        {
                            continue;
                        }
                        else
                        {
                            returnValue = true;
                            break;
                        }
                    }
                    break;
                case ServerGroupType.VM:
                    returnValue = true;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// ホスト名を起動順に置き換える。(HostId = Guid.Empty :グループ内にサーバが存在しない or 指定されたホスト名が見つからない)
        /// </summary>
        /// <param name="group">検索対象のサーバグループ</param>
        /// <param name="hostNameList">絞込みのホスト名</param>
        /// <returns></returns>
        private List<Guid> GetHostIdentifierList(ServerGroup group, List<string> hostNameList)
        {
            // Looks up each given host name or IP address among the hosts configured in the group
            // itself when it is General, else in its parent, and returns their HostConfigInfo
            // identifiers in the order given. Hosts without ResourceInfo entries are never
            // matched, and a name that matches none, or whose server definition has no machine,
            // throws. Category groups and empty name lists yield an empty list.
            Logger.StartMessage();

            if (hostNameList == null || hostNameList.Count == 0 || group == null
                || group.Type == ServerGroupType.Category)
            {
                return new List<Guid>();
            }

            //グループのタイプが汎用の場合、「grandparent = null」なので親を取得する
            ServerGroup tempGroup = group;
            if (group.Type != ServerGroupType.General)
            {
                tempGroup = Context.Instance.Proxy.GetParentGroup(group.Identifier);
            }


            //指定されたグループ配下のHostConfigInfoを取得
            HostConfigInfo[] hosts = Context.Instance.Proxy.EnumerateHostConfigInfoByGroupId(tempGroup.Identifier);
            List<Guid> retList = new List<Guid>();
            //複数のHostが指定されたので、一つ一つ処理を行う
            foreach (string hostname in hostNameList)
            {
                bool hostIsExist = false;
                //対象となるMachineIDを保存
                Machine targetMachine = null;
                Guid targetHostId = Guid.Empty;

                //IPアドレスのチェック
                IPAddress ipadr;
                // Text that parses as an IP address is compared with each host's address; any
                // other text is compared with the host name, ignoring case.
                bool isIPAddress = IPAddress.TryParse(hostname, out ipadr);

                foreach (HostConfigInfo info in hosts)
                {
                    if (info.ResourceInfo != null && info.ResourceInfo.Count != 0)
                    {

                        Logger.DebugLogging(string.Format("Enumerate Host Name is {0}", info.Name));
                        Logger.DebugLogging(string.Format("Target Host Name is {0}", hostname));
                        Logger.DebugLogging(string.Format("isIPAddress = {0}", isIPAddress));

                        if (isIPAddress)
                        {
                            if (ipadr.Equals(info.IpAddress))
                            {
                                hostIsExist = true;
                            }
                        }
                        else
                        {
                            if (info.Name.Equals(hostname, StringComparison.OrdinalIgnoreCase))
                            {
                                hostIsExist = true;
                            }
                        }

                        //指定された名前かIPアドレスのマシンがグループに存在することを確認する。
                        if (hostIsExist)
                        {
                            // The first matching host wins; its resource names are recorded for
                            // the confirmation prompt before the inner loop stops.
                            targetMachine = Context.Instance.Proxy.GetMachineByServerDefinitionId(info.Identifier);
                            targetHostId = info.Identifier;
                            foreach (KeyValuePair<Guid, string> item in info.ResourceInfo)
                            {
                                if (!machineNameList.ContainsKey(item.Key))
                                {
                                    machineNameList.Add(item.Key, item.Value);
                                }
                            }
                            break;
                        }
                    }
                }

                //指定されたロジカルサーバ名がグループに存在することを確認する。
                if (hostIsExist && targetMachine != null)
                {
                    retList.Add(targetHostId);
                }
                else//マシン定義がないロジカルサーバを指定されれば、失敗させる
                {
                    throw new TaltanorCliArgumentException(
                        string.Format(culture, Resource.InvalidValueError,
                        hostOption, hostname));
                }


            } //foreach end 

            Logger.CompleteMessage();

            return retList;
        }

        /// <summary>
        /// 新規マシンの起動順で追加する。
        /// </summary>
        private List<Guid> GetHostIdentifierList(ServerGroup group)
        {
            //グループのタイプがVMの場合、親を取得する
            ServerGroup tempGroup = group;
            // Selects hosts by 1-based position among the HostConfigInfo entries of a VM group's
            // parent, or of the group itself for other types, using the start and end or count
            // fields. Example: start=2 count=3 gives endIndexNo 4, reads hosts[1] to hosts[3] and
            // expects 3 results.
            if (group.Type == ServerGroupType.VM)
            {
                tempGroup = Context.Instance.Proxy.GetParentGroup(group.Identifier);
            }
            if (tempGroup == null)
            {
                return new List<Guid>();
            }

            //指定されたグループ配下のHostConfigInfoを取得
            HostConfigInfo[] hosts = Context.Instance.Proxy.EnumerateHostConfigInfoByGroupId(tempGroup.Identifier);
            List<Guid> retList = new List<Guid>();

            int endIndexNo = indexEnd;
            if (indexCount > 0)
            {
                endIndexNo = indexStart + indexCount - 1;  // endは1inc想定
            }

            // Any failure in the loop, such as a position past the end of hosts, is reported as
            // the requested count not being usable.
            try
            {
                // start=0の場合、0本目のHostを指定した場合と結果は同じなので、startには1を指定したものとみなす
                // 不正な値の判定はParseParamsで行っているため、ここではこのような処理を行っても問題はない
                indexStart = (indexStart == 0) ? 1 : indexStart;

                //HostConfigInfoは０からスタートするので、indexNoは1drameするように変換する
                for (int i = indexStart - 1; i < endIndexNo; i++)
                {
                    //VMの場合、備付けのVMがない場合はHostConfigInfoに紐づかない
                    if (hosts[i].ResourceInfo != null && hosts[i].ResourceInfo.Count != 0)
                    {
                        // Hosts with no ResourceInfo entries are skipped, which the count check
                        // below then reports as an error.
                        retList.Add(hosts[i].Identifier);
                        foreach (KeyValuePair<Guid, string> item in hosts[i].ResourceInfo)
                        {
                            if (!machineNameList.ContainsKey(item.Key))
                            {
                                machineNameList.Add(item.Key, item.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.DebugLogging(ex.Message);
                throw new TaltanorCliArgumentException(
                    string.Format(culture, Resource.SpecifiedCountCannotUseErrorForDelete, (endIndexNo - indexStart) + 1));
            }

            // Every position in the range must yield a host; the expected count uses indexStart
            // after the change from 0 to 1.
            if (retList.Count != ((endIndexNo - indexStart) + 1))
            {
                throw new TaltanorCliArgumentException(
                    string.Format(culture, Resource.SpecifiedCountCannotUseErrorForDelete, (endIndexNo - indexStart) + 1));
            }

            return retList;
        }

        /// <summary>
        /// 指定したグループパスのホストがフィルタの中でも存在するものを列挙して返す。
        /// </summary>
        /// <param name="group"></param>
        /// <param name="filterHostIds">指定したスマートグループ内のホスト群</param>
        /// <returns></returns>
        private List<Guid> GetHostIdentifierList(ServerGroup group, List<Guid> filterHostIds)
        {
            // idが見つからなかった時に返すList for VM
            List<Guid> empIds = new List<Guid>();

            // null, category以外
            if (group != null && group.Type == ServerGroupType.General)
            {
                // VM上の操作であれば、HostConfigInfoは取得できる
                List<HostConfigInfo> hosts = new List<HostConfigInfo>(
                    Context.Instance.Proxy.EnumerateHostConfigInfoByGroupId(group.Identifier));

                // Only General groups are searched; for any other type, or null, the empty list is
                // returned. A host is kept when it has ResourceInfo entries and its identifier is
                // in filterHostIds, and its machine names are recorded for the confirmation
                // prompt.
                foreach (HostConfigInfo host in hosts)
                {
                    if (host.ResourceInfo != null && host.ResourceInfo.Count > 0 && filterHostIds.Contains(host.Identifier))
                    {
                        //HostConfigInfoからMachineIdを取得し、empIdに追加
                        empIds.Add(host.Identifier);
                        // ジョブログ用名称
                        foreach (KeyValuePair<Guid, string> pair in host.ResourceInfo)
                        {
                            if (!machineNameList.ContainsKey(pair.Key))
                            {
                                machineNameList.Add(pair.Key, pair.Value);
                            }
                        }
                    }
                }
            }
            // for VM has no host
            return empIds;
        }

        /// <summary> 削除対象の確認する </summary>
        private bool CheckDelete(IEnumerable<string> machineNameList)
        {
            // Lists each name, asks for confirmation and returns true only when the reply is y in
            // any case; any other reply prints the break message and returns false, so Invoke
            // returns null without deleting.
            if (machineNameList != null)
            {
                foreach (string name in machineNameList)
                {
                    string targetMachine = string.Format(culture, Resource.TargetMachine, name);
                    Console.WriteLine(targetMachine);
                }
            }

            Console.WriteLine(Resource.Confirmation);
            string ans = Console.ReadLine();
            if (ans.Equals("y", StringComparison.CurrentCultureIgnoreCase) == false)
            {
                Console.WriteLine(Resource.Break);
                return false;
            }
            else
            {
                Console.WriteLine(Resource.Continue);
                return true;
            }
        }

        #endregion


    }
}
