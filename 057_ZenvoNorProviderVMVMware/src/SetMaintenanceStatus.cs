/*
 * Puts an ESX host into or out of maintenance mode in two phases and then rewrites its CMDB
 * record. Phase 1 connects, finds the host and compares its current mode with the one requested.
 * If they already match it only updates the CMDB; otherwise it starts the enter or exit task and
 * hands it to SuspendUntil. Phase 2 checks the task result and updates the CMDB. The connection,
 * host and task are kept in fields so that phase 2 works on what phase 1 found.
 */
#region using
using System;
using System.Linq;
using System.Text;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
#endregion

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// SetMaintenanceStatus
    /// </summary>
    class SetMaintenanceStatus : EntityOperation, ISetMaintenanceStatus
    {
        static Func<Datastore, bool> up;

        private readonly string paramString;
        private Connection conn;
        private HostSystem host;
        private Task task;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">Visual i-Accessの管理インターフェイスマネージャ</param>
        /// <param name="machine">仮想化ソフトウェアを停止するVMサーバMachineを指定する。</param>
        /// <param name="maintenanceOwner">メンテナンスモードを設定する対象 </param> 
        internal SetMaintenanceStatus(
            Manager manager, Machine machine, 
            MaintenanceOwner maintenanceOwner, DiskMoveOption diskMoveOption)
            : base(manager, timeout: VMwareOperation.GetTimeout("SetMaintenanceStatus", 3600))
        {
            this.Machine = machine;
            this.MaintenanceOwner = maintenanceOwner;
            this.DiskMoveOption = diskMoveOption;
            this.paramString = string.Format("{0} ({1}/{2})", this.Machine.Name, this.MaintenanceOwner, this.DiskMoveOption);
        }

        /// <summary>
        /// 仮想化ソフトウェアを停止するVMサーバMachine
        /// </summary>
        public Machine Machine { get; private set; }

        /// <summary>
        /// メンテナンスモードを設定する対象
        /// </summary>
        public MaintenanceOwner MaintenanceOwner { get; private set; }

        /// <summary>
        /// ディスク移動オプション
        /// </summary>
        public DiskMoveOption DiskMoveOption { get; private set; }

        /// <summary>
        /// WorkerImpl
        /// </summary>
        protected override void WorkerImpl(int phase)
        {
            // Phases other than 1 and 2 do nothing.
            switch (phase)
            {
                case 1:
                    this.WorkerPhase1();
                    break;
                case 2:
                    this.WorkerPhase2();
                    break;
            }
        }

        private void WorkerPhase1()
        {
            Logger.Out.Trace1("called : {0}", this.paramString);

            // connect
            this.CheckManagerConnectionStatus();
            this.conn = GetConnection(this.Manager);

            // host取得
            this.host = this.FindHostSystem(this.conn, this.Machine);

            bool isInMaintenanceMode = this.host.RefreshInMaintenance();
            // The request is a flag test: the host is meant to be in maintenance mode only when
            // MaintenanceOwner includes the Esxi bit.
            bool shouldMode = (this.MaintenanceOwner & MaintenanceOwner.Esxi) == MaintenanceOwner.Esxi;

            // 現状のMaintenanceModeが、指示されたMaintenanceModeと一致すれば
            if ((isInMaintenanceMode ^ shouldMode).Not())
            {
                this.WriteCmdb(this.conn, this.host);
                return;
            }

            // Refuses to change mode while the host has an active task.
            this.CheckNoActiveTask(this.host);
            if (shouldMode)
            {
                VimApi.HostMaintenanceSpec spec = null;
                // A vSAN spec is considered only for these three options; any other option enters
                // maintenance with a null spec.
                if (this.DiskMoveOption == DiskMoveOption.MoveAllOrFail
                    || this.DiskMoveOption == DiskMoveOption.MoveData
                    || this.DiskMoveOption == DiskMoveOption.MoveNothing)
                {
                    // The Summary property of every datastore is fetched in one batched refresh
                    // before IsVSan is read.
                    Datastore[] datastores = Datastore.CreateArray(this.conn, this.host.RefreshDatastores());
                    ManagedObjectPack pack = new ManagedObjectPack(this.conn);
                    Array.ForEach(datastores, pack.Add);
                    pack.Refresh(Datastore.CLASS, Datastore.PROP_Summary);

                    if (datastores.Any(d => d.IsVSan))
                    {
                        // Maps MoveAllOrFail to evacuateAllData, MoveData to
                        // ensureObjectAccessibility and MoveNothing to noAction. The chosen value
                        // is sent as its enum name string.
                        VsanHostDecommissionModeObjectActionType action =
                            (this.DiskMoveOption == DiskMoveOption.MoveAllOrFail) ? VsanHostDecommissionModeObjectActionType.evacuateAllData :
                            (this.DiskMoveOption == DiskMoveOption.MoveData) ? VsanHostDecommissionModeObjectActionType.ensureObjectAccessibility :
                            VsanHostDecommissionModeObjectActionType.noAction;
                        Logger.Out.Trace1("Disk move option is {0}", action);

                        spec = new VimApi.HostMaintenanceSpec
                        {
                            vsanMode = new VimApi.VsanHostDecommissionMode
                            {
                                objectAction = action.ToString()
                            }
                        };
                    }
                }

                // TimeLeft / 1000 is passed as the task timeout, e.g. 3600000 left gives 3600. The
                // spec stays null unless a vSAN datastore was found.
                this.task = this.host.EnterMaintenanceMode(this.TimeLeft / 1000, false, spec);
            }
            else
            {
                this.task = this.host.ExitMaintenanceMode(this.TimeLeft / 1000);
            }

            // Phase 1 ends here with the task handed to SuspendUntil, and phase 2 picks up the
            // same task from the field.
            this.SuspendUntil(this.task);
            Logger.Out.Trace1("ok : {0}", this.paramString);
        }

        private void WorkerPhase2()
        {
            Logger.Out.Trace1("called : {0}", this.paramString);

            this.CheckTaskResult(this.task);
            this.WriteCmdb(this.conn, this.host);

            Logger.Out.Trace1("ok : {0}", this.paramString);
        }

        /// <summary>
        /// write CMDB
        /// </summary>
        private void WriteCmdb(Connection conn, HostSystem host)
        {
            // Every distributed switch on the connection is refreshed and scanned before the lock,
            // and the result is passed on to the host conversion.
            DistributedVirtualSwitchBase[] vswitches = DistributedVirtualSwitchBase.FindAll(conn);
            foreach (DistributedVirtualSwitchBase vswitch in vswitches)
            {
                vswitch.RefreshAll();
                vswitch.Scan();
            }

            lock (VMwareMutex.Machine)
            {
                // Under the machine lock the host is rescanned, converted and saved. Machine is
                // then read back from the database so it carries the stored state rather than the
                // one passed in.
                host.RefreshAll();
                host.Scan(true, false);
                VMwareHostMachine structure = VMwareHostMachine.Convert(host, true, new HostSystemCollectData(vswitches));
                CmdbUtility.UpdateVMServer(this.Machine, structure, true, false, new NotifyMessageDelegate(NotifyMessage));

                //-- UnifiedManager上での状態を再取得する --
                this.Machine = DbUtil.ReadMachine(this.Machine.Identifier);
            }
        }
    }
}
