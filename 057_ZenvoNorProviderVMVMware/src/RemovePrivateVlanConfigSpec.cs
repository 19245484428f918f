/*
 * Removes one private VLAN map entry from a distributed virtual switch. GetTargetModel loads the
 * stored private VLAN record by the profile's target id. GetTargetObject then finds the matching
 * switch entry by its primary and secondary ID. CheckTargetObject throws OperationException if
 * that entry is missing, if it is promiscuous and other entries share its primary ID, or if a
 * portgroup still uses its secondary ID. CreateTask sends a switch reconfigure with a single
 * remove spec. Each step reads fields filled by the one before it, so they must run in that order.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System.Collections.Generic;
    using System.Linq;

    using Model = ZenvoNor.Model;
    using VimApi = global::VimApi;

    internal class RemovePrivateVlanConfigSpec : PrivateVlanConfigSpec
    {
        internal RemovePrivateVlanConfigSpec(Model.NetworkProfile profile,
                                             DistributedVirtualSwitchBase dvSwitch,
                                             DistributedVirtualPortgroup[] dvPortgroups)
            : base(profile, dvSwitch, dvPortgroups)
        {
        }

        protected override void PrintProfileImpl()
        {
            Logger.Out.Trace1("dvSwitch[{0}] TargetId[{1}]",
                              this.dvSwitch.Name,
                              this.profile.TargetGuid);
        }

        internal override void GetTargetModel()
        {
            // Fills targetModel, whose PrimaryId and SecondaryId are needed by GetTargetObject and
            // by the error messages.
            this.targetModel = DbUtil.ReadPrivateVlan(this.profile.TargetGuid);
        }

        internal override void GetTargetObject()
        {
            base.GetTargetObject();

            // Searches pVlanEntries after the base step, and pVlanEntry stays null when no entry
            // has both IDs.
            this.pVlanEntry = VMwareDVSPvlanMapEntryObject.FindById(this.pVlanEntries,
                                                                    this.targetModel.PrimaryId,
                                                                    this.targetModel.SecondaryId);
        }

        internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
        {
            if (this.pVlanEntry == null)
            {
                var message = string.Format(Resource.PrivateVlanNotFound,
                                            this.targetModel.PrimaryId,
                                            this.targetModel.SecondaryId);
                throw new OperationException(message);
            }

            // A promiscuous entry may be removed only when it is the sole entry under its primary
            // ID; for example, promiscuous 100/100 plus isolated 100/101 gives a count of 2 and
            // blocks the removal.
            if (this.pVlanEntry.pvlanType == VMwareEnum.ToString(VmwareDistributedVirtualSwitchPvlanPortType.promiscuous)
             && VMwareDVSPvlanMapEntryObject.FindAllById(this.pVlanEntries, this.pVlanEntry.primaryVlanId).Count() != 1)
            {
                throw new OperationException(Resource.ExistAnotherPrivateVlanSetting);
            }

            foreach (var pg in this.dvPortgroups)
            {
                // Portgroups without a VLAN ID cannot use the entry, so they are not checked.
                if (pg.IsEmptyVlanId == true)
                {
                    continue;
                }

                var port = pg.Config.defaultPortConfig as VimApi.VMwareDVSPortSetting;
                var pVlanSpec = port.vlan as VimApi.VmwareDistributedVirtualSwitchPvlanSpec;

                // The portgroup's pvlanId is compared with the entry's secondary ID, and any match
                // stops the removal at the first portgroup found.
                if (pVlanSpec != null && this.pVlanEntry.secondaryVlanId == pVlanSpec.pvlanId)
                {
                    var format = Resource.DvPortgroupUsedPVlan;
                    var message = string.Format(format,
                                                 pg.Name,
                                                 this.pVlanEntry.primaryVlanId,
                                                 this.pVlanEntry.secondaryVlanId);
                    throw new OperationException(message);
                }
            }

            return true;
        }

        internal override Task CreateTask()
        {
            var configSpecs = new List<VimApi.VMwareDVSPvlanConfigSpec>();

            var configSpec = VMwareDVSPvlanMapEntryObject.CreateRemoveConfigSpec(this.pVlanEntry);

            if (configSpec != null)
            {
                configSpecs.Add(configSpec);
            }

            // When no remove spec could be built, no reconfigure is sent and null is returned
            // instead of a task.
            if (configSpecs.Count == 0)
            {
                return null;
            }

            var spec = new VimApi.VMwareDVSConfigSpec();
            // The configVersion comes from a fresh read of the switch config, so the reconfigure
            // carries the switch's current version.
            spec.configVersion = this.dvSwitch.RefreshConfig().configVersion;
            spec.pvlanConfigSpec = configSpecs.ToArray();
            return this.dvSwitch.ReconfigureDvs(spec);
        }

        public override string ToString()
        {
            return Resource.RemovePrivateVlan;
        }
    }
}
