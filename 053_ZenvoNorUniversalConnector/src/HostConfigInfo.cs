/*
 * Serializable settings for one host: identifier, name, an ID-to-name resource map, IP address,
 * password, a ProductKey flag, and storage and software configuration statuses. Every property
 * passes straight to its field without checks.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class HostConfigInfo
    {
        private Guid m_Identifier;

        private string m_Name;

        private Dictionary<Guid, string> m_ResourceInfo;

        private IPAddress m_IpAddress;

        private string m_Password;

        /// <summary>
        /// ProductKey is a bool flag, not a key string.
        /// </summary>
        private bool m_ProductKey;

        private ConfigStatus m_StorageConfigStatus;

        private ConfigStatus m_SoftwareConfigStatus;

        /// <summary>
        /// Constructor
        /// </summary>
        public HostConfigInfo()
        {
            // The constructor sets up only the resource map. Deserialization does not run the
            // constructor, so ResourceInfo can still be null on a received instance if the data
            // lacks it.
            m_ResourceInfo = new Dictionary<Guid, string>();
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
        /// ResourceInfo
        /// </summary>
        [DataMember]
        public Dictionary<Guid, string> ResourceInfo
        {
            get { return m_ResourceInfo; }
            // Assigning null replaces the constructor's empty dictionary.
            set { m_ResourceInfo = value; }
        }

        /// <summary>
        /// IpAddress
        /// </summary>
        [DataMember]
        public IPAddress IpAddress
        {
            // The setter stores whatever IPAddress instance it is given, including null.
            get { return m_IpAddress; }
            set { m_IpAddress = value; }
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
        /// ProductKey
        /// </summary>
        [DataMember]
        public bool ProductKey
        {
            get { return m_ProductKey; }
            set { m_ProductKey = value; }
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

        /// <summary>
        /// SoftwareConfigStatus
        /// </summary>
        [DataMember]
        public ConfigStatus SoftwareConfigStatus
        {
            get { return m_SoftwareConfigStatus; }
            set { m_SoftwareConfigStatus = value; }
        }
    }
}
