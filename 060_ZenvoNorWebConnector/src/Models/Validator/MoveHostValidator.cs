/*
 * Validates a MoveHost request. The body must exist, SourceHosts must be a non-empty list of
 * non-blank names, and DestinationHostSystem must be set.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class MoveHostValidator {
        public static void Validate(this MoveHost model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotEmpty(model.SourceHosts, "SourceHosts");
            model.SourceHosts.ForEach(e => {
                BaseValidator.ValidateNotBlank(e, "SourceHosts");
            });
            BaseValidator.ValidateNotBlank(model.DestinationHostSystem, "DestinationHostSystem");

            // At least one move method must be set, and any combination of them passes.
            if (!model.Migration && !model.StorageMigration && !model.Failover) {
                throw new HttpInvalidArgumentException("Move methods (Migration, StorageMigration, Failover) all false.");
            }
        }
    }
}
