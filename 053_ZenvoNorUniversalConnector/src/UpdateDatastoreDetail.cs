using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Datastore detailed information update operation class.
    /// </summary>
    /// <special_notice>
    /// </special_notice>
    internal class UpdateDatastoreDetail : OperationContract<object>
    {
        /// <summary>
        /// Definition of parameter key to be used in GUI.
        /// </summary>
        private const string datastoreParamKey = "datastore";

        /// <summary>
        /// This operation available authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// Whether the event log is save or not.
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Create the instance of UpdateDatastoreDetail.
        /// </summary>
        /// <param name="datastore">Datastore detailed information.</param>
        public UpdateDatastoreDetail(DatastoreDetail datastore)
        {
            ParameterList[datastoreParamKey] = datastore;
        }

        /// <summary>
        /// Updates the detailed information of the specified datastore collectively.
        /// </summary>
        /// <returns>Always null.</returns>
        protected override object InvokeImpl()
        {

            // The "as" cast yields null for a wrong type, and the dereference below would then
            // throw NullReferenceException.
            DatastoreDetail updateDatastore = ParameterList[datastoreParamKey] as DatastoreDetail;
            String target = string.Empty;
            // Lock the update target resource.
            ZenvoNor.Model.Reservation[] locks = null;

            // This process-wide lock serialises this update with other code that locks the same
            // type. Resource reservations add a per-record lock on top of it.
            lock (typeof(UniversalConnectorServer))
            {
                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.DiskPartition dao =
                            transaction.GetDao<ConfigurationManagement.Dao.DiskPartition>();
                        ConfigurationManagement.Dao.Tag tag = transaction.GetDao<ConfigurationManagement.Dao.Tag>();
                        DiskPartition partition = dao.Read(updateDatastore.Datastore.Identifier);
                        if (partition == null ||
                            (partition.Type & DiskType.VMDatastore) != DiskType.VMDatastore)
                        {
                            throw new ArgumentException(
                                string.Format(Culture,
                                    Resource.ArgumentExceptionMessageSpecifyNotUsed, "datastore"));
                        }

                        // Lock Resource
                        locks = LockResource(partition.Identifier);

                        DiskPartition updatetargetpartition = dao.Read(updateDatastore.Datastore.Identifier);
                        if (updatetargetpartition == null)
                        {
                            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "datastore"));
                        }

                        if (updatetargetpartition.Name != null)
                        {
                            target = updatetargetpartition.Name;
                        }

                        // Existing tags are always deleted first, so an empty Tag value clears
                        // every tag on the datastore.
                        tag.Delete(updatetargetpartition.Identifier);

                        // The tag is generated.
                        // Create a tag if there is an entry in the tag property.
                        // If there is no place, the existing tags are deleted.
                        if (!string.IsNullOrEmpty(updateDatastore.Tag))
                        {
                            IEnumerable<Tag> tags = Tag.CreateFromKeywords(updateDatastore.Tag, 
                                    updatetargetpartition.Identifier, ElementType.DatastoreSetting);
                            foreach (Tag tagdata in tags)
                            {
                                tag.Create(tagdata);
                            }
                        }

                        // Only DesiredMax, Capacity and DefaultDirectory are copied from the
                        // input, and every other field keeps its stored value.
                        if (updatetargetpartition.DesiredMax != updateDatastore.Datastore.DesiredMax)
                        {
                            updatetargetpartition.DesiredMax = updateDatastore.Datastore.DesiredMax;
                        }

                        if (updatetargetpartition.Capacity != updateDatastore.Datastore.Capacity)
                        {
                            updatetargetpartition.Capacity = updateDatastore.Datastore.Capacity;
                        }

                        if(updatetargetpartition.DefaultDirectory != updateDatastore.Datastore.DefaultDirectory)
                        {
                            updatetargetpartition.DefaultDirectory = updateDatastore.Datastore.DefaultDirectory;
                        }

                        //Updates the detailed information of the datastore specified.
                        dao.Update(updatetargetpartition);

                        // Commit comes before UnlockResource in the finally block, so changes are
                        // saved while the reservation is still held. An exception skips the commit
                        // but still releases the locks.
                        transaction.Commit();
                    }
                }
                finally
                {
                    UnlockResource(locks);
                }
            }

            // The event is logged outside the lock and only after a successful commit. The target
            // name is empty when the partition has no name.
            InformationLog(EventHistoryLevel.Important, 
                ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetDatastore, 
                target, Resource.ActionUpdate));
            return null;
        }
    }
}
