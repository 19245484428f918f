/*
 * Converts VMware datacenter and cluster inventory objects into datacenter structures of the
 * common model, and fills each structure with its converted distributed switches and host
 * machines. Both Convert overloads cache the result on the source object's StructureObject, so a
 * repeated call returns the first structure instead of building a second one. The switches are
 * converted first. The shared HostSystemCollectData is then reset with that same switch array
 * before any host is converted, so every host conversion that reads the collect data runs after
 * the reset. A cluster takes its switches from its parent datacenter when one is set, and uses an
 * empty array otherwise.
 */
using System;
using System.Text;

using ZenvoNor.Provider.VM;
using VimApi;
using ZenvoNor.Model;
using VMwareNs = ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware {
    /// <summary>
    /// VMware 用データセンター変換クラス。
    /// </summary>
    public class VMwareDatacenter : DatacenterStructure {
        /// <summary>
        /// Uuid and ElementId stay Guid.Empty and capacity stays zero. The serial number is a fixed
        /// literal, so every datacenter built here shares the same value.
        /// </summary>
        internal VMwareDatacenter(Datacenter dc){
            Model.Uuid = Guid.Empty;
            Model.Name = dc.Name;
            Model.Type = PhysicalGroupType.BasicDatacenter;
            Model.Capacity = 0;
            Model.ElementId= Guid.Empty;
            Model.ManagedStatus = ManagedStatus.NotManaged;
            Model.SerialNo = "vmware dc serial no";
            Model.SubstanceFlag = true;
        }
        /// <summary>
        /// Differs from the datacenter constructor only in its description, its serial literal and
        /// the "IsVMwareCluster" = "1" extended parameter. The Type stays BasicDatacenter, so that
        /// parameter is the only field here that tells a cluster apart.
        /// </summary>
        internal VMwareDatacenter(ClusterComputeResource ccr) {
            Model.Uuid = Guid.Empty;
            Model.Name = ccr.Name;
            Model.Description = ZenvoNor.Provider.VM.VMware.Resource.ClusterDescription;
            Model.Type = PhysicalGroupType.BasicDatacenter;
            Model.Capacity = 0;
            Model.ElementId= Guid.Empty;
            Model.ManagedStatus = ManagedStatus.NotManaged;
            Model.SerialNo = "vmware ccr serial no";
            Model.SubstanceFlag = true;
            Model.ExtendedParameters["IsVMwareCluster"] = "1";
        }
        /// <summary>
        /// <see cref="Datacenter"/> クラスを <see cref="VMwareDatacenter"/> クラスの
        /// インスタンスに変換。
        /// </summary>
        /// <param name="dc">変換対象のインスタンス。</param>
        /// <param name="isOnlyDCSwitch">データセンタの DvSwitch のみの場合は true 、その他は false を指定。</param>
        /// <param name="commonData">ホスト収集用データ。</param>
        /// <returns>VMware用クラスのテンプレートに変換したインスタンス。</returns>
        internal static VMwareDatacenter Convert( Datacenter dc, bool isOnlyDCSwitch, HostSystemCollectData commonData)
        {
            Logger.Information.Trace5("called : " + dc.Name);
            // A source that was already converted returns its cached structure, and no switches or
            // hosts are added a second time.
            if(dc.StructureObject != null) return (VMwareDatacenter)dc.StructureObject;
            VMwareDatacenter dc2 = new VMwareDatacenter(dc);
            // The cache is set before switches and hosts are converted, so any lookup of
            // dc.StructureObject during those conversions already finds this instance.
            dc.StructureObject = dc2;
           // Model Mapping
            foreach(DistributedVirtualSwitchBase dsp in dc.DvSwitchObjects){
                VMwareSwitch vdsp=VMwareSwitch.Convert(dsp);
                dc2.VirtualSwitchCollection.Add(vdsp);
            }
            // after convert -->
            commonData.ResetDvSwitches(dc.DvSwitchObjects);

            // Hosts are converted only after the collect data was reset with this datacenter's
            // switches.
            foreach(HostSystem host in dc.HostSystems){
                var vhs = VMwareHostMachine.Convert(host, isOnlyDCSwitch, commonData);
                dc2.VMServerMachineCollection.Add(vhs);
            }
            Logger.Information.Trace5("ok : " + dc.Name);
            return dc2;
        }
        /// <summary>
        /// <see cref="ClusterComputeResource"/> クラスを <see cref="VMwareDatacenter"/> クラスの
        /// インスタンスに変換。
        /// </summary>
        /// <param name="dc">変換対象のインスタンス。</param>
        /// <param name="isOnlyDCSwitch">データセンタの DvSwitch のみの場合は true 、その他は false を指定。</param>
        /// <param name="commonData">ホスト収集用データ。</param>
        /// <returns>VMware用クラスのテンプレートに変換したインスタンス。</returns>
        internal static VMwareDatacenter Convert( ClusterComputeResource ccr, bool isOnlyDCSwitch, HostSystemCollectData commonData)
        {
            Logger.Information.Trace5("called : " + ccr.Name);
            if(ccr.StructureObject != null) return (VMwareDatacenter)ccr.StructureObject;
            // A cluster with no parent datacenter adds no switches, and the collect data is reset
            // with an empty array.
            DistributedVirtualSwitchBase[] dvSwitchObjects = ccr.DatacenterObject != null ? ccr.DatacenterObject.DvSwitchObjects
                : new DistributedVirtualSwitchBase[]{};
            VMwareDatacenter dc2 = new VMwareDatacenter(ccr);
            // Cached before its children are converted, as in the datacenter overload.
            ccr.StructureObject = dc2;
           // Model Mapping
            foreach(DistributedVirtualSwitchBase dsp in dvSwitchObjects){
                VMwareSwitch vdsp=VMwareSwitch.Convert(dsp);
                dc2.VirtualSwitchCollection.Add(vdsp);
            }
            // after convert -->
            commonData.ResetDvSwitches(dvSwitchObjects);

            foreach(HostSystem host in ccr.HostSystems){
                var vhs = VMwareHostMachine.Convert(host, isOnlyDCSwitch, commonData);
                dc2.VMServerMachineCollection.Add(vhs);
            }
            Logger.Information.Trace5("ok : " + ccr.Name);
            return dc2;
        }
    }
}
