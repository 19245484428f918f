/*
 * Deletes a group by its designator and answers 204 No Content on success. A blank group is
 * rejected with 400 before the group logic is fetched, and any exception from the delete
 * propagates unchanged.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
    internal class DeleteGroup : WebOperationBase<object>
    {
        public string Group { get; set; }

        public DeleteGroup(string group)
        {
            Group = group;
        }

        internal override object InvokeImpl()
        {
            if (Group.IsBlank())
            {
                throw new HttpBadRequestException("Missing group parameter.");
            }
            Logger.Info("Group = {0}", Group);

            IGroupLogic groupLogic = LogicFactory.Get<IGroupLogic>();
            groupLogic.DeleteGroup(Group);

            HttpStatusCode = HttpStatusCode.NoContent;   // delete group は成功時は NoContent コード
            return null;
        }
    }
}
