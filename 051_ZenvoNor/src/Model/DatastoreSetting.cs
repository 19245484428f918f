/*
 * Holds one datastore setting as a serializable data contract: an identifier, a target Guid, a
 * name, a priority, a candidate flag, a description, a source and a disk partition. TargetId,
 * Name, Priority, CandidateFlag and Description store the new value and then pass it to the
 * inherited AddDiff unless IgnoreDiffFlag is set. Source, DiskPartition, Identifier and ElementId
 * only assign their fields and report nothing.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DatastoreSetting : ModelBase
    {
        private ProfileSource m_Source;
        [DataMember]
        public ProfileSource Source
        {
            get { return m_Source; }
            set { m_Source = value; }
        }

        /// <summary>
        /// The initializer gives a new instance a DiskPartition. DataContractSerializer builds
        /// objects without running initializers, so a deserialized instance holds whatever the data
        /// carries, or null if the member is absent.
        /// </summary>
        private DiskPartition m_DiskPartition = new DiskPartition();
        [DataMember]
        public DiskPartition DiskPartition
        {
            get { return m_DiskPartition; }
            set { m_DiskPartition = value; }
        }


        private Guid m_Identifier;
        private Guid m_TargetId;
        private string m_Name;
        private int m_Priority;
        private bool m_CandidateFlag;
        private string m_Description;

        /// <summary>
        /// ElementId and Identifier share m_Identifier, so a serialized object carries the same
        /// Guid under both names, and neither one goes through AddDiff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        [DataMember]
        public Guid TargetId
        {
            get { return m_TargetId; }
            set
            {
                m_TargetId = value;
                if (!IgnoreDiffFlag)
                {
                    // The type label comes from typeof(...).ToString(), which yields the full type
                    // name, here System.Guid.
                    AddDiff("TargetId", typeof(Guid).ToString(), m_TargetId);
                }
            }
        }

        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", typeof(String).ToString(), m_Name);
                }
            }
        }

        [DataMember]
        public int Priority
        {
            get { return m_Priority; }
            set
            {
                m_Priority = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Priority", typeof(Int32).ToString(), m_Priority);
                }
            }
        }

        [DataMember]
        public bool CandidateFlag
        {
            get { return m_CandidateFlag; }
            set
            {
                m_CandidateFlag = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("CandidateFlag", typeof(Boolean).ToString(), m_CandidateFlag);
                }
            }
        }

        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Description", typeof(String).ToString(), m_Description);
                }
            }
        }
    }
}
