/*
 * Describes one threshold rule under a monitoring setting: an enabled switch, a ThresholdType, a
 * TargetNodeType, a StatisticalMethod, a float limit, two event ID strings, a consecutive-period
 * count and a renotify switch. It is a data-contract entity in which every setter except the key's
 * stores the value and then calls AddDiff unless IgnoreDiffFlag is set. Code loading values
 * without recording changes therefore has to set that flag before assigning.
 * MonitoringThresholdCollection gives the list type.
 */
using System;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region MonitoringThreshold

    [DataContract()]
    public partial class MonitoringThreshold : ModelBase
    {
        [DataMember()]
        public override System.Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        private System.Guid m_Identifier;

        [DataMember()]
        public System.Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        private System.Guid m_MonitoringSettingId;

        /// <summary>
        /// Links the threshold to its monitoring setting by Guid only. The link is not validated
        /// here, and Guid.Empty is accepted.
        /// </summary>
        [DataMember()]
        public System.Guid MonitoringSettingId
        {
            get { return m_MonitoringSettingId; }
            set
            {
                m_MonitoringSettingId = value;
                if (IgnoreDiffFlag == false) AddDiff("MonitoringSettingId", "System.Guid", m_MonitoringSettingId);
            }
        }

        private bool m_Enabled;

        [DataMember()]
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (IgnoreDiffFlag == false) AddDiff("Enabled", "System.Boolean", m_Enabled);
            }
        }

        private ThresholdType m_Type;

        [DataMember()]
        public ThresholdType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                // Type, TargetNodeType and StatisticalMethod each pass their enum's short type
                // name to AddDiff, matching the declared property type.
                if (IgnoreDiffFlag == false) AddDiff("Type", "ThresholdType", m_Type);
            }
        }

        private TargetNodeType m_TargetNodeType;

        [DataMember()]
        public TargetNodeType TargetNodeType
        {
            get { return m_TargetNodeType; }
            set
            {
                m_TargetNodeType = value;
                if (IgnoreDiffFlag == false) AddDiff("TargetNodeType", "TargetNodeType", m_TargetNodeType);
            }
        }

        private StatisticalMethod m_StatisticalMethod;

        [DataMember()]
        public StatisticalMethod StatisticalMethod
        {
            get { return m_StatisticalMethod; }
            set
            {
                m_StatisticalMethod = value;
                if (IgnoreDiffFlag == false) AddDiff("StatisticalMethod", "StatisticalMethod", m_StatisticalMethod);
            }
        }

        /// <summary>
        /// Stored as a float, so AddDiff is given System.Single. A value such as 0.1 is held as the
        /// nearest single-precision number, not exactly 0.1.
        /// </summary>
        private float m_ThresholdValue;

        [DataMember()]
        public float ThresholdValue
        {
            get { return m_ThresholdValue; }
            set
            {
                m_ThresholdValue = value;
                if (IgnoreDiffFlag == false) AddDiff("ThresholdValue", "System.Single", m_ThresholdValue);
            }
        }

        /// <summary>
        /// Event IDs are strings, not numbers, and null or empty values are stored as given.
        /// </summary>
        private string m_ExceededEventId;

        [DataMember()]
        public string ExceededEventId
        {
            get { return m_ExceededEventId; }
            set
            {
                m_ExceededEventId = value;
                if (IgnoreDiffFlag == false) AddDiff("ExceededEventId", "System.String", m_ExceededEventId);
            }
        }

        private string m_RecoveryEventId;

        [DataMember()]
        public string RecoveryEventId
        {
            get { return m_RecoveryEventId; }
            set
            {
                m_RecoveryEventId = value;
                if (IgnoreDiffFlag == false) AddDiff("RecoveryEventId", "System.String", m_RecoveryEventId);
            }
        }

        /// <summary>
        /// Any int is accepted, including zero or negative values, because this setter enforces no
        /// range.
        /// </summary>
        private int m_ConsecutivePeriod;

        [DataMember()]
        public int ConsecutivePeriod
        {
            get { return m_ConsecutivePeriod; }
            set
            {
                m_ConsecutivePeriod = value;
                if (IgnoreDiffFlag == false) AddDiff("ConsecutivePeriod", "System.Int32", m_ConsecutivePeriod);
            }
        }

        private bool m_Renotify;

        [DataMember()]
        public bool Renotify
        {
            get { return m_Renotify; }
            set
            {
                // As in the other tracked setters, assigning the same value again still calls
                // AddDiff, since the old value is never compared.
                m_Renotify = value;
                if (IgnoreDiffFlag == false) AddDiff("Renotify", "System.Boolean", m_Renotify);
            }
        }



    }

    #endregion

    #region MonitoringThresholdCollection

    [CollectionDataContract()]
    public partial class MonitoringThresholdCollection : ModelCollection<MonitoringThreshold>
    {
    }

    #endregion

}
