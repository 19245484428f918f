/*
 * Validates a CreateTemplate request. The body must exist, Name, Type and MasterVM must be
 * non-blank, and Cost must pass the range check from 1 to 1000.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class CreateTemplateValidator {
        public static void Validate(this CreateTemplate model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.Name, "Name");
            BaseValidator.ValidateNotBlank(model.Type, "Type");
            BaseValidator.ValidateRange(model.Cost, "Cost", 1, 1000);
            BaseValidator.ValidateNotBlank(model.MasterVM, "MasterVM");

            // Properties are optional. When given, each property needs a non-blank Name, which is
            // reported as Properties.Name.
            if (model.Properties.IsNotEmpty()) {
                foreach (var p in model.Properties) {
                    BaseValidator.ValidateNotBlank(p.Name, "Properties.Name");
                }
            }
        }
    }
}
