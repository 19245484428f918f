using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// The query operation of the 'Datastore detailed information' screen for us.
    /// </summary>
    /// <special_notice>
    /// </special_notice>
    internal class QueryDatastoreDetail : OperationContract<DatastoreDetail>
    {
        /// <summary>
        /// The datastore ID travels in ParameterList under this key; the manager ID is kept in a
        /// field instead.
        /// </summary>
        private const string datastoreIdParamKey = "datastoreId";

        private Guid vmsMachineId;
        /// <summary>
        /// This operation available authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// Create the instance of QueryDatatoreDetail.
        /// </summary>
        /// <param name="vmsMachineId">Unique ID of the virtual infrastructure manager
        /// to query.</param>
        /// <param name="datastoreId">Unique ID of the datastore to query.</param>
        public QueryDatastoreDetail(Guid vmsMachineId, Guid datastoreId)
        {
            ParameterList[datastoreIdParamKey] = datastoreId;
            this.vmsMachineId = vmsMachineId;
        }

        /// <summary>
        /// Acquire the detailed information of the datastore that has an ID of a operational condition
        /// and is designated with setting 'Datastore detailed information' of the client. 
        /// </summary>
        protected override DatastoreDetail InvokeImpl()
        {
            // The cast assumes the constructor stored a Guid under this key.
            Guid datastoreId = (Guid)ParameterList[datastoreIdParamKey];
            DatastoreDetail detail = new DatastoreDetail();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.DiskPartition dao =
                    transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                // The returned DAO is discarded; this call has no use visible here.
                transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                // Only partitions carrying the VMDatastore flag count as datastores; any other
                // partition type is reported as not found.
                DiskPartition partition = dao.Read(datastoreId);
                if (partition == null || (partition.Type & DiskType.VMDatastore) != DiskType.VMDatastore)
                    throw new ArgumentException(
                        string.Format(
                            Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Datastore"));

                DatastoreSetting ds = new DatastoreSetting();
                ds.Name = partition.Name;
                ds.DiskPartition = partition;

                //Calculate TotalTemplateCount
                detail = StorageUtility.ConvertDatastoreDetail(transaction, ds);

                // Guid.Empty means the caller wants only the stored configuration data, with no
                // live capacity lookup.
                if ((vmsMachineId == Guid.Empty))
                {
                    // End if it doesn't make device information.
                    return detail;
                }

                Machine vms = machineDao.Read(vmsMachineId);
                if (vms == null)
                {
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound));
                }

                // HasFlag accepts any machine whose type includes VirtualMachineManager, even when
                // other flags are set as well.
                if (!vms.Type.HasFlag(MachineType.VirtualMachineManager))
                {
                    throw new ArgumentException(
                        string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vms.Name));
                }

                List<Machine> machineList = new List<Machine>();
                machineList.Add(vms);
                MachineSummaryScope scope = MachineSummaryScope.Storage;

                // Obtain it from actual equipment when the datastore information is not acquired from the device information.
                IGetMachineSummary[] operations = OperationFactory.GetMachineSummary(machineList, scope);
                // A manager that supports no storage summary provider is rejected rather than
                // treated as having no data.
                if (operations == null || operations.Length == 0)
                {
                    Logger.DebugLogging(DLevel.Debug, "operations == null");
                    throw new ArgumentException(string.Format(Resource.ExecuteExceptionNotUsed));
                }

                MachineSummary targetMachineSummary = null;

                // Provider Operation.
                foreach (IGetMachineSummary operation in operations)
                {
                    // Each provider runs in turn, and the first failure is rethrown, which ends
                    // the whole query.
                    operation.Invoke();

                    if (operation.Exception != null)
                    {
                        throw operation.Exception;
                    }

                    if (operation.MachineSummary != null)
                    {
                        // Only the first entry of each summary is used. A later operation that
                        // returns a summary overwrites the one taken from an earlier operation.
                        foreach (KeyValuePair<Guid, MachineSummary> kvp in operation.MachineSummary)
                        {
                            targetMachineSummary = kvp.Value;
                            break;
                        }
                    }
                }

                if (targetMachineSummary == null)
                {
                    // Return device information without storage information if it is not acquirable from the actual equipment.
                    return detail;
                }


                // Set the detailed information
                foreach (Storage storage in targetMachineSummary.Storages)
                {
                    // Storages are matched to the partition by name, so only the first storage
                    // with an equal name supplies the live values.
                    if (storage.Name != partition.Name)
                        continue;

                    detail.Location = storage.Location;
                    detail.NumTemplateCount = storage.NumTotalTemplates;
                    detail.VMCount = storage.VMCount;
                    detail.Datastore.Size = storage.Size;
                    // Usage is truncated to int by the cast, so a fractional part is dropped.
                    detail.Datastore.Usage = (int)storage.Usage;
                    break;
                }
            }
            return detail;
        }
    }
}
