/*
 * Validates a PortGroup request. The body must exist and Name, Switch, SwitchType and HostSystem
 * must be non-blank.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20131013;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class PortGroupValidator {
        public static void Validate(this PortGroup model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateNotBlank(model.Name, "Name");
            BaseValidator.ValidateNotBlank(model.Switch, "Switch");
            BaseValidator.ValidateNotBlank(model.SwitchType, "SwitchType");
            BaseValidator.ValidateNotBlank(model.HostSystem, "HostSystem");

            // VLANID is optional and goes through the VLAN ID check only when it is non-blank.
            if (model.VLANID.IsNotBlank()) {
                BaseValidator.ValidateVLANID(model.VLANID, "VLANID");
            }
        }
    }
}
