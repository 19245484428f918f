/*
 * Applies the UpdateOrCreateGroup2 behavior unchanged to API version v20160708, adding only a
 * constructor that forwards its arguments.
 */
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Api.Groups
{
    [SupportedVersion(ApiVersion.v20160708, ApiVersion.v20160708)]
    class UpdateOrCreateGroup3 : UpdateOrCreateGroup2
    {
        public UpdateOrCreateGroup3(string group, Models.Requests.v20160708.UpdateOrCreateGroup req) : base(group, req) { }
    }
}
