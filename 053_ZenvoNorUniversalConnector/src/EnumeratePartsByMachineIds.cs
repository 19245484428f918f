/*
 * Maps each requested machine ID to its parts, linking them through parts group relations. All
 * parts are loaded into a dictionary keyed by ID. Relations that target parts define each group's
 * members, and relations that target a requested machine link that machine to groups. The member
 * IDs are then resolved to parts objects. Disk array parts without an address are excluded, and
 * the rest get storage extended parameters.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    using Parts = ZenvoNor.Model.Parts;
    using Machine = ZenvoNor.Model.Machine;
    using PartsGroupRelation = ZenvoNor.Model.PartsGroupRelation;
    /// <summary>
    /// This class implements the behavior of the Enumerating the Partses by the Specified Machineid.
    /// </summary>
    class EnumeratePartsByMachineIds :
        OperationContract<Dictionary<Guid, List<Parts>>>
    {
        /// <summary>
        /// <para>Get the authority to perform this operation contract.</para>
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }
        /// <summary>
        /// The caller's list is kept by reference, not copied; each relation is tested against it
        /// with a linear Contains.
        /// </summary>
        private List<Guid> machineIds = new List<Guid>();
        public EnumeratePartsByMachineIds(List<Guid> machineIds)
            : base()
        {
            this.machineIds = machineIds;
        }
        /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override Dictionary<Guid, List<Parts>> InvokeImpl()
        {

            Dictionary<Guid, List<Parts>> dicPartList = new Dictionary<Guid, List<Parts>>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
                ZenvoNor.ConfigurationManagement.Dao.PartsGroupRelation partsGroupRelationDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PartsGroupRelation>();

                //エンティティ一覧を取得
                Dictionary<Guid, Parts> partsDictionary = new Dictionary<Guid, Parts>();
                foreach (Parts parts in partsDao.Enumerate())
                {
                    // Indexer assignment means a repeated identifier keeps the last parts object
                    // instead of throwing.
                    partsDictionary[parts.Identifier] = parts;
                }

                //関連一覧を取得
                List<PartsGroupRelation> relationlist = new List<PartsGroupRelation>(partsGroupRelationDao.Enumerate());
                Dictionary<Guid, List<Guid>> partsGroupIdDic = new Dictionary<Guid, List<Guid>>();
                // A relation whose TargetId is a known parts ID counts as group membership. Each
                // group maps to its parts IDs in relation order, and duplicate relations are kept.
                foreach(PartsGroupRelation rel in relationlist) {
                    if(partsDictionary.ContainsKey(rel.TargetId)) {
                        if (partsGroupIdDic.ContainsKey(rel.PartsGroupId))
                        {
                            partsGroupIdDic[rel.PartsGroupId].Add(rel.TargetId);
                        }
                        else
                        {
                            partsGroupIdDic[rel.PartsGroupId] = new List<Guid>() { rel.TargetId };
                        }
                    }
                }

                Dictionary<Guid, List<Guid>> machinePartsIdsDic = new Dictionary<Guid, List<Guid>>();
                foreach (PartsGroupRelation rel in relationlist)
                {
                    // This second pass over the same relations handles relations whose target is a
                    // requested machine, linking that machine to the relation's group.
                    if (machineIds.Contains(rel.TargetId))
                    {
                        List<Guid> groupPartsIds;
                        if (!partsGroupIdDic.TryGetValue(rel.PartsGroupId, out groupPartsIds))
                        {
                            continue;
                        }
                        if (machinePartsIdsDic.ContainsKey(rel.TargetId))
                        {
                            // A group with no parts among its relations is skipped above.
                            machinePartsIdsDic[rel.TargetId].AddRange(groupPartsIds);
                        }
                        else {
                            // Copies the group's list, so a later AddRange for this machine does
                            // not alter the list shared with other machines. For example, machine
                            // M in groups G1 {p1,p2} and G2 {p3} ends with [p1,p2,p3].
                            machinePartsIdsDic[rel.TargetId] = new List<Guid>(groupPartsIds);
                        }
                    }
                }

                foreach (Guid machineId in machinePartsIdsDic.Keys)
                {
                    foreach (Guid partsId in machinePartsIdsDic[machineId]) {
                        if (partsDictionary.ContainsKey(partsId))
                        {
                            Parts parts = partsDictionary[partsId];

                            // Disk array parts with a null or empty Address are left out of every
                            // machine's list.
                            if (parts.Type == PartsType.DiskArrayParts && !string.IsNullOrEmpty(parts.Address) == false)
                            {
                                continue;
                            }
                            if (parts.Type == PartsType.DiskArrayParts)
                            {
                                // This mutates the shared parts object from partsDictionary. A
                                // disk array part reached by several machines is processed once
                                // per occurrence, and every list holds the same object.
                                MachineUtility.CollectStorageExtendedParameter(session, parts);
                            }
                            if (dicPartList.ContainsKey(machineId))
                            {
                                dicPartList[machineId].Add(parts);
                            }
                            else
                            {
                                dicPartList.Add(machineId, new List<Parts>() { parts });
                            }
                        }
                    }
                }
            }
            // Requested machines with no resolved parts have no key at all in the result, rather
            // than an empty list.
            return dicPartList;
        }
    }
}
