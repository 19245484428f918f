/*
 * Refreshes one VM host server's record in the CMDB and, when allowed, its installed-software
 * list. The constructor loads the machine's custom profile and property settings from the
 * database. WorkerImpl holds the machine lock throughout. It refreshes and scans every distributed
 * virtual switch, then scans the host itself for VM-server data only. It converts the result,
 * using the stored manager record when the connection is a host agent, and updates the CMDB. On
 * success it records the next collect target so the work can resume, then tries software
 * collection, whose failure is reported but does not fail the job.
 */
using System;
using System.Linq;
using ZenvoNor.Model;
using EventHistoryLevelMask = ZenvoNor.EventHistoryLevel;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CollectHostMachine : EntityOperation, IRefreshMachine
    {
        /// <summary>
        /// Callers set the request; collectTargetCompleted is written only after a successful CMDB
        /// update, so it stays unchanged when the run throws earlier.
        /// </summary>
        private CollectTargetMap collectTargetRequest;
        private CollectTargetMap collectTargetCompleted;

        private Machine machine;
        private VMServerMachineStructure structure;

        public CollectTargetMap CollectTargetRequest
        {
            get { return collectTargetRequest; }
            set { collectTargetRequest = value; }
        }

        public CollectTargetMap CollectTargetCompleted
        {
            get { return collectTargetCompleted; }
            set { collectTargetCompleted = value; }
        }

        public Machine Machine
        {
            get { return machine; }
        }

        public VMServerMachineStructure Structure
        {
            get { return structure; }
        }

        private bool reserveMachineRequest;
        private CollectTargetMap collectableInformation;
        readonly CustomProfile CustomProfile;
        readonly CustomPropertyUtils CustomProperties;

        //VMサーバ情報しか取得しないのであれば、Trueにする。
        //VMや仮想スイッチ、データストアの情報まで取得してしまうのでは時間がかかりすぎてしまう。
        private bool isOnlyVMServer = true;
        public CollectHostMachine(Manager manager, Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest, CollectTargetMap collectableInformation)
            : base(manager, 3600)
        {
            Logger = VMware.Logger.Information;
            // Only the profile and custom properties are kept; the definition and server groups
            // filled in by GetRunningInfo are discarded.
            ServerDefinition definition = null; ServerGroup imageGroup = null; ServerGroup serverGroup = null; CustomProfile customProfile = null; CustomPropertyUtils customProp = null;
            DbUtil.GetRunningInfo(machine, ref definition, ref imageGroup, ref serverGroup, ref customProfile, ref customProp);
            CustomProfile = customProfile;
            CustomProperties = customProp;

            this.machine = machine;
            this.collectTargetRequest = collectTargetRequest;
            this.reserveMachineRequest = reserveMachineRequest;
            this.collectableInformation = collectableInformation;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);
            lock (VMwareMutex.Machine)
            {
                var conn = GetConnection(Manager);
                ProgressPercentage = 10;

                // The switches are scanned before the host so the HostSystemCollectData built from
                // them is complete when the host is converted.
                DistributedVirtualSwitchBase[] dvss = DistributedVirtualSwitchBase.FindAll(conn);
                foreach (DistributedVirtualSwitchBase dvs in dvss)
                {
                    dvs.RefreshAll();
                    dvs.Scan();
                }

                HostSystem host = FindHostSystem(conn, Machine);
                host.RefreshAll();
                // isOnlyVMServer is true here and nothing in this class changes it, so both the
                // scan and the conversion run in VM-server-only mode.
                host.Scan(isOnlyVMServer, true);

                if (conn.IsHostAgentType)
                {
                    var manager = DbUtil.ReadManager(Manager.Identifier);
                    // With a host-agent connection the manager record must exist in the database;
                    // a missing one aborts the run with a CMDB internal error.
                    if (manager == null)
                        throw new CmdbOperationException(Resource.CmdbInternalError);
                    structure = VMwareHostMachine.Convert(host, manager, isOnlyVMServer, new HostSystemCollectData(dvss));
                }
                else
                    structure = VMwareHostMachine.Convert(host, isOnlyVMServer, new HostSystemCollectData(dvss));

                ProgressPercentage = 50;
                // The machine is re-read from the database just before the update, so the write
                // goes against the current stored record rather than the one given to the
                // constructor.
                machine = DbUtil.ReadMachine(Machine.Identifier);
                CmdbUtility.UpdateVMServer(Machine, structure, isOnlyVMServer, reserveMachineRequest, NotifyMessage);

                //処理に成功したら、次の更新対象を記憶する。（介入時の処理再開用）
                collectTargetCompleted = collectableInformation; 

                //インストールソフトの情報を更新する。
                if (CollectableSoftware(host))
                {
                    try
                    {
                        UpdateSoftware(structure.Model, host);
                    }
                    catch (Exception ex)
                    {
                        // The warning setting is read when the failure happens: the skip message
                        // carries level All when it is enabled and None otherwise.
                        var errorLevel = RegistryUtility.EnableWarningOnErrorCollectService ? EventHistoryLevelMask.All : EventHistoryLevel.None;
                        Logger.Out.Exception(ex);
                        NotifyMessage(errorLevel, string.Format(Resource.SkipCollectInstalledSoftware, machine.Name, ex.Message));
                    }
                }
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        /// <summary>
        /// 指定ホストでのインストールソフトの取得が可能かを判定する。
        /// </summary>
        private bool CollectableSoftware(HostSystem host)
        {
            // Requires the host to be powered on and software collection to be enabled in the
            // custom properties; otherwise the step is skipped without any message.
            return host.PowerState == VimApi.HostSystemPowerState.poweredOn
                && CustomProperties.EnableCollectSoftware();
        }

        private void UpdateSoftware(Machine machine, HostSystem host)
        {
            var util = new CimUtil(host, machine.Name);
            // Each installed VIB comes back as a pair and is stored as a Module-type software
            // entry built from Item1 and Item2.
            var r = util.EnumerateInstalledVibs();

            var vmvibs = r
                .Select(v => VMwareInstalledSoftware.Convert(machine, SoftwareType.Module, v.Item1, v.Item2))
                .Select(v => v.Model).ToArray();
            
            DbUtil.UpdateInstalledSoftware(machine, vmvibs);
        }
    }
}
