/*
 * Static helpers for a distributed switch's private VLAN map: a check for whether the switch
 * config holds any entries, lookups over an entry array, and builders for add, edit and remove
 * specs. Lookups compare pvlanType against VMwareEnum.ToString of the requested enum, and the
 * builders write that same string form, so both sides use one format. Each builder creates a fresh
 * entry rather than returning the one passed in.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// The class represents a PvlanMapEntry.
    /// </summary>
    internal class VMwareDVSPvlanMapEntryObject
    {
        /// <summary>
        /// True when Config is not a VMwareDVSConfigInfo (a null Config included) or its
        /// pvlanConfig array is null or empty; dvSwitch itself must not be null.
        /// </summary>
        internal static bool IsNullOrEmpty(DistributedVirtualSwitchBase dvSwitch)
        {
            VMwareDVSConfigInfo config = dvSwitch.Config as VMwareDVSConfigInfo;
            if (config == null || config.pvlanConfig == null || config.pvlanConfig.Length == 0 )
                return true;
            return false;
        }

        /// <summary>
        /// Returns the first entry whose primary and secondary ids both match, or null when none
        /// does; Array.Find rejects a null entries array.
        /// </summary>
        internal static VMwareDVSPvlanMapEntry FindById(VMwareDVSPvlanMapEntry[] entries,
                                                       int primaryId, int secondaryId)
        {
            return Array.Find<VMwareDVSPvlanMapEntry>(entries,
                                            delegate(VMwareDVSPvlanMapEntry target)
                                            {
                                                return target.primaryVlanId == primaryId && target.secondaryVlanId == secondaryId;
                                            });
        }

        /// <summary>
        /// Returns every entry with this primary id, in array order, or an empty array; e.g.
        /// entries (100,100), (100,101), (200,201) with primaryId 100 give the first two.
        /// </summary>
        internal static VMwareDVSPvlanMapEntry[] FindAllById(VMwareDVSPvlanMapEntry[] entries, int primaryId)
        {
            return Array.FindAll<VMwareDVSPvlanMapEntry>(entries,
                                            delegate(VMwareDVSPvlanMapEntry target)
                                            {
                                                return target.primaryVlanId == primaryId;
                                            });
        }

        /// <summary>
        /// Keyed on the secondary id only, so matches under different primaries are all returned.
        /// </summary>
        internal static VMwareDVSPvlanMapEntry[] FindAllBySecondaryId(VMwareDVSPvlanMapEntry[] entries, int secondaryId)
        {
            return Array.FindAll<VMwareDVSPvlanMapEntry>(entries,
                                            delegate(VMwareDVSPvlanMapEntry target)
                                            {
                                                return target.secondaryVlanId == secondaryId;
                                            });
        }

        /// <summary>
        /// Only the earliest entry in the array is returned when several secondaries under the
        /// primary share the type.
        /// </summary>
        internal static VMwareDVSPvlanMapEntry FindByType(VMwareDVSPvlanMapEntry[] entries,
                                                         int primaryId,
                                                         VmwareDistributedVirtualSwitchPvlanPortType type)
        {
            return Array.Find<VMwareDVSPvlanMapEntry>(entries,
                                             delegate(VMwareDVSPvlanMapEntry target)
                                             {
                                                 return target.primaryVlanId == primaryId
                                                         && target.pvlanType == VMwareEnum.ToString(type);
                                             });
        }

        /// <summary>
        /// Matches all three fields, so it finds an exact entry rather than any entry with the same
        /// pair of ids.
        /// </summary>
        internal static VMwareDVSPvlanMapEntry FindByIdAndType(VMwareDVSPvlanMapEntry[] entries,
                                                              int primaryId, int secondaryId,
                                                              VmwareDistributedVirtualSwitchPvlanPortType type)
        {
            return Array.Find<VMwareDVSPvlanMapEntry>(entries,
                                             delegate(VMwareDVSPvlanMapEntry target)
                                             {
                                                 return target.primaryVlanId == primaryId
                                                         && target.secondaryVlanId == secondaryId
                                                         && target.pvlanType == VMwareEnum.ToString(type);
                                             });
        }

        /// <summary>
        /// Returns null when either id is outside 1..4094; e.g. (100, 4095) gives null, (100, 4094)
        /// gives a spec. The type is not checked against the ids.
        /// </summary>
        internal static VMwareDVSPvlanConfigSpec CreateAddConfigSpec(int primaryVlanId, int secondaryVlanId,
                                                                    VmwareDistributedVirtualSwitchPvlanPortType type)
        {
            if (!IsValidVlanId(primaryVlanId))
                return null;

            if (!IsValidVlanId(secondaryVlanId))
                return null;

            VMwareDVSPvlanConfigSpec spec = new VMwareDVSPvlanConfigSpec();
            spec.operation = VMwareEnum.ToString(ConfigSpecOperation.add);
            spec.pvlanEntry = new VMwareDVSPvlanMapEntry();
            spec.pvlanEntry.primaryVlanId = primaryVlanId;
            spec.pvlanEntry.secondaryVlanId = secondaryVlanId;
            spec.pvlanEntry.pvlanType = VMwareEnum.ToString(type);
            return spec;
        }

        /// <summary>
        /// Returns null when the entry already has the requested type, so no edit is sent for an
        /// unchanged entry; otherwise it keeps the ids and sets the new type, leaving the passed
        /// entry unmodified.
        /// </summary>
        internal static VMwareDVSPvlanConfigSpec CreateEditConfigSpec(VMwareDVSPvlanMapEntry entry,
                                                                      VmwareDistributedVirtualSwitchPvlanPortType type)
        {
            if (VMwareEnum.ConvertToVmwareDistributedVirtualSwitchPvlanPortType(
                                                  entry.pvlanType).Equals(type))
                return null;
            VMwareDVSPvlanConfigSpec spec = new VMwareDVSPvlanConfigSpec();
            spec.operation = VMwareEnum.ToString(ConfigSpecOperation.edit);
            spec.pvlanEntry = new VMwareDVSPvlanMapEntry();
            spec.pvlanEntry.primaryVlanId = entry.primaryVlanId;
            spec.pvlanEntry.secondaryVlanId = entry.secondaryVlanId;
            spec.pvlanEntry.pvlanType = VMwareEnum.ToString(type);
            return spec;
        }

        /// <summary>
        /// The existing type string is copied as it stands.
        /// </summary>
        internal static VMwareDVSPvlanConfigSpec CreateRemoveConfigSpec(VMwareDVSPvlanMapEntry entry)
        {
            VMwareDVSPvlanConfigSpec spec = new VMwareDVSPvlanConfigSpec();
            spec.operation = VMwareEnum.ToString(ConfigSpecOperation.remove);
            spec.pvlanEntry = new VMwareDVSPvlanMapEntry();
            spec.pvlanEntry.primaryVlanId = entry.primaryVlanId;
            spec.pvlanEntry.secondaryVlanId = entry.secondaryVlanId;
            spec.pvlanEntry.pvlanType = entry.pvlanType;
            return spec;
        }

        /// <summary>
        /// Accepts 1 through 4094 inclusive; 0, 4095 and anything beyond are rejected.
        /// </summary>
        internal static bool IsValidVlanId(int id)
        {
            return (0 < id && id < 4095);
        }
    }
}
