/*
 * Validates a load balancer group request. The body must always exist, while VirtualServer and
 * RealServer are required only when creating.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20120304;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class LoadBalancerGroupValidator {
        public static void Validate(this UpdateOrCreateLoadBalancerGroup model, bool update) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }

            // On update, VirtualServer and RealServer may be left null.
            if (!update) {
                BaseValidator.ValidateNotNull(model.VirtualServer, "VirtualServer");
                BaseValidator.ValidateNotNull(model.RealServer, "RealServer");
            }
        }
    }
}
