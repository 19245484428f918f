///  SystemProvisioning Web/CLI API
/// 
/// SystemProvisioning Web/CLI API
/// 
/// OpenAPI spec version: v1
/// 

using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Each setter that calls AddDiff works the same way. It stores the new value in the backing
    /// field first. Then, unless IgnoreDiffFlag is set, it passes AddDiff the property name, a
    /// type-name string and that field, so AddDiff always receives the value just stored. No setter
    /// compares the old and new values, so assigning an unchanged value still reaches AddDiff.
    /// </summary>
    [DataContract]
    public class MonitoringSetting : ModelBase
    {
        
        /// <summary>
        /// Identifier, ElementId (which forwards to it) and MonitoringThresholds are the properties
        /// whose setters never call AddDiff.
        /// </summary>
        private System.Guid m_Identifier;
        private System.Guid m_MonitoringProfileId;
        private string m_Name;
        private int m_MetricId;
        private int m_Interval;
        private bool m_Enabled;
        /// <summary>
        /// DataContract deserialization skips constructors and field initializers, so this field
        /// can be null after a payload is read. The getter's null check covers that case.
        /// </summary>
        private System.Collections.Generic.List<MonitoringThreshold> m_MonitoringThresholds = new System.Collections.Generic.List<MonitoringThreshold>();
        
        /// <summary>
        /// Gets or Sets MonitoringThresholds
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IList<MonitoringThreshold> MonitoringThresholds { get {
            if(m_MonitoringThresholds == null)
            {
                m_MonitoringThresholds = new System.Collections.Generic.List<MonitoringThreshold>();
            }
            // Callers receive the stored list itself. Adding or removing thresholds through it
            // changes this object without any AddDiff call.
            return m_MonitoringThresholds;
            
        } set {
            // The setter always builds a fresh list and copies the elements into it. Later changes
            // to the caller's collection therefore do not reach this object, and assigning null
            // leaves an empty list rather than null. Only the list is new; the MonitoringThreshold
            // objects are shared with the caller.
            m_MonitoringThresholds = new System.Collections.Generic.List<MonitoringThreshold>();
            if(value != null)
            {
                foreach (var val in value)
                {
                    m_MonitoringThresholds.Add(val);
                }
            }

        }}

        /// <summary>
        /// 要素ID
        /// </summary>
        [DataMember]
        public override System.Guid ElementId {  get
        {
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
        /// Gets or Sets MonitoringProfileId
        /// </summary>
        [DataMember]
        public System.Guid MonitoringProfileId { get { return m_MonitoringProfileId; } set {  m_MonitoringProfileId = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("MonitoringProfileId", "System.Guid", m_MonitoringProfileId);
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
        /// Gets or Sets MetricId
        /// </summary>
        [DataMember]
        public int MetricId { get { return m_MetricId; } set {  m_MetricId = value;
                if(!IgnoreDiffFlag)
                {
                    // MetricId accepts any int, and nothing here checks it against a known metric.
                    AddDiff("MetricId", "System.Int32", m_MetricId);
                }
             } }
        /// <summary>
        /// Gets or Sets Interval
        /// </summary>
        [DataMember]
        public int Interval { get { return m_Interval; } set {  m_Interval = value;
                if(!IgnoreDiffFlag)
                {
                    // Interval accepts any int, including zero and negative values; no range is
                    // enforced here.
                    AddDiff("Interval", "System.Int32", m_Interval);
                }
             } }
        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember]
        public bool Enabled { get { return m_Enabled; } set {  m_Enabled = value;
                if(!IgnoreDiffFlag)
                {
                    AddDiff("Enabled", "System.Boolean", m_Enabled);
                }
             } }
    }
}
