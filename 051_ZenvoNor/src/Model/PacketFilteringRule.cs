/*
 * Describes one packet filtering rule with a NetworkId Guid: a number, IP version, protocol,
 * source and destination address and port, and a handling choice. Its members and diff behaviour
 * match PacketFilteringProfile field for field, with NetworkId in place of FirewallProfileId. Each
 * setter except Identifier's, and ElementId's which forwards to it, stores the value first. Then,
 * unless IgnoreDiffFlag is set, it passes the property name, a type name string and the new value
 * to AddDiff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class PacketFilteringRule : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_NetworkId;
        private int m_Number;
        private IpVersionType m_IpVersion;
        private ProtocolType m_Protocol;
        private string m_SourceIpAddress;
        private int m_SourcePort;
        private string m_DestinationIpAddress;
        private int m_DestinationPort;
        private TrafficHandlingType m_Handling;

        /// <summary>
        /// ElementId and Identifier share one field, so assigning either records no diff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return Identifier;
            }
            set
            {
                Identifier = value;
            }
        }

        [DataMember]
        public Guid Identifier
        {
            get
            {
                return m_Identifier;
            }
            set
            {
                m_Identifier = value;
            }
        }

        [DataMember]
        public Guid NetworkId
        {
            get
            {
                return m_NetworkId;
            }
            set
            {
                // A NetworkId of Guid.Empty, the default, is stored and reported like any other
                // value; nothing here requires a network to be set.
                m_NetworkId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("NetworkId", "System.Guid", m_NetworkId);
                }
            }
        }

        [DataMember]
        public int Number
        {
            get
            {
                return m_Number;
            }
            set
            {
                // Number carries no range or uniqueness check here; 0, negatives and repeats
                // across rules are all accepted.
                m_Number = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Number", "System.Int32", m_Number);
                }
            }
        }

        [DataMember]
        public IpVersionType IpVersion
        {
            get
            {
                return m_IpVersion;
            }
            set
            {
                m_IpVersion = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("IpVersion", "IpVersionType ", m_IpVersion);
                }
            }
        }

        [DataMember]
        public ProtocolType Protocol
        {
            get
            {
                return m_Protocol;
            }
            set
            {
                m_Protocol = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Protocol", "ProtocolType", m_Protocol);
                }
            }
        }

        [DataMember]
        public string SourceIpAddress
        {
            get
            {
                return m_SourceIpAddress;
            }
            set
            {
                // Addresses are free-form strings: null, empty text or text that is not an address
                // is stored unchanged and passed to AddDiff as is.
                m_SourceIpAddress = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SourceIpAddress", "System.String", m_SourceIpAddress);
                }
            }
        }

        [DataMember]
        public int SourcePort
        {
            get
            {
                return m_SourcePort;
            }
            set
            {
                // Ports are plain ints with no range check, so negatives and values above 65535
                // are accepted. An unset port reads as 0.
                m_SourcePort = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SourcePort", "System.Int32", m_SourcePort);
                }
            }
        }

        [DataMember]
        public string DestinationIpAddress
        {
            get
            {
                return m_DestinationIpAddress;
            }
            set
            {
                m_DestinationIpAddress = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DestinationIpAddress", "System.String", m_DestinationIpAddress);
                }
            }
        }

        [DataMember]
        public int DestinationPort
        {
            get
            {
                return m_DestinationPort;
            }
            set
            {
                m_DestinationPort = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DestinationPort", "System.Int32", m_DestinationPort);
                }
            }
        }

        [DataMember]
        public TrafficHandlingType Handling
        {
            get
            {
                return m_Handling;
            }
            set
            {
                // Handling, like IpVersion and Protocol, is an enum, so an integer cast to
                // TrafficHandlingType is stored without any check that it names a defined member.
                m_Handling = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Handling", "TrafficHandlingType", m_Handling);
                }
            }
        }

    }

    [CollectionDataContract]
    public class PacketFilteringRuleCollection : ModelCollection<PacketFilteringRule>
    {
        public PacketFilteringRuleCollection() { }
    }
}
