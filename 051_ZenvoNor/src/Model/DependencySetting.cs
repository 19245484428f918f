/*
 * Holds a named dependency setting with three switches, Enabled, AutoDependency and
 * WeakDependency. Each switch is typed as DependencyOperationType rather than bool, so it can hold
 * any value of that enum. The non-identifier setters store the value. Unless IgnoreDiffFlag is
 * set, they then report the property name, the type name string and the new value to AddDiff from
 * ModelBase.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DependencySetting : ModelBase
    {
        private Guid m_Identifier;
        private string m_Name;
        private DependencyOperationType m_Enabled;
        private DependencyOperationType m_AutoDependency;
        private DependencyOperationType m_WeakDependency;

        /// <summary>
        /// ElementId forwards to Identifier, so both names read and write one field, and neither
        /// records a diff.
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
        public DependencyOperationType Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // Each of the three switches records its own diff, so changing all of them makes
                // three AddDiff calls in the order the setters run. No check ties one switch to
                // another.
                m_Enabled = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Enabled", "DependencyOperationType", m_Enabled);
                }
            }
        }

        [DataMember]
        public DependencyOperationType AutoDependency
        {
            get
            {
                return m_AutoDependency;
            }
            set
            {
                m_AutoDependency = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("AutoDependency", "DependencyOperationType", m_AutoDependency);
                }
            }
        }

        [DataMember]
        public DependencyOperationType WeakDependency
        {
            get
            {
                return m_WeakDependency;
            }
            set
            {
                m_WeakDependency = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("WeakDependency", "DependencyOperationType", m_WeakDependency);
                }
            }
        }

    }

    [CollectionDataContract]
    public class DependencySettingCollection : ModelCollection<DependencySetting>
    {
        public DependencySettingCollection() { }
    }
}
