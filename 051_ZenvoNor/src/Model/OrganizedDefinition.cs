///  SystemProvisioning Web/CLI API
/// 
/// SystemProvisioning Web/CLI API
/// 
/// OpenAPI spec version: v1
/// 

using System;

using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Source, SourceName, Identifier and ElementId skip AddDiff. The other eight setters store
    /// their field first and then, unless IgnoreDiffFlag is set, pass AddDiff the property name, a
    /// type-name string and the new value.
    /// </summary>
    [DataContract]
    public class OrganizedDefinition : ModelBase
    {
        
        /// <summary>
        /// Source and SourceName are plain storage, so changing them leaves no record through
        /// AddDiff.
        /// </summary>
        private ProfileSource m_Source;
        private string m_SourceName;
        private System.Guid m_Identifier;
        private System.Guid m_ParentId;
        private string m_Name;
        private string m_Owner;
        private string m_Organization;
        private string m_TimezoneCustomCode;
        private string m_ProductId;
        private LicenseMode m_LicenseMode;
        private int m_MaxConnection;
        
        /// <summary>
        /// プロファイルの識別子です。
        /// </summary>
        [DataMember]
        public ProfileSource Source { get { return m_Source; } set { m_Source = value; } }
        /// <summary>
        /// プロファイルの名前です。
        /// </summary>
        [DataMember]
        public string SourceName { get { return m_SourceName; } set { m_SourceName = value; } }
        /// <summary>
        /// 要素ID
        /// </summary>
        [DataMember]
        public override System.Guid ElementId {  get
        {
            // ElementId forwards to Identifier, so writing either one changes both, and neither
            // write is reported.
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
        /// プロファイルの親要素の識別子です。
        /// </summary>
        [DataMember]
        public System.Guid ParentId { get { return m_ParentId; } set {  m_ParentId = value;
                if(!IgnoreDiffFlag)
                {
                    // ParentId is the first tracked property, and an empty Guid is accepted like
                    // any other value.
                    AddDiff("ParentId", "System.Guid", m_ParentId);
                }
             } }
        /// <summary>
        /// ソフトウェア構成の名前です。
        /// </summary>
        [DataMember]
        public string Name { get { return m_Name; } set {  m_Name = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("Name", "System.String", m_Name);
                }
             } }
        /// <summary>
        /// リソースの所有者です。
        /// </summary>
        [DataMember]
        public string Owner { get { return m_Owner; } set {  m_Owner = value;
                if(!IgnoreDiffFlag)
                {
                    // Owner and Organization are independent strings; null or empty text is stored
                    // and reported as given.
                    AddDiff("Owner", "System.String", m_Owner);
                }
             } }
        /// <summary>
        /// リソースを割り当てた組織名です。
        /// </summary>
        [DataMember]
        public string Organization { get { return m_Organization; } set {  m_Organization = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("Organization", "System.String", m_Organization);
                }
             } }
        /// <summary>
        /// リソースのタイムゾーンです。
        /// </summary>
        [DataMember]
        public string TimezoneCustomCode { get { return m_TimezoneCustomCode; } set {  m_TimezoneCustomCode = value;
                if(!IgnoreDiffFlag)
                {
                    // TimezoneCustomCode is an arbitrary string. Nothing here parses it or checks
                    // it against a list of time zones.
                    AddDiff("TimezoneCustomCode", "System.String", m_TimezoneCustomCode);
                }
             } }
        /// <summary>
        /// 製品IDです。
        /// </summary>
        [DataMember]
        public string ProductId { get { return m_ProductId; } set {  m_ProductId = value;
                if(!IgnoreDiffFlag)
                {
                    // ProductId is stored as given with no format check, null included.
                    AddDiff("ProductId", "System.String", m_ProductId);
                }
             } }
        /// <summary>
        /// ライセンス形態です。
        /// </summary>
        [DataMember]
        public LicenseMode LicenseMode { get { return m_LicenseMode; } set {  m_LicenseMode = value;
                if(!IgnoreDiffFlag)
                {
                    // Any underlying value can be assigned to LicenseMode, including one with no
                    // named member, and it is reported unchanged.
                    AddDiff("LicenseMode", "LicenseMode", m_LicenseMode);
                }
             } }
        /// <summary>
        /// 同時接続可能リソースの最大数です。
        /// </summary>
        [DataMember]
        public int MaxConnection { get { return m_MaxConnection; } set {  m_MaxConnection = value;
                if(!IgnoreDiffFlag)
                {
                    // MaxConnection accepts any int, zero and negative values included, and no
                    // upper limit is enforced here.
                    AddDiff("MaxConnection", "System.Int32", m_MaxConnection);
                }
             } }
    }
}
