/*
 * Holds the IP address and optional model node identifying an SNMP trap's target device; the
 * parameterless constructor leaves both null.
 */
using System.Net;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Represent the SNMP Target Device Identifier
    /// </summary>
    internal class SNMPTargetDeviceIdentifier : ITargetDeviceIdentifier
    {
        public IPAddress Ip { get; set; }
        /// <summary>
        /// Only the constructors set this, so it stays fixed after construction while Ip can still
        /// be reassigned.
        /// </summary>
        public ModelBase TargetModel { get; private set; }

        public SNMPTargetDeviceIdentifier()
        {
            this.Ip = null;
            this.TargetModel = null;
        }

        public SNMPTargetDeviceIdentifier(string ipaddr, ModelBase node = null)
        {
            // IPAddress.Parse throws on a null or malformed address string.
            this.Ip = IPAddress.Parse(ipaddr);
            this.TargetModel = node;
        }

    }
}
