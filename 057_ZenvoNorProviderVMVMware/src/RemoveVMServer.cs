/*
 * Removes an ESX host from vCenter and then deletes it from the CMDB. While holding the machine
 * and template locks, WorkerImpl first records which templates on the host use no local datastore.
 * If the host is connected, it then rejects hosts on a distributed switch, puts clustered hosts
 * into maintenance mode, removes vSAN disk mappings, and moves clustered hosts to the datacenter's
 * host folder. Next the host's compute resource is destroyed, the recorded templates are waited
 * for and re-registered, and the CMDB entry is deleted. An exception before the destroy leaves the
 * host in vCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
    public class RemoveVMServer : EntityOperation, IRemoveVMServer
    {
        private const int TIMEOUT = 3600;

        // Fields
        private Manager targetEsx;
        private Machine targetMachine;

        /// <summary>
        /// Templates on this host that use no local datastore; GetEvacuatedTemplates fills it and
        /// WaitForEvacuatedTemplates re-registers them after the host is destroyed.
        /// </summary>
        private List<VirtualMachine> evacuatedTemplates;

        // Properties
        public Manager VMServerManager
        {
            get { return targetEsx; }
        }

        public Machine VMServerMachine
        {
            get { return targetMachine; }
        }

        public RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, VMwareOperation.GetTimeout("RemoveVMServer", TIMEOUT))
        {
            targetEsx = vmServerManager;
            targetMachine = vmServerMachine;
            evacuatedTemplates = new List<VirtualMachine>();
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            Connection conn = GetConnection(Manager);
            ProgressPercentage = 5;

            // Captured before waiting on the locks and passed to ExtendTimeout once they are held.
            DateTime startDateTime = DateTime.Now;

            lock (VMwareMutex.Machine)
            lock (VMwareMutex.Template)
            {
                ExtendTimeout(startDateTime);

                HostSystem hs = FindHostSystem(conn, targetEsx);
                // Templates must be collected before the host is moved or destroyed, while they
                // are still listed under it.
                GetEvacuatedTemplates(hs);

                ComputeResource cr = hs.GetParentComputeResource();

                if (hs.RefreshConnectionState() == HostSystemConnectionState.connected)
                {
                    DistributedVirtualSwitchBase[] dvsws = DistributedVirtualSwitchBase.FindAll(conn);
                    DistributedVirtualPortgroup[] dvpgs = DistributedVirtualPortgroup.FindAll(conn);
                    Datastore[] hostDatastores = Datastore.CreateArray(conn, hs.RefreshDatastores());

                    // Host, switches, port groups and datastores are refreshed together in one
                    // batch before the network info below is built from them.
                    ManagedObjectPack pack = new ManagedObjectPack(conn);
                    pack.Add(hs);
                    Array.ForEach(dvsws, pack.Add);
                    Array.ForEach(dvpgs, pack.Add);
                    Array.ForEach(hostDatastores, pack.Add);
                    pack.RefreshAll();

                    HostNetworkInfoObject hostNetwork = new HostNetworkInfoObject(hs.NetworkInfo, dvsws, dvpgs);
                    // A host attached to any distributed switch is rejected, and the error names
                    // the first such switch.
                    if (hostNetwork.HostDvSwitches.Length != 0)
                    {
                        throw new OperationException(String.Format(Resource.VMServerHasDvSwitch, VMServerMachine.Name, hostNetwork.HostDvSwitches[0].DvSwitch.Name));
                    }

                    bool maintenedMode = false;

                    // Cluster Check !!
                    if (cr.IsClusterComputeResource && hs.RefreshInMaintenance().Not())
                    {
                        // Only clustered hosts not already in maintenance mode are put into it,
                        // and only those are taken out of it again below.
                        EnterMaintenanceMode(hs, hostDatastores);
                        maintenedMode = true;
                    }

                    // vSAN disk mappings are removed only when ValidateManagerVersion55Under
                    // returns false.
                    if (!conn.ValidateManagerVersion55Under(conn.ServiceContent.about))
                    {
                        RemoveVSanAllDisk(hs);
                    }

                    if (cr.IsClusterComputeResource)
                    {
                        // A clustered host is moved out of its cluster into the datacenter's host
                        // folder before its compute resource is destroyed.
                        MoveParentDatacenter(cr, hs);
                    }

                    if (maintenedMode)
                    {
                        // TimeLeft / 1000 is passed as the timeout, e.g. 120000 becomes 120.
                        WaitFor(hs.ExitMaintenanceMode(TimeLeft / 1000));
                        maintenedMode = false;
                    }
                }
                else
                {
                    // For a host that is not connected, only the move out of the cluster is done;
                    // the switch check, maintenance mode and vSAN cleanup are skipped.
                    if (cr.IsClusterComputeResource)
                    {
                        MoveParentDatacenter(cr, hs);
                    }
                }

                // Re-read because after the move cr would still be the cluster; the host's own
                // compute resource is what Delete should destroy.
                cr = hs.GetParentComputeResource();
                Delete(cr);

                WaitForEvacuatedTemplates(hs);

                // delete CMDB
                CmdbUtility.DeleteVMServer(targetMachine, Manager, NotifyMessage);
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }

        private void Delete(ComputeResource cr)
        {
            ProgressLimit = 90;
            Task task = cr.Destroy();
            WaitFor(task);
        }

        private void GetEvacuatedTemplates(HostSystem host)
        {
            // When ValidateManagerVersion50Under returns true, no templates are recorded and
            // WaitForEvacuatedTemplates later returns at once.
            if (host.Conn.ValidateManagerVersion50Under(host.Conn.ServiceContent.about))
            {
                return;
            }
            foreach (VirtualMachine vm in host.GetVirtualMachines())
            {
                if (vm.Template.Not())
                {
                    continue;
                }
                Datastore ds = null;
                foreach (Datastore buf in vm.GetAssociatedDatastores())
                {
                    buf.RefreshAll();

                    // A datastore with no host list or fewer than two hosts counts as local, and
                    // one local datastore is enough to skip the template. E.g. datastores on 3 and
                    // 1 hosts: the second is local, so the template is skipped; on 3 and 2 hosts,
                    // it is recorded.
                    if (buf.Host == null || buf.Host.Length < 2)
                    {
                        ds = buf;
                        break;
                    }
                }
                if (ds != null)
                {
                    VMwareOperation.Trace.Log(vm.Name + " used the local datastore : " + ds.DatastoreInfo.name);
                    continue;
                }

                VMwareOperation.Trace.Log("Evacuated template name : " + vm.Name);
                evacuatedTemplates.Add(vm);
            }
        }

        private void WaitForEvacuatedTemplates(HostSystem host)
        {
            // If nothing was recorded, there is no wait and no re-registration.
            if (evacuatedTemplates.Count < 1)
            {
                return;
            }

            int timeout;
            try
            {
                // The registry value is in seconds, with a default of 30, and is passed to WaitFor
                // multiplied by 1000, e.g. 30000.
                timeout = RegistryUtility.TryGetDword("ReregisterTemplateTimeout", 30);

                WaitFor(new ReregisterTemplateWatcher(host, evacuatedTemplates.ToArray()), timeout * 1000);
            }
            catch (Exception e)
            {
                // A failed or timed-out wait is only logged and reported; the templates are not
                // re-registered, and the removal continues to the CMDB delete.
                string msg = String.Format(Resource.WaitForReregisterTemplateFailed, e.Message);
                VMwareOperation.Trace.Log(msg);
                NotifyMessage(msg);
                return;
            }

            DateTime startTime = DateTime.Now;

            // When called from WorkerImpl, this thread already holds the template lock, and C#
            // lock is re-entrant, so this does not block.
            lock (VMwareMutex.Template)
            {
                ExtendTimeout(startTime);

                foreach (VirtualMachine vm in evacuatedTemplates)
                {
                    ReregisterTemplate(vm, host, targetEsx);
                }
            }
        }

        private void EnterMaintenanceMode(HostSystem host, Datastore[] dss)
        {
            HostMaintenanceSpec spec = null;
            // If any of the host's datastores is vSAN, maintenance mode evacuates all vSAN data;
            // otherwise spec stays null.
            if (dss.Any(d => d.IsVSan))
            {
                spec = new HostMaintenanceSpec()
                {
                    vsanMode = new VsanHostDecommissionMode()
                    {
                        objectAction = VsanHostDecommissionModeObjectActionType.evacuateAllData.ToString()
                    }
                };
            }
            WaitFor(host.EnterMaintenanceMode(TimeLeft / 1000, false, spec));
        }

        private void RemoveVSanAllDisk(HostSystem host)
        {
            ManagedObjectReference vsanMor = host.RefreshHostVsanSystem();
            if (vsanMor.IsNull())
            {
                return;
            }

            HostVsanSystem vsan = new HostVsanSystem(host.Conn, vsanMor);
            vsan.RefreshAll();

            // When you remove host from vCenter, VSAN has already disabled.
            if (vsan.Config.enabled.Not())
            {
                return;
            }
            // All disk mappings in the config are removed in one call; a null or empty list
            // returns before it.
            VsanHostDiskMapping[] removeMappings = vsan.Config.storageInfo.diskMapping;
            if (removeMappings.IsNull() || removeMappings.Length == 0)
            {
                return;
            }

            // RemoveDiskMapping is asynchronous method
            WaitFor(vsan.RemoveDiskMapping(removeMappings, null, TimeLeft / 1000));
        }

        private void MoveParentDatacenter(ComputeResource cr, HostSystem host)
        {
            // The host is moved into the host folder of the datacenter that contains its current
            // compute resource.
            Datacenter parent = Datacenter.GetParentDatacenter(cr);
            Folder parentHostFolder = new Folder(host.Conn, parent.RefreshHostFolder());
            WaitFor(parentHostFolder.MoveIntoFolder(new ManagedEntity[]{ host }));
        }
    }
}
