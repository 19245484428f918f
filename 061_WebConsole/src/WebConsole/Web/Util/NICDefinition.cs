/*
 * Holds the name server addresses for one NIC as used in a dialog. SetNicDefinition copies a
 * NetworkCustomDefinition's primary and secondary addresses into the field pair chosen by name
 * server type and IP version. Applying several definitions to the same object fills different
 * pairs.
 */
using System;
using System.Net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Plugins;
using WebConsole.Serialize;
using System.ServiceModel;

namespace WebConsole.Web.Util
{
    public class NICDefinition
    {
        /// <summary>
        ///     Parse Setting to NetworkDefinition useful in Dialog.
        /// </summary>
        public static void SetNicDefinition(object nicDef, NetworkCustomDefinition networkDef)
        {
            // nicDef is expected to be a NICDefinition.
            NICDefinition nic = nicDef as NICDefinition;
            nic.NicNumber = networkDef.NicNumber;
            nic.Identifier = networkDef.Identifier;
            // DNS entries split by IP version: IPv4 goes to PrimaryDNS and SecondDNS, and any
            // other version goes to the IPv6 pair. Name server types other than Dns and Wins set
            // only the number and identifier.
            if (networkDef.NameServerType == NameServerType.Dns)
            {
                if (networkDef.IpVersion == IpVersionType.IPv4)
                {
                    nic.PrimaryDNS = networkDef.PrimaryIpAddress;
                    nic.SecondDNS = networkDef.SecondaryIpAddress;
                }
                else
                {
                    nic.PrimaryIPv6DNS = networkDef.PrimaryIpAddress;
                    nic.SecondIPv6DNS = networkDef.SecondaryIpAddress;
                }
            }
            else if (networkDef.NameServerType == NameServerType.Wins)
            {
                nic.PrimaryWINS = networkDef.PrimaryIpAddress;
                nic.SecondWINS = networkDef.SecondaryIpAddress;
            }
        }

        /// <summary>
        ///     NIC NUMBER.1,2,3...
        /// </summary>
        public int NicNumber;
        
        public Guid Identifier;
        
        public IPAddress PrimaryDNS;
        
        public IPAddress SecondDNS;
        
        public IPAddress PrimaryWINS;
        
        public IPAddress SecondWINS;
        
        public IPAddress PrimaryIPv6DNS;
        
        public IPAddress SecondIPv6DNS;
    }
}
