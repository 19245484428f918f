/*
 * Implements the collect command, which asks the server connection in Context.Instance.Proxy to
 * start a collection and returns the job id it gives back. ParseParams runs first and fills the
 * private fields. The positional word chooses the kind of target, and the options then fill names,
 * path, uuids, target and priority, each checked against that kind. Invoke then branches on
 * allFlag and type, resolving machine, group or manager identifiers through the private helpers
 * before making the matching proxy call. Input that matches nothing, or more than one thing where
 * one is needed, throws ArgumentException, while an unknown word or option sets
 * ParameterCheckErrorString and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using System.Globalization;

namespace ZenvoNor.Tools.Control
{
    using Manager = ZenvoNor.Model.Manager;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// CollectコマンドytウX
    /// </summary>
    [Command("collect", Help="COMMANDCollect", Description="TargetCollect")]             
    [CommandConstants(MinParamNumber = 1,
        Options = new string[] { "-name", "-path", "-uuid", "-target", "-priority" }, PollingInterval = 3000)]
    class Collect : CommandBase
    {
        /// <summary>
        /// ジョブ実行
        /// </summary>
        /// <inheritdoc />
        protected override string Invoke()
        {
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // Stays null unless a branch assigns it; the proxy result itself may also be null or
            // empty, which the final log line reports as no job.
            string jobId = null;
            // Branch order matters: allFlag wins over any type, and "storage" reaches
            // CollectStorage only when no -name was given. Every type without its own branch
            // ("vms", "virtual", "dpm", "network", and "storage" with names) falls through to the
            // manager collection at the end.
            if (allFlag)
            {
                // allFlag is set only by a lone "all" word, which ParseParams allows only with no
                // options and no other words, so no identifier lookup is needed here.
                jobId = proxy.CollectAll();
                Logger.DebugLogging("CollectAll");
            }
            else if (type == "machine")
            {
                // GetMachineId resolves -path first, then -uuid, then -name; an empty list means
                // nothing matched and is refused before any request is sent.
                List<Guid> machineId = GetMachineId();
                if (machineId == null || machineId.Count == 0)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, string.Empty));
                // target and priority come from -target and -priority, or stay MachineBasicSets
                // and CollectPriority.Default when those options are absent.
                jobId = proxy.RefreshMachine(machineId.ToArray(), target, priority, false);
                Logger.DebugLogging("RefreshMachine");
            }
            else if (type == "group")
            {
                int retCnt = 0;
                // The group type always has a path here, because ParseParams throws OptionError
                // for "group" without -path; the path was also lowercased there.
                TreeNodeItem treeMine = Utility.GetTargetTreeNodeItem(ViewType.ResourceView, path, out retCnt);
                // A node whose PhysicalGroupType is None is refused with NotFound3, so only nodes
                // carrying a physical group type are sent for collection.
                if (treeMine == null || treeMine.PhysicalGroupType == PhysicalGroupType.None)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, string.Empty));

                // CollectGroup takes an array of nodes, so the single resolved node is wrapped in
                // a one-element array.
                TreeNodeItem[] ids = new TreeNodeItem[1] { treeMine };
                jobId = proxy.CollectGroup(ids, target, priority);
                Logger.DebugLogging("CollectGroup");
            }
            else if (type == "storage" && (names == null || names.Length == 0))
            {
                // Reached only without -name; "storage -name x" skips this branch and collects the
                // named storage managers through the final else branch instead.
                jobId = proxy.CollectStorage();
                Logger.DebugLogging("CollectStorage");
            }
            else if (type == "switch")
            {
                // Switch and load balancer collections take no argument; ParseParams rejects
                // -path, -uuid, -target and -priority for these types, and a -name value is
                // accepted but not read by these branches.
                jobId = proxy.CollectSwitch();
                Logger.DebugLogging("CollectSwitch");                      
            }
            else if (type == "loadbalancer")
            {
                jobId = proxy.CollectLoadBalancer();                
                Logger.DebugLogging("CollectLoadBalancer");
            }
            else if (type == "software")
            {
                // The three software words differ only in the ScenarioType flags passed:
                // "software" combines all three, "scenario" passes only DeploymentManager, and
                // "script" passes LocalScript and Script.
                ScenarioType variety = ScenarioType.LocalScript | ScenarioType.Script | ScenarioType.DeploymentManager;
                jobId = proxy.CollectSoftware(variety);                
                Logger.DebugLogging("CollectSoftware");
            }
            else if (type == "scenario")
            {
                ScenarioType variety = ScenarioType.DeploymentManager;
                jobId = proxy.CollectSoftware(variety);
                Logger.DebugLogging("CollectSoftware(scenario)");
            }
            else if (type == "script")
            {
                ScenarioType variety = ScenarioType.LocalScript | ScenarioType.Script;
                jobId = proxy.CollectSoftware(variety);
                Logger.DebugLogging("CollectSoftware(script)");
            }
            else
            {
                // Manager kinds resolve through GetManager, which uses -path when present and
                // otherwise the type word with the optional -name list; an empty result is refused
                // with NotFound3.
                List<Guid> managerIdList = GetManager();
                if (managerIdList == null || managerIdList.Count == 0)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, string.Empty));
                jobId = proxy.CollectManager(managerIdList.ToArray());
                Logger.DebugLogging("CollectManager");
            }
            // A null or empty job id is logged as "Not Job" but still returned unchanged to the
            // caller.
            Logger.DebugLogging(string.IsNullOrEmpty(jobId) ? "Not Job" : "job id = " + jobId);
            
            Logger.CompleteMessage();
            return jobId;
        }

        /// <summary>
        /// @ID擾vÔB
        /// </summary>
        /// <returns>@ID</returns>
        private List<Guid> GetManager()
        {            
            Logger.StartMessage();
            List<Guid> resultList = new List<Guid>();
            // A non-empty path means the VM server lookup for the machine at that path; otherwise
            // the type table and names are used. ParseParams does not allow -path and -name
            // together.
            if (!string.IsNullOrEmpty(path))
                resultList = this.GetManager(path);
            else
                resultList = GetManager(type, names);

            Logger.CompleteMessage();
            return resultList;
        }

        /// <summary>
        /// @ID擾vÔB
        /// </summary>
        /// <param name="type">^Cv</param>
        /// <param name="names">@<br />ln ex.GetManager("vms","name")</param>
        /// <returns>ID&lt;Guid&gt;</returns>
        private static List<Guid> GetManager(string type, string[] names)
        {
            Logger.StartMessage();
            List<Manager> managerList = new List<Manager>();
            List<Guid> resultList = new List<Guid>();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Maps the type word to the ManagerType values it covers: five for "vms", seven for
            // "virtual", three for "dpm", five for "storage" and four for "network". Any other
            // word throws with FormatError naming "-type".
            List<ManagerType> types = new List<ManagerType>();
            switch (type)
            {
                case "vms":
                    types = new List<ManagerType>(new ManagerType[5] { ManagerType.Gsx, ManagerType.Esx, ManagerType.HyperVHost, ManagerType.XenHost, ManagerType.KvmHost });
                    break;
                case "virtual":
                    types = new List<ManagerType>(new ManagerType[7] { ManagerType.VirtualCenter, ManagerType.HyperVManager,
                         ManagerType.HyperVCluster, ManagerType.XenManager, ManagerType.StandaloneEsxManager, ManagerType.KvmManager, ManagerType.VCloudNetworkAndSecurity });
                    break;
                case "dpm":
                    types = new List<ManagerType>(new ManagerType[3] { ManagerType.DpmHpux, ManagerType.DpmWebServer, ManagerType.DpmWinLinux });
                    break;
                case "storage":
                    types = new List<ManagerType>(new ManagerType[5] { ManagerType.Clarix, ManagerType.Symmetrix, ManagerType.SeldaTor, ManagerType.NetAppStorage, ManagerType.SmisService });
                    break;
                case "network":
                    types = new List<ManagerType>(new ManagerType[4] { ManagerType.SwitchBlade, ManagerType.NetvisorPro, ManagerType.SoftwareLoadBalancer, ManagerType.ProgrammableFlowController });
                    break;
                default:
                    throw new ArgumentException(string.Format(Resource.FormatError, "-type", type));
            }

            // Every manager from EnumerateManager whose Type is in the set is kept twice: as the
            // Manager for the name matching below, and as its Identifier for the result returned
            // when no names were given.
            foreach (Manager manager in proxy.EnumerateManager())
            {
                if (types.Contains(manager.Type))
                {
                    managerList.Add(manager);
                    resultList.Add(manager.Identifier);
                }
            }            

            // Without -name the result is every manager of the selected kinds, in server order,
            // and may be an empty list, which Invoke then reports as NotFound3.
            if (names == null)
            {
                Logger.CompleteMessage();
                return resultList;
            }

            //指定@についてプごとV
            resultList.Clear();
            // With names, the list is rebuilt one identifier per name in the order given. Matching
            // compares Utility.GetManagerName case-insensitively. A name matching two managers
            // throws DuplicateHit, and one matching none throws NotFound3 with that name. Example:
            // "HostA" against managers named "hosta" and "HOSTA" throws DuplicateHit, while names
            // {"a","a"} against one manager "A" add its id twice.
            foreach (string tName in names)
            {
                Manager tManager = null;
                foreach (Manager manager in managerList)
                {
                    //@名l
                    string name = Util.Utility.GetManagerName(manager);

                    if (tName.ToLower() != name.ToLower())
                        continue;
                    //一意でない場合
                    if (tManager != null)
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));

                    tManager = manager;
                }

                //名がhitしなかった場合
                if (tManager == null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, tName));

                resultList.Add(tManager.Identifier);
            }

            Logger.CompleteMessage();

            return resultList;
        }

        /// <summary>
        /// 仮想サーバからの情報を取得する
        /// </summary>
        /// <param name="path">パス</param>
        private List<Guid> GetManager(string path)
        {
            Logger.StartMessage();
            List<Guid> resultList = new List<Guid>();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // The path must name exactly one machine. GetMachineIdbyPath throws otherwise, and
            // because that call sits outside the try below, its exception reaches the caller.
            Guid vmsMachineId = GetMachineIdbyPath(path);

            // A null manager or any exception from the server call yields an empty list, which
            // Invoke turns into NotFound3 in place of the server's error.
            try
            {
                Manager tManager = proxy.GetVMServerManagerByVmsMachineId(vmsMachineId);
                if (tManager == null)
                    return resultList;

                resultList.Add(tManager.Identifier);
            }
            catch (Exception)
            {
                return resultList;
            }
            Logger.CompleteMessage();
            return resultList;
        }

        /// <summary>
        /// @IDx
        /// </summary>
        /// <returns>@ID</returns>
        private List<Guid> GetMachineId()
        {
            Logger.StartMessage();
            List<Guid> machineidList = new List<Guid>();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // path starts as string.Empty in ParseParams, so it is never null here. A non-empty
            // path yields exactly one id and is used before uuids and names.
            if (path.Length > 0)
            {
                machineidList.Add(GetMachineIdbyPath(path));
                Logger.CompleteMessage();
                return machineidList;
            }

            List<MachineDetail> machineDetailList = new List<MachineDetail>();
            // For "machine" with none of -path, -uuid or -name there is nothing to resolve, so
            // FormatError is thrown.
            if (uuids == null && names == null)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "machine"));
            // -uuid is checked before -name; ParseParams rejects giving both, so at most one of
            // them is non-null.
            if (uuids != null)
                machineDetailList = GetUuidsMachineDetailList(uuids);
            else if (names != null)
                machineDetailList = GetNamesMachineDetailList(names);

            // Each MachineDetail contributes its Machine.Identifier, keeping the order of the
            // input values.
            foreach (MachineDetail j in machineDetailList)
            {
                machineidList.Add(j.Machine.Identifier);
            }
            Logger.CompleteMessage();
            return machineidList;
        }

        /// <summary>
        /// @ID[
        /// </summary>
        /// <returns>@ID</returns>
        private Guid GetMachineIdbyPath(string path)
        {
            Logger.StartMessage();
            int ret;
            Guid machineId = Util.Utility.GetMachineId(ViewType.ResourceView, path, out ret);

            // ret receives the number of matches for the path in the resource view. More than one
            // throws DuplicateHit, and Guid.Empty means no match and throws NotFound3.
            if (ret > 1)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));

            if (machineId == Guid.Empty)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, string.Empty));

            Logger.CompleteMessage();
            return machineId;
        }

        /// <summary>
        /// @(Machine)Ɏwl鎯񃊃Xg𒊏o
        /// </summary>
        /// <param name="names">麑ΏۂlistB</param>
        /// <returns>マシン詳細リスト</returns>
        private List<MachineDetail> GetNamesMachineDetailList(string[] names)
        {
            // All names go to the server in one Search call, joined with spaces; for example
            // {"web1","db1"} searches "web1 db1". An empty result throws NotFound3 with the joined
            // string.
            string nameList = string.Join(" ", names);
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            List<MachineDetail> resultList = new List<MachineDetail>();
            List<MachineDetail> tempList = proxy.Search(nameList, false).ToList();

            if (tempList.Count == 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, nameList));

            // The search result is filtered for each requested name by a case-insensitive
            // comparison with Machine.Name, so a hit is used only if its whole name equals a
            // requested name. A second match for one name throws DuplicateHit, no match throws
            // NotFound3 naming it, and otherwise the single match is added in the order of names.
            foreach (string m in names)
            {
                List<MachineDetail> tempList2 = new List<MachineDetail>();
                foreach (MachineDetail n in tempList)
                {
                    if (m.ToLower() != n.Machine.Name.ToLower())
                        continue;
                    else if (tempList2 == null || tempList2.Count != 0)
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit));
                    else
                        tempList2.Add(n);
                }

                if (tempList2 == null || tempList2.Count == 0)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, m));

                // tempList2 holds exactly one item at this point, so its last item is that match.
                resultList.Add(tempList2[tempList2.Count - 1]);
            }
            return resultList;
        }

        /// <summary>
        /// @(Machine)Ɏwl鎯񃊃Xg𒊏o
        /// </summary>
        /// <param name="uuids">麑ΏۂlistB</param>
        /// <returns>マシン詳細リスト</returns>
        private List<MachineDetail> GetUuidsMachineDetailList(string[] uuids)
        {
            List<MachineDetail> resultList = new List<MachineDetail>();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            // Each uuid gets its own Search call and the first hit is taken without comparing it
            // to the uuid. A uuid with no hit throws NotFound3 before any later uuid is searched.
            foreach (string k in uuids)
            {
                List<MachineDetail> tempList2 = proxy.Search(k, false).ToList();
                if (tempList2.Count == 0)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, string.Empty));
                resultList.Add(tempList2[0]);
            }
            if (resultList.Count == 0)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, string.Empty));

            return resultList;

        }

        /// <summary>
        /// Attribute@Ԍp?B
        /// </summary>
        /// <param name="args">R}hѰ</param>
        /// <returns>²<br />true:³p?<br />false:s³</returns>
        protected override bool ParseParams(string[] args)
        {
            // Every field is reset first, so a parse starts from the defaults: no type, an empty
            // path, null names and uuids, MachineBasicSets and CollectPriority.Default.
            allFlag = false;
            names = null;
            type = string.Empty;
            path = string.Empty;
            uuids = null;
            target = CollectTargetMap.MachineBasicSets;
            priority = CollectPriority.Default;
            // Each positional word is matched case-insensitively and stored lowercased. With
            // several words, the last recognised one sets type, and any unknown word fails the
            // parse with FormatError in ParameterCheckErrorString.
            foreach (string cmdParm in CommandParams)
            {
                switch (cmdParm.ToLower())
                {
                    // "all" must be the only word and carry no options, otherwise
                    // ParameterNumberError is thrown; for example, "collect all -name x" fails.
                    case "all": if (OptionParamTable.Count != 0 || CommandParams.Length != 1)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError));
                        allFlag = true;
                        break;
                    case "machine": type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "vms": type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    // "group" is the only word that requires -path; without it, OptionError is
                    // thrown for "-path".
                    case "group":
                        if (!OptionParamTable.ContainsKey("-path"))
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionError, "-path"));
                        }
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "dpm":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "virtual":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "storage":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "switch":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "loadbalancer":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "software":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "scenario":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "script":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    case "network":
                        type = cmdParm.ToLower();
                        Logger.DebugLogging("Type : " + type);
                        break;
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.FormatError, "Type", cmdParm.ToLower());
                        return false;
                }
            }
            // With "all", option checks are skipped, since the "all" case already required an
            // empty option table.
            if (allFlag)
                return true;
            // Options are checked after the words so each can test type, and every option needs at
            // least one value. -name, -path and -uuid exclude one another, and whichever of them
            // is processed second throws InvalidValueError, so the error names the later option in
            // the table's key order.
            foreach (string optKey in OptionParamTable.Keys)
            {
                if (OptionParamTable[optKey].Length < 1)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionError, optKey));
                switch (optKey)
                {
                    case "-name":
                        if (0 < path.Length || uuids != null)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", optKey));
                        // Names keep their original case; both lookups that use them compare
                        // case-insensitively.
                        names = OptionParamTable[optKey];
                        int iz = 0;
                        foreach (string k in names)
                        {
                            Logger.DebugLogging("Name[" + iz++ + "] : " + k);
                        }
                        break;
                    case "-path":
                        if (names != null || uuids != null)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", optKey));
                        if (OptionParamTable[optKey].Length != 1 || (type != "machine" && type != "vms" && type != "group"))
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", optKey));
                        // -path takes exactly one value and only for machine, vms or group; it is
                        // lowercased here, so the lookup helpers receive the path in lower case.
                        path = OptionParamTable[optKey][0].ToLower();
                        Logger.DebugLogging("Path : " + path);
                        break;
                    case "-uuid":
                        // -uuid applies only to "machine" and cannot be combined with -path or
                        // -name.
                        if (0 < path.Length || names != null || type != "machine")
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", optKey));
                        uuids = OptionParamTable[optKey];
                        int i = 0;
                        foreach (string j in uuids)
                        {
                            Logger.DebugLogging("Uuid[" + i++ + "] : " + j);
                        }
                        break;
                    case "-target":
                        // -target and -priority apply only to machine and group and take exactly
                        // one value, matched case-insensitively; unknown values throw
                        // IllegalValueError.
                        if (type != "machine" && type != "group")
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", optKey));
                        if (OptionParamTable[optKey].Length != 1)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", optKey));

                        // basic gives MachineBasicSets (also the default) and all gives
                        // MachineAllSets. static and dynamic give MachineStaticBasic and
                        // MachineDynamicBasic, and sensor, software, sdr, storage and network map
                        // to CurrentSensor, Software, Sdr, Storage and Network.
                        if (string.Compare(OptionParamTable[optKey][0], "basic", true) == 0)
                        {
                            target = CollectTargetMap.MachineBasicSets;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "sensor", true) == 0)
                        {
                            target = CollectTargetMap.CurrentSensor;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "software", true) == 0)
                        {
                            target = CollectTargetMap.Software;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "static", true) == 0)
                        {
                            target = CollectTargetMap.MachineStaticBasic;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "dynamic", true) == 0)
                        {
                            target = CollectTargetMap.MachineDynamicBasic;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "sdr", true) == 0)
                        {
                            target = CollectTargetMap.Sdr;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "storage", true) == 0)
                        {
                            target = CollectTargetMap.Storage;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "network", true) == 0)
                        {
                            target = CollectTargetMap.Network;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "all", true) == 0)
                        {
                            target = CollectTargetMap.MachineAllSets;
                        }
                        else
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.IllegalValueError, optKey, OptionParamTable[optKey][0]));
                        }
                        break;
                    case "-priority":
                        if (type != "machine" && type != "group")
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", optKey));
                        if (OptionParamTable[optKey].Length != 1)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", optKey));

                        // Only high, middle and low are accepted; without -priority the value
                        // stays CollectPriority.Default, which has no word of its own.
                        if (string.Compare(OptionParamTable[optKey][0], "high", true) == 0)
                        {
                            priority = CollectPriority.High;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "middle", true) == 0)
                        {
                            priority = CollectPriority.Middle;
                        }
                        else if (string.Compare(OptionParamTable[optKey][0], "low", true) == 0)
                        {
                            priority = CollectPriority.Low;
                        }
                        else
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.IllegalValueError, optKey, OptionParamTable[optKey][0]));
                        }
                        break;
                    // An option key outside the five handled here fails the parse through
                    // ParameterCheckErrorString instead of throwing.
                    default:
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                            Resource.OptionNoExistError, optKey);
                        return false;
                }
            }
            return true;
        }

        // Set by ParseParams only for a lone "all" word; makes Invoke call CollectAll.
        private bool allFlag;
        // Values of -name, or null when the option is absent, which GetManager and GetMachineId
        // test.
        private string[] names;
        // Lowercased type word; string.Empty until a positional word is recognised.
        private string type;
        // Lowercased -path value, or string.Empty; never null after ParseParams.
        private string path;
        // Values of -uuid, allowed only for "machine"; null when absent.
        private string[] uuids;
        // Collection target used for machine and group; MachineBasicSets unless -target changes
        // it.
        private CollectTargetMap target;
        // Priority used for machine and group; CollectPriority.Default unless -priority changes
        // it.
        private CollectPriority priority;
    }
}
