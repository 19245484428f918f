/*
 * Records a dependency between a source and a destination under a dependency setting, each given
 * by a Guid. DependencySettingId, SourceId and DestinationId record a diff through AddDiff unless
 * IgnoreDiffFlag is set. SourcePath and DestinationPath are auto-properties outside diff tracking.
 * Nothing here keeps them in step with the ids, so setting SourceId leaves SourcePath unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class ServerDependency : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_DependencySettingId;
        private Guid m_SourceId;
        private Guid m_DestinationId;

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
        public Guid DependencySettingId
        {
            get
            {
                return m_DependencySettingId;
            }
            set
            {
                m_DependencySettingId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DependencySettingId", "System.Guid", m_DependencySettingId);
                }
            }
        }

        [DataMember]
        public Guid SourceId
        {
            get
            {
                return m_SourceId;
            }
            set
            {
                // Nothing here rejects a SourceId equal to DestinationId; a dependency on itself
                // is stored like any other.
                m_SourceId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SourceId", "System.Guid", m_SourceId);
                }
            }
        }

        [DataMember]
        public Guid DestinationId
        {
            get
            {
                return m_DestinationId;
            }
            set
            {
                m_DestinationId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DestinationId", "System.Guid", m_DestinationId);
                }
            }
        }

        /// <summary>
        /// Assigning either path never calls AddDiff, whatever IgnoreDiffFlag holds.
        /// </summary>
        [DataMember]
        public string SourcePath
        {
            get;
            set;
        }

        [DataMember]
        public string DestinationPath
        {
            get;
            set;
        }

    }

    [CollectionDataContract]
    public class ServerDependencyCollection : ModelCollection<ServerDependency>
    {
        public ServerDependencyCollection() { }
    }
}
