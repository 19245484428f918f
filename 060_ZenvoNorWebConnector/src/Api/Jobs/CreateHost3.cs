/*
 * Serves API version v20131013 with exactly the behavior of CreateHost2, adding no overrides of
 * its own.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using CreateHostModel = ZenvoNor.WebConnector.Models.Requests.v20151201.CreateHost;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20131013, ApiVersion.v20131013)]
    internal class CreateHost3 : CreateHost2
    {

        public CreateHost3(CreateHostModel req) : base(req)
        {
        }
    }
}
