/*
 * Holds one virtual bridge definition: a VirtualTenantNetworkDefinitionId Guid, a name, a mapping
 * mode and a VLAN id. VirtualTenantNetworkSetting keeps objects of this type in its
 * VirtualBridgeDefinitions list. Each setter except Identifier's stores the value. Unless
 * IgnoreDiffFlag is set, it then passes the property name, a type name string and the new value to
 * AddDiff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class VirtualBridgeDefinition : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_VirtualTenantNetworkDefinitionId;
        private string m_Name;
        private NetworkResourceMappingType m_MappingMode;
        private int m_VlanId;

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
        public Guid VirtualTenantNetworkDefinitionId
        {
            get
            {
                return m_VirtualTenantNetworkDefinitionId;
            }
            set
            {
                m_VirtualTenantNetworkDefinitionId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("VirtualTenantNetworkDefinitionId", "System.Guid", m_VirtualTenantNetworkDefinitionId);
                }
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", "System.String", m_Name);
                }
            }
        }

        [DataMember]
        public NetworkResourceMappingType MappingMode
        {
            get
            {
                return m_MappingMode;
            }
            set
            {
                // Changing MappingMode leaves VlanId as it was; nothing here clears or checks one
                // against the other.
                m_MappingMode = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("MappingMode", "NetworkResourceMappingType", m_MappingMode);
                }
            }
        }

        [DataMember]
        public int VlanId
        {
            get
            {
                return m_VlanId;
            }
            set
            {
                // VlanId is a plain int with no range check, so 0 and negatives are stored and
                // reported unchanged.
                m_VlanId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("VlanId", "System.Int32", m_VlanId);
                }
            }
        }

    }

    [CollectionDataContract]
    public class VirtualBridgeDefinitionCollection : ModelCollection<VirtualBridgeDefinition>
    {
        public VirtualBridgeDefinitionCollection() { }
    }
}
