/*
 * Renders firewall model objects as single-line "Key:value" strings for log entries and error
 * messages, one static method per model type. Each returns the literal text "null" for a null
 * argument instead of throwing, so callers can hand a missing model straight to a log call.
 */
using System;
using ZenvoNor.Model;
using System.Globalization;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// モデルから文字列への変換処理を行うクラス
    /// </summary>
    public class ModelStringBuilder
    {
        #region パブリック メソッド

        public static string GetNetworkDeiviceString(NetworkDevice device)
        {
            if (device == null)
                return "null";

            return string.Format(CultureInfo.CurrentCulture, "Name:{0} IP:{1} Type:{2}",
                device.Name, device.IpAddress, device.Type);
        }

        public static string GetNetworkString(Network network)
        {
            if (network == null)
                return "null";

            return string.Format(CultureInfo.CurrentCulture, "Name:{0} Tenamt ID:{1}",
                network.Name, network.TenantId);
        }

        public static string GetFilteringRuleString(PacketFilteringRule rule)
        {
            if (rule == null)
                return "null";

            // Values are formatted with CurrentCulture, so numeric fields follow the machine's
            // culture settings.
            return string.Format(CultureInfo.CurrentCulture, "Number:{0} Protocol:{1} IpVersion:{2} SourceIpAddress:{3} SourcePort:{4} DestinationIpAddress:{5} DestinationPort:{6} Handling:{7}",
                rule.Number, rule.Protocol, rule.IpVersion, rule.SourceIpAddress, rule.SourcePort, rule.DestinationIpAddress, rule.DestinationPort, rule.Handling);
        }

        public static string GetTranslationRule(AddressTranslationRule rule)
        {
            if (rule == null)
                return "null";

            return string.Format(CultureInfo.CurrentCulture, "PrivateIpAddress:{0} PublicIpAddress:{1}",
                rule.PrivateIpAddress, rule.PublicIpAddress);
        }

        public static string GetConfigureRequest(ConfigureRequest request)
        {
            if (request == null)
                return "null";

            // ConfigureChain is printed under the label ChainType.
            return string.Format(CultureInfo.CurrentCulture, "ProfileRequest:{0} ChainType:{1}",
                request.ProfileRequest, request.ConfigureChain);
        }

        #endregion パブリック メソッド
    }
}
