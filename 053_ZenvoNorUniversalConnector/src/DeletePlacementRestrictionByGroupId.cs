/*
 * Deletes the placement restrictions of a group, limited to either a server-group target or a host
 * target. A non-empty target id is resolved to a target type through the shared RestrictionUtil
 * instance, and an unknown id is rejected. The deletion then runs under a lock on that instance,
 * choosing the group or host method by the resolved type.
 */
using System;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// delete place restriction by group id
    /// </summary>
    internal class DeletePlacementRestrictionByGroupId : OperationContract<object>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// Unlike the other operations' keys, this one is an instance field rather than a constant;
        /// it is still only used as a ParameterList key.
        /// </summary>
        private string groupIdParamKey = "groupId";

        /// <summary>
        /// The target id is kept in this field and is not stored in ParameterList.
        /// </summary>
        private Guid targetId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <param name="targetId">host id</param>
        public DeletePlacementRestrictionByGroupId(Guid groupId, Guid targetId)
        {
            this.ParameterList[groupIdParamKey] = groupId;
            this.targetId = targetId;
        }

        /// <summary>
        ///  Invoke implement
        /// </summary>
        /// <returns>result</returns>
        protected override object InvokeImpl()
        {
            Guid groupId = (Guid)this.ParameterList[groupIdParamKey];

            OptimalPlacement.RestrictionTargetType type = OptimalPlacement.RestrictionTargetType.None;

            var restriction = OptimalPlacement.RestrictionUtil.Instance;

            // A non-empty target must resolve to a known type; a result of None throws with
            // "targetId" as the parameter name.
            if (targetId != Guid.Empty)
            {
                type = restriction.GetTargetType(targetId);
                if (type == OptimalPlacement.RestrictionTargetType.None)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "targetId");
                }
            }

            Logger.DebugLogging(DLevel.POINT, "Group Identifier : " + groupId);
            if (type != OptimalPlacement.RestrictionTargetType.None)
            {
                Logger.DebugLogging(DLevel.POINT, "target Identifier: " + targetId);
            }

            lock (restriction)
            {
            // Only the ServerGroup type takes the group method; any other type, including None
            // from an empty targetId, calls DeletePlacementRestrictionsByHost with targetId, which
            // is then Guid.Empty.
            if (type == OptimalPlacement.RestrictionTargetType.ServerGroup)
            {
                restriction.DeletePlacementRestrictionsByGroup(groupId, targetId);
            }
            else
            {
                // Like the other deletions, this call is made while locking the shared
                // restriction instance.
                restriction.DeletePlacementRestrictionsByHost(groupId, targetId);
            }
            }

            // No information log is written by this operation.
            return null;
        }

    }
}
