/*
 * Validates a DeleteHost request. The body must exist and Hosts must be a non-empty list whose
 * every entry is non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Models.Requests.v20110902;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class DeleteHostValidator {
        public static void Validate(this DeleteHost model) {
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
