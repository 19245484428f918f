/*
 * Holds a virtual tenant network setting: a NetworkId, a controller name and id, a virtual tenant
 * network name, and a list of VirtualBridgeDefinition entries. NetworkId, ControllerName and
 * VirtualTenantNetworkName record diffs through AddDiff unless IgnoreDiffFlag is set. ControllerId
 * is an auto-property and records none, and nothing here keeps it in step with ControllerName. The
 * bridge list getter never returns null, and adding or removing entries is not diff-tracked.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace ZenvoNor.Model
{
    [DataContract]
    public class VirtualTenantNetworkSetting : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_NetworkId;
        private string m_ControllerName;
        private string m_VirtualTenantNetworkName;
        /// <summary>
        /// The initializer covers objects built with new. DataContractSerializer does not run field
        /// initializers, so a deserialized instance can hold null here until the getter replaces it
        /// with an empty list.
        /// </summary>
        private IList<VirtualBridgeDefinition> m_VirtualBridgeDefinitions = new List<VirtualBridgeDefinition>();

        /// <summary>
        /// ElementId forwards to Identifier, so both read and write one field and neither records a
        /// diff.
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
        public string ControllerName
        {
            get
            {
                return m_ControllerName;
            }
            set
            {
                m_ControllerName = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ControllerName", "System.String", m_ControllerName);
                }
            }
        }

        [DataMember]
        public string VirtualTenantNetworkName
        {
            get
            {
                return m_VirtualTenantNetworkName;
            }
            set
            {
                m_VirtualTenantNetworkName = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("VirtualTenantNetworkName", "System.String", m_VirtualTenantNetworkName);
                }
            }
        }

        [DataMember]
        public Guid ControllerId
        {
            get;
            set;
        }

        [DataMember]
        public IList<VirtualBridgeDefinition> VirtualBridgeDefinitions
        {
            get
            {
                if (m_VirtualBridgeDefinitions == null)
                {
                    m_VirtualBridgeDefinitions = new List<VirtualBridgeDefinition>();
                }
                return m_VirtualBridgeDefinitions;
            }
            private set
            {
                // The private setter lets the serializer assign the list. It copies the items into
                // a new List so later changes to the source list do not reach this object. Null is
                // kept and becomes an empty list on the next get.
                m_VirtualBridgeDefinitions = value == null ? null : new List<VirtualBridgeDefinition>(value);
            }
        }

    }

    [CollectionDataContract]
    public class VirtualTenantNetworkSettingCollection : ModelCollection<VirtualTenantNetworkSetting>
    {
        public VirtualTenantNetworkSettingCollection() { }
    }
}
