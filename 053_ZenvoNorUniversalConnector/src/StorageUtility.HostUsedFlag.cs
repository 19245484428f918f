// StorageUtility.SetHostUsedFlag, which 053's storage listings and the server's managed-status and shared-flag
// changes call; it stands in no file of the tree and is written from those callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal partial class StorageUtility
    {
        /// <summary>
        /// The elements of the list whose managed status is the one asked for (All: every element); a disk volume gets its
        /// extended parameter HostUsedFlag ("1" when a host's disk setting holds one of its partitions, else "0"), which the
        /// shell's show storage and the console's storage lists read.
        /// </summary>
        internal static TCollection SetHostUsedFlag<TModel, TCollection>(Transaction session, IEnumerable<TModel> models, ManagedStatus managedStatus)
            where TCollection : ICollection<TModel>, new()
        {
            TCollection result = new TCollection();
            HashSet<Guid> used = null;
            foreach (TModel model in models)
            {
                if (managedStatus == ManagedStatus.All || (ManagedStatus)((dynamic)model).ManagedStatus == managedStatus)
                {
                    DiskVolume volume = model as DiskVolume;
                    if (volume != null)
                    {
                        used = used ?? UsedDiskVolumeIds(session);
                        volume.ExtendedParameters["HostUsedFlag"] = used.Contains(volume.Identifier) ? "1" : "0";
                    }
                    result.Add(model);
                }
            }
            return result;
        }

        // The volumes of the partitions that hosts' disk settings hold (TBL_LogicalDiskRelation rows whose parent is a host).
        private static HashSet<Guid> UsedDiskVolumeIds(Transaction session)
        {
            HashSet<Guid> used = new HashSet<Guid>();
            Dao.DiskPartition partitions = session.GetDao<Dao.DiskPartition>();
            Dao.ServerDefinition hosts = session.GetDao<Dao.ServerDefinition>();
            foreach (LogicalDiskRelation relation in new List<LogicalDiskRelation>(session.GetDao<Dao.LogicalDiskRelation>().Enumerate()))
            {
                DiskPartition partition = partitions.Read(relation.DiskPartitionId);
                if (partition != null && hosts.Read(relation.ParentId) != null)
                {
                    used.Add(partition.DiskVolumeId);
                }
            }
            return used;
        }

        /// <summary>
        /// Sets the managed status of the elements (disk volumes or disk arrays) with the given identifiers.
        /// </summary>
        internal static void SetHostUsedFlag<TModel, TCollection>(Transaction session, ManagedStatus managedStatus, Guid[] targetIdentifier)
            where TModel : ModelBase
        {
            SetElements<TModel>(session, targetIdentifier, model => ((dynamic)model).ManagedStatus = managedStatus);
        }

        /// <summary>
        /// Sets the shared flag of the disk volumes with the given identifiers.
        /// </summary>
        internal static void SetHostUsedFlag<TModel, TCollection>(Transaction session, bool sharedFlag, Guid[] targetIdentifier)
            where TModel : ModelBase
        {
            SetElements<TModel>(session, targetIdentifier, model => ((dynamic)model).SharedFlag = sharedFlag);
        }

        private static void SetElements<TModel>(Transaction session, Guid[] targetIdentifier, Action<ModelBase> set)
            where TModel : ModelBase
        {
            if (targetIdentifier == null)
            {
                throw new ArgumentNullException("targetIdentifier");
            }
            ElementType type = (ElementType)Enum.Parse(typeof(ElementType), typeof(TModel).Name);
            Dao.BatchCollector dao = session.GetDao<Dao.BatchCollector>();
            foreach (Guid id in targetIdentifier)
            {
                ModelBase model = dao.GetTargetModel(id, type);
                if (model == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, id));
                }
                set(model);
                dao.UpdateTargetModel(model, type);
            }
        }
    }
}
