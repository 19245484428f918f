/*
 * Deletes placement restrictions by identifier through the shared RestrictionUtil instance. The
 * constructor stores the id array; InvokeImpl rejects a null array, debug-logs each id, and runs
 * the deletion under a lock on that instance. An information log without a specific target
 * follows.
 */
using System;
using System.Globalization;

using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Delete placement restriction
    /// </summary>
    internal class DeletePlacementRestriction : OperationContract<object>
    {
        private const string restrictionIdsParamKey = "restrictionIds";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        protected sealed override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="restrictionIds">id list</param>
        public DeletePlacementRestriction(Guid[] restrictionIds)
        {
            this.ParameterList[restrictionIdsParamKey] = restrictionIds;
        }

        /// <summary>
        /// Invoke implement
        /// </summary>
        /// <returns>result</returns>
        protected override object InvokeImpl()
        {
            Guid[] restrictionIds = (Guid[])this.ParameterList[restrictionIdsParamKey];
            // Only null is rejected; an empty array passes and reaches DeletePlacementRestriction
            // with no identifiers.
            if (restrictionIds == null)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.InvariantCulture,
                    Resource.ArgumentExceptionMessage,
                    restrictionIdsParamKey));
            }

            Array.ForEach(restrictionIds, id => Logger.DebugLogging(DLevel.POINT, "Restriction Identifier : " + id));

            var restriction = OptimalPlacement.RestrictionUtil.Instance;
            // This is the same RestrictionUtil instance that the other restriction operations here
            // lock, so their changes to it do not interleave.
            lock (restriction)
            {
                restriction.DeletePlacementRestriction(restrictionIds);
            }

            // add result log
           this.InformationLog(EventHistoryLevel.INFORMATION,ActionLog.GetMessageWithoutTarget(this.EventData.EventHistory,Resource.TargetVMPlaceTab,Resource.ActionRemove));
            return null;
        }

    }
}
