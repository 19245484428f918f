/*
 * Holds one address translation rule as a data-contract model: an identifier, a network Guid, an
 * ordering number, and a private and a public IP address kept as strings. Each setter except
 * Identifier's stores the value first. Then, unless IgnoreDiffFlag inherited from ModelBase is
 * set, it passes the property name, a type name string and the new value to AddDiff. Code that
 * fills an object without producing those entries has to set IgnoreDiffFlag before assigning. The
 * collection class adds nothing to ModelCollection beyond its CollectionDataContract mark.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class AddressTranslationRule : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_NetworkId;
        private int m_Number;
        private string m_PrivateIpAddress;
        private string m_PublicIpAddress;

        /// <summary>
        /// ElementId forwards to Identifier in both directions, so setting either changes the same
        /// field and neither one calls AddDiff.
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
                m_Number = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Number", "System.Int32", m_Number);
                }
            }
        }

        [DataMember]
        public string PrivateIpAddress
        {
            get
            {
                return m_PrivateIpAddress;
            }
            set
            {
                // The addresses are plain strings with no format check here; any text, including
                // null or empty, is stored and passed to AddDiff as is.
                m_PrivateIpAddress = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("PrivateIpAddress", "System.String", m_PrivateIpAddress);
                }
            }
        }

        [DataMember]
        public string PublicIpAddress
        {
            get
            {
                return m_PublicIpAddress;
            }
            set
            {
                m_PublicIpAddress = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("PublicIpAddress", "System.String", m_PublicIpAddress);
                }
            }
        }

    }

    [CollectionDataContract]
    public class AddressTranslationRuleCollection : ModelCollection<AddressTranslationRule>
    {
        public AddressTranslationRuleCollection() { }
    }
}
