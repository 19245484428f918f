/*
 * Validates a CreateSnapshot request. The body must exist, Hosts must be a non-empty list with
 * every entry non-blank, and Snapshot must be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20110902;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class CreateSnapshotValidator {
        public static void Validate(this CreateSnapshot model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotEmpty(model.Hosts, "Hosts");
            // A blank entry is reported under the plain name Hosts, with no index.
            model.Hosts.ForEach(e => {
                BaseValidator.ValidateNotBlank(e, "Hosts");
            });
            BaseValidator.ValidateNotBlank(model.Snapshot, "Snapshot");
        }
    }
}
