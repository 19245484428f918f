/*
 * Checks a ReconfigureSystem request. Host and Target are always required. Target is parsed to an
 * enum that selects extra checks: a host name, a password, or an IP-address change. Targets not
 * listed in the switch get no further checks.
 */
using System.Web;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Requests.v20141225;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class ReconfigureSystemValidator
    {
        public static void Validate(this ReconfigureSystem model)
        {
            if (model == null) { throw new HttpBadRequestException("Missing request body."); }

            model.Host.ValidateNotBlank("Host");
            model.Target.ValidateNotBlank("Target");

            var target = model.Target.ToEnum<WebSystemConfigurationTarget>("Target");
            switch (target)
            {
                case WebSystemConfigurationTarget.HostName:
                    model.HostName.ValidateNotBlank("HostName");
                    break;
                case WebSystemConfigurationTarget.Password:
                    model.Password.ValidateNotBlank("Password");
                    break;

                case WebSystemConfigurationTarget.IPAddress:
                    model.IPAddress.ValidateNotNull("IPAddress");
                    model.IPAddress.RequestType.ValidateNotBlank("IPAddress.RequestType");
                    // RequestType is checked for blank before parsing, so an empty value reports a
                    // missing argument rather than an invalid name.
                    var reqType = model.IPAddress.RequestType.ToEnum<WebNetworkProfileRequest>("IPAddress.RequestType");
                    // Add and Modify need a NIC number within the configured bounds. The error
                    // names the parameter "NetworkProfiles.NicNumber".
                    if (reqType == WebNetworkProfileRequest.Add || reqType == WebNetworkProfileRequest.Modify)
                    {
                        model.IPAddress.NicNumber.ValidateRange("NetworkProfiles.NicNumber", Config.Min_MaxNicNumber, Config.Default.MaxNicNumber);
                    }
                    // Delete identifies the address to remove through IPAddressMember, so that
                    // field must be non-blank.
                    if (reqType == WebNetworkProfileRequest.Delete)
                    {
                        model.IPAddress.IPAddressMember.ValidateNotBlank("IPAddress.IPAddress");
                    }
                    break;
            }
        }
    }
}
