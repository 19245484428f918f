/*
 * Serializable settings for a model group. They cover identifier, name, type and subtype, and
 * ID-to-name maps for policies, VMS models, data centers and resource pools. They also hold three
 * flags (IsOptimizedStartup, IsDPMRegistered, IsVMOptimization) and software and storage
 * configuration statuses. Each property passes straight to its field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class ModelGroupConfigInfo
    {
        /// <summary>
        /// Identifier is Guid.Empty until set.
        /// </summary>
        private Guid m_Identifier;

        private string m_Name;

        private ServerGroupType m_Type;

        private ServerGroupSubType m_SubType;

        private Dictionary<Guid, string> m_PolicyInfo;

        private Dictionary<Guid, string> m_VMSModelInfo;

        private Dictionary<Guid, string> m_DataCenterInfo;

        /// <summary>
        /// The three boolean flags are false on a new instance.
        /// </summary>
        private bool m_IsOptimizedStartup;

        private bool m_IsDPMRegistered;

        private bool m_IsVMOptimization;

        /// <summary>
        /// Both statuses use ConfigStatus and start at that enum's default value.
        /// </summary>
        private ConfigStatus m_SoftwareConfigStatus;

        /// <summary>
        /// Unlike the other three maps, this field is not set by the constructor, so
        /// ResourcePoolInfo is null until assigned.
        /// </summary>
        private Dictionary<Guid, string> m_ResourcePoolInfo;

        private ConfigStatus m_StorageConfigStatus;

        /// <summary>
        /// Constructor
        /// </summary>
        public ModelGroupConfigInfo()
        {
            // Three of the four maps start empty here. The constructor does not run during
            // DataContract deserialization, so any map absent from the data stays null in that
            // case.
            m_PolicyInfo = new Dictionary<Guid, string>();
            m_DataCenterInfo = new Dictionary<Guid, string>();
            m_VMSModelInfo = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Identifier
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// Name
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Type
        /// </summary>
        [DataMember]
        public ServerGroupType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// SubType
        /// </summary>
        [DataMember]
        public ServerGroupSubType SubType
        {
            get { return m_SubType; }
            set { m_SubType = value; }
        }

        /// <summary>
        /// PolicyInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> PolicyInfo
        {
            get { return m_PolicyInfo; }
            // Map setters accept null and replace the map outright; nothing is merged or copied.
            set { m_PolicyInfo = value; }
        }

        /// <summary>
        /// DataCenterInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> DataCenterInfo
        {
            get { return m_DataCenterInfo; }
            set { m_DataCenterInfo = value; }
        }

        /// <summary>
        /// VMSModelInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> VMSModelInfo
        {
            get { return m_VMSModelInfo; }
            set { m_VMSModelInfo = value; }
        }

        /// <summary>
        /// IsOptimizedStartup
        /// </summary>
        [DataMember]
        public bool IsOptimizedStartup
        {
            get { return m_IsOptimizedStartup; }
            set { m_IsOptimizedStartup = value; }
        }

        /// <summary>
        /// IsDPMRegistered
        /// </summary>
        [DataMember]
        public bool IsDPMRegistered
        {
            get { return m_IsDPMRegistered; }
            set { m_IsDPMRegistered = value; }
        }

        /// <summary>
        /// IsVMOptimization
        /// </summary>
        [DataMember]
        public bool IsVMOptimization
        {
            get { return m_IsVMOptimization; }
            set { m_IsVMOptimization = value; }
        }

        /// <summary>
        /// SoftwareConfigStatus
        /// </summary>
        [DataMember]
        public ConfigStatus SoftwareConfigStatus
        {
            get { return m_SoftwareConfigStatus; }
            set { m_SoftwareConfigStatus = value; }
        }

        /// <summary>
        /// ResourcePoolInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> ResourcePoolInfo
        {
            get { return m_ResourcePoolInfo; }
            set { m_ResourcePoolInfo = value; }
        }

        /// <summary>
        /// StorageConfigStatus
        /// </summary>
        [DataMember]
        public ConfigStatus StorageConfigStatus
        {
            get { return m_StorageConfigStatus; }
            set { m_StorageConfigStatus = value; }
        }
    }
}
