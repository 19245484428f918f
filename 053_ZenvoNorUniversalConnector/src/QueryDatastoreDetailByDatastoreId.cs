using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation class to get information about the specified datastore.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Class name: QueryDatastoreDetailByDatastoreId.
    /// </para>
    /// <para>
    /// Obtains The information of the datastore specified in the parameters.
    /// </para>
    /// <para>
    /// Prescribes the argument of the business logic side.
    /// </para>
    /// </remarks>
    /// <special_notice>
    /// </special_notice>
    internal class QueryDatastoreDetailByDatastoreId : OperationContract<DatastoreDetail>
    {
        /// <summary>
        /// Definition of parameter key to be used in GUI.
        /// </summary>
        private const string datastoreIdKey = "datastoreIdKey";

        /// <summary>
        /// This operation available authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// Create the instance of QueryDatastoreDetailByDatastoreId.
        /// </summary>
        /// <param name="datastoreId">Unique ID of the datastore to query.</param>
        public QueryDatastoreDetailByDatastoreId(Guid datastoreId)
        {
            ParameterList[datastoreIdKey] = datastoreId;
        }

        /// <summary>
        /// Get detailed information of the target data store.
        /// </summary>
        /// <returns>Detailed information of the target data store.</returns>
        protected override DatastoreDetail InvokeImpl()
        {
            // The cast assumes the constructor stored a Guid under this key.
            Guid datastoreId = (Guid)ParameterList[datastoreIdKey];
            DatastoreDetail detail = new DatastoreDetail();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                //Check the existence of the disk-partition at first.
                ConfigurationManagement.Dao.DiskPartition dao =
                    transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                DiskPartition partition = dao.Read(datastoreId);
                // Partitions without the VMDatastore flag are reported as not found, just as a
                // missing record is.
                if (partition == null || (partition.Type & DiskType.VMDatastore) != DiskType.VMDatastore)
                    throw new ArgumentException(
                        string.Format(
                            Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Datastore"));

                DatastoreSetting ds = new DatastoreSetting();
                ds.Name = partition.Name;
                ds.DiskPartition = partition;

                //Calculate TotalTemplateCount
                detail = StorageUtility.ConvertDatastoreDetail(transaction, ds);
                // This overwrites whatever template count ConvertDatastoreDetail set, using the
                // templates counted from the database for this partition.
                detail.NumTemplateCount = StorageUtility.GetTemplate(transaction, partition).Count;
            }
            return detail;
        }
    }
}
