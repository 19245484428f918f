/*
 * Validates a DeleteSnapshot request. Host is always required, and the Snapshots list is required
 * unless DeleteAll stands in for it.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20110902;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class DeleteSnapshotValidator {
        public static void Validate(this DeleteSnapshot model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.Host, "Host");
            // An empty Snapshots list passes only together with DeleteAll. A non-empty list is
            // still checked entry by entry even when DeleteAll is set.
            if(model.Snapshots.IsEmpty() && model.DeleteAll){
                return;
            }
            BaseValidator.ValidateNotEmpty(model.Snapshots, "Snapshots");
            model.Snapshots.ForEach(e => {
                BaseValidator.ValidateNotBlank(e, "Snapshots");
            });
        }
    }
}
