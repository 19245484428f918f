/*
 * Checks a ReleaseDiskVolume request. At least one of Names or Numbers is needed, Hosts must be
 * non-empty and DiskArray must not be blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class ReleaseDiskVolumeValidator
    {
        public static void Validate(this ReleaseDiskVolume model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }
            if (model.Names.IsEmpty() && model.Numbers.IsEmpty()) { throw new HttpArgumentNullException("Names and Numbers"); }

            model.Hosts.ValidateNotEmpty("Hosts");
            model.DiskArray.ValidateNotBlank("DiskArray");
        }
    }

}
