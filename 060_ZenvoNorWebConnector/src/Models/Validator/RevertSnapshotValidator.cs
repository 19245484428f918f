/*
 * Rejects a RevertSnapshot request that has no body as a bad request, and otherwise requires both
 * Host and Snapshot to be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20110902;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class RevertSnapshotValidator {
        public static void Validate(this RevertSnapshot model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.Host, "Host");
            BaseValidator.ValidateNotBlank(model.Snapshot, "Snapshot");
        }
    }
}
