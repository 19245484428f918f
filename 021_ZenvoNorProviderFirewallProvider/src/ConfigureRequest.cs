/*
 * Pairs a profile request with the firewall chain it targets. The chain is chosen either from how
 * a packet filtering rule's addresses relate to the device, or from a traffic shaping type.
 */
namespace ZenvoNor.Provider.FirewallProvider
{
    using System;
    using System.Net;

    using ZenvoNor.Model;

    public class ConfigureRequest
    {
        public ProfileRequest ProfileRequest { get; private set; }

        public ChainType ConfigureChain { get; private set; }

        public ConfigureRequest(ProfileRequest request, NetworkDevice device, PacketFilteringRule rule)
        {
            this.ProfileRequest = request;
            ConfigureChain = GetConfigureChain(device, rule);
        }

        public ConfigureRequest(ProfileRequest request, TrafficShapingType shaping)
        {
            this.ProfileRequest = request;
            ConfigureChain = GetConfigureChain(shaping);
        }

        public ChainType GetConfigureChain(NetworkDevice device, PacketFilteringRule rule)
        {
            IPAddress address;
            if (IPAddress.TryParse(rule.SourceIpAddress, out address))
            {
                if (device.IpAddress.Equals(address))
                {
                    return ChainType.Output;
                }
            }
            if (IPAddress.TryParse(rule.DestinationIpAddress, out address))
            {
                if (device.IpAddress.Equals(address))
                {
                    return ChainType.Input;
                }
            }

            return ChainType.Forward;
        }

        /// <summary>
        /// Plus maps to Prerouting, and every other shaping value maps to Postrouting.
        /// </summary>
        private ChainType GetConfigureChain(TrafficShapingType shaping)
        {
            if (shaping == TrafficShapingType.Plus)
            {
                return ChainType.Prerouting;
            }

            return ChainType.Postrouting;
        }
    }
}
