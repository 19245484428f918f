/*
 * Rescans an entire vCenter and stores the result as the manager's CMDB structure. WorkerImpl
 * holds the datacenter, machine and template locks together while it scans through VirtualCenter.
 * It then converts the result with VCManager, updates the CMDB and reconciles fault-tolerance
 * relations between recorded and live VMs.
 */
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CollectManager : EntityOperation, ICollectManager
    {
        private VMManagerStructure structure;

        public VMManagerStructure Structure
        {
            get { return structure; }
        }

        public CollectManager(Manager manager)
            : base(manager, 3600)
        {
            Logger = VMware.Logger.Information;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + ManagerString);
            Connection conn = GetConnection(Manager);
            ProgressPercentage = 10;
            // All three locks are held because one scan covers datacenters, hosts, VMs and
            // templates; the other collectors take the last two in this same order.
            lock (VMwareMutex.Datacenter)
            {
                lock (VMwareMutex.Machine)
                    lock (VMwareMutex.Template)
                    {
                        var vc = new VirtualCenter(conn);
                        vc.Scan(false);
                        
                        structure = VCManager.Convert(vc, Manager, false);
                        ProgressPercentage = 50;
                        CmdbUtility.UpdateVMManager(Manager, structure, NotifyMessage);
                        UpdateVMwareFTRelation(vc, structure as VCManager);
                    }
            }
            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + ManagerString);
        }

        private void UpdateVMwareFTRelation(VirtualCenter vc, VCManager structure)
        {
            // structure is the VCManager returned by Convert, so the cast in WorkerImpl yields
            // that object rather than null.
            var vms = structure.VMCollection.Select(v => v.Model).ToArray();
            UpdateVMwareFTRelation(vms, vc.VirtualMachines);
        }
    }
}
