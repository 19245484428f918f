/*
 * Rejects an UpdateDiskVolume request that has no body as a bad request, and otherwise requires
 * DiskArray to be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20141225;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class UpdateDiskVolumeValidator {
        public static void Validate(this UpdateDiskVolume model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.DiskArray, "DiskArray");
        }
    }
}
