/*
 * Converts one private VLAN map entry of a distributed switch into a private VLAN structure. The
 * structure is named from its primary and secondary VLAN IDs, and its type comes from the VMware
 * port type through a fixed mapping.
 */
using System;

using ZenvoNor.Provider.VM;
using VimApi;
using ZenvoNor.Model;
using VMwareNs = ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware {
    /// <summary>
    /// VMware 用プライベート VLAN 変換クラス。
    /// </summary>
    public class VMwarePrivateVlan : PrivateVlanStructure {
        private VMwarePrivateVlan(VMwareDVSPvlanMapEntry plan) {
            Model.Name = ConvertName(plan);
            Model.PrivateType = ConvertPV(VMwareEnum.ConvertToVmwareDistributedVirtualSwitchPvlanPortType(plan.pvlanType));
            Model.PrimaryId = plan.primaryVlanId;
            Model.SecondaryId = plan.secondaryVlanId;
        }
        private static string ConvertName(VMwareDVSPvlanMapEntry plan) {
            // Example: primary 100 and secondary 101 give "(100,101)".
            return string.Format("({0},{1})", plan.primaryVlanId, plan.secondaryVlanId);
        }
        /// <summary>
        /// Any port type other than community, isolated or promiscuous maps to None.
        /// </summary>
        private PrivateVlanType ConvertPV(VmwareDistributedVirtualSwitchPvlanPortType planType) {
            if (planType.Equals(VmwareDistributedVirtualSwitchPvlanPortType.community)) {
                return PrivateVlanType.Community;
            }
            if (planType.Equals(VmwareDistributedVirtualSwitchPvlanPortType.isolated)) {
                return PrivateVlanType.Isolated;
            }
            if (planType.Equals(VmwareDistributedVirtualSwitchPvlanPortType.promiscuous)) {
                return PrivateVlanType.Promiscuous;
            }
            return PrivateVlanType.None;
        }
        internal static VMwarePrivateVlan Convert(VMwareDVSPvlanMapEntry plan) {
            Logger.Information.Trace5("called : " + ConvertName(plan));
            return new VMwarePrivateVlan(plan);
        }
    }
}
