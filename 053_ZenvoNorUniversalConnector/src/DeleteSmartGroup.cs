/*
 * Deletes one smart group by its ID while holding a resource lock. InvokeImpl first locks the ID.
 * Inside one transaction it reads the group's name, deletes the group and commits. It then calls
 * UnlockResource in finally, and afterwards writes an event-history entry that names the group.
 * The null return value only signals that the call finished.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Represents a contract of DeleteSmartGroup.
    /// </summary>
    class DeleteSmartGroup : OperationContract<object>
    {
        //Guid of smart group tobe deleted.
        private Guid smartGroupId;

        /// <summary>
        /// Gets authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Editor; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event history job is registered.
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="smartGroupId">Guid of smart group tobe deleted.</param>
        public DeleteSmartGroup(Guid smartGroupId)
        {
            this.smartGroupId = smartGroupId;
        }

        /// <summary>
        /// The interface of the method that is called when a request is received, tests execution or actual execution
        /// </summary>
        /// <returns>Runs result.</returns>
        protected override object InvokeImpl()
        {
            //Get a key for Lock are (for Active model)
            Model.Reservation[] lockResources = this.LockResource(new Guid[] { smartGroupId });
            // Stays empty when the read finds no group, so the log entry then carries an empty
            // name.
            string smartGroupName = "";

            // UnlockResource runs in finally, so it is called even when the read, the delete or
            // the commit throws.
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalGroupDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
                    ZenvoNor.Model.PhysicalGroup physicalGroup = physicalGroupDAO.Read(this.smartGroupId);
                    if (physicalGroup != null)
                    {
                        smartGroupName = physicalGroup.Name;
                    }
                    // Reads the group a second time instead of reusing physicalGroup, so
                    // SmartGroupCommon.DeleteSmartGroup receives whatever this second read
                    // returns.
                    SmartGroupCommon.DeleteSmartGroup(transaction, physicalGroupDAO.Read(this.smartGroupId));
                    // Commit comes before the using block is left. The event-history entry below
                    // is written only if this commit and the unlock return without throwing.
                    transaction.Commit();
                }
            }
            finally
            {
                //Get a key for Unlock resource (for Active model)
                this.UnlockResource(lockResources);
            }

            //Write log of information
            this.InformationLog(
                        EventHistoryLevel.Full,
                        ActionLog.GetMessageWithTarget(
                            EventData.EventHistory,
                            Resource.TargetSmartGroup,
                            smartGroupName,
                            Resource.ActionDelete));

            return null;
        }
    }
}
