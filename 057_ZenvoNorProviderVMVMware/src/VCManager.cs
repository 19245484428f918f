/*
 * Builds the CMDB manager structure for a vCenter. The constructor fills the manager model from
 * the live connection. Convert then adds a converted entry for every datacenter and every cluster.
 * Unless only datacenter switches are requested, it also adds every non-template VM.
 */
using System;
using System.Net;
using ZenvoNor.Model;
using SystemProvisioning = ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VCManager : VMManagerStructure
    {
        //コンストラクタは、非公開;
        //理由： vCenter のスキャン方法がデータセンターやクラスターから
        //       スキャンして行く方法になるため
        internal VCManager(VirtualCenter vc, Manager manager)
        {

            this.Model.Type = ManagerType.VMware;
            this.Model.InstalledMachineId = Guid.Empty;
            Connection conn = vc.Conn;
            this.Model.HostName = conn.Url.Host;
            try
            {
                this.Model.IpAddress = IPAddress.Parse(conn.Url.Host);
            }
            catch (Exception)
            {
                this.Model.IpAddress = null;
            }
            this.Model.Url = conn.Url;
            this.Model.PortNo = conn.Url.Port;
            this.Model.UserId = conn.User;
            // The connection password is stored only in encoded form.
            this.Model.Password = SystemProvisioning.Encoding.Encode(conn.Pass);
            var about = conn.ServiceContent.about;
            // When the service reports no about data, a generic product name and an empty version
            // are used instead.
            if (about != null)
            {
                this.Model.ProductName = about.name;
                this.Model.Version = about.version;
            }
            else
            {
                this.Model.ProductName = "vCenter Server";
                this.Model.Version = string.Empty;
            }
            this.Model.ManagedStatus = ManagedStatus.Managed;
            // Description comes from the caller's manager record, not from the server.
            this.Model.Description = manager.Description;
            this.Model.ConnectionStatus = ConnectionStatus.Established;
        }

        //vCenterの配下のデータを取得するため、vCenterを引数として、
        internal static VCManager Convert(VirtualCenter vc, Manager manager, bool isOnlyDCSwitch)
        {
            Logger.Information.Trace5("called : " + vc.Conn);

            VCManager structure = new VCManager(vc, manager);

            // One HostSystemCollectData instance is shared by every datacenter and cluster
            // conversion below.
            HostSystemCollectData hsData = new HostSystemCollectData();

            foreach (Datacenter dc in vc.Datacenters)
            {
                VMwareDatacenter vcDatacenter = VMwareDatacenter.Convert(dc, isOnlyDCSwitch, hsData);
                structure.DatacenterCollection.Add(vcDatacenter);
            }

            foreach (var ccr in vc.ClusterComputeResoures)
            {
                VMwareDatacenter vcClusterComputeResource = VMwareDatacenter.Convert(ccr, isOnlyDCSwitch, hsData);
                structure.DatacenterCollection.Add(vcClusterComputeResource);
            }

            if (!isOnlyDCSwitch)
            {
                foreach (var vm in vc.VirtualMachines)
                {
                    // Templates are skipped, and VMs whose conversion returns null are left out of
                    // the collection.
                    if (vm.Template)
                        continue;

                    VMwareVirtualMachine vcVm = VMwareVirtualMachine.Convert(vm, false);

                    if (vcVm != null)
                        structure.VMCollection.Add(vcVm);
                }
            }

            Logger.Information.Trace5("ok : " + vc.Conn);

            return structure;
        }
    }
}
