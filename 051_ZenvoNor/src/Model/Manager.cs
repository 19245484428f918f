/*
 * Describes a manager as a data contract with these parts: its type, the machine it is installed
 * on, how to reach it (URL, host name, IP address, net mask, port), login values, product details
 * and status flags. Every settable property except Identifier and ElementId first stores the new
 * value. Then, unless IgnoreDiffFlag is set, it passes AddDiff the property's name, a type name
 * string and the stored value. Both the flag and AddDiff come from ModelBase, so with the flag
 * set, assignments change values without any AddDiff call.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Net;
using ZenvoNor.Model;

namespace ZenvoNor.Model
{
    [DataContract]
    public class Manager : ModelBase
    {

        /// <summary>
        /// Of these fields only the identifier is written without a diff report; each other field
        /// is assigned in this class solely through its setter, which reports the change.
        /// </summary>
        private Guid m_Identifier;
        private ManagerType m_Type;
        private Guid m_InstalledMachineId;
        private Uri m_Url;
        private string m_HostName;
        private IPAddress m_IpAddress;
        private IPAddress m_NetMask;
        private int m_PortNo;
        private string m_UserId;
        private string m_Password;
        private string m_ProductName;
        private string m_Version;
        private string m_Description;
        private ManagedStatus m_ManagedStatus;
        private bool m_SubstanceFlag;
        private ConnectionStatus m_ConnectionStatus;
        private bool m_RefreshAllTarget;

        /// <summary>
        /// ElementId que viene de ModelBase
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId has no field of its own: reading or writing it goes to Identifier, so both
            // serialized members carry the same Guid and neither reports a diff.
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
        public ManagerType Type
        {
            get { return m_Type; }
            // The value is stored before AddDiff is called, so AddDiff receives the new value;
            // with IgnoreDiffFlag set the value still changes and only the AddDiff call is
            // skipped.
            set
            {
                m_Type = value;
                // Enum properties pass their bare type name, such as "ManagerType", while
                // framework types pass full names like "System.Guid"; in this class the first
                // argument is always the property's own name.
                if (!IgnoreDiffFlag)
                    AddDiff("Type", "ManagerType", m_Type);
            }
        }

        [DataMember]
        public Guid InstalledMachineId
        {
            get { return m_InstalledMachineId; }
            set
            {
                // No setter here compares old and new values, so assigning the current value again
                // still calls AddDiff.
                m_InstalledMachineId = value;
                if (!IgnoreDiffFlag)
                    AddDiff("InstalledMachineId", "System.Guid", m_InstalledMachineId);
            }
        }

        [DataMember]
        public Uri Url
        {
            get { return m_Url; }
            // Null is stored and reported like any other value; no setter in this class checks its
            // input.
            set
            {
                m_Url = value;
                if (!IgnoreDiffFlag)
                    AddDiff("Url", "System.Uri", m_Url);
            }
        }

        [DataMember]
        public string HostName
        {
            get { return m_HostName; }
            set
            {
                m_HostName = value;
                if (!IgnoreDiffFlag)
                    AddDiff("HostName", "System.String", m_HostName);
            }
        }

        [DataMember]
        public IPAddress IpAddress
        {
            get { return m_IpAddress; }
            set
            {
                m_IpAddress = value;
                if (!IgnoreDiffFlag)
                    AddDiff("IpAddress", "System.Net.IPAddress", m_IpAddress);
            }
        }

        [DataMember]
        public IPAddress NetMask
        {
            get { return m_NetMask; }
            set
            {
                m_NetMask = value;
                if (!IgnoreDiffFlag)
                    AddDiff("NetMask", "System.Net.IPAddress", m_NetMask);
            }
        }

        [DataMember]
        public int PortNo
        {
            get { return m_PortNo; }
            // Any int is accepted, including 0 or negative port numbers; no range is enforced
            // here.
            set
            {
                m_PortNo = value;
                if (!IgnoreDiffFlag)
                    AddDiff("PortNo", "System.Int32", m_PortNo);
            }
        }

        [DataMember]
        public string UserId
        {
            get { return m_UserId; }
            set
            {
                m_UserId = value;
                if (!IgnoreDiffFlag)
                    AddDiff("UserId", "System.String", m_UserId);
            }
        }

        [DataMember]
        public string Password
        {
            get { return m_Password; }
            set
            {
                m_Password = value;
                if (!IgnoreDiffFlag)
                    AddDiff("Password", "System.String", m_Password);
            }
        }

        [DataMember]
        public string ProductName
        {
            get { return m_ProductName; }
            set
            {
                m_ProductName = value;
                if (!IgnoreDiffFlag)
                    AddDiff("ProductName", "System.String", m_ProductName);
            }
        }

        [DataMember]
        public string Version
        {
            get { return m_Version; }
            set
            {
                m_Version = value;
                if (!IgnoreDiffFlag)
                    AddDiff("Version", "System.String", m_Version);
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
                    AddDiff("Description", "System.String", m_Description);
            }
        }

        [DataMember]
        public ManagedStatus ManagedStatus
        {
            get { return m_ManagedStatus; }
            set
            {
                m_ManagedStatus = value;
                if (!IgnoreDiffFlag)
                    AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
            }
        }

        [DataMember]
        public bool SubstanceFlag
        {
            get { return m_SubstanceFlag; }
            set
            {
                m_SubstanceFlag = value;
                if (!IgnoreDiffFlag)
                    AddDiff("SubstanceFlag", "System.Boolean", m_SubstanceFlag);
            }
        }

        [DataMember]
        public ConnectionStatus ConnectionStatus
        {
            get { return m_ConnectionStatus; }
            set
            {
                m_ConnectionStatus = value;
                if (!IgnoreDiffFlag)
                    AddDiff("ConnectionStatus", "ConnectionStatus", m_ConnectionStatus);
            }
        }

        /// <summary>
        /// Like SubstanceFlag, this bool is false until assigned, and the default value is never
        /// reported to AddDiff because only the setter calls it.
        /// </summary>
        [DataMember]
        public bool RefreshAllTarget
        {
            get { return m_RefreshAllTarget; }
            set
            {
                m_RefreshAllTarget = value;
                if (!IgnoreDiffFlag)
                    AddDiff("RefreshAllTarget", "System.Boolean", m_RefreshAllTarget);
            }
        }


    } // End of class Manager

} // End of namespace ZenvoNor.Model
