/*
 * Deletes either one work area or, in lump mode, every qualifying work area under a group path,
 * while holding resource locks. ValidateParameter resolves the path into groupDetail. It rejects a
 * missing group, a work area whose capability check fails, and a path that is not a work area when
 * isLump is false. InvokeImpl reads groupDetail, so it depends on that validation having run. It
 * collects the target groups in one transaction, locks their IDs, deletes them all in a second
 * transaction with a single commit, releases the locks in finally and logs the deletion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Represents a contract of DeleteSmartGroupEx.
    /// </summary>
    class DeleteSmartGroupEx : OperationContract<object>
    {
        /// <summary>
        /// Key under which the raw path is kept in ParameterList; ValidateParameter reads it back
        /// from there.
        /// </summary>
        private const string groupPathParamKey = "groupPath";
        //Subject group detail.
        private SmartGroupdExtendedDetail groupDetail;
        //Is lump delete flag.
        private bool isLump;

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
        /// <param name="groupPath">Subject smart group path.</param>
        /// <param name="isLump">Is lump delete flag.</param>
        public DeleteSmartGroupEx(string groupPath, bool isLump)
        {
            this.ParameterList[DeleteSmartGroupEx.groupPathParamKey] = groupPath;
            // Only stored here; ValidateParameter uses it to decide whether a path that is not a
            // work area is allowed.
            this.isLump = isLump;
        }

        /// <summary>
        /// Validate the parameters.
        /// <br />
        /// It was checked whether the deleting target is the smart group.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            string groupPath = (string)this.ParameterList[DeleteSmartGroupEx.groupPathParamKey];
            // This starting value is overwritten, because SplitGroupPath sets viewType as an out
            // parameter.
            ConditionUtility.TargetView viewType = ConditionUtility.TargetView.Detail;
            string keepGroupPathString = "";

            // SplitGroupPath separates the view type from the rest of the path.
            // keepGroupPathString is the part that SmartGroupdExtendedDetail resolves and that
            // every error message shows.
            SmartGroupUtility.SplitGroupPath(groupPath, out viewType, out keepGroupPathString);

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // groupDetail is assigned only here, and InvokeImpl later reads its GroupType,
                // GroupId and GroupPath.
                this.groupDetail = new SmartGroupdExtendedDetail(transaction, viewType, keepGroupPathString);

                //It was confirmed whether the specified group is a work area.
                if ((int)this.groupDetail.GroupType == (int)GroupTypeForSmartGroup.WorkArea)
                {
                    ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalGroupDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
                    ZenvoNor.Model.PhysicalGroup physicalGroup = physicalGroupDAO.Read(this.groupDetail.GroupId);
                    // The masked capability must equal exactly 1. Any other value, including 0,
                    // makes this work area count as not deletable and throws.
                    if (((int)physicalGroup.NodeCapability & (int)GroupTypeMask.WorkAreaCandidate) != 1)
                    {
                        throw new ArgumentException(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    Resource.ExecuteExceptionCannotDelete,
                                    keepGroupPathString));
                    }
                }
                else if (this.groupDetail.GroupType == GroupTypeForSmartGroup.NotFound)
                {
                    //Throw an Argument Exception if there is nothing in the specified group.
                    //Message : "Not found the group. :{0}"
                    throw new ArgumentException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.ArgumentExceptionMessageGroupNotFound,
                                keepGroupPathString));
                }
                else if (((int)this.groupDetail.GroupType != (int)GroupTypeForSmartGroup.WorkArea) &&
                         (this.isLump == false))
                {
                    //Throw an Argument Exception if the specified group is not WorkArea in the non-simultaneous deletion setup.
                    //Message : "Specify not smart group path when is_lump is false. :{0}"
                    throw new ArgumentException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                Resource.ArgumentExceptionMessageSpecifyNotSmartGroup,
                                keepGroupPathString));
                }
            }
        }

        /// <summary>
        /// The interface of the method that is called when a request is received, tests execution or actual execution
        /// </summary>
        /// <returns>Runs result.</returns>
        protected override object InvokeImpl()
        {
            //Delete smart group
            List<ZenvoNor.Model.PhysicalGroup> deletePhysicalGroupList = new List<ZenvoNor.Model.PhysicalGroup>();
            // This first transaction only reads. It closes before any lock is taken, and the
            // groups read here are the ones the second transaction deletes.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalGroupDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

                //It was confirmed whether the specified group is a work area.
                if ((int)this.groupDetail.GroupType == (int)GroupTypeForSmartGroup.WorkArea)
                {
                    // A work area target is deleted on its own; no other groups are searched.
                    deletePhysicalGroupList.Add(physicalGroupDAO.Read(this.groupDetail.GroupId));
                }
                else
                {
                    //Fixed parent's group's subordinate work area
                    ConditionUtility.TargetCondition parentCondition = this.groupDetail.GetFixedParentGroupIdCondition(ElementType.PhysicalGroup);

                    // When there is no fixed-parent condition, an empty Or condition is used
                    // instead, so the query then carries only the work-area type filter added
                    // next.
                    if (parentCondition == null)
                    {
                        parentCondition = new ConditionUtility.TargetCondition(ConditionJoinType.Or);
                    }

                    parentCondition.AddNumeric(ConditionTargetType.PhysicalGroupType, ConditionFormulaType.Equal, PhysicalGroupType.WorkArea);
                    // The query result is copied into a List so that groups which do not qualify
                    // can be removed from it below.
                    deletePhysicalGroupList = new List<ZenvoNor.Model.PhysicalGroup>(physicalGroupDAO.GetGroups(ConditionUtility.GetCondition(ElementType.PhysicalGroup, parentCondition)));
                    // Walks backwards so that removing an entry only shifts items already checked.
                    // For example, with 3 groups the indices visited are 2, 1, 0 and none is
                    // skipped.
                    for (int i = deletePhysicalGroupList.Count - 1; i >= 0; i--)
                    {
                        // Applies the same capability rule as validation: groups whose masked
                        // NodeCapability is not 1 are dropped and left undeleted.
                        if (((int)deletePhysicalGroupList[i].NodeCapability & (int)GroupTypeMask.WorkAreaCandidate) != 1)
                        {
                            deletePhysicalGroupList.Remove(deletePhysicalGroupList[i]);
                        }
                    }
                }
            }

            // When nothing qualified, the method returns before any lock is taken, and no
            // event-history entry is written.
            if (deletePhysicalGroupList.Count <= 0)
            {
                return null;
            }

            //for the range lock for deletion of the smart group
            List<Guid> lockIdList = new List<Guid>();
            foreach (ZenvoNor.Model.PhysicalGroup physicalGroup in deletePhysicalGroupList)
            {
                // Collects one ID per group to be deleted, so all of them are locked together in a
                // single LockResource call.
                lockIdList.Add(physicalGroup.Identifier);
            }

            //Get a key for Active model
            Model.Reservation[] lockResources = this.LockResource(lockIdList.ToArray());
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();

                    // All deletions share this transaction and the single commit after the loop.
                    // An exception from any of them skips the commit and goes to the finally that
                    // unlocks.
                    foreach (ZenvoNor.Model.PhysicalGroup physicalGroup in deletePhysicalGroupList)
                    {
                        SmartGroupCommon.DeleteSmartGroup(transaction, physicalGroup);
                    }
                    transaction.Commit();
                }
            }
            finally
            {
                //Cancel a lock of the position in the pan by the resource lock.
                this.UnlockResource(lockResources);
            }

            //Event history record
            if (!string.IsNullOrEmpty(this.groupDetail.GroupPath))
            {
                // Reached only after the commit and the unlock succeeded; the path from
                // groupDetail names the deleted group in the entry.
                this.InformationLog(
                            EventHistoryLevel.Full,
                            ActionLog.GetMessageWithTarget(
                                        EventData.EventHistory,
                                        Resource.TargetSmartGroup,
                                        this.groupDetail.GroupPath,
                                        Resource.ActionDelete));
            }
            else
            {
                // Used when GroupPath is null or empty, so the entry names only the smart group
                // target and the delete action.
                this.InformationLog(
                            EventHistoryLevel.Full,
                            ActionLog.GetMessageWithoutTarget(
                                            EventData.EventHistory,
                                            Resource.TargetSmartGroup,
                                            Resource.ActionDelete));
            }

            //Result list forms
            return null;
        }
    }
}
