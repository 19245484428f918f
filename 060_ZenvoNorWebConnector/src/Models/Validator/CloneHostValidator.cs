/*
 * Checks a CloneHost request: the body must exist, and Host, VMName, HostSystem and Datastore must
 * each be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class CloneHostValidator
    {
        public static void Validate(this CloneHost model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Host.ValidateNotBlank("Host");
            model.VMName.ValidateNotBlank("VMName");
            model.HostSystem.ValidateNotBlank("HostSystem");
            model.Datastore.ValidateNotBlank("Datastore");
        }
    }
}
