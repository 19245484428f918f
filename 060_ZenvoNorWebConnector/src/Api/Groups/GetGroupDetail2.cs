/*
 * Serves group details for v20120304 through v20121020 by overriding InvokeImpl to call
 * GetGroupDetail2 on the group logic; its constructors only forward to the base.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20120304, ApiVersion.v20121020)]
    internal class GetGroupDetail2 : GetGroupDetail
    {
        public GetGroupDetail2()
        {
        }

        public GetGroupDetail2(string group) : base(group)
        {
        }

        internal override GroupDetail InvokeImpl()
        {
            Logger.Info("Group = {0}", Group);

            IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
            return groupLogic.GetGroupDetail2(Group);
        }
    }
}
