/*
 * Works out whether each given machine is alive: a Hyper-V virtual machine, judged by its power
 * state and heartbeat, or a host, judged by its power, OS and service state. WorkerImpl first
 * calls ClassifyMachines to split the input array. It then queries each host's VMs through
 * GetVirtualMachineAliveStatus and each single host through ConvertHostMachineAliveStatus, merging
 * every outcome into the results dictionary keyed by machine identifier. Both helpers reassign the
 * inherited Scope before using it, so the two kinds of queries run one after another, never side
 * by side. A machine that cannot be found or queried gets no entry at all, or gets an UnKnown
 * result.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// [ProviderSpec A1-3-1-7]
    /// 仮想マシンまたはホストマシンのアライブ監視状態を取得する(高度インターフェース).
    /// </summary>
    public class AliveMonitoringMachines : HyperVPowerOperation, IAliveMonitoringMachines
    {
        /// <summary>
        /// [ProviderSpec A1-3-1-7-7]
        /// 取得済みのmachine状態情報
        /// </summary>
        public Machine[] TargetMachines
        {
            // Returns the same array that was passed to the constructor, not a copy.
            get { return machines; } 
        }

        /// <summary>
        /// [ProviderSpec A1-3-1-7-8]
        /// 取得済みのアライブ監視状態
        /// </summary>
        public Dictionary<Guid, AliveMonitoringResult> Results
        {
            // This is the dictionary that WorkerImpl fills in. It is created empty in the
            // constructor, so it is never null, but it has no entries until the worker has run.
            get { return results; }
        }

        /// <summary>
        /// 指定された<see cref="TargetMachines"/>の、
        /// アライブ監視状態情報を取得する
        /// <see cref="AliveMonitoringMachines(Machine[], AliveMonitoringTargetType)"/>
        /// </summary>
        /// <param name="machines">仮想マシンリスト</param>
        /// <param name="targetType">分類タイプ</param>
        public AliveMonitoringMachines(Machine[] machines, AliveMonitoringTargetType targetType)
            :
            base(null, null)
        {
            // The array is kept as given. WorkerImpl reads it only when it runs, so any change the
            // caller makes to the array before then is seen.
            this.machines = machines;
            this.targetType = targetType;
            // Creating the dictionary here lets WorkerImpl write into it with the indexer without
            // any null check.
            this.results = new Dictionary<Guid, AliveMonitoringResult>();
        }

        /// <summary>
        /// アライブ監視状態の取得処理。
        /// 対象マシンを仮想マシンとホストマシンに分類し、それぞれの状態を取得する。
        /// <see cref="HyperVOperation.ClassifyMachines"/>
        /// </summary>
        protected override void WorkerImpl()
        {
            // These three lists are filled by ClassifyMachines. Only the per-host VM groups and
            // the single-host list are queried below.
            Dictionary<Manager, List<Machine>> listMachinesByHostManager;
            List<Machine> listSingleHostMachines;
            List<Machine> listClusterNodeMachines;
            // classify by resident HostManager
            ClassifyMachines(machines,
                out listMachinesByHostManager,
                out listSingleHostMachines,
                out listClusterNodeMachines);

            // retrieve Virtual Machine's alive monitoring status
            foreach (KeyValuePair<Manager, List<Machine>> group in listMachinesByHostManager)
            {
                // for AliveMonitor functions.
                TraceAll.Log("VMS: {0} ({1}VM)", group.Key.HostName, group.Value.Count);
                // Each host group is queried on its own. GetVirtualMachineAliveStatus handles its
                // own failures, so one host that cannot be reached does not stop the other groups.
                Dictionary<Guid, AliveMonitoringResult> result = GetVirtualMachineAliveStatus(group.Key, group.Value);

                foreach (KeyValuePair<Guid, AliveMonitoringResult> entry in result)
                {
                    // The indexer overwrites an existing entry, so if the same identifier comes
                    // back twice, the last result wins instead of throwing.
                    results[entry.Key] = entry.Value;
                }
            }

            // retrieve Machine(not VM)s alive monitoring status
            foreach (Machine targetMachine in listSingleHostMachines)
            {
                TraceAll.Log("Host: {0}", targetMachine.Name);
                try
                {
                    // If this lookup fails, or the status calls inside
                    // ConvertHostMachineAliveStatus throw, control goes to the catch blocks below
                    // and the host gets no entry.
                    Manager host = DaoUtility.GetHostManagerByHost(targetMachine);
                    AliveMonitoringResult result = ConvertHostMachineAliveStatus(host);
                    if (result != null)
                    {
                        results[targetMachine.Identifier] = result;
                    }
                }
                catch (ThreadAbortException)
                {
                    // A thread abort is rethrown so that it is not logged and swallowed as if it
                    // were a failure for a single machine.
                    throw;
                }
                catch (Exception e)
                {
                    // The host is left out of the results, and the loop moves on to the next host.
                    Debug.Log("Failed to get Alive Status for {0} ({1}).", targetMachine.Name, e.Message);
                }
            }
        }

        /// <summary>
        /// 仮想マシンのアライブ監視状態を取得し、ディクショナリを作成する。
        /// </summary>
        /// <param name="hostmanager">HyperVのホスト(サーバ)を管理するマネージャオブジェクト</param>
        /// <param name="list">仮想マシンのリスト</param>
        /// <returns>仮想マシンのアライブ監視状態</returns>
        private Dictionary<Guid, AliveMonitoringResult> GetVirtualMachineAliveStatus(Manager hostmanager, List<Machine> list)
        {
            // This local dictionary hides the field of the same name. The caller copies its
            // entries into the field.
            Dictionary<Guid, AliveMonitoringResult> results = new Dictionary<Guid, AliveMonitoringResult>();
            try
            {
                // hostmanagerを用いて属するスコープを取得する
                Scope = GetScope(hostmanager);

                // 仮想マシンの情報を取得する
                Dictionary<Guid, ManagementBaseObject> summaries = Scope.GetAllVMSummaries(AliveMonitoringMachines.RequestedInformation);

                // 情報の取得に成功したら、アライブ監視状態を取得する。
                foreach (Machine machine in list)
                {
                    // Guid.Empty is only a starting value. If GetGuid throws, the loop continues
                    // before the value is ever used.
                    Guid guid = Guid.Empty;
                    try
                    {
                        // GUIDを取得する
                        guid = Scope.GetGuid(machine);
                    }
                    catch (OperationException ex)
                    {
                        Debug.Log("VM not found: {0} ({1})", machine.Name, ex.Message);
                        // A VM that the host does not know about gets no result at all, not an
                        // UnKnown one.
                        continue; // do not register
                    }

                    ManagementBaseObject summary = null;
                    // The summaries are fetched once for the whole host, and each VM is looked up
                    // by its GUID. A VM missing from that set is skipped.
                    if (!summaries.TryGetValue(guid, out summary))
                    {
                        Debug.Log("SummaryInformation not found for {0}", machine.Name);
                        continue; // do not register
                    }

                    // A new result holds the type's default Status and DeadCause until one of the
                    // branches below sets them.
                    AliveMonitoringResult result = new AliveMonitoringResult();
                    try
                    {
                        // アライブ監視状態を取得する
                        {
                            // EnabledState is one of the three fields requested through the static
                            // RequestedInformation array.
                            PowerStatus powerstatus = HyperVVM.ConvertPowerStatus(GetValue<ushort>(summary, "EnabledState"));
                            // An Unknown power state is treated the same as Off: the VM is
                            // reported as not alive because its power is dead.
                            if (powerstatus == PowerStatus.Off || powerstatus == PowerStatus.Unknown)
                            {
                                result.Status = AliveMonitoringStatus.InComplete;
                                result.DeadCause = AliveMonitoringCause.PowerDead;
                            }
                            else
                            {
                                // The heartbeat is read only when the power state is neither Off
                                // nor Unknown. Any OS state other than Up counts as no response.
                                OperatingSystemStatus operatingstatus = HyperVVM.ConvertHeartbeatStatus(GetValue<ushort>(summary, "Heartbeat"));
                                if (operatingstatus == OperatingSystemStatus.Up)
                                {
                                    result.Status = AliveMonitoringStatus.Complete;
                                }
                                else
                                {
                                    result.Status = AliveMonitoringStatus.InComplete;
                                    result.DeadCause = AliveMonitoringCause.NoResponse;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to get Alive Status for {0} ({1}).", machine.Name, e.Message);
                        // Unlike a VM that is not found, a VM whose values cannot be read is still
                        // recorded, with UnKnown status.
                        result.Status = AliveMonitoringStatus.UnKnown;
                    }
                    
                    // This point is reached only after the VM has been found and its summary
                    // exists, whether the values were read or not.
                    results[machine.Identifier] = result;
                }
            }
            catch (Exception e)
            {
                // A failure here comes from getting the scope or the summaries, so it affects
                // every VM of this host at once.
                if (e is ConnectionException)
                {
                    Debug.Log("Failed to Connect to {0} ({1}).", hostmanager.HostName, e.Message);
                }
                else
                {
                    Debug.Log("Error: {0}", e);
                }

                // 取得に失敗したのでUnKnownにする。
                // ただし、取れなかった理由が分からないので、DeadCauseはNoneにする
                foreach (Machine machine in list)
                {
                    // Every VM in the list is given a fresh result, which overwrites any entries
                    // already added before the failure.
                    results[machine.Identifier] = new AliveMonitoringResult();
                }
            }
            // When the list is empty, an empty dictionary is returned.
            return results;
        }

        /// <summary>
        /// WindowsServerへのアライブ監視状態を取得する。
        /// </summary>
        /// <param name="HostManager">WindowsServerの管理情報</param>
        /// <returns>WindowsServerのアライブ監視状態</returns>
        private AliveMonitoringResult ConvertHostMachineAliveStatus(Manager HostManager)
        {
            // Every return path below hands back this object, so the method never returns null.
            AliveMonitoringResult results = new AliveMonitoringResult();

            // マネージャから、接続用のスコープを取得する
            try
            {
                // Here the scope comes from HyperVWMI.Instance directly, not from the inherited
                // GetScope that the VM path uses.
                Scope = HyperVWMI.Instance.GetScope(HostManager);
            }
            catch (ConnectionException) // normal case
            {
                // A host that cannot be connected to is reported as powered off: InComplete with
                // PowerDead.
                Debug.Log("Failed to get scope for {0}", HostManager.HostName);
                results.Status = AliveMonitoringStatus.InComplete;
                results.DeadCause = AliveMonitoringCause.PowerDead;
                return results;
            }
            catch (UnauthorizedAccessException) // authencation error
            {
                Debug.Log("Authentication Error: {0}", HostManager.HostName);
                // An authentication failure says nothing about whether the host is running, so the
                // status is UnKnown and DeadCause keeps its default.
                results.Status = AliveMonitoringStatus.UnKnown;
                return results;
            }
            catch (Exception e)
            {
                Debug.Log("Error: {0}", e);
                results.Status = AliveMonitoringStatus.UnKnown;
                return results;
            }

            // 電源状態確認
            PowerStatus powerstatus = Scope.GetPowerStatus();
            // Only Off counts as power dead here. Unlike the VM check, an Unknown power state goes
            // on to the OS check.
            if (powerstatus == PowerStatus.Off)
            {
                results.Status = AliveMonitoringStatus.InComplete;
                results.DeadCause = AliveMonitoringCause.PowerDead;
            }
            else
            {
                // OS稼働状態確認
                OperatingSystemStatus osstatus = Scope.GetOperatingSystemStatus();
                // Every OS state other than Up, including unknown ones, is reported as NoResponse.
                if (osstatus != OperatingSystemStatus.Up)
                {
                    results.Status = AliveMonitoringStatus.InComplete;
                    results.DeadCause = AliveMonitoringCause.NoResponse;
                }
                else
                {
                    // サービス起動確認
                    bool isServiceActive = Scope.GetServiceStatus();
                    // The host is reported Complete only when power, OS and service all pass. A
                    // service that is not running is reported as ResourceShortage.
                    if (isServiceActive == true)
                    {
                        results.Status = AliveMonitoringStatus.Complete;
                    }
                    else
                    {
                        results.Status = AliveMonitoringStatus.InComplete;
                        results.DeadCause = AliveMonitoringCause.ResourceShortage;
                    }
                }
            }


            return results;
        }

        /// <summary>
        /// アライブ監視状態をかんたんにデバッグ出力する
        /// </summary>
        /// <param name="ms">アライブ監視</param>
        [System.Diagnostics.Conditional("DEBUG")]
        private void DebugOutput(AliveMonitoringResult ms)
        {
            // Because of the Conditional attribute, calls to this method are compiled away unless
            // DEBUG is defined.
            TraceAll.Log("Status    : {0}", ms.Status);
            TraceAll.Log("DeadCause : {0}", ms.DeadCause);
            TraceAll.Log("Message   : {0}", ms.SupplementalMessage);
            TraceAll.Log("----------");
        }

        /// <summary>
        /// Set by the constructor. No method shown here reads it.
        /// </summary>
        AliveMonitoringTargetType targetType;

        private Machine[] machines;

        private Dictionary<Guid, AliveMonitoringResult> results;

        /// <summary>
        /// This array is static because every instance asks for the same three summary fields: the
        /// name, EnabledState and Heartbeat, which the VM check reads.
        /// </summary>
        private static uint[] RequestedInformation = {
            (uint) SummaryInformationRequestedInformation.ElementName,
            (uint) SummaryInformationRequestedInformation.EnabledState,
            (uint) SummaryInformationRequestedInformation.Heartbeat
        };
    }
}
