/*
 * Lists every machine attached to one disk volume, plus a placeholder entry for each related
 * server definition whose machine is not already listed. It first reads the volume's disk
 * controllers and their parts. Each machine's details then get an "HBAAddress" value built from
 * the controllers or parts that the machine shares with the volume. Next, server definitions are
 * gathered in three ways: those linked directly to the volume, those in restriction groups on the
 * volume, and those in the parent groups of scaling-up, pool and carry-over groups. These are
 * deduplicated by machine ID and by definition ID. All reads share one transaction.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using DiskController = ZenvoNor.Model.DiskController;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using LogicalDiskRelation = ZenvoNor.Model.LogicalDiskRelation;
using Machine = ZenvoNor.Model.Machine;
using Parts = ZenvoNor.Model.Parts;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using MachineDetail = ZenvoNor.Model.MachineDetail;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// <para>Implements the behavior of Enumerating Machine Details from the Specified DiskVolumeId.</para>
    /// </summary>
    class EnumerateMachineDetailByDiskVolumeId
        : OperationContract<IEnumerable<MachineDetail>>
    {
        /// <summary>
        /// The constructor stores the volume ID under this key and InvokeImpl reads it back, so
        /// both sides must use this same string.
        /// </summary>
        private const string diskvolumeIdParamKey = "diskVolumeId";

        /// <summary>
        /// <para>Get the authority to perform this operation contract.</para>
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateMachineDetailByDiskVolumeId(Guid diskVolumeId)
            : base()
        {
            // Stored boxed in ParameterList; InvokeImpl unboxes it with a direct (Guid) cast, so
            // the value under this key must remain a Guid.
            this.ParameterList[diskvolumeIdParamKey] = diskVolumeId;
        }
        /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override IEnumerable<MachineDetail> InvokeImpl()
        {
            Guid diskvolumeId = (Guid)this.ParameterList[diskvolumeIdParamKey];
            List<MachineDetail> ret = new List<MachineDetail>();

            // Every DAO below is obtained from this single transaction, and all reads must happen
            // before the using block disposes it.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.DiskVolume diskvolumeDao = session.GetDao<Dao.DiskVolume>();
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                Dao.Parts partsDao = session.GetDao<Dao.Parts>();
                Dao.ServerDefinition serverdefinitionDao = session.GetDao<Dao.ServerDefinition>();
                Dao.ServerGroup serverGroupDao = session.GetDao<Dao.ServerGroup>();
                Dao.DiskPartition diskPartitionDao = session.GetDao<Dao.DiskPartition>();
                Dao.LogicalDiskRelation logicalDiskRelationDao = session.GetDao<Dao.LogicalDiskRelation>();
                Dao.DiskController diskControllerDao = session.GetDao<Dao.DiskController>();

                List<Guid> machineIds = new List<Guid>();
                List<ServerDefinition> serverDefinitionList = new List<ServerDefinition>();
                DiskVolume diskVolume = diskvolumeDao.Read(diskvolumeId);
                // An unknown volume ID ends the operation with ArgumentException before any
                // controller, machine or group lookups run.
                if (diskVolume == null)
                {
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "diskvolume"));
                }
                // These two lists are filled once and then only used as membership filters.
                // Controller IDs are used for SAN volumes, and parts IDs are used for every other
                // volume type.
                List<Guid> diskContollerPartsIds = new List<Guid>();
                List<Guid> diskContollerIds = new List<Guid>();

                foreach (DiskController diskController in diskControllerDao.Enumerate(diskVolume))
                {
                    diskContollerIds.Add(diskController.Identifier);
                    foreach (Parts parts in partsDao.Enumerate(diskController))
                    {
                        // Keeps each parts ID once even when several controllers of the volume
                        // report the same parts; each check is a linear scan of the list.
                        if (!diskContollerPartsIds.Contains(parts.Identifier))
                        {
                            diskContollerPartsIds.Add(parts.Identifier);
                        }
                    }
                }

                // Only machines related to the volume are turned into MachineDetail objects by
                // MachineUtility; server-definition-only entries are added later.
                IEnumerable<MachineDetail> machineDetailList = MachineUtility.CollectMachineDetail(session, machineDao.Enumerate(diskVolume));
                foreach (MachineDetail machineDetail in machineDetailList)
                {
                    // Details without a Machine are dropped here, so they are neither returned nor
                    // recorded in machineIds.
                    if (machineDetail.Machine != null)
                    {
                        // For SAN volumes, the address lists the names of the machine's HBA
                        // controllers that are also controllers of the volume. Other volume types
                        // use the addresses of the machine's disk array parts instead.
                        if (diskVolume.Type == DiskVolumeType.StorageSan)
                        {
                            string hbaAddress = "";
                            foreach (DiskController controller in diskControllerDao.Enumerate(machineDetail.Machine, PartsType.Hba))
                            {
                                if (diskContollerIds.Contains(controller.Identifier))
                                {
                                    // The separator goes only between entries: matching
                                    // controllers named "h0" and "h1" give "h0, h1", and no match
                                    // leaves an empty string.
                                    if (!string.IsNullOrEmpty(hbaAddress))
                                    {
                                        hbaAddress += ", ";
                                    }
                                    hbaAddress += controller.Name;
                                }
                            }
                            // Set for every SAN machine, even when no controller matched and the
                            // value is empty.
                            machineDetail.ExtendedParameters["HBAAddress"] = hbaAddress;
                        }
                        else
                        {
                            string hbaAddress = string.Empty;
                            foreach (Parts parts in partsDao.Enumerate(machineDetail.Machine, PartsType.DiskArrayParts))
                            {
                                // Disk array parts whose Address is null or empty are skipped
                                // before the membership test, so they never contribute to the
                                // address.
                                if (parts.Type == PartsType.DiskArrayParts && !string.IsNullOrEmpty(parts.Address) == false)
                                {
                                    continue;
                                }
                                if (diskContollerPartsIds.Contains(parts.Identifier))
                                {
                                    if (!string.IsNullOrEmpty(hbaAddress))
                                    {
                                        hbaAddress += ", ";
                                    }
                                    // A matching part contributes "ExpandedAddress/Address" when
                                    // ExpandedAddress is non-empty, else just Address. For
                                    // example, ExpandedAddress "e1" with Address "a1" gives
                                    // "e1/a1", while Address "a1" alone gives "a1".
                                    string features = (string.IsNullOrEmpty(parts.ExpandedAddress) == true) ? "" : parts.ExpandedAddress;
                                    string mce = (string.IsNullOrEmpty(parts.Address) == true) ? "" : parts.Address;
                                    if (!string.IsNullOrEmpty(features))
                                    {
                                        hbaAddress += features + "/" + mce;
                                    }
                                    else
                                    {
                                        hbaAddress += mce;
                                    }
                                }
                            }
                            machineDetail.ExtendedParameters["HBAAddress"] = hbaAddress;
                        }

                        ret.Add(machineDetail);
                        // Recording the machine ID lets addMachineDetail skip any server
                        // definition whose MachineId already has a full entry in ret.
                        machineIds.Add(machineDetail.Machine.Identifier);
                    }
                }

                // Holds the IDs of server definitions already added, so a definition reached both
                // directly and through a group produces only one placeholder.
                HashSet<Guid> hostIdHash = new HashSet<Guid>();

                foreach (ServerDefinition serverdefinition in serverdefinitionDao.Enumerate(diskVolume))
                {
                    addMachineDetail(machineIds, hostIdHash, ret, serverdefinition);
                }

                foreach (ServerGroup servergroup in serverGroupDao.Enumerate(diskVolume))
                {
                    // For a restriction group, every server definition in the group is considered;
                    // group types not listed in either branch are ignored.
                    if (servergroup.Type == ServerGroupType.RestrictionGroup)
                    {
                        foreach (ServerDefinition serverdefinition in serverdefinitionDao.Enumerate(servergroup))
                        {
                            addMachineDetail(machineIds, hostIdHash, ret, serverdefinition);
                        }
                    }
                    else if (servergroup.Type == ServerGroupType.ScalingUpGroup
                        || servergroup.Type == ServerGroupType.PoolGroup
                        || servergroup.Type == ServerGroupType.CarryOverGroup)
                    {
                        // For these group types, definitions are enumerated from the parent group,
                        // not from the group linked to the volume.
                        ServerGroup ownerGroup = serverGroupDao.Read(servergroup.ParentGroupId);
                        foreach (ServerDefinition serverdefinition in serverdefinitionDao.Enumerate(ownerGroup))
                        {
                            Guid runningGroupId = serverdefinition.RunningGroupId;

                            // A definition with an empty RunningGroupId is kept. A definition
                            // running in a different group is skipped, so only definitions running
                            // in this group or in no group are added.
                            if (!runningGroupId.Equals(Guid.Empty))
                            {
                                if (!serverdefinition.RunningGroupId.Equals(servergroup.Identifier))
                                {
                                    continue;
                                }
                            }

                            addMachineDetail(machineIds, hostIdHash, ret, serverdefinition);
                        }
                    }

                }
            }

            // Machine-backed details come first in ret, followed by placeholders in the order
            // their definitions were enumerated.
            return ret;
        }

        /// <summary>
        /// Builds a placeholder MachineDetail with no Machine, carrying the definition's owner and
        /// running group IDs, host name, and its ID as a string under "ServerDefinitionIdentifier".
        /// It returns without adding if the definition's MachineId is already in machineIdList or
        /// its ID is already in hostIdHash.
        /// </summary>
        private void addMachineDetail(List<Guid> machineIdList, HashSet<Guid> hostIdHash, List<MachineDetail> machineDetailList, ServerDefinition host)
        {
            if (machineIdList.Contains(host.MachineId))
            {
                return;
            }

            if (hostIdHash.Contains(host.Identifier))
            {
                return;
            }

            MachineDetail machinedetail = new MachineDetail();
            machinedetail.OwnerGroupId = host.OwnerGroupId;
            machinedetail.ServerGroupId = host.RunningGroupId;
            machinedetail.HostName = host.HostName;

            machinedetail.ExtendedParameters.Add("ServerDefinitionIdentifier", host.Identifier.ToString());

            machineDetailList.Add(machinedetail);
            // Recording the ID after adding makes any later call for the same definition return at
            // the second check above.
            hostIdHash.Add(host.Identifier);
        }
    }
}
