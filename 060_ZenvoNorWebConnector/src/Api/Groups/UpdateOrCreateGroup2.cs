/*
 * Update-or-create group handler marked for API versions v20130406 and v20151201, which overrides
 * the group-type check and the group-detail lookup of its base handler.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20151201)]
    class UpdateOrCreateGroup2 : UpdateOrCreateGroup
    {
        public UpdateOrCreateGroup2(string group, Models.Requests.v20160708.UpdateOrCreateGroup req) : base(group, req) { }

        internal override void EnsureUpdateGroup(Model.ServerGroup g)
        {
            // check group type
            if (g.Type != ServerGroupType.General
                && g.Type != ServerGroupType.Category)
            {
                // Only General and Category groups may be updated here; any other type rejects the
                // request with the group name, type and subtype.
                throw new HttpGroupConflictException(this.Group, g.Type, g.SubType);
            }
        }

        internal override GroupDetail GetGroupDetail(string group)
        {
            var logic = LogicFactory.Get<IGroupLogic>();
            // Uses GetGroupDetail3 on the factory-supplied group logic, rather than another lookup
            // variant.
            return logic.GetGroupDetail3(group);
        }
    }
}
