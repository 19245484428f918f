using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20140410;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class ReconfigureHostValidator {
        /// <summary>
        /// Throws on a null request, since model is read without a null check.
        /// </summary>
        public static void Validate(this ReconfigureHost model) {
            // MachineProfile が null もしくは全部 null、かつ NetworkProfile が空であれば 400 Bad Request。
            if (model.MachineProfile.IsEmpty() && model.NetworkProfiles.IsEmpty()) {
                throw new HttpBadRequestException("Missing reconfigure request."); 
            }

            model.MachineProfile.ValidateReconfigureHostRequest();
            model.NetworkProfiles.ValidateReconfigureHostRequest();
        }
    }
}
