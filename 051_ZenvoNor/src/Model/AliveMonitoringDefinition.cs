/*
 * Describes whether and how a target is monitored: a target id and target type, a port kept as a
 * string, and two on/off flags. Every property except Identifier, and ElementId which forwards to
 * it, records its new value through AddDiff. The constructor sets defaults and then clears what
 * those assignments recorded.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class AliveMonitoringDefinition : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_TargetId;
        private AliveMonitoringTargetType m_MonitoringTargetType;
        private string m_MonitoringPort;
        private bool m_EnableDefinition;
        private bool m_DisplayEnable;
        [DataMember]
        public bool EnableDefinition
        {
            get
            {
                return this.m_EnableDefinition;
            }
            set
            {
                this.m_EnableDefinition = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("EnableDefinition", "System.Boolean", this.m_EnableDefinition);
                }
            }
        }
        [DataMember]
        public bool DisplayEnable
        {
            get
            {
                return this.m_DisplayEnable;
            }
            set
            {
                this.m_DisplayEnable = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("DisplayEnable", "System.Boolean", this.m_DisplayEnable);
                }
            }
        }
        /// <summary>
        /// Defaults are EnableDefinition false, DisplayEnable true and an empty port, each set
        /// through its tracked setter. Data contract deserialization does not run this constructor,
        /// so a deserialized instance gets its values from the stream instead.
        /// </summary>
        public AliveMonitoringDefinition()
        {
            EnableDefinition = false;
            DisplayEnable = true;
            MonitoringPort = "";

            // Drops the three entries the defaults just recorded. Without it, a fresh object's
            // update string would carry EnableDefinition=0, DisplayEnable=1 and MonitoringPort=''.
            this.ResetDiff();
        }

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                this.Identifier = value;
            }
        }

        /// <summary>
        /// Not tracked, so assigning the id never adds an update string entry.
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                this.m_Identifier = value;
            }
        }
        [DataMember]
        public Guid TargetId
        {
            get
            {
                return this.m_TargetId;
            }
            set
            {
                this.m_TargetId = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("TargetId", "System.Guid", this.m_TargetId);
                }
            }
        }
        [DataMember]
        public AliveMonitoringTargetType MonitoringTargetType
        {
            get
            {
                return this.m_MonitoringTargetType;
            }
            set
            {
                this.m_MonitoringTargetType = value;
                if (!this.IgnoreDiffFlag)
                {
                    // The enum's type name has no case in GetSqlValue, so its integer value is
                    // written.
                    this.AddDiff("MonitoringTargetType", "AliveMonitoringTargetType", this.m_MonitoringTargetType);
                }
            }
        }
        [DataMember]
        public string MonitoringPort
        {
            get
            {
                return this.m_MonitoringPort;
            }
            set
            {
                this.m_MonitoringPort = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Kept as text and written quoted, so a port of 8080 appears as '8080'.
                    this.AddDiff("MonitoringPort", "System.String", this.m_MonitoringPort);
                }
            }
        }
    }
}
