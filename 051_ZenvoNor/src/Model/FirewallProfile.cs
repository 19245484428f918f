/*
 * Represents a firewall profile: an identifier, name, direct flag, description, a Number, and a
 * list of PacketFilteringProfile entries. Name, DirectFlag and Description record a diff through
 * AddDiff unless IgnoreDiffFlag is set. Number is an auto-property and records none, and adding or
 * removing list entries is not tracked either. The list getter never returns null, so callers can
 * add entries straight away.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class FirewallProfile : ModelBase
    {
        private Guid m_Identifier;

        private string m_Name;

        private bool m_DirectFlag;

        private string m_Description;

        /// <summary>
        /// The initializer covers objects built with new. DataContractSerializer does not run field
        /// initializers, so on deserialized instances the field can still be null until the getter
        /// below fills it.
        /// </summary>
        private IList<PacketFilteringProfile> m_PacketFilteringProfiles = new List<PacketFilteringProfile>();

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
        public bool DirectFlag
        {
            get
            {
                return m_DirectFlag;
            }
            set
            {
                m_DirectFlag = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DirectFlag", "System.Boolean", m_DirectFlag);
                }
            }
        }

        [DataMember]
        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Description", "System.String", m_Description);
                }
            }
        }

        [DataMember]
        public int Number
        {
            get;
            set;
        }

        [DataMember]
        public IList<PacketFilteringProfile> PacketFilteringProfiles
        {
            get
            {
                if (m_PacketFilteringProfiles == null)
                {
                    m_PacketFilteringProfiles = new List<PacketFilteringProfile>();
                }
                return m_PacketFilteringProfiles;
            }
            private set
            {
                // The private setter lets the serializer assign the list. It copies the incoming
                // items into a new List, so later changes to the caller's list do not reach this
                // profile. Null is kept as null and becomes an empty list on the next get.
                m_PacketFilteringProfiles = value == null ? null : new List<PacketFilteringProfile>(value);
            }
        }
    }

    [CollectionDataContract]
    public class FirewallProfileCollection : ModelCollection<FirewallProfile>
    {
        public FirewallProfileCollection() { }
    }
}
