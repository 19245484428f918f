/*
 * Refreshes the inventory of one physical group from a VMware connection and writes it to the
 * CMDB. WorkerImpl decides whether the group is a cluster or a datacenter. Each branch finds the
 * live object, then refreshes and scans it under the machine and template locks. It converts the
 * result into a DatacenterStructure, keeps it in the structure field and passes it to CmdbUtility.
 * The cluster branch also reconciles fault-tolerance relations between live and recorded VMs.
 * Progress moves through 10, 50 and 100, and a failed lookup ends the run with an
 * OperationException after the message is traced and notified.
 */
using System;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CollectGroup : EntityOperation, ICollectGroup
    {
        private PhysicalGroup group;
        private DatacenterStructure structure;
        /// <summary>
        /// Assigned at the start of WorkerImpl and read by both branches, so neither branch may run
        /// before it is set.
        /// </summary>
        private Connection conn;

        public PhysicalGroup Group
        {
            get { return group; }
        }

        public DatacenterStructure Structure
        {
            get { return structure; }
        }


        public CollectGroup(Manager manager, PhysicalGroup group)
            : base(manager, 3600)
        {
            Logger = VMware.Logger.Information;
            this.group = group;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Group.Name);
            conn = GetConnection(Manager);
            ProgressPercentage = 10;

            // Only the cluster branch goes on to update FT relations; a datacenter group gets the
            // plain CMDB update only.
            if (IsClusterComputeResource(group))
            {
                WorkForCluster();
            }
            else
            {
                WorkForDatacenter();
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Group.Name);
        }

        private void WorkForDatacenter()
        {
            Datacenter dc = Datacenter.FindByName(conn, Group.Name);
            // A missing datacenter is traced, sent to the job's notifications and then thrown, so
            // the caller gets both the message and the failure.
            if (dc == null)
            {
                string message = string.Format(Resource.DatacenterNotFound, group.Name);
                VMwareOperation.Trace.Log(message);
                NotifyMessage(message);
                throw new OperationException(message);
            }
            {
                // Machine is locked before Template, the same order every collector in these files
                // uses, so two collectors cannot each hold one lock while waiting on the other.
                lock (VMwareMutex.Machine)
                    lock (VMwareMutex.Template)
                    {
                        dc.RefreshAll();
                        dc.Scan();

                        structure = VMwareDatacenter.Convert(dc, false, new HostSystemCollectData());
                        ProgressPercentage = 50;
                        CmdbUtility.UpdateDatacenter(Group, structure, Manager, NotifyMessage);
                    }
            }
        }

        private void WorkForCluster()
        {
            ClusterComputeResource ccr = null;
            // Any exception from the lookup, of whatever kind, becomes the same not-found
            // OperationException, so ccr is always set when the code below runs.
            try
            {
                ccr = FindClusterComputeResource(conn, group);
            }
            catch

            {
                string message = string.Format(Resource.DatacenterNotFound, group.Name); 
                VMwareOperation.Trace.Log(message);
                NotifyMessage(message);
                throw new OperationException(message);
            }
            {
                lock (VMwareMutex.Machine)
                    lock (VMwareMutex.Template)
                    {
                        ccr.RefreshAll();
                        ccr.Scan();

                        structure = VMwareDatacenter.Convert(ccr, false, new HostSystemCollectData());
                        ProgressPercentage = 50;
                        CmdbUtility.UpdateDatacenter(Group, structure, Manager, NotifyMessage);
                        // Runs inside the locks and after the CMDB update, so the recorded VMs it
                        // matches against already reflect this scan.
                        UpdateVMwareFTRelation(ccr, structure);
                    }
            }
        }
        
        /// <summary>
        /// VMware FT の関係をCMDBに反映する。
        /// </summary>
        private void UpdateVMwareFTRelation(ClusterComputeResource ccr, DatacenterStructure datacenter)
        {
            // Live VMs from every host in the cluster are paired with the CMDB models of all VMs
            // in the converted structure; the base overload does the matching.
            var hvms = ccr.HostSystems.SelectMany(h => h.VirtualMachines).ToArray();
            var vms = datacenter.VMServerMachineCollection
                .SelectMany(s => s.VMServerManager.VMCollection)
                .Select(v => v.Model).ToArray();

            UpdateVMwareFTRelation(vms, hvms);
        }
 
    }
}
