/*
 * Holds a virtual tenant network's identifier and name plus a DestinationManager reference. Only
 * Name records a diff through AddDiff, and only when IgnoreDiffFlag is clear. DestinationManager
 * is an auto-property, so replacing it is not tracked, and it stays null until assigned.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class VirtualTenantNetwork : ModelBase
    {
        private Guid m_Identifier;
        private string m_Name;

        /// <summary>
        /// ElementId forwards to Identifier, so both read and write one field.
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
        public Manager DestinationManager
        {
            get;
            set;
        }

    }

    [CollectionDataContract]
    public class VirtualTenantNetworkCollection : ModelCollection<VirtualTenantNetwork>
    {
        public VirtualTenantNetworkCollection() { }
    }
}
