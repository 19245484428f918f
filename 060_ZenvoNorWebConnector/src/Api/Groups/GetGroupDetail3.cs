/*
 * Serves group details for v20130406 through v20160708 by overriding InvokeImpl once more, this
 * time calling GetGroupDetail3 on the group logic after logging the group. The version attribute
 * on each class in this chain sets the range it covers.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class GetGroupDetail3 : GetGroupDetail2
    {
        public GetGroupDetail3()
        {
        }

        public GetGroupDetail3(string group) : base(group)
        {
        }

        internal override GroupDetail InvokeImpl()
        {
            Logger.Info("Group = {0}", Group);

            IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
            return groupLogic.GetGroupDetail3(Group);
        }
    }
}
