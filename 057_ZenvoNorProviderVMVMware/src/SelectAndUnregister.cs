/*
 * Finds virtual machines that are registered on more than one ESX host of a datacenter and
 * resolves them, one target host per VM. The calls must run in this order. GetHostSystemSpec loads
 * the hosts from the database into EsxSpecs. GetVirtualMachines (or Confirm) queries each
 * connected host for its VMs. CreateSelectManagerSpec groups them by UUID into duplicate lists and
 * collects invalid VMs. DecideSelectManagerSpec picks a target per list, and
 * UnregisterVirtualMachine moves each VM to its target and unregisters the other copies. Errors
 * per host in GetVirtualMachines and per VM in UnregisterVirtualMachine are caught and recorded in
 * Message fields and the log, so one failing host or VM does not abort the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// 重複ESX(VM)マネージャの解消処理
/// </summary>
namespace ZenvoNor.Provider.VM.VMware
{
    class SelectAndUnregister
    {
        /// <summary>
        /// データセンタモデル(PhysicalGroupModel)
        /// </summary>
        private Model.PhysicalGroup Datacenter;

        /// <summary>
        /// VMWareESXマネージャ情報
        /// </summary>
        private HostSystemSpec[] EsxSpecs;

        /// <summary>
        /// データセンタ配下のVM情報
        /// </summary>
        private Dictionary<Model.Manager, VirtualMachine[]> VirtualMachineDict;

        /// <summary>
        /// VM情報(重複分のみ)
        /// </summary>
        private List<SelectManagerSpecList> SelectManagerSpecsList;

        /// <summary>
        /// 無効なVM情報
        /// </summary>
        private List<VirtualMachine> InvalidVirtualMachineList;

        /// <summary>
        /// VMWare ESX Model情報
        /// </summary>
        internal HostSystemSpec[] HostInfo
        {
            get
            {
                return EsxSpecs;
            }
        }

        /// <summary>
        /// VM情報(重複分)
        /// </summary>
        internal SelectManagerSpecList[] VmInfo
        {
            get
            {
                // This is valid only after CreateSelectManagerSpec (or Confirm) has run, because
                // the list is created there; each read returns a fresh copy.
                return SelectManagerSpecsList.ToArray();
            }
        }

        /// <summary>
        /// 無効なVM情報
        /// </summary>
        internal VirtualMachine[] InvalidVmInfo
        {
            get
            {
                return InvalidVirtualMachineList.ToArray();
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Datacenter">データセンタモデル情報</param>
        internal SelectAndUnregister(Model.PhysicalGroup Datacenter)
        {
            this.Datacenter = Datacenter;
        }

        /// <summary>
        /// VMWare ESX情報を取得する
        /// </summary>
        /// <returns>VMWare ESX情報</returns>
        internal HostSystemSpec[] GetHostSystemSpec()
        {
            List<HostSystemSpec> esxSpecs = new List<HostSystemSpec>();

            List<Model.Machine> machines = DbUtil.GetVmsMachines(Datacenter);
            foreach (Model.Machine machine in machines)
            {
                Model.Manager manager = DbUtil.GetInstalledManager(machine);
                // A machine without an installed manager is skipped, so EsxSpecs can be shorter
                // than the machine list from the database.
                if (manager == null)
                {
                    VMwareLogger.Trace1.Log(machine.Name + " do not hava ESX Manager Model.");
                    continue;
                }
                HostSystemSpec esxSpec = new HostSystemSpec(manager, machine);
                esxSpecs.Add(esxSpec);
            }
            // EsxSpecs is replaced, not appended to, so a second call reloads the hosts.
            // GetVirtualMachines, CreateSelectManagerSpec and Confirm all iterate this array and
            // need it set first.
            EsxSpecs = esxSpecs.ToArray();
            VMwareLogger.Trace1.Log("ESX Manager Count : " + EsxSpecs.Length);
            return EsxSpecs;
        }

        /// <summary>
        /// VMWare ESX配下の登録済みのVM情報を取得する
        /// </summary>
        /// <returns>VM情報(Manager毎に格納している)</returns>
        internal Dictionary<Model.Manager, VirtualMachine[]> GetVirtualMachines()
        {
            // The dictionary is rebuilt on every call, so results from an earlier call are
            // discarded.
            VirtualMachineDict = new Dictionary<Model.Manager, VirtualMachine[]>();
            foreach (HostSystemSpec esxSpec in EsxSpecs)
            {
                try
                {
                    // A host marked disconnected gets the VMServerDisconnected message and
                    // contributes no VMs, so its copies never appear in the duplicate lists.
                    if (esxSpec.Manager.ConnectionStatus == ConnectionStatus.Disconnect)
                    {
                        esxSpec.Message =
                            string.Format(Resource.VMServerDisconnected, esxSpec.Machine.Name);
                        VMwareLogger.Trace1.Log(esxSpec.Message);
                        continue;
                    }
                    Connection connection = DbUtil.GetConnection(esxSpec.Manager, Connection.Get);
                    VirtualMachine[] virtualMachines = VirtualMachine.FindAll(connection);
                    // A host with no VMs gets no dictionary entry; CreateSelectManagerSpec checks
                    // ContainsKey and skips it.
                    if (virtualMachines.Length == 0)
                    {
                        continue;
                    }
                    VMwareLogger.Trace1.Log(esxSpec.Machine.Name + " has VM Count : " + virtualMachines.Length);
                    // Keys are Manager objects. Dictionary.Add throws for a manager that is
                    // already present, and that error is caught below like any other.
                    VirtualMachineDict.Add(esxSpec.Manager, virtualMachines);
                }
                catch (Exception e)
                {
                    // The error text is stored on the host spec, and the loop moves on to the next
                    // host.
                    esxSpec.Message = e.Message;
                    VMwareLogger.Trace1.Log(e.Message);
                }
            }
            return VirtualMachineDict;
        }

        /// <summary>
        /// VMWare ESX情報とVM情報を合わせて、登録済みVM情報を作成する
        /// </summary>
        internal void CreateSelectManagerSpec()
        {
            // 登録済みの仮想マシン情報から、仮想マシン(uuid)をKeyにHostSpecとVmを保持するリストを作成する。
            InvalidVirtualMachineList = new List<VirtualMachine>();
            // Maps each VM UUID to every copy found across hosts. The default string comparer is
            // case-sensitive, so UUIDs that differ only in case form separate groups.
            Dictionary<string, List<SelectManagerSpec>> Vm = new Dictionary<string, List<SelectManagerSpec>>();
            foreach (HostSystemSpec spec in EsxSpecs)
            {
                if (VirtualMachineDict.ContainsKey(spec.Manager))
                {
                    foreach (VirtualMachine VirtualMachine in VirtualMachineDict[spec.Manager])
                    {
                        // Invalid VMs are collected before the UUID check. They are unregistered
                        // later even without a UUID, and they take no part in duplicate grouping.
                        if(VirtualMachine.IsValid == false)
                        {
                            InvalidVirtualMachineList.Add(VirtualMachine);
                            continue;
                        }
                        // A VM without a UUID cannot be grouped and is left untouched.
                        if (String.IsNullOrEmpty(VirtualMachine.Uuid))
                        {
                            continue;
                        }
                        // Each copy gets its own SelectManagerSpec tied to the host it was found
                        // on; SetVirtualMachine also looks up the matching database machine on
                        // that host.
                        SelectManagerSpec SelectManagerSpec = new SelectManagerSpec(spec);
                        SelectManagerSpec.SetVirtualMachine(VirtualMachine);
                        if (Vm.ContainsKey(VirtualMachine.Uuid))
                        {
                            Vm[VirtualMachine.Uuid].Add(SelectManagerSpec);
                        }
                        else
                        {
                            List<SelectManagerSpec> spaceList = new List<SelectManagerSpec>();
                            spaceList.Add(SelectManagerSpec);
                            Vm.Add(VirtualMachine.Uuid, spaceList);
                        }
                    }
                }
            }
            VMwareLogger.Trace1.Log("Invalid VirtualMachine : " + InvalidVirtualMachineList.Count);

            // VMが2つ以上のリストを、登録済み仮想マシンの対象としてリスト化する。
            SelectManagerSpecsList = new List<SelectManagerSpecList>();
            foreach (string uuid in Vm.Keys)
            {
                List<SelectManagerSpec> SelectManagerSpecList = Vm[uuid];
                // Example: UUID U found on hosts A and B gives a list of 2 and becomes a duplicate
                // entry; a UUID seen on only one host is dropped here.
                if (SelectManagerSpecList.Count < 2)
                {
                    continue;
                }
                StringBuilder sb = new StringBuilder("");
                SelectManagerSpecList VmSpecList = new SelectManagerSpecList(uuid);
                foreach (SelectManagerSpec SelectManagerSpec in Vm[uuid])
                {
                    // VM毎に必要な情報を取得する
                    SelectManagerSpec.SetInfo();
                    // Add sorts the copy by the power and OS status that SetInfo just filled in,
                    // so SetInfo must come first; it is only run for VMs that are actually
                    // duplicated.
                    VmSpecList.Add(SelectManagerSpec);
                    sb.AppendFormat("{0}, ", SelectManagerSpec.HostSpec.Machine.Name);
                }
                SelectManagerSpecsList.Add(VmSpecList);
                // Add sets VmSpecList.Name from the last copy added, and the host list in the log
                // ends with a trailing separator.
                VMwareLogger.Trace1.Log(VmSpecList.Name + " is registered by " + sb.ToString());
            }
        }

        /// <summary>
        /// 複数から登録されているVMから、移行先を決定する
        /// このメソッドを実行するまでに、CreateSpecのAPIで情報を揃える必要がある
        /// </summary>
        internal void DecideSelectManagerSpec()
        {
            foreach (SelectManagerSpecList SelectManagerSpecList in SelectManagerSpecsList)
            {
                // The chosen copy is stored in PrimarySpec, which UnregisterVirtualMachine reads;
                // null means no copy could be chosen.
                SelectManagerSpecList.GetPrimarySelectManagerSpec();
                if (SelectManagerSpecList.PrimarySpec != null)
                {
                    VMwareLogger.Trace1.Log(SelectManagerSpecList.Name + " select ESX : " +
                        SelectManagerSpecList.PrimarySpec.HostSpec.Machine.Name);
                }
                else
                {
                    VMwareLogger.Trace1.Log(SelectManagerSpecList.Name + " can not select ESX.");
                }
            }
        }

        /// <summary>
        /// 対象のESXに対して、VMの割り当てを変更して、登録済みのVMを解消する
        /// </summary>
        internal void UnregisterVirtualMachine()
        {
            // データベースにある、重複しているVMのリスト毎
            foreach (SelectManagerSpecList SelectManagerSpecList in SelectManagerSpecsList)
            {
                // 通知されたVMが属しているESXの情報がない場合は、以降の処理スキップ。
                if (SelectManagerSpecList.PrimarySpec == null)
                {
                    // Without a primary, no copy in this list is touched and the list carries only
                    // the not-selected message.
                    SelectManagerSpecList.Messages =
                        new string[]{ string.Format(Resource.VMServerNotSelected, SelectManagerSpecList.Name) };
                    continue;
                }

                // Messages for this list are collected here and replace any earlier Messages once
                // the loop ends.
                List<string> messagess = new List<string>();
                // 重複しているVM毎
                foreach (SelectManagerSpec SelectManagerSpec in SelectManagerSpecList.TotalSpecList)
                {
                    // TotalSpecList yields copies in OsOn, PowerOn, Suspend, Other, Invalid order,
                    // so copies ahead of the primary in that order are unregistered before the
                    // primary is reached.
                    VirtualMachine VirtualMachine = SelectManagerSpec.VirtualMachine;
                    // 新しいESXに属するVMか判別
                    if (SelectManagerSpecList.PrimarySpec == SelectManagerSpec)
                    {
                        // 無差別管理機能で管理されているか調べる
                        // すでに管理下にあるVMは管理象VMに変換されている
                        Model.Machine machine = SelectManagerSpec.Machine;
                        // The primary's own database machine is preferred; if its host has none,
                        // every host in the list is searched for the UUID.
                        if (machine == null)
                        {
                            machine = SelectManagerSpecList.FindVmMachine(SelectManagerSpecList.Uuid);
                        }
                        // When no database machine exists on any host, the loop breaks. Copies
                        // after the primary in TotalSpecList order stay registered, while those
                        // before it were already unregistered.
                        if (machine == null)
                        {
                            messagess.Add(string.Format(Resource.VMNotManaged, SelectManagerSpecList.Name));
                            VMwareLogger.Trace1.Log(SelectManagerSpecList.Name + " is managed by TALTANOR.");
                            // 新しいESXに属するVMにも関わらず、管理が不完全なので以降の処理を止める。
                            break;
                        }
                        try
                        {
                            // 移行先としているのでマイグレーションEvent発行(発行先はCmdbへ)
                            VMwareLogger.Trace1.Log(VirtualMachine.Name + " move to " + SelectManagerSpec.HostSpec.Manager.HostName);
                            // Reports the database machine as moved to the primary copy's manager,
                            // with the ESXi manager type.
                            CmdbUtility.MoveVM(
                                machine,
                                SelectManagerSpec.HostSpec.Manager,
                                ZenvoNor.ManagerType.Esxi
                                );

                            // 移行先用にVM情報としてVMsAffinityを設定する。
                            Task task = VirtualMachine.SetVmsAffinity(SelectManagerSpec.HostSpec.Machine.Uuid.ToString());
                            // A null task means there is nothing to wait for. Otherwise the wait
                            // limit is read from the WaitTimeForTask registry value, with 60
                            // passed as the fallback, and a timeout is only logged.
                            if (task != null)
                            {
                                int WaitTimeForTask = RegistryUtility.TryGetDword("WaitTimeForTask", 60);
                                if (!task.WaitForComplete(WaitTimeForTask))
                                {
                                    VMwareLogger.Trace1.Log("Timeout Update Mahcine : " + VirtualMachine.Name);
                                }
                            }

                            // データベース上の重複分の解消をスキップするため。
                            // 新しいESXの登録を変更しない
                            continue;
                        }
                        catch (Exception e)
                        {
                            // A failed move or affinity update is recorded, the primary copy still
                            // stays registered, and the remaining copies are processed.
                            messagess.Add(e.Message);
                            VMwareLogger.Trace1.Log(e.Message);
                            continue;
                        }
                    }
                    try
                    {
                        // 移行対象以外は、VMの登録を解消する。
                        VMwareLogger.Trace1.Log(VirtualMachine.Name + " unregistered from " + SelectManagerSpec.HostSpec.Manager.HostName);
                        // Every copy other than the primary is unregistered from its host.
                        VirtualMachine.Unregister();
                    }
                    catch (Exception e)
                    {
                        // The failure message carries the list name, the host name and the error
                        // text; the loop continues with the next copy.
                        string message = string.Format(Resource.VMNotUnregister,
                            SelectManagerSpecList.Name, SelectManagerSpec.HostSpec.Machine.Name, e.Message);
                        messagess.Add(message);
                        VMwareLogger.Trace1.Log(message);
                        continue;
                    }
                }
                SelectManagerSpecList.Messages = messagess.ToArray();
            }

            // Invalid VMs are unregistered after all duplicate lists, however those went; failures
            // here are only logged.
            foreach (VirtualMachine invalidVirtualMachine in InvalidVirtualMachineList)
            {
                try
                {
                    VMwareLogger.Trace1.Log(invalidVirtualMachine.Name + " unregistered.");
                    invalidVirtualMachine.Unregister();
                }
                catch (Exception e)
                {
                    VMwareLogger.Trace1.Log(invalidVirtualMachine.Name + " failed to unregistered.");
                    VMwareLogger.Trace1.Log(e.Message);
                    continue;
                }
            }
        }

        /// <summary>
        /// 重複チェック
        /// </summary>
        /// <returns>true:重複なし</returns>
        internal bool Confirm()
        {
            //VMWare ESX配下の登録済みのVM情報を取得する
            GetVirtualMachines();
            //VMWare ESX情報とVM情報を合わせて、重複VMのリストを作成する
            CreateSelectManagerSpec();
            // Confirm relies on EsxSpecs from an earlier GetHostSystemSpec call, and it rebuilds
            // the VM dictionary, the invalid list and the duplicate lists each time.
            VMwareLogger.Trace1.Log("Duplicate Virtual Machine Count : " + SelectManagerSpecsList.Count);
            // True means no UUID is registered on two or more hosts; invalid VMs do not affect the
            // result.
            return SelectManagerSpecsList.Count == 0;
        }

    }
}
