using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class ReconfigureHostValidator {
        /// <summary>
        /// Throws a 400 Bad Request on a null request.
        /// </summary>
        public static void Validate(this ReconfigureHost model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body");
            }

            // MachineProfile が null もしくは全部 null、かつ NetworkProfile が空であれば 400 Bad Request。
            if (model.MachineProfile.IsEmpty() && model.NetworkProfiles.IsEmpty()) {
                throw new HttpBadRequestException("Missing reconfigure request."); 
            }

            model.MachineProfile.ValidateReconfigureHostRequest();
            model.NetworkProfiles.ValidateReconfigureHostRequest();
        }
    }
}
