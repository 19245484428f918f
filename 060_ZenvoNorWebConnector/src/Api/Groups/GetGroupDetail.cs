/*
 * Returns a group's details for API version v20110902 only. The group is required, and the lookup
 * goes through GetGroupDetail on the group logic. GetGroupDetail2 and GetGroupDetail3 derive from
 * this class for later versions and each swaps the logic call.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20110902, ApiVersion.v20110902)]
    internal class GetGroupDetail : WebOperationBase<GroupDetail>
    {
        public string Group { get; set; }

        public GetGroupDetail()
        {
        }

        public GetGroupDetail(string group)
        {
            Group = group;
        }

        internal override GroupDetail InvokeImpl()
        {
            if (Group.IsBlank())
            {
                throw new HttpBadRequestException("Missing group parameter.");
            }
            Logger.Info("Group = {0}", Group);

            IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
            return groupLogic.GetGroupDetail(Group);
        }
    }
}
