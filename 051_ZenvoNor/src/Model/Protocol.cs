using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Connection protocol settings of a managed element. Tracked setters call AddDiff unless
    /// IgnoreDiffFlag is set.
    /// </summary>
    [DataContract]
    public class Protocol : ModelBase
    {
        /// <summary>
        /// Define port number of Protocol. 
        /// Set 0 at undefined port number. 
        /// </summary>
        private enum PortNoInt
        {
            /// <summary>
            /// Unknown protocol
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Default IPMI port number
            /// </summary>
            IPMI = 0,

            /// <summary>
            /// Default WS-Man port number
            /// </summary>
            WSMan = 80,

            /// <summary>
            /// Default HTTP port number
            /// </summary>
            HTTP = 80,

            /// <summary>
            /// Default HTTPS port number
            /// </summary>
            HTTPS = 443,

            /// <summary>
            /// Default SSH port number
            /// </summary>
            SSH = 22,

            /// <summary>
            /// Default telnet port number
            /// </summary>
            telnet = 23,

            /// <summary>
            /// Default SLP port number
            /// </summary>
            SLP = 1605,

            /// <summary>
            /// Default SNMP port number
            /// </summary>
            SNMP = 161,

            /// <summary>
            /// Default FTP port number
            /// </summary>
            FTP = 21,

            /// <summary>
            /// Default SFTP port number
            /// </summary>
            SFTP = 115,

            /// <summary>
            /// Default TFTP port number
            /// </summary>
            TFTP = 69,

            /// <summary>
            /// Default SNMPTrap port number
            /// </summary>
            SNMPTrap = 162,

            /// <summary>
            /// Default ESMPRO/ServerManager port number
            /// </summary>
            ESMORG = 0,

            /// <summary>
            /// Default DPM Server port number
            /// </summary>
            DPMORG = 0,

            /// <summary>
            /// Default VOEP port number
            /// </summary>
            VOEP = 0,

            /// <summary>
            /// Default Account of Operationg system port number
            /// </summary>
            OsAuth = 0,

            // 035 PIM: other spellings of IPMI in AccountProtocolType, whose name Enum.GetName may give for IPMI
            RMCP = IPMI,

            IpmiOverLan = IPMI,
            // AccountProtocolType members of other versions (VM providers, 053, 022): no default port shows for them
            Api = 0,
            GuestOperation = 0,
            VMWare = 0,
            WMI = 0,
            Windows = 0,
            Wmi = 0,
            ESMPRO = 0,
            ServiceProcessor = 0
        }

        /// <summary>
        /// Constractor
        /// </summary>
        public Protocol()
        {
            // Enable goes through its tracked setter, so a new Protocol may already record an
            // Enable diff, unless IgnoreDiffFlag is set at this point.
            this.Enable = true;
        }

        /// <summary>
        /// Constractor
        /// </summary>
        public Protocol(AccountProtocolType type)
        {
            // Enable is set first, and each of these assignments goes through a tracked setter.
            this.Enable = true;
            this.AccountProtocol = type;
            // The default port is looked up by name. The AccountProtocolType value is turned into
            // its member name, and that name is parsed as a PortNoInt member. For example, HTTPS
            // gives 443 and IPMI gives 0. Every AccountProtocolType member therefore needs a
            // PortNoInt member spelled identically, or Enum.Parse throws ArgumentException. An
            // undefined numeric type makes Enum.GetName return null, and the parse then throws
            // ArgumentNullException. Several PortNoInt members share the values 0 and 80, which is
            // harmless because lookup is by name only.
            this.PortNo = (int)Enum.Parse(typeof(PortNoInt), Enum.GetName(typeof(AccountProtocolType), type));
        }


        /// <summary>
        /// Forwards to Identifier, so both data members carry the same Guid.
        /// </summary>
        [DataMember]
        public override Guid ElementId { get { return Identifier; } set { Identifier = value; } }

        /// <summary>
        /// The identifier setter never calls AddDiff, so changing the key is not recorded as a
        /// field change.
        /// </summary>
        [DataMember]
        public Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        [DataMember]
        public Guid ParentId { get { return m_ParentId; } set { m_ParentId = value; if (!IgnoreDiffFlag) { AddDiff("ParentId", "System.Guid", m_ParentId); } } }
        [DataMember]
        public AccountProtocolType AccountProtocol { get { return m_AccountProtocol; } set { m_AccountProtocol = value; if (!IgnoreDiffFlag) { AddDiff("AccountProtocol", "AccountProtocolType", m_AccountProtocol); } } }
        /// <summary>
        /// PortNo is a plain int with no range check, and 0 is how PortNoInt marks a protocol
        /// without a default port.
        /// </summary>
        [DataMember]
        public int PortNo { get { return m_PortNo; } set { m_PortNo = value; if (!IgnoreDiffFlag) { AddDiff("PortNo", "System.Int32", m_PortNo); } } }
        [DataMember]
        public int ProtocolOption { get { return m_ProtocolOption; } set { m_ProtocolOption = value; if (!IgnoreDiffFlag) { AddDiff("ProtocolOption", "System.Int32", m_ProtocolOption); } } }
        [DataMember]
        public EndPointType EndPointType { get { return m_EndPointType; } set { m_EndPointType = value; if (!IgnoreDiffFlag) { AddDiff("EndPointType", "EndPointType", m_EndPointType); } } }
        [DataMember]
        public String Version { get { return m_Version; } set { m_Version = value; if (!IgnoreDiffFlag) { AddDiff("Version", "System.String", m_Version); } } }
        [DataMember]
        public Boolean Enable { get { return m_Enable; } set { m_Enable = value; if (!IgnoreDiffFlag) { AddDiff("Enable", "System.Boolean", m_Enable); } } }
        [DataMember]
        public ConnectionStatus ConnectStatus { get { return m_ConnectStatus; } set { m_ConnectStatus = value; if (!IgnoreDiffFlag) { AddDiff("ConnectStatus", "ConnectionStatus", m_ConnectStatus); } } }
        /// <summary>
        /// TimeOfLastChange is only stored here. Setting other fields does not update it.
        /// </summary>
        [DataMember]
        public DateTime TimeOfLastChange { get { return m_TimeOfLastChange; } set { m_TimeOfLastChange = value; if (!IgnoreDiffFlag) { AddDiff("TimeOfLastChange", "System.DateTime", m_TimeOfLastChange); } } }
        [DataMember]
        public Boolean Secure { get { return m_Secure; } set { m_Secure = value; if (!IgnoreDiffFlag) { AddDiff("Secure", "System.Boolean", m_Secure); } } }
        [DataMember]
        public AuthType AuthType { get { return m_AuthType; } set { m_AuthType = value; if (!IgnoreDiffFlag) { AddDiff("AuthType", "AuthType", m_AuthType); } } }
        [DataMember]
        public Encryption Encryption { get { return m_Encryption; } set { m_Encryption = value; if (!IgnoreDiffFlag) { AddDiff("Encryption", "Encryption", m_Encryption); } } }
        [DataMember]
        public Boolean MonitoringEnable { get { return m_MonitoringEnable; } set { m_MonitoringEnable = value; if (!IgnoreDiffFlag) { AddDiff("MonitoringEnable", "System.Boolean", m_MonitoringEnable); } } }

        // Fields
        private Guid m_Identifier;
        private Guid m_ParentId;
        private AccountProtocolType m_AccountProtocol;
        private int m_PortNo;
        private int m_ProtocolOption;
        private EndPointType m_EndPointType;
        private String m_Version;
        private Boolean m_Enable;
        private ConnectionStatus m_ConnectStatus;
        private DateTime m_TimeOfLastChange;
        private Boolean m_Secure;
        private AuthType m_AuthType;
        private Encryption m_Encryption;
        private Boolean m_MonitoringEnable;
    }
}
