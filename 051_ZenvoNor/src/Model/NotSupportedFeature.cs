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
    /// ParentId and NotSupportValue are the only properties passed to AddDiff, and only when
    /// IgnoreDiffFlag is not set. MachineName is an auto-property and, like Identifier, is never
    /// reported.
    /// </summary>
    [DataContract]
    public class NotSupportedFeature : ModelBase
    {
        
        private System.Guid m_Identifier;
        private System.Guid m_ParentId;
        /// <summary>
        /// The enum type TALTANORSupportFeatures is passed to AddDiff as that name in a string, and
        /// any underlying value is stored unchanged.
        /// </summary>
        private TALTANORSupportFeatures m_NotSupportValue;
        /// <summary>
        /// マシン名
        /// </summary>
        [DataMember]
        public string MachineName { get; set; }
        /// <summary>
        /// 要素ID
        /// </summary>
        [DataMember]
        public override System.Guid ElementId {  get
        {
            // ElementId reads and writes Identifier directly, so the two always hold the same
            // Guid.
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
        /// Gets or Sets ParentId
        /// </summary>
        [DataMember]
        public System.Guid ParentId { get { return m_ParentId; } set {  m_ParentId = value;
                if(!IgnoreDiffFlag)
                {
                    // The field is assigned before AddDiff runs, so AddDiff receives the new
                    // ParentId.
                    AddDiff("ParentId", "System.Guid", m_ParentId);
                }
             } }
        /// <summary>
        /// 未サポートの値
        /// </summary>
        [DataMember]
        public TALTANORSupportFeatures NotSupportValue { get { return m_NotSupportValue; } set {  m_NotSupportValue = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("NotSupportValue", "TALTANORSupportFeatures", m_NotSupportValue);
                }
             } }
    }
}
