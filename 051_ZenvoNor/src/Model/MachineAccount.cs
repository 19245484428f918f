/*
 * Describes an account used to connect to a machine: connection type, user name, password,
 * hostname and its kind, protocols and two flags, sent as a data contract. Most setters store the
 * value first and then, unless the inherited IgnoreDiffFlag is true, pass the property name, a
 * type label and the new value to AddDiff. Protocols and Identifier record nothing when set.
 * ElementId simply forwards to Identifier. A new account starts enabled.
 */
#region using

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion


namespace ZenvoNor.Model
{
    [DataContract]
    public class MachineAccount : ModelBase
    {
        #region member

        private List<Protocol> m_Protocols;
        private Guid m_Identifier;
        private Guid m_ParentId;
        private ConnectType m_Type;
        private String m_UserName;
        private String m_Password;
        private String m_Hostname;
        private HostnameType m_HostnameType;
        private Boolean m_Enable;
        private Boolean m_UrlAccess;

        #endregion

        #region constructer

        public MachineAccount()
        {
            // This goes through the Enable setter, so it passes the same IgnoreDiffFlag check as
            // any later assignment.
            this.Enable = true;
        }

        #endregion

        #region property

        [DataMember]
        public List<Protocol> Protocols
        {
            get { return m_Protocols; }
            set { m_Protocols = value; }
        }

        [DataMember]
        public override Guid ElementId
        {
            // Setting ElementId or Identifier changes the same field, and neither one records a
            // diff.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        [DataMember]
        public Guid ParentId
        {
            get { return m_ParentId; }
            set
            {
                // The field is written before the check, so the diff carries the new value read
                // back from the field.
                this.m_ParentId = value;
                if (this.IgnoreDiffFlag == false)
                {
                    // For Guid, String and Boolean the label comes from Type.ToString(), which
                    // gives the full name, such as "System.Guid".
                    this.AddDiff("ParentId", typeof(System.Guid).ToString(), m_ParentId);
                }
            }
        }

        [DataMember]
        public ConnectType Type
        {
            get { return m_Type; }
            set
            {
                this.m_Type = value;
                if (this.IgnoreDiffFlag == false)
                {
                    // Enum-typed properties such as this one and HostnameType pass a short literal
                    // label instead of a full type name.
                    this.AddDiff("Type", "ConnectType", m_Type);
                }
            }
        }

        /// <summary>
        /// The account's name as the connector's action log shows it: its user name.
        /// </summary>
        public String Name
        {
            // Name has no DataMember attribute and no setter, so it is left out of the serialized
            // form and always matches UserName.
            get { return this.UserName; }
        }

        [DataMember]
        public String UserName
        {
            get { return m_UserName; }
            set
            {
                this.m_UserName = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("UserName", typeof(System.String).ToString(), m_UserName);
                }
            }
        }

        [DataMember]
        public String Password
        {
            get { return m_Password; }
            set
            {
                this.m_Password = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Password", typeof(System.String).ToString(), m_Password);
                }
            }
        }

        [DataMember]
        public String Hostname
        {
            get { return m_Hostname; }
            set
            {
                this.m_Hostname = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Hostname", typeof(System.String).ToString(), m_Hostname);
                }
            }
        }

        [DataMember]
        public HostnameType HostnameType
        {
            get { return m_HostnameType; }
            set
            {
                m_HostnameType = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("HostnameType", "HostnameType", m_HostnameType);
                }
            }
        }

        [DataMember]
        public Boolean Enable
        {
            get { return m_Enable; }
            set
            {
                m_Enable = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Enable", typeof(System.Boolean).ToString(), m_Enable);
                }
            }
        }

        [DataMember]
        public Boolean UrlAccess
        {
            get { return m_UrlAccess; }
            set
            {
                m_UrlAccess = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("UrlAccess", typeof(System.Boolean).ToString(), this.m_UrlAccess);
                }
            }
        }

        #endregion

    }
}
