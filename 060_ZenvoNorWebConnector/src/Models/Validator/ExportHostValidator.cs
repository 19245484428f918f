/*
 * Checks an ExportHost request by requiring a body and a non-blank Host.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20130406;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class ExportHostValidator
    {
        public static void Validate(this ExportHost model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Host.ValidateNotBlank("Host");
        }
    }
}
