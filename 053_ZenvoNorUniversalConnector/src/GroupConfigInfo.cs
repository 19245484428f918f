/*
 * Serializable settings for a server group: name, type, password, license mode, description, two
 * status strings, and ID-to-name maps for policies, software, VLANs, LB entries and resource
 * pools. Every property reads and writes its value directly with no checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class GroupConfigInfo
    {
        private string m_Name;

        private ServerGroupType m_Type;

        private string m_Password;

        private VmsLicenseMode m_VmsLicenseMode;

        private Dictionary<Guid, string> m_PolicyInfo;

        private Dictionary<Guid, string> m_SoftwareInfo;

        private Dictionary<Guid, string> m_VlanInfo;

        private Dictionary<Guid, string> m_LBInfo;

        private string m_Description;

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupConfigInfo()
        {
            // The constructor fills four of the five maps with empty dictionaries.
            // ResourcePoolInfo is an auto-property and stays null until set.
            // DataContractSerializer does not run constructors, so on a deserialized instance any
            // map missing from the data is null as well.
            m_PolicyInfo = new Dictionary<Guid, string>();
            m_SoftwareInfo = new Dictionary<Guid, string>();
            m_VlanInfo = new Dictionary<Guid, string>();
            m_LBInfo = new Dictionary<Guid, string>();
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
        /// Password
        /// </summary>
        [DataMember]
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        /// <summary>
        /// VmsLicenseMode
        /// </summary>
        [DataMember]
        public VmsLicenseMode VmsLicenseMode
        {
            get { return m_VmsLicenseMode; }
            set { m_VmsLicenseMode = value; }
        }

        /// <summary>
        /// PolicyInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> PolicyInfo
        {
            get { return m_PolicyInfo; }
            // The setter accepts null and replaces the constructor's empty dictionary, so readers
            // cannot count on a non-null map. The same holds for the other map setters.
            set { m_PolicyInfo = value; }
        }

        /// <summary>
        /// SoftwareInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> SoftwareInfo
        {
            get { return m_SoftwareInfo; }
            set{ m_SoftwareInfo = value; }
        }

        /// <summary>
        /// VlanInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> VlanInfo
        {
            get { return m_VlanInfo; }
            set { m_VlanInfo = value; }
        }

        /// <summary>
        /// LBInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> LBInfo
        {
            get { return m_LBInfo; }
            set { m_LBInfo = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// ResourcePoolInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> ResourcePoolInfo { get; set; }

        /// <summary>
        /// OptimizedStartupInfo
        /// </summary>
        [DataMember]
        public string OptimizedStartupInfo { get; set; }

        /// <summary>
        /// DPMRegisteredInfo
        /// </summary>
        [DataMember]
        public string DPMRegisteredInfo { get; set; }

        /// <summary>
        /// StorageConfigStatus is the only ConfigStatus member of this class and starts at that
        /// enum's default value.
        /// </summary>
        private ConfigStatus m_StorageConfigStatus;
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
