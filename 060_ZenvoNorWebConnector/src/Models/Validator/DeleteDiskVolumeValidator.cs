/*
 * Checks a DeleteDiskVolume request. At least one of Names or Numbers is needed, and DiskArray
 * must not be blank. Hosts are not checked here.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20141225;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class DeleteDiskVolumeValidator
    {
        public static void Validate(this DeleteDiskVolume model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }
            if (model.Names.IsEmpty() && model.Numbers.IsEmpty()) { throw new HttpArgumentNullException("Names and Numbers"); }

            model.DiskArray.ValidateNotBlank("DiskArray");
        }
    }
}
