///  SystemProvisioning Web/CLI API
/// 
/// SystemProvisioning Web/CLI API
/// 
/// OpenAPI spec version: v1
/// 

using System;
using System.Dynamic;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Identifier, and ElementId which forwards to it, are the only properties here whose setters
    /// skip AddDiff. Every other setter stores its field and then, unless IgnoreDiffFlag is set,
    /// passes the property name, a type-name string and the stored value.
    /// </summary>
    [DataContract]
    public class NetworkDevice: ModelBase
    {
        
        private System.Guid m_Identifier;
        private System.Guid m_Uuid;
        private NetworkDeviceType m_Type;
        private FunctionType m_FunctionType;
        private string m_Name;
        private System.Net.IPAddress m_IpAddress;
        private string m_MacAddress;
        private string m_ModelName;
        private string m_OsVersion;
        private string m_Account;
        private string m_LogOnPassword;
        private string m_EnablePassword;
        private int m_Number;
        private ManagedStatus m_ManagedStatus;
        private string m_Description;
        private ManagedSubStatus m_ManagedSubStatus;
        private string m_ConnectedAddress;
        private System.Guid m_ParentId;
        private System.Net.IPAddress m_Netmask;
        private SummaryStatus m_SummaryStatus;
        private HardwareStatus m_HardwareStatus;
        /// <summary>
        /// Fields other than HardwareStatus keep their type defaults: empty Guids, null strings and
        /// addresses, zero for Number, and the zero value of each enum.
        /// </summary>
        public NetworkDevice()
        {
            // This assignment goes through the HardwareStatus setter, so it takes the AddDiff path
            // like any other write. ResetDiff is called only after it; swapping the two lines
            // would change which calls come after the reset. DataContract deserialization does not
            // run this constructor, so a deserialized device gets HardwareStatus from the payload,
            // or the enum's zero value if the payload has none.
            HardwareStatus = ZenvoNor.HardwareStatus.Ready;
            ResetDiff();
        }

        /// <summary>
        /// 要素ID
        /// </summary>
        [DataMember]
        public override System.Guid ElementId {  get
        {
            // Reading or writing ElementId acts on Identifier, so the two never differ. Neither
            // write is reported to AddDiff.
            return Identifier;
        } set
        {
            Identifier = value;
        } }
        /// <summary>
        /// Gets or Sets Identifier
        /// </summary>
        [DataMember]
        public System.Guid Identifier { get { return m_Identifier; } set { m_Identifier = value; } }
        /// <summary>
        /// Gets or Sets Uuid
        /// </summary>
        [DataMember]
        public System.Guid Uuid { get { return m_Uuid; } set {  m_Uuid = value;
                if(!IgnoreDiffFlag)
                {
                    // Uuid is stored apart from Identifier, and of the two only Uuid changes reach
                    // AddDiff.
                    AddDiff("Uuid", "System.Guid", m_Uuid);
                }
             } }
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember]
        public NetworkDeviceType Type { get { return m_Type; } set {  m_Type = value;
                if(!IgnoreDiffFlag)
                {
                    // Type and FunctionType are set independently, and nothing here checks that
                    // their combination makes sense.
                    AddDiff("Type", "NetworkDeviceType", m_Type);
                }
             } }
        /// <summary>
        /// Gets or Sets FunctionType
        /// </summary>
        [DataMember]
        public FunctionType FunctionType { get { return m_FunctionType; } set {  m_FunctionType = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("FunctionType", "FunctionType", m_FunctionType);
                }
             } }
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember]
        public string Name { get { return m_Name; } set {  m_Name = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("Name", "System.String", m_Name);
                }
             } }
        /// <summary>
        /// Gets or Sets IpAddress
        /// </summary>
        [DataMember]
        public System.Net.IPAddress IpAddress { get { return m_IpAddress; } set {  m_IpAddress = value;
                if(!IgnoreDiffFlag)
                {
                    // Any IPAddress, or null, is stored and reported as given. Nothing here ties
                    // it to Netmask or checks that the two share an address family.
                    AddDiff("IpAddress", "System.Net.IPAddress", m_IpAddress);
                }
             } }
        /// <summary>
        /// Gets or Sets MacAddress
        /// </summary>
        [DataMember]
        public string MacAddress { get { return m_MacAddress; } set {  m_MacAddress = value;
                if(!IgnoreDiffFlag)
                {
                    // MacAddress is a plain string with no format check, so any text, including
                    // null or empty, is stored and reported as is.
                    AddDiff("MacAddress", "System.String", m_MacAddress);
                }
             } }
        /// <summary>
        /// Gets or Sets ModelName
        /// </summary>
        [DataMember]
        public string ModelName { get { return m_ModelName; } set {  m_ModelName = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("ModelName", "System.String", m_ModelName);
                }
             } }
        /// <summary>
        /// Gets or Sets OsVersion
        /// </summary>
        [DataMember]
        public string OsVersion { get { return m_OsVersion; } set {  m_OsVersion = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("OsVersion", "System.String", m_OsVersion);
                }
             } }
        /// <summary>
        /// Gets or Sets Account
        /// </summary>
        [DataMember]
        public string Account { get { return m_Account; } set {  m_Account = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("Account", "System.String", m_Account);
                }
             } }
        /// <summary>
        /// Gets or Sets LogOnPassword
        /// </summary>
        [DataMember]
        public string LogOnPassword { get { return m_LogOnPassword; } set {  m_LogOnPassword = value;
                if(!IgnoreDiffFlag)
                {
                    // LogOnPassword and EnablePassword follow the same path as the other strings:
                    // AddDiff receives exactly the string held in the field.
                    AddDiff("LogOnPassword", "System.String", m_LogOnPassword);
                }
             } }
        /// <summary>
        /// Gets or Sets EnablePassword
        /// </summary>
        [DataMember]
        public string EnablePassword { get { return m_EnablePassword; } set {  m_EnablePassword = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("EnablePassword", "System.String", m_EnablePassword);
                }
             } }
        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember]
        public int Number { get { return m_Number; } set {  m_Number = value;
                if(!IgnoreDiffFlag)
                {
                    // Number accepts any int, and no range or uniqueness is checked here.
                    AddDiff("Number", "System.Int32", m_Number);
                }
             } }
        /// <summary>
        /// Gets or Sets ManagedStatus
        /// </summary>
        [DataMember]
        public ManagedStatus ManagedStatus { get { return m_ManagedStatus; } set {  m_ManagedStatus = value;
                if(!IgnoreDiffFlag)
                {
                    // ManagedStatus, ManagedSubStatus and SummaryStatus are independent fields.
                    // Setting one does not update or check the others.
                    AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
                }
             } }
        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember]
        public string Description { get { return m_Description; } set {  m_Description = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("Description", "System.String", m_Description);
                }
             } }
        /// <summary>
        /// Gets or Sets ManagedSubStatus
        /// </summary>
        [DataMember]
        public ManagedSubStatus ManagedSubStatus { get { return m_ManagedSubStatus; } set {  m_ManagedSubStatus = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("ManagedSubStatus", "ManagedSubStatus", m_ManagedSubStatus);
                }
             } }
        /// <summary>
        /// Gets or Sets ConnectedAddress
        /// </summary>
        [DataMember]
        public string ConnectedAddress { get { return m_ConnectedAddress; } set {  m_ConnectedAddress = value;
                if(!IgnoreDiffFlag)
                {
                    // ConnectedAddress is kept as a string, unlike IpAddress and Netmask, so no
                    // parsing happens when it is set.
                    AddDiff("ConnectedAddress", "System.String", m_ConnectedAddress);
                }
             } }
        /// <summary>
        /// Gets or Sets ParentId
        /// </summary>
        [DataMember]
        public System.Guid ParentId { get { return m_ParentId; } set {  m_ParentId = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("ParentId", "System.Guid", m_ParentId);
                }
             } }
        /// <summary>
        /// Gets or Sets Netmask
        /// </summary>
        [DataMember]
        public System.Net.IPAddress Netmask { get { return m_Netmask; } set {  m_Netmask = value;
                if(!IgnoreDiffFlag)
                {
                    // Netmask is stored as an IPAddress object, and nothing here checks that it is
                    // a valid mask.
                    AddDiff("Netmask", "System.Net.IPAddress", m_Netmask);
                }
             } }
        /// <summary>
        /// Gets or Sets SummaryStatus
        /// </summary>
        [DataMember]
        public SummaryStatus SummaryStatus { get { return m_SummaryStatus; } set {  m_SummaryStatus = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("SummaryStatus", "SummaryStatus", m_SummaryStatus);
                }
             } }
        /// <summary>
        /// Gets or Sets HardwareStatus
        /// </summary>
        [DataMember]
        public HardwareStatus HardwareStatus { get { return m_HardwareStatus; } set {  m_HardwareStatus = value;
                if(!IgnoreDiffFlag)
                {
                    // This is the setter the constructor calls for the default Ready value.
                    AddDiff("HardwareStatus", "HardwareStatus", m_HardwareStatus);
                }
             } }
    }
}
