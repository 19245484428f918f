using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;




namespace WebConsole.Business
{
    /// <summary>
    /// Defines operations for placement restrictions and restriction groups. Rules are read and
    /// toggled per group ID through SetEnableRule and SetDisableRule. A restriction group is
    /// written as a whole by SetRestrictionGroup, which takes its ID, parent ID, name and member
    /// IDs. The members can be server definition or network device IDs.
    /// </summary>
    public interface IRestrictionManager
    {
        /// <summary>
        /// Gets the PlacementRestrictionDetail by groupId.
        /// </summary>
        /// <param name="groupid"></param>
        PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(Guid groupid);

        /// <summary>
        /// PlacementRestrictionDetailByGroupId.
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="targetid"></param>
        PlacementRestrictionDetail PlacementRestrictionDetailByGroupId(Guid groupid, Guid targetid);

        /// <summary>
        /// Sets the placement restriction.
        /// </summary>
        /// <param name="placementRestriction">the placementRestriction.</param>
        void SetPlacementRestriction(PlacementRestriction placementRestriction);

        /// <summary>
        /// Deletes the placement restriction.
        /// </summary>
        /// <param name="placementRestrictionIds">the placement restriction ids.</param>
        void DeletePlacementRestriction(Guid[] placementRestrictionIds);

        /// <summary>
        /// Sets the enabled of the placement restriction.
        /// </summary>
        /// <param name="groupid">the ID of group.</param>
        void SetEnableRule(Guid groupid);

        /// <summary>
        /// Sets the disabled of the placement restriction.
        /// </summary>
        /// <param name="groupid">the ID of group.</param>
        void SetDisableRule(Guid groupid);

        /// <summary>
        /// Sets the restriction group.
        /// </summary>
        /// <param name="id">The Id of the restrictionGroup.</param>
        /// <param name="parentId">The Id of the parent group.</param>
        /// <param name="name">The name of the restrictionGroup.</param>
        /// <param name="members">The ids of the serverDefinition/networkDevice.</param>
        void SetRestrictionGroup(Guid id, Guid parentId, string name, Guid[] members);

        /// <summary>
        /// EnumerateRestrictionGroup.
        /// </summary>
        /// <param name="parentId">The parentId of the restrictionGroup.</param>
        /// <param name="type">The type of the restrictionGroup.</param>
        /// <returns></returns>
        RestrictionGroup[] EnumerateRestrictionGroup(Guid parentId, RestrictionGroupType type);

        /// <summary>
        /// Enumerate related ServerDefinition of the restrictionGroup by the restrictionGroup groupId.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        ServerDefinition[] EnumerateServerDefinitionByRestrictionGroup(Guid groupId);      

        /// <summary>
        /// Delete the restrictionGroup.
        /// </summary>
        /// <param name="groupId"></param>
        void DeleteRestrictionGroup(Guid groupId);

        /// <summary>
        /// Get the restrictionGroup.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        RestrictionGroup GetRestrictionGroupById(Guid id);

        /// <summary>
        /// Get restriction with virtual relationships of vm
        /// </summary>
        /// <param name="groupId">family group Id</param>
        /// <param name="sources">sources</param>
        /// <returns>restriction relationships of vm</returns>
        Dictionary<Guid, RestrictionType> SelectRestrictionGroupWithVMRelation(Guid groupId, RestrictionGroup[] sources);
    }
}
