/*
 * Lists the snapshots of one virtual machine as model objects. WorkerImpl looks up the VM,
 * refreshes its snapshot data and turns the snapshot tree into VirtualMachineSnapshotObject
 * entries. It converts each entry against the caller's VM model and stores the result behind the
 * explicitly implemented IGetSnapshots.Snapshots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
    public class GetSnapshots : EntityOperation, IGetSnapshots
    {
        public ZenvoNor.Model.Machine VM { get { return this.vm; } }
        ZenvoNor.Model.Machine vm;

        IList<ZenvoNor.Model.Snapshot> IGetSnapshots.Snapshots { get { return this.snapshots; } }
        /// <summary>
        /// This field is never initialized, so it stays null when the VM has no snapshots. Callers
        /// reading IGetSnapshots.Snapshots get null rather than an empty list in that case.
        /// </summary>
        IList<ZenvoNor.Model.Snapshot> snapshots;

        //--------------------------------------------------
        // Constructor
        //--------------------------------------------------
        public GetSnapshots(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine vm)
            : base(manager, VMwareOperation.GetTimeout("GetSnapshots", 3600))
        {
            this.Logger = Logger.Information;
            this.vm = vm;
        }

        protected override void WorkerImpl()
        {
            string machineName = this.VM.Name;
            VMwareOperation.Trace.Log("called : " + machineName);

            //------------------------------
            // get ServiceContent
            //------------------------------
            Connection connection = this.GetConnection(this.Manager);
            #region Progress 0 - 5 [%]
            this.ProgressPercentage = 5;
            #endregion

            //------------------------------
            // find VM
            //------------------------------
            var vm = this.FindVirtualMachine(connection, this.VM);
            vm.RefreshSnapshot();

            //------------------------------
            // get snapshot list
            //------------------------------
            VirtualMachineSnapshotObject[] machineSnapshots = VirtualMachineSnapshotObject.CreateSnapshotObject(connection, vm.Snapshot);
            // A null result and an empty result both end the operation here, without assigning
            // snapshots and without setting progress to 100.
            if (machineSnapshots == null || machineSnapshots.Length == 0)
            {
                VMwareOperation.Trace.Log("ok : nothing : " + machineName);
                return;
            }

            //------------------------------
            // list up snapshots
            //------------------------------
            var snaps = new List<ZenvoNor.Model.Snapshot>();
            // Entries are converted in the order CreateSnapshotObject returned them, and the
            // stored array keeps that order.
            foreach (VirtualMachineSnapshotObject snap in machineSnapshots)
            {
                VMwareVirtualMachineSnapshot o = VMwareVirtualMachineSnapshot.Convert(this.VM, snap);
                snaps.Add( o.Model );
            }
            // An array is stored behind the IList interface, so a caller that tries to add or
            // remove items gets a NotSupportedException.
            this.snapshots = snaps.ToArray();

            #region Progress
            this.ProgressPercentage = 100;
            #endregion

            VMwareOperation.Trace.Log("ok : " + machineName);
        }

    }
}
