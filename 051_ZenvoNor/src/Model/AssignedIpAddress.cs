/*
 * Carries one assigned IP address together with the ids and names that place it: its address
 * definition, server group and path, server definition and host name, NIC number and machine id.
 * It does not derive from ModelBase, so it has no ElementId, extended parameters, diff tracking or
 * Copy methods. Each property only stores and returns its field.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    public class AssignedIpAddress
    {
        private Guid m_IpAddressDefinitionId;
        /// <summary>
        /// Held both as an IPAddress here and as a separate Address string; nothing in this class
        /// keeps the two in step.
        /// </summary>
        private IPAddress m_IpAddress;
        private Guid m_ServerGroupId;
        private string m_GroupName;
        private string m_Path;
        private Guid m_ServerDefinitionId;
        private string m_HostName;
        /// <summary>
        /// Defaults to 0 when never set, just as the Guid members default to Guid.Empty and the
        /// strings to null.
        /// </summary>
        private int m_NicNumber;
        private string m_Address;
        private Guid m_MachineId;
        /// <summary>
        /// Setters do no validation, so empty ids and null names are stored as given.
        /// </summary>
        [DataMember]
        public Guid IpAddressDefinitionId
        {
            get
            {
                return this.m_IpAddressDefinitionId;
            }
            set
            {
                this.m_IpAddressDefinitionId = value;
            }
        }
        [DataMember]
        public IPAddress IpAddress
        {
            get
            {
                return this.m_IpAddress;
            }
            set
            {
                this.m_IpAddress = value;
            }
        }
        /// <summary>
        /// ServerGroupId and GroupName are separate fields; setting one leaves the other as it was.
        /// </summary>
        [DataMember]
        public Guid ServerGroupId
        {
            get
            {
                return this.m_ServerGroupId;
            }
            set
            {
                this.m_ServerGroupId = value;
            }
        }
        [DataMember]
        public string GroupName
        {
            get
            {
                return this.m_GroupName;
            }
            set
            {
                this.m_GroupName = value;
            }
        }
        [DataMember]
        public string Path
        {
            get
            {
                return this.m_Path;
            }
            set
            {
                this.m_Path = value;
            }
        }
        [DataMember]
        public Guid ServerDefinitionId
        {
            get
            {
                return this.m_ServerDefinitionId;
            }
            set
            {
                this.m_ServerDefinitionId = value;
            }
        }
        [DataMember]
        public string HostName
        {
            get
            {
                return this.m_HostName;
            }
            set
            {
                this.m_HostName = value;
            }
        }
        [DataMember]
        public int NicNumber
        {
            get
            {
                return this.m_NicNumber;
            }
            set
            {
                this.m_NicNumber = value;
            }
        }
        [DataMember]
        public string Address
        {
            get
            {
                return this.m_Address;
            }
            set
            {
                this.m_Address = value;
            }
        }
        [DataMember]
        public Guid MachineId
        {
            get
            {
                return this.m_MachineId;
            }
            set
            {
                this.m_MachineId = value;
            }
        }
    }
}
