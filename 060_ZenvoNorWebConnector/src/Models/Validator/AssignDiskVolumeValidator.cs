/*
 * Checks an AssignDiskVolume request. At least one of Names or Numbers must be present, Hosts must
 * be non-empty and DiskArray must not be blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class AssignDiskVolumeValidator
    {
        public static void Validate(this AssignDiskVolume model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }
            // Fails only when both lists are empty, so one of the two on its own is enough.
            if (model.Names.IsEmpty() && model.Numbers.IsEmpty()) { throw new HttpArgumentNullException("Names and Numbers"); }

            model.Hosts.ValidateNotEmpty("Hosts");
            model.DiskArray.ValidateNotBlank("DiskArray");
        }
    }

}
