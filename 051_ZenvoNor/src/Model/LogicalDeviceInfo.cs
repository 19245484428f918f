/*
 * Holds a logical device's identifier, parent identifier and name. ParentId and Name record a diff
 * through AddDiff unless IgnoreDiffFlag is set. Identifier and ElementId, which share one field,
 * record nothing.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class LogicalDeviceInfo : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_ParentId;
        private string m_Name;

        /// <summary>
        /// Both ElementId and Identifier are data members backed by the same field, so the Guid is
        /// serialized twice.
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
        public Guid ParentId
        {
            get
            {
                return m_ParentId;
            }
            set
            {
                // A ParentId of Guid.Empty, the default, is stored and reported like any other
                // value; nothing here treats it as having no parent.
                m_ParentId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ParentId", "System.Guid", m_ParentId);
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

    }
}
