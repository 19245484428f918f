/*
 * Validates network-profile lists for host create, reconfigure and import. All three entry points
 * skip an empty list and run the shared per-NIC checks first. Create and import also require that
 * every profile and every IP entry has RequestType Add. Reconfigure allows other request types.
 * Processing is sorted by NIC number or IP index, so the lowest offending entry is reported.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using IPAddressDefinition = ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressDefinition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class NetworkProfilesValidator
    {
        public static void ValidateCreateHostRequest(this NetworkProfileRequests model)
        {
            // An empty or absent list is valid, and no checks run on it.
            if (model.IsEmpty()) { return; }

            ValidateNetworkProfiles(model);
            // Runs after ValidateNetworkProfiles, which has already parsed every RequestType, so a
            // failure here comes only from a non-Add type.
            ValidateRequestTypeIsAdd(model);

            foreach (var np in model)
            {
                ValidateIPAddresses(np.NicNumber, np.IPAddresses);
                ValidateRequestTypeIsAdd(np.NicNumber, np.IPAddresses);
            }
        }

        /// <summary>
        /// Same as create but without the Add-only checks, so Modify and Delete entries are
        /// accepted.
        /// </summary>
        public static void ValidateReconfigureHostRequest(this NetworkProfileRequests model)
        {
            if (model.IsEmpty()) { return; }

            ValidateNetworkProfiles(model);

            foreach (var np in model)
            {
                ValidateIPAddresses(np.NicNumber, np.IPAddresses);
            }
        }

        public static void ValidateImportHostRequest(this NetworkProfileRequests model)
        {
            if (model.IsEmpty()) { return; }

            ValidateNetworkProfiles(model);
            ValidateRequestTypeIsAdd(model);

            foreach (var np in model)
            {
                ValidateIPAddresses(np.NicNumber, np.IPAddresses);
                ValidateRequestTypeIsAdd(np.NicNumber, np.IPAddresses);
            }
        }

        private static void ValidateRequestTypeIsAdd(IEnumerable<NetworkProfileBase> model)
        {
            foreach (var np in model)
            {
                var t = np.RequestType.ToEnum<WebNetworkProfileRequest>("NetworkProfiles.RequestType");
                if (t != WebNetworkProfileRequest.Add)
                {
                    throw new HttpInvalidNetworkProfileException(np.NicNumber, t);
                }
            }
        }

        private static void ValidateRequestTypeIsAdd(int nicNumber, IEnumerable<IPAddressDefinition> model)
        {
            if (model.IsEmpty()) { return; }

            foreach (var ip in model.OrderBy(e => e.Index))
            {
                var t = ip.RequestType.ToEnum<WebNetworkProfileRequest>("NetworkProfiles.IPAddresses.RequestType");
                if (t != WebNetworkProfileRequest.Add)
                {
                    throw new HttpInvalidNetworkProfileException(nicNumber, ip.Index, t);
                }
            }
        }

        /// <summary>
        /// For each NIC: RequestType must parse, NicNumber must be within the configured bounds,
        /// LogicalNetwork is required unless deleting, and each NicNumber may appear once.
        /// </summary>
        private static void ValidateNetworkProfiles(IEnumerable<NetworkProfileBase> model)
        {
            var dict = new Dictionary<int, bool>();
            foreach (var np in model.OrderBy(e => e.NicNumber))
            {
                var t = np.RequestType.ToEnum<WebNetworkProfileRequest>("NetworkProfiles.RequestType");
                np.NicNumber.ValidateRange("NetworkProfiles.NicNumber", Config.Min_MaxNicNumber, Config.Default.MaxNicNumber);
                if (t != WebNetworkProfileRequest.Delete)
                {
                    np.LogicalNetwork.ValidateNotBlank("NetworkProfiles.LogicalNetwork");
                }
                if (dict.ContainsKey(np.NicNumber))
                {
                    throw new HttpDuplicatedNetworkProfileException(np.NicNumber);
                }
                dict[np.NicNumber] = true;
            }
        }

        /// <summary>
        /// Within one NIC, each Index may appear once. A subnet mask is required only when the
        /// address parses as IPv4. An unparsable or non-IPv4 address skips the mask check.
        /// </summary>
        private static void ValidateIPAddresses(int nicNumber, IEnumerable<IPAddressDefinition> model)
        {
            if (model.IsEmpty()) { return; }

            var dict = new Dictionary<int, bool>();
            foreach (var ip in model.OrderBy(e => e.Index))
            {
                if (dict.ContainsKey(ip.Index))
                {
                    throw new HttpDuplicatedNetworkProfileException(nicNumber, ip.Index);
                }
                dict[ip.Index] = true;
                var a = ip.IPAddress.SafeToIPAddress("NetworkProfiles.IPAddresses.IPAddress");
                if (a != null && a.IsIPv4())
                {
                    ip.SubnetMask.ValidateNotBlank("NetworkProfiles.IPAddresses.SubnetMask");
                }
            }
        }
    }
}
