/*
 * Lists datastores, the virtual machines and templates held on a named datastore, or the storage
 * profiles of VM servers, and prints each list as CSV rows or, with -vertical, in a vertical
 * layout. ParseParams turns the optional datastore name and the options into section flags and
 * stores the path, server name and column format. Invoke reads those fields, fills the data fields
 * through the proxy, and then calls ShowData, so ParseParams must run first. Datastores come from
 * the VM servers under a virtual-view path, or from every VM server. They are filtered by name,
 * sorted, and paired with the servers that report them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using DiskPartition = ZenvoNor.Model.DiskPartition;

namespace ZenvoNor.Tools.VM {
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// ShowDatastoreクラス
    /// </summary>
    [Command("show datastore", Help = "COMMANDShowDatastore", Description = "TargetShowDatastore")]
    [Command("showdatastore", Alias = "show datastore")]
    [Command("ls datastore", Alias = "show datastore")]
    [Command("lsdatastore", Alias = "show datastore")]
    [CommandConstants(Options = new string[] { CommandConstants.PATH, CommandConstants.VM, CommandConstants.TEMPLATE, CommandConstants.VERTICAL, CommandConstants.FORMAT, CommandConstants.STORAGE , CommandConstants.VMS})]
    internal class ShowDatastore : CommandBase {
        /// <summary>
        /// ShowDatastore用メンバ変数
        /// </summary>
        string showMode = ShowUtility.showMode_CSV;
        // Optional positional argument. When set, datastores are kept only if their name matches
        // it case-insensitively, and the machine and template sections are turned on.
        string datastoreName;
        bool pathFlag;
        bool vmFlag;
        bool templateFlag;
        // True by default, so a bare command prints only the datastore list. -vm, -template and
        // -storage clear it.
        bool datastoreFlag = true;
        // Set only by -storage. It sends Invoke down the storage-profile branch and makes ShowData
        // print only storage profiles.
        bool storageFlag;
        string path;
        // Single value of -vms. Invoke reads it only in the storage branch, and only when -path
        // was not given.
        string vmsName;

        List<string> softwareFormatList;
        List<string> dataStoreFormatList;
        List<string> machineFormatList;

        // Maps each datastore to host strings. The first entry is the full virtual-view path of
        // the first server that reported it; later entries are only the last path segment of each
        // further server.
        Dictionary<DiskPartition, List<string>> dataStoreList;
        List<MachineDetail> vmList;
        List<SoftwareDetail> templateList;
        // Null unless -format is given. Only the datastore and storage sections pass it on; the
        // machine and template sections always use their default columns.
        string[] format;

        // After the non-storage branch of Invoke this is never null, because GetMachineSummary
        // returns an empty dictionary instead of null.
        Dictionary<Guid, MachineSummary> machineSummaryList;
        // Stays null when there are no machine summaries, so ShowMachineList checks it for null
        // before use.
        Dictionary<Guid, InstalledSoftware> installedSoftwareList;

        Dictionary<string,List<StorageProfile>> storageList;

        /// <summary>
        /// 引数を解析します
        /// </summary>
        /// <param name="args">引数</param>
        /// <returns>正常に解析できた場合はtrue、それ以外の場合はfalse</returns>
        protected override bool ParseParams(string[] args) {
            // 引数解析エラー時のエラー文言
            this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.ParameterNumberError);
            // 引数チェック
            if (CommandParams.Length > 1) {
                // More than one positional argument fails with the parameter-count message
                // prepared just above.
                return false;
            }

            // A datastore name turns on all three listing sections, since datastoreFlag is already
            // true. For example, "show datastore ds1" prints the Datastore, Machine and Template
            // sections.
            if (CommandParams.Length == 1) {
                datastoreName = CommandParams[0];
                vmFlag = true;
                templateFlag = true;
            }

            // 動作モード
            if (OptionParamTable.ContainsKey(CommandConstants.PATH)) {
                // -path must carry exactly one value. That value is resolved later by
                // EnumerateMachineByPath.
                if (OptionParamTable[CommandConstants.PATH].Length != 1)
                    return false;
                path = OptionParamTable[CommandConstants.PATH][0];
                pathFlag = true;
            }

            // -vm is a switch with no value. It needs the datastore name and leaves only the
            // machine section on.
            if (OptionParamTable.ContainsKey(CommandConstants.VM)) {
                if (OptionParamTable[CommandConstants.VM].Length != 0)
                   return false;
                if (OptionParamTable.ContainsKey(CommandConstants.TEMPLATE)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.TEMPLATE, CommandConstants.VM);
                    return false;
                }
                if (string.IsNullOrEmpty(datastoreName)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.NotOmissible, "DataStoreName");                    
                    return false;
                }

                // Clearing these two flags while vmFlag stays true from the datastore name leaves
                // only ShowMachineList to run.
                templateFlag = false;
                datastoreFlag = false;
            }

            // -template mirrors -vm and leaves only the template section. -vm together with
            // -template was already rejected in the block above.
            if (OptionParamTable.ContainsKey(CommandConstants.TEMPLATE)) {
                if (OptionParamTable[CommandConstants.TEMPLATE].Length != 0)
                    return false;
                if (string.IsNullOrEmpty(datastoreName)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.NotOmissible, "DataStoreName");
                    return false;
                }
                vmFlag = false;
                datastoreFlag = false;
            }


            // -storage excludes -vm, -template and a datastore name, and needs -path or -vms to
            // choose the servers.
            if (OptionParamTable.ContainsKey(CommandConstants.STORAGE)) {
                if (OptionParamTable[CommandConstants.STORAGE].Length != 0) {
                    return false;
                }

                if (OptionParamTable.ContainsKey(CommandConstants.TEMPLATE)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.STORAGE, CommandConstants.TEMPLATE);
                    return false;
                }

                if (OptionParamTable.ContainsKey(CommandConstants.VM)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.STORAGE, CommandConstants.VM);
                    return false;
                }

                if (!OptionParamTable.ContainsKey(CommandConstants.PATH) && !OptionParamTable.ContainsKey(CommandConstants.VMS)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.NotOmissible, CommandConstants.PATH + " or " + CommandConstants.VMS);
                    return false;

                }
                if (!string.IsNullOrEmpty(datastoreName)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.STORAGE, "DatastoreName");
                    return false;
                }             

                // All listing flags are cleared, so storage profiles are the only output.
                vmFlag = false;
                templateFlag = false;
                datastoreFlag = false;
                storageFlag = true;
            }

            // -vms names one VM server. It cannot be combined with -path, a datastore name, -vm or
            // -template.
            if (OptionParamTable.ContainsKey(CommandConstants.VMS)) {
                if (OptionParamTable.ContainsKey(CommandConstants.TEMPLATE)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.VMS, CommandConstants.TEMPLATE);
                    return false;
                }

                if (OptionParamTable.ContainsKey(CommandConstants.VM)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.VMS, CommandConstants.VM);
                    return false;
                }

                if (OptionParamTable.ContainsKey(CommandConstants.PATH)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.VMS, CommandConstants.PATH);
                    return false;
                }

                if (!string.IsNullOrEmpty(datastoreName)) {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(Resource.CombinationError, CommandConstants.VMS, "DatastoreName");
                    return false;
                }

                // Exactly one server name is accepted. The count check comes after the combination
                // checks, so a combination error reports its own message.
                if(OptionParamTable[CommandConstants.VMS].Length != 1)
                    return false;

                vmsName = OptionParamTable[CommandConstants.VMS][0];

            }
            

            // 整形コード
            if (OptionParamTable.ContainsKey(CommandConstants.VERTICAL)) {
                if (OptionParamTable[CommandConstants.VERTICAL].Length != 0)
                    return false;
                // An empty showMode selects vertical output. It also suppresses the section titles
                // and header rows in the Show methods.
                showMode = "";
            }

            // 出力形式
            if (OptionParamTable.ContainsKey(CommandConstants.FORMAT)) {
                // -format needs at least one column name. The array is passed as is to
                // ShowUtility.GetFormatHeader.
                if (OptionParamTable[CommandConstants.FORMAT].Length == 0)
                    return false;
                format = OptionParamTable[CommandConstants.FORMAT];
            }
            return true;
        }

        /// <summary>
        /// コマンド処理を実行します
        /// </summary>
        /// <returns>コマンド実行結果メッセージ</returns>
        protected override string Invoke() {

            //VM Serverの取得
            if (storageFlag) {
                // The storage branch builds its server list either from -path (one VM server, or
                // every VM server in a datacenter) or from the single -vms name.
                List<Guid> vmsList = null; 

                if (pathFlag) {
                    vmsList = EnumerateMachineByPath();
                } else {
                    int serversCount;
                    Guid vmsId = Util.Utility.GetVMServerIdByVmsName(vmsName, out serversCount);

                    // When more than one server has the given name, the command fails instead of
                    // picking one.
                    if (serversCount > 1) {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.SameMachineNameExist, vmsName));
                    }

                    vmsList = new List<Guid>();

                    vmsList.Add(vmsId);
                }

                // The result is stored in storageList for ShowData. None of the listing fields are
                // filled in this branch.
                storageList = Util.Utility.EnumerateStorageProfile(vmsList);

            } else {


                // Both lists start empty, so the Show methods can iterate even when no datastore
                // name was given.
                vmList = new List<MachineDetail>();
                templateList = new List<SoftwareDetail>();

                //■データストアリストの取得
                this.dataStoreList = EnumerateDataStoreList();

                // Machines and templates are collected only for a named datastore. The dictionary
                // may still hold several datastores with that name, reported by different servers
                // under different identifiers, and each contributes its entries.
                if (!string.IsNullOrEmpty(datastoreName)) {
                    //データストアに属するvm, templateリストの取得
                    foreach (DiskPartition dataStore in this.dataStoreList.Keys) {
                        vmList.AddRange(EnumerateMachineDetailList(dataStore));
                        templateList.AddRange(EnumerateSoftwareDetailList(dataStore));
                    }
                }
                // VMのステート取得
                machineSummaryList = GetMachineSummary(vmList);

                if (machineSummaryList != null && machineSummaryList.Count > 0) {
                    installedSoftwareList = Util.ShowUtility.GetInstalledSoftware(new List<Guid>(machineSummaryList.Keys));

                }
            }

            // データの整形処理
            ShowData();
            // Output has already been written to the console by ShowData, so no result message is
            // returned.
            return null;
        }


        

        /// <summary>
        /// データストアの取得処理
        /// </summary>
        private Dictionary<DiskPartition, List<string>> EnumerateDataStoreList() {
            // Collects datastore partitions from the chosen VM servers. Each datastore identifier
            // is kept once, together with the servers that see it.
            UniversalConnectorServerClient uc = Context.Instance.Proxy;
            Dictionary<DiskPartition, List<string>> resultDataStore = new Dictionary<DiskPartition, List<string>>();
            Dictionary<Guid, List<string>> guidPathList = new Dictionary<Guid, List<string>>();
            List<DiskPartition> dataStoreList = new List<DiskPartition>();
            List<Guid> vmsList = new List<Guid>();

            // Without -path, every machine whose type has the VMServer bit is scanned.
            if (pathFlag) {
                vmsList = EnumerateMachineByPath();
            } else {
                foreach (MachineDetail machine in uc.EnumerateMachineDetail()) {
                    if ((machine.Machine.Type & MachineType.VMServer) == MachineType.VMServer) {
                        vmsList.Add(machine.Machine.Identifier);
                    }
                }
            }

            // Duplicate server ids are dropped here, and each remaining server gets its
            // virtual-view path for the host column.
            Dictionary<Guid, string> machineIdList = GetVirtualViewPath(vmsList);

            foreach (Guid machineId in machineIdList.Keys) {
                foreach (DiskPartition dataStore in uc.EnumerateDiskPartitionByMachineId(machineId)) {

                    // Only partitions with the DataStore type bit count. Other disk partitions are
                    // ignored.
                    if ((dataStore.Type & DiskType.DataStore) == DiskType.DataStore) {
                        // When filtering by name, unnamed datastores are skipped before the name
                        // comparison.
                        if (!string.IsNullOrEmpty(datastoreName) && string.IsNullOrEmpty(dataStore.Name)) {                            
                            continue;
                        }
                        if (!string.IsNullOrEmpty(datastoreName) && !datastoreName.Equals(dataStore.Name, StringComparison.CurrentCultureIgnoreCase)) {
                            continue;
                        }

                        //以下、データストアあり時の処理

                        if (guidPathList.ContainsKey(dataStore.Identifier)) {

                            // A datastore already seen from another server only gets that server's
                            // last path segment appended. For example, the path
                            // "/DC1/Cluster/host2" adds "host2".
                            string[] machinePath = machineIdList[machineId].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                            string machineName = machinePath[machinePath.Length - 1];

                            guidPathList[dataStore.Identifier].Add(machineName);
                        } else {
                            // On first sighting the full server path is recorded, and this
                            // partition object becomes the dictionary key used for display.
                            List<string> pathList = new List<string>();
                            pathList.Add(machineIdList[machineId]);
                            guidPathList.Add(dataStore.Identifier, pathList);
                            dataStoreList.Add(dataStore);
                        }
                    }
                }
            }
            //データストア情報未取得
            if (dataStoreList.Count == 0) {
                // An empty result is an error. The message names the requested datastore in
                // parentheses, or the generic word DataStore when no name was given.
                throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound3, (string.IsNullOrEmpty(datastoreName)?"DataStore":"(" + datastoreName + ")")));
            }

            // Datastores are sorted by name, case-insensitively in the current culture, before the
            // result dictionary is built.
            dataStoreList.Sort(delegate(DiskPartition comp1, DiskPartition comp2) {
                return string.Compare(comp1.Name, comp2.Name, StringComparison.CurrentCultureIgnoreCase);
            });

            // The result is filled in sorted order. Every datastore in the list has an entry in
            // guidPathList, because both were added together.
            foreach (DiskPartition dataStore in dataStoreList) {
                if (guidPathList.ContainsKey(dataStore.Identifier))
                    resultDataStore.Add(dataStore, guidPathList[dataStore.Identifier]);

            }

            return resultDataStore;
        }

        // Resolves -path in the virtual view to VM server ids. The target must be a VM server node
        // or a datacenter node.
        private List<Guid> EnumerateMachineByPath() {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            List<Guid> vmsList = new List<Guid>();

            int nullList;
            TreeNodeItem selectItem = ZenvoNor.Tools.Util.Utility.GetTargetTreeNodeItem(ViewType.VirtualView, path, out nullList);

            // Because && binds tighter than ||, this throws when the node is missing, or when it
            // is neither a VM server nor a datacenter.
            if (null == selectItem || (selectItem.MachineType & MachineType.VMServer) != MachineType.VMServer && (selectItem.PhysicalGroupType & PhysicalGroupType.Datacenter) != PhysicalGroupType.Datacenter) {
                throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound, "-path", path));
            }

            // A VM server node yields only itself. A datacenter yields each machine of its
            // physical group that has the VMServer bit.
            if ((selectItem.MachineType & MachineType.VMServer) == MachineType.VMServer) {
                vmsList.Add(selectItem.Guid);
            } else if ((selectItem.PhysicalGroupType & PhysicalGroupType.Datacenter) == PhysicalGroupType.Datacenter) {
                foreach (Machine machine in proxy.EnumerateMachineByPhysicalGroupId(selectItem.Guid)) {
                    if ((machine.Type & MachineType.VMServer) == MachineType.VMServer) {
                        vmsList.Add(machine.Identifier);
                    }
                }
            }

            // A datacenter with no VM servers is reported with the same not-found message as a bad
            // path.
            if (vmsList.Count == 0) {
                throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound, "-path", path));
            }
            return vmsList;
        }

        /// <summary>
        /// indicate vm list in virtual view
        /// </summary>
        /// <param name="vmsList"></param>
        /// <returns></returns>
        private Dictionary<Guid, string> GetVirtualViewPath(List<Guid> vmsList) {

            // Keys each server id to its virtual-view path. Ids that appear more than once are
            // added only once.
            Dictionary<Guid, string> machineIdList = new Dictionary<Guid, string>();

            foreach (Guid vmsId in vmsList) {
                if (!machineIdList.ContainsKey(vmsId))
                    machineIdList.Add(vmsId, Utility.GetViewPath(ViewType.VirtualView, vmsId));
            }
            return machineIdList;
        }

        /// <summary>
        /// データストアに属するVMリストの取得
        /// </summary>
        /// <param name="dataStore">データストア</param>
        private List<MachineDetail> EnumerateMachineDetailList(DiskPartition dataStore) {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            List<MachineDetail> vmList = new List<MachineDetail>();

            // The proxy is asked for one datastore at a time. A missing key throws and ends the
            // whole command, even if other datastores hold machines.
            Dictionary<Guid, MachineDetail[]> vmArray = proxy.EnumerateVirtualMachineByDiskPartitionId(new Guid[] { dataStore.Identifier });

            if (!vmArray.ContainsKey(dataStore.Identifier)) {
                throw new ArgumentException(Util.Utility.EditErrorMessage(Resource.NotFound3, "VirtualMachine"));
            }
            vmList.AddRange(vmArray[dataStore.Identifier]);

            return vmList;
        }

        /// <summary>
        /// MachineDetailからサマリーリストを取得します。
        /// </summary>
        /// <param name="machineDetailList"></param>
        /// <returns></returns>
        private Dictionary<Guid, MachineSummary> GetMachineSummary(List<MachineDetail> machineDetailList) {
            Dictionary<Guid, MachineSummary> result = null;

            List<Guid> machineResult = new List<Guid>();

            // Only machines typed as VM server or virtual machine are sent for a summary request.
            foreach (MachineDetail mach in machineDetailList) {
                if ((mach.Machine.Type & MachineType.VMServer) == MachineType.VMServer
                   || (mach.Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine) {
                    machineResult.Add(mach.Machine.Identifier);
                }
            }

            // The proxy is not called for an empty id list.
            if (machineResult.Count > 0) {
                UniversalConnectorServerClient proxy = Context.Instance.Proxy;
                result = proxy.EnumerateMachineSummary(machineResult.ToArray(), MachineSummaryScope.All);
            }

            // A null reply from the proxy is turned into an empty dictionary, so callers can use
            // Count and ContainsKey without a null check.
            if (result == null) {
                result = new Dictionary<Guid, MachineSummary>();
            }
            return result;
        }

        /// <summary>
        /// データストアに属するTemplateリストの取得
        /// </summary>
        /// <param name="datastore">データストア</param>
        private List<SoftwareDetail> EnumerateSoftwareDetailList(DiskPartition datastore) {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            List<SoftwareDetail> templateList = new List<SoftwareDetail>();

            // Copies every template the proxy reports for the datastore's identifier into a new
            // list.
            foreach (SoftwareDetail template in
                proxy.EnumerateSoftwareDetailByDiskPartitionId(datastore.Identifier)) {
                templateList.Add(template);
            }
            return templateList;
        }

        /// <summary>
        /// データの整形処理
        /// </summary>
        private void ShowData() {
            // Sections print in a fixed order: datastore, machine, template, then storage. The
            // flags set in ParseParams decide which of them appear.
            if (datastoreFlag) {
                ShowDataStoreList();
            }

            if (vmFlag) {
                ShowMachineList();
            }

            if (templateFlag) {
                ShowSoftwareList();
            }

            if (storageFlag) {
                ShowUtility.ShowStorageList(format, showMode, storageList);
            }
        }

        /// <summary>
        /// Dataストアの表示
        /// </summary>
        private void ShowDataStoreList() {
            // Only this section and the storage section honor the user's -format columns.
            dataStoreFormatList = ShowUtility.GetFormatHeader(format, ElementType.DiskPartition, new List<string>());

            int count = 1;
            string showKeyName = "Datastore";
            if (!string.IsNullOrEmpty(showMode)) {
                // The "[Datastore]" title is printed only when a machine or template section
                // follows, which happens only with a datastore name.
                if (vmFlag || templateFlag) {
                    Console.WriteLine("[{0}]", showKeyName);
                }
                ShowUtility.ShowFormatHeader(dataStoreFormatList);

            }
            // Each row key is the section name plus a 1-based counter formatted with strFormat,
            // which is derived from the number of rows.
            string strFormat = ShowUtility.GetShowLengthFormat(dataStoreList.Count);


            foreach (KeyValuePair<DiskPartition, List<string>> data in dataStoreList) {
                // The host strings for the datastore are joined with commas into one field.
                Dictionary<string, string> dispData = ShowUtility.GetDataStoreInfo(data.Key, string.Join(",", data.Value.ToArray()));

                string csvKeyName = showKeyName + "-" + string.Format(strFormat, count);

                ShowUtility.ShowData(showMode, dispData, dataStoreFormatList, csvKeyName);
                count++;
            }
            Console.WriteLine();
        }

        /// <summary>
        /// MCの表示
        /// </summary>
        private void ShowMachineList() {
            // Besides the default machine columns, the VM and resource column groups are
            // requested.
            List<string> appendTypeCsv = new List<string>();
            appendTypeCsv.Add(ShowUtility.csvMode_VM);
            appendTypeCsv.Add(ShowUtility.csvMode_Resource);

            machineFormatList = ShowUtility.GetFormatHeader(null,ElementType.Machine, appendTypeCsv);

            int count = 1;
            string showKeyName = "Machine";
            if (!string.IsNullOrEmpty(showMode)) {
                // The "[Machine]" title is printed only when the datastore section also printed,
                // so -vm output starts straight with the header.
                if (datastoreFlag) {
                    Console.WriteLine("[{0}]", showKeyName);
                }
                ShowUtility.ShowFormatHeader(machineFormatList);
            }
            string strFormat = ShowUtility.GetShowLengthFormat(vmList.Count);

            foreach (MachineDetail data in vmList) {

                string csvKeyName = showKeyName + "-" + string.Format(strFormat, count);
                Dictionary<string, string> dispData = ShowUtility.GetMachineInfo(data);

                // Installed-software fields are merged first and summary fields after them, each
                // only when data exists for this machine.
                if (installedSoftwareList != null && installedSoftwareList.ContainsKey(data.Machine.Identifier)) {
                    dispData = ShowUtility.GetModelInfo(installedSoftwareList[data.Machine.Identifier], dispData, true);
                }

                // No null check is needed here, because Invoke always assigns machineSummaryList
                // before this method runs.
                if (machineSummaryList.ContainsKey(data.Machine.Identifier)) {
                    dispData = ShowUtility.GetModelInfo(machineSummaryList[data.Machine.Identifier], dispData, true);
                }

                ShowUtility.ShowData(showMode, dispData, machineFormatList, csvKeyName);

                count++;
            }
            Console.WriteLine();
        }

        /// <summary>
        /// SWTemplateの表示
        /// </summary>
        private void ShowSoftwareList() {
            // Template columns use the Scenario element type and ignore -format.
            softwareFormatList = ShowUtility.GetFormatHeader(null, ElementType.Scenario, new List<string>());

            int count = 1;
            string showKeyName = "Template";
            if (!string.IsNullOrEmpty(showMode)) {
                // As in the machine section, the "[Template]" title appears only when the
                // datastore list was printed above it.
                if (datastoreFlag) {
                    Console.WriteLine("[{0}]", showKeyName);
                }
                ShowUtility.ShowFormatHeader(softwareFormatList);
            }
            string strFormat = ShowUtility.GetShowLengthFormat(templateList.Count);


            foreach (SoftwareDetail data in templateList) {
                // SWTemplateは重複があり得るのでforeach文にはUNIQUEキーは使用できない。
                Dictionary<string, string> dispData = ShowUtility.GetSoftwareInfo(data);

                // The running counter gives each template row its own key, even when the same
                // template appears more than once.
                string csvKeyName = showKeyName + "-" + string.Format(strFormat, count);

                ShowUtility.ShowData(showMode, dispData, softwareFormatList, csvKeyName);
                count++;
            }
            Console.WriteLine();
        }
    }
}
