/*
 * Validates a PowerControlHost request. The body must exist and Hosts must be a non-empty list in
 * which every entry is non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20110902;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class PowerControlHostValidator {
        public static void Validate(this PowerControlHost model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotEmpty(model.Hosts, "Hosts");
            model.Hosts.ForEach(e => {
                BaseValidator.ValidateNotBlank(e, "Hosts");
            });
        }
    }
}
