/*
 * Picks which SSL/TLS protocols ServicePointManager allows in this process, using a registry
 * setting. The static constructor reads the setting once and, if it is not blank, merges it into
 * the current SecurityProtocol value and stores the result back. GetUpdatedSslProtocolSetting does
 * the parsing and maps each name through ConvertToSecurityProtocolType.
 */
using System;
using System.Linq;
using System.Net;

namespace ZenvoNor
{
    public class GlobalSettings
    {
        /// <summary>
        /// Runs once, before the first instance or non-const static member is used; reading the
        /// constants does not trigger it because they are inlined. A bad name in the setting throws
        /// here and surfaces as TypeInitializationException.
        /// </summary>
        static GlobalSettings()
        {
            var sslProtocolSettings = GetSslProtocolSetting();
            if (!string.IsNullOrWhiteSpace(sslProtocolSettings))
            {
                var sslProtocols = GetUpdatedSslProtocolSetting(sslProtocolSettings);
                ServicePointManager.SecurityProtocol = sslProtocols;
            }
        }

        public GlobalSettings()
        {
        }

        public const string REGISTRY_KEY              = @"SOFTWARE\CALTETIX\PVM\Common";
        public const string SSLPROTOCOL_KEY           = "SSLProtocol";
        
        public static SecurityProtocolType ConvertToSecurityProtocolType(string value)
        {
            // Names match case-insensitively; anything else, including null, throws
            // ArgumentException naming the setting.
            if (string.Compare(value, "SSLv3", true) == 0)
                return SecurityProtocolType.Ssl3;
            else if (string.Compare(value, "TLSv1", true) == 0)
                return SecurityProtocolType.Tls;
            else if (string.Compare(value, "TLSv1.1", true) == 0)
                return SecurityProtocolType.Tls11;
            else if (string.Compare(value, "TLSv1.2", true) == 0)
                return SecurityProtocolType.Tls12;
            else if (string.Compare(value, "all", true) == 0)
                return SecurityProtocolType.Ssl3 |
                    SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            else
                throw new ArgumentException(string.Format("{0} is invalid ({1})", value, SSLPROTOCOL_KEY));
        }

        public static SecurityProtocolType GetAvailableSslProtocols()
        {
            return ServicePointManager.SecurityProtocol;
        }

        public static string GetSslProtocolSetting()
        {
            return Utility.GetStringRegistryValue(REGISTRY_KEY, SSLPROTOCOL_KEY, null);
        }

        /// <summary>
        /// Starts from the current process protocols and applies '+'-separated tokens in order: the
        /// part before the first '-' is added and every later part is removed. Example: from Tls12,
        /// "TLSv1.1-SSLv3+-TLSv1.2" adds Tls11, clears Ssl3, then clears Tls12, leaving Tls11.
        /// </summary>
        public static SecurityProtocolType GetUpdatedSslProtocolSetting(string protocols)
        {
            var sslProtocols = GetAvailableSslProtocols();
            
            foreach (var p in protocols.Split('+'))
            {
                // not support empty
                if (string.IsNullOrWhiteSpace(p))
                    continue;

                // split String - example: SSLv3-TLSv1.1 -> [SSLv3, TLSv1.1]
                var o = p.Split('-');

                var op = o.First().Trim();
                var onp = o.Skip(1).Select(d => d.Trim()).ToArray();

                // add ssl protocol options type
                if (!string.IsNullOrWhiteSpace(op))
                    sslProtocols |= ConvertToSecurityProtocolType(op);

                // remove ssl protocol options type
                if (onp.Count() > 0)
                {
                    // Aggregate needs at least one element, which the count check ensures; a
                    // trailing '-' yields an empty name, which throws.
                    var removeOptions = onp.Select(d => ConvertToSecurityProtocolType(d)).
                        Aggregate((a, b) => a | b);

                    // [] - SSLv3 -> not change
                    // [SSLv3] - SSLv3 -> [] - using command_line '-'
                    sslProtocols &= ~removeOptions;
                }
            }

            return sslProtocols;
        }
    }
}
