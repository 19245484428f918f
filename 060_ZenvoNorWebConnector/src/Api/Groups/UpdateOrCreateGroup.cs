/*
 * Updates a group if it exists, creates it otherwise, and then returns its details. After
 * rejecting a blank group or a missing body, InvokeImpl looks the group up. A General group is
 * updated and answered with 200, a not-found lookup turns into a create answered with 201, and a
 * group of any other type raises a conflict. EnsureUpdateGroup and GetGroupDetail are virtual, so
 * subclasses can change the type rule or the detail call.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;
using Req = ZenvoNor.WebConnector.Models.Requests.v20160708;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20120304, ApiVersion.v20121020)]
    internal class UpdateOrCreateGroup : WebOperationBase<GroupDetail>
    {
        public string Group { get; set; }
        public ZenvoNor.WebConnector.Models.Requests.v20160708.UpdateOrCreateGroup Request { get; set; }

        public UpdateOrCreateGroup(string group, ZenvoNor.WebConnector.Models.Requests.v20160708.UpdateOrCreateGroup req)
        {
            Group = group;
            Request = req;
        }

        internal override GroupDetail InvokeImpl()
        {
            if (Group.IsBlank())
            {
                throw new HttpBadRequestException("Missing group parameter.");
            }
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }

            var groupLogic = LogicFactory.Get<IGroupLogic>();
            try
            {
                var serverGroup = groupLogic.GetServerGroup(Group);
                EnsureUpdateGroup(serverGroup);
                // The lowest supported API version from this class's attribute, v20120304, is
                // passed to the group logic together with the request.
                groupLogic.UpdateGroup(serverGroup, Group, Request, MinSupportedApiVersion);
                HttpStatusCode = System.Net.HttpStatusCode.OK;

                // The details are fetched under the parent of Group joined with serverGroup.Name,
                // so the response follows the name that object holds after the update, which may
                // differ from the requested last segment.
                var group = PathUtils.Join(PathUtils.GetParentPath(Group), serverGroup.Name);
                return this.GetGroupDetail(group);
            }
            catch (HttpGroupNotFoundException)
            {
                // The create path uses the requested group path exactly as given, both for the
                // create and for the detail lookup.
                groupLogic.CreateGroup(Group, Request, MinSupportedApiVersion);
                HttpStatusCode = System.Net.HttpStatusCode.Created;
                return this.GetGroupDetail(Group);
            }
        }

        internal virtual void EnsureUpdateGroup(ServerGroup g)
        {
            // Only General groups can be updated through this call; any other type yields a
            // conflict that carries the type and subtype.
            if (g.Type != ServerGroupType.General)
            {
                throw new HttpGroupConflictException(Group, g.Type, g.SubType);
            }
        }

        internal virtual GroupDetail GetGroupDetail(string group)
        {
            IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
            return groupLogic.GetGroupDetail2(group);
        }
    }
}
